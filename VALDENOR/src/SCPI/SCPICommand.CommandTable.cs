/*
 * Sets up the application's SCPI command interpreter on the shared listener `Entity`.
 * `InitialApplicationCommands` first registers one table mapping every command pattern to a static
 * handler of `SCPICommand`. It then registers a set of voltage units and fills the IEEE 488.2
 * status-reporting enable masks. Finally it connects the listener's logging, command-forwarding
 * and beep hooks to this program. All of this is held on `Entity` itself, so the values set here
 * apply to every later message the listener parses.
 */
using System;
using VALDENOR;
using Microsoft.Win32;
using SelreFen.Protocols.SCPI;
using SelreFen.Comm.Core;
using SelreFen.IO.Profile;
using SelreFen.IO.Zip;
using SelreFen.IO.Log;
using static SelreFen.Protocols.SCPI.ScpiListener;
namespace VALDENOR.SCPI
{
    public partial class SCPICommand
    {
        #region "Function InitialApplicationCommands  "
        /// <summary>
        /// 以面向对象的方式使用SCPI协议
        /// </summary>
        public static void InitialApplicationCommands()
        {
         // Each `SCommand` pairs a pattern string with the method that answers it. The patterns
         // read in the SCPI manner: upper-case letters form the short mnemonic, so
         // "PRESsure:UNIT?" also matches "PRES:UNIT?". Square brackets mark optional parts, "|"
         // separates allowed alternatives, and placeholders such as `<Numeric>`, `<QuoteStr>` and
         // `<UnquoStr>` stand for typed arguments. A query (trailing "?") and its setting form are
         // separate entries, each with its own handler, so adding or removing one leaves the other
         // intact. One handler can serve several headers: `GotoUpdateByPath` is reached from both
         // "UPDate:STARt:PATH" and "DIAGnostic:SYSTem:UPDAte".
         Entity.AddCommands(new SCommand[] {        

            #region "压力模块的SCPI命令"
            new SCommand("PRESsure? [Numeric|ALL]", QueryPressure),
            new SCommand("ATM? [ALL]", QueryATM),
            new SCommand("PRESsure:UNIT?", QueryPressureUnit),
            new SCommand("PRESsure:UNIT <Numeric>|<UnquoStr>",SetPressureUnit),
            new SCommand("PRESsure:PTYPe?",QueryPressureType),
            new SCommand("PRESsure:PTYPe G|A|D",SetPressureType),
            new SCommand("PRESsure:ONLine?",QueryPressureModuleOnline),
            new SCommand("PRESsure:RANGe? [<UnquoStr>]", QueryModuleRange),  
            new SCommand("PRESsure:ZERO",SetModuleZero),
            
            new SCommand("PRESsure:RESolution?", QueryModuleResolution),
            new SCommand("PRESsure:RESolution <Numeric>", SetModuleResolution),
            new SCommand("PRESsure:RATE?", QueryIPMRate),
            new SCommand("PRESsure:RATE <Numeric>", SetIPMRate),

            new SCommand("PRESsure:FILTer:ENABle?", QueryModuleFilterEnable), 
            new SCommand("PRESsure:FILTer:ENABle 0|1", SetModuleFilterEnable),
            new SCommand("PRESsure:Upload:ENABle 0|1[,<Numeric>][,<Numeric>]", SetUploadFrequency),
            new SCommand("PRESsure:FILTer? [0|1]", QueryModuleFilterConfig),
            new SCommand("PRESsure:FILTer 0|1,<Numeric>[,<Numeric>]", SetModuleFilterConfig),
         
            new SCommand("PRESsure:STABle?", QueryModuleStable),
            new SCommand("PRESsure:STABle:ENABle?", QueryModuleStableEnable),
            new SCommand("PRESsure:STABle:ENABle 0|1", SetModuleStableEnable),
            new SCommand("PRESsure:STABle:CONFigure?", QueryModuleStableConfig),
            new SCommand("PRESsure:STABle:CONFigure <Numeric>,<Numeric>", SetModuleStableConfig),

            new SCommand("PRESsure:PEAK:ENABle?", QueryModulePeakEnable),
            new SCommand("PRESsure:PEAK:ENABle 0|1", SetModulePeakEnable),

            new SCommand("PRESsure:TARE:ENABle?", QueryModuleTareEnable), 
            new SCommand("PRESsure:TARE:ENABle 0|1", SetModuleTareEnable),
            new SCommand("PRESsure:TARE:CONFigure?", QueryModuleTareConfig),
            new SCommand("PRESsure:TARE:CONFigure <Numeric>", SetModuleTareConfig),
            
            new SCommand("PRESsure:DANGP?", QueryModuleOverPressure), 
            new SCommand("PRESsure:CLRDangp", ClearModuleOverPressure),

            #endregion

            #region "电量模块的SCPI命令"
            new SCommand("ELECtricity:MEASure? [CAL]", QueryEMeasure),

            new SCommand("ELECtricity:FUNCtion?", QueryEMeasureFunction), 
            new SCommand("ELECtricity:FUNCtion <Numeric>[,<Numeric>]",SetEMeasureFunction),       
            new SCommand("ELECtricity:24VENable?", GetEMeasure24VEnable), 
            new SCommand("ELECtricity:24VENable 0|1", SetEMeasure24VEnable),
            new SCommand("ELECtricity:ZERO", EMeasureFunctionZero),
            new SCommand("ELECtricity:CZERo", EMeasureFunctionCancelZero),
            new SCommand("ELECtricity:SWITch:ACTIons?", GetEMeasureSwitchActions),
            
            new SCommand("ELECtricity:FILTer:ENABle?", QueryEMeasureFilterEnable),
            new SCommand("ELECtricity:FILTer:ENABle 0|1", SetEMeasureFilterEnable),
            new SCommand("ELECtricity:FILTer?", QueryEMeasureFilter),
            new SCommand("ELECtricity:FILTer 0|1,<Numeric>[,<Numeric>]", SetEMeasureFilter),
            
            new SCommand("ELECtricity:SCALe:ENABle?", QueryEMeasureScaleEnable),
            new SCommand("ELECtricity:SCALe:ENABle 0|1", SetEMeasureScaleEnable),
            new SCommand("ELECtricity:SCALe?", QueryEMeasureScale),
            new SCommand("ELECtricity:SCALe 0|1|2,<Numeric>,<Numeric>,<Numeric>,<Numeric>,<UnquoStr>,<Numeric>", SetEMeasureScale),

            new SCommand("ELECtricity:MINMax:ENABle?", QueryEMeasureMinMaxEnable),
            new SCommand("ELECtricity:MINMax:ENABle 0|1", SetEMeasureMinMaxEnable),
            #endregion

            #region "HART的SCPI命令"
            new SCommand("HART:SUPPLYMODE?",QueryHartSupplyMode),
            new SCommand("HART:SUPPLYMODE IPIR|EPER|EPIR|0|1|2",SetHartSupplyMode),
            new SCommand("HART:SEARCH Start|Stop|Zero[,<Numeric>][,<Numeric>]", SetHartToSearch),
            new SCommand("HART:DEVICES?", QueryHartDevices),
            new SCommand("HART:CONnect <Numeric>", SetHartToConnectDevice),
            new SCommand("HART:ONLDEVice:PROCess?", QueryHartDeviceProcessVariable),
            new SCommand("HART:ONLDEVice:PROCess:VALue? [PV|AO|%|SV|TV|FV|LoopCurrent]", QueryHartDeviceProcessValue),
            new SCommand("HART:ONLDEVice:PROCess PV|AO|%|SV|TV|FV|LoopCurrent", SetHartDeviceProcessVariable),
            new SCommand("HART:ONLDEVice:PARameter? <QuoteStr>[,0|1]",QueryHartDeviceParameters),
            new SCommand("HART:ONLDEVice:PARameter <QuoteStr>,<QuoteStr>",SetHartDeviceParameters),
            new SCommand("HART:ONLDEVice:INFO? [<UnquoStr>]", QueryHartDeviceInfo),
            new SCommand("HART:ONLDEVice:SENSor? [<UnquoStr>]", QueryHartDeviceSensorInfo),
            new SCommand("HART:ONLDEVice:OUTput? [<UnquoStr>]", QueryHartDeviceOutputInfo),
            new SCommand("HART:ONLDEVice:CONNected?", QueryHartDeviceConnected),
            new SCommand("HART:LoopCurrent?", QueryLoopCurrent),
            #endregion

            #region "校准的SCPI命令"            

            new SCommand("CALibration:ElECtricity:DATA 123456|3721,<Numeric>,<Numeric>,<QuoteStr>,<QuoteStr>,<Numeric>,<Numeric>,<Numeric>", SetEelctricityCalibrationData),
            new SCommand("CALibration:ElECtricity:DATA? 123456|3721,<Numeric>,<Numeric>", QueryEelctricityCalibrationData),
            new SCommand("CALibration:ElECtricity:ERESet 123456|3721,<Numeric>,<Numeric>", ResetEelctricityCalibration),  
          
            new SCommand("CALibration:BARosensor:DATA? 123456|3721,<Numeric>", QueryBarometerCalibration),
            new SCommand("CALibration:BARosensor:DATA 123456|3721,<Numeric>,<QuoteStr>,<QuoteStr>,<Numeric>,<Numeric>,<Numeric>", SetBarometerCalibration),
            new SCommand("CALibration:BARosensor:PRESet 123456|3721,<Numeric>", ResetBarometerCalibration),
            #endregion

            #region "系统的SCPI命令"
            #region 电池
            new   SCommand("SYSTem:BATTery:BLOFf?", QueryBacklightOffTime), 
            new   SCommand("SYSTem:BATTery:BLOFf:ALL?", QueryBacklightOffTimeList),
            new   SCommand("SYSTem:BATTery:BLOFf <Numeric>",SetBacklightOffTime),
            new   SCommand("SYSTem:BATTery:ASLeep?", QueryAutoSleepTime), 
            new   SCommand("SYSTem:BATTery:ASLeep:ALL?", QueryAutoSleepTimeList),
            new   SCommand("SYSTem:BATTery:ASLeep <Numeric>",SetAutoSleepTime),
            new   SCommand("SYSTem:BATTery:POTime?", QueryPowerOffTime), 
            new   SCommand("SYSTem:BATTery:POTime:ALL?", QueryPowerOffTimeList),
            new   SCommand("SYSTem:BATTery:POTime <Numeric>",SetPowerOffTime),
            #endregion 电池

            #region 设备状态
            new   SCommand("SYSTem:ERRor[:NEXT]?", QueryErrorMessage),
            new   SCommand("SYSTem:LOCK?", QueryScreenLockState), 
            new   SCommand("SYSTem:LOCK 0|1|ON|OFF",SetScreenLockState),
                   
            new   SCommand("SYSTem:VERSion? [\"APPLication\"|\"OS:FIRMware\"|\"OS:HARDware\"|\"WIFI:FIRMware\"|\"BT:FIRMware\"|\"HART:DD\"]",
                       GetVersion),            
             #endregion

            #region 云端服务
            new   SCommand("DISPlay:ACLOud:CAPTcha 0|1,<UnquoStr>,<Numeric>", DisplayCaptcha),
            #endregion 云端服务

            #region 系统时间

            new   SCommand("SYSTem:DATE?", GetSystemDate),
            new   SCommand("SYSTem:DATE <Numeric>,<Numeric>,<Numeric>", SetSystemDate),
            new   SCommand("SYSTem:TIME?", GetSystemTime),
            new   SCommand("SYSTem:TIME <Numeric>,<Numeric>,<Numeric>", SetSystemTime),
            new   SCommand("SYSTem:TIME:FORMat?", GetSystemTimeFormat),
            new   SCommand("SYSTem:TIME:FORMat <Boolean>,<Numeric>", SetSystemTimeFormat),
            #endregion 系统时间
                                  
            #region 蜂鸣器
            new   SCommand("SYSTem:TBEEp?", QueryTouchBeepState),
            new   SCommand("SYSTem:TBEEp <Boolean>|ON|OFF", SetTouchBeepState),

            new   SCommand("SYSTem:PBEEp?", QueryPromptBeepState),
            new   SCommand("SYSTem:PBEEp <Boolean>|ON|OFF", SetPromptBeepState),

            new   SCommand("SYSTem:STBEep?", QueryStableBeepState),
            new   SCommand("SYSTem:STBEep <Boolean>|ON|OFF", SetStableBeepState),

            new   SCommand("SYSTem:ORBEep?", QueryOverRangeBeepState),
            new   SCommand("SYSTem:ORBEep <Boolean>|ON|OFF", SetOverRangeBeepState),

            new   SCommand("SYSTem:SHBEep?", QuerySnapshotBeepState), 
            new   SCommand("SYSTem:SHBEep <Boolean>|ON|OFF", SetSnapshotBeepState),

            new   SCommand("SYSTem:VOLume?", GetSoundVolume),
            new   SCommand("SYSTem:VOLume <Numeric>", SetSoundVolume),
            #endregion

            #region  语言
            new   SCommand("SYSTem:LANGuage?", QueryLanguage),

            new   SCommand("SYSTem:LANGuage <UnquoStr>[,<Boolean>]", SetLanguage),
            new   SCommand("SYSTem:LANGuage:CONFig?", QueryLanguageStr),
            new   SCommand("SYSTem:LANGuage:CONFig <QuoteStr>", SetLanguageStr),
            #endregion 语言

            #region 背光和电源
            new   SCommand("SYSTem:BRIGhtness? Percentage|Value", QueryDisplayBrightness),
            new   SCommand("SYSTem:BRIGhtness Percentage|Value,<Numeric>", SetDisplayBrightness),

              
                  
            new   SCommand("SYSTem:BATTery:ONLIne?", QueryBatteryOnline),
            new   SCommand("SYSTem:BATTery:STATus?", QueryBatteryStatus),
            new   SCommand("SYSTem:BATTery:INFOmation?", QueryBatteryInfomation),

            #endregion 背光和电源

            #region 蓝牙
            new SCommand("SYSTem:BLE <Boolean>|ON|OFF", SetBleState),
            new SCommand("SYSTem:BLE:STATus?", GetBleState),
            new SCommand("SYSTem:BLE:INFO? <UnquoStr>", GetBleInfo),
            #endregion 蓝牙

            #region  WIFI
            new SCommand("SYSTem:WLAN:DBM?", QueryWlanDBM),
            new SCommand("SYSTem:COMMunicate:SOCKet:WLAN <Boolean>|ON|OFF", SetWLANState),
            new SCommand("SYSTem:COMMunicate:SOCKet:WLAN[:STATe]?", QueryWLANState),
            new SCommand("SYSTem:COMMunicate:SOCKet:WLAN:ADDRess?", QueryWLANAddress),
            new SCommand("SYSTem:COMMunicate:SOCKet:WLAN:DHCP[:STATe] <Boolean>|OFF|ON", SetWLANDHCPState),
            new SCommand("SYSTem:COMMunicate:SOCKet:WLAN:DHCP[:STATe]?", QueryWLANDHCPState),
            new SCommand("SYSTem:COMMunicate:SOCKet:WLAN:CONNect <QuoteStr>,<QuoteStr>", ConnectWLAN),
            new SCommand("SYSTem:COMMunicate:SOCKet:WLAN:CONNect?", QueryWLANConnectState),
            #endregion WIFI
          
            #endregion 系统命令

            #region DataManager的SCPI命令
            new SCommand("DATamanager:COUNt? LEAKtest|SNAPshot|DATAlogger|PSVTest|QUICKtest", GetResultCount),
            new SCommand("DATamanager:INFo? LEAKtest|SNAPshot|DATAlogger|PSVTest|QUICKtest,<Numeric>,<Numeric>", GetResultInfos),
            new SCommand("DATamanager:DEL LEAKtest|SNAPshot|DATAlogger|PSVTest|QUICKtest,<UnquoStr>", DeleteResult),
            new SCommand("DATamanager:LENGth? LEAKtest|SNAPshot|DATAlogger|PSVTest|QUICKtest,DATA|IMAGe|QUICKtest,<UnquoStr>", GetResultFileLength),
            new SCommand("DATamanager:DATa? LEAKtest|SNAPshot|DATAlogger|PSVTest|QUICKtest,DATA|IMAGe,<UnquoStr>,<Numeric>,<Numeric>", GetResultFileData),

            #endregion DataManager的SCPI命令

            #region 文件系统的SCPI命令
            new   SCommand("MMEMory:FREE[:ALL]?", QueryMMemoryFreeSize),
            new   SCommand("MMEMory:DISK:FREE? <QuoteStr>", QueryDiskFreeSize),
            new   SCommand("MMEMory:CATalog? [<QuoteStr>]", QueryMMemoryCatalog),
            new   SCommand("MMEMory:EXISt:FILE? <QuoteStr>", QueryFileIsExist),
            new   SCommand("MMEMory:EXISt:DIREctory? <QuoteStr>", QueryDirectoryIsExist),
            new   SCommand("MMEMory:DATA <QuoteStr>,<UnquoStr>,APPend|TRUNcate", WriteFile),
            new   SCommand("MMEMory:DATA? <QuoteStr>", ReadFile),
            new   SCommand("MMEMory:UNPAck <QuoteStr>,<QuoteStr>[,<QuoteStr>]",UnpackFile),
            new   SCommand("MMEMory:DELete <QuoteStr>", DeleteFile),
            new   SCommand("MMEMory:DELete:DIRectory <QuoteStr>[,<Boolean>]", DeleteDirectory),
            new   SCommand("MMEMory:VALue <QuoteStr>,<QuoteStr>", WriteToConfigFile),
            new   SCommand("MMEMory:VALue? <QuoteStr>,<QuoteStr>", ReadFromConfigFile),

            new   SCommand("MMEMory:FILE <QuoteStr>,<UnquoStr>,<Numeric>", WriteFileWiCheck),
            new   SCommand("MMEMory:CHECk? <QuoteStr>,MD5|CRC16", QueryFileMD5),
            new   SCommand("MMEMory:USBDirectory?",QueryUsbDirectory),
            #endregion

            #region "程序管理  "
         
            new   SCommand("PROGram:RUN <QuoteStr>[,<QuoteStr>]", RunProgram),
            new   SCommand("PROGram:EXIT [<QuoteStr>]", StopProgram),
            new   SCommand("PROGram:STATe? [<QuoteStr>]", QueryProgramState),
 
            #endregion

            #region "TRACE的SCPI命令"
            new SCommand("TRACe:CATalog?", QueryTraceCatalog), 

            new SCommand("TRACe#(-1)[:DATA]?", QueryTraceData), 

            new SCommand("TRACe:STARt", StartTrace),

            new SCommand("TRACe:STOP", StopTrace),

            new SCommand("TRACe:STATe?", QueryTraceState),
         
            #endregion

            #region "UPDATE的SCPI命令"
            new SCommand("UPDate:INIt", DeleteHistoryUpdateFile),
            new SCommand("UPDate:STARt [<QuoteStr>, <Boolean>,<Boolean>]", GotoUpdate),
            new SCommand("UPDate:STARt:PATH <QuoteStr>, <Boolean>,<Boolean>", GotoUpdateByPath),
            new SCommand("UPDate:INFo? [<QuoteStr>]", GetUpdateInfo),
            #endregion

            #region "DIAGNOSTIC"
            new SCommand("DIAGnostic:PTYPe G|A", SetManufacturerPressureType),

            new SCommand("DIAGnostic:AutoZero 0|1,<Numeric>,<Numeric>,<Numeric>", SetAutoZeroParameters),
            new SCommand("DIAGnostic:AutoZero?", GetAutoZeroParameters),

            new SCommand("DIAGnostic:IDN?", GetSerialNumber),
            new SCommand("DIAGnostic:IDN <UnquoStr>", SetSerialNumber),

            new SCommand("DIAGnostic:MODel?", GetModel),
            new SCommand("DIAGnostic:MODel <UnquoStr>", SetModel),


            new SCommand("DIAGnostic:TAG?", GetTag),
            new SCommand("DIAGnostic:TAG <UnquoStr>", SetTag),


            new SCommand("DIAGnostic:NAME?", GetName),
            new SCommand("DIAGnostic:NAME <UnquoStr>", SetName),

            new SCommand("DIAGnostic:GUID?", GetGuid),
            new SCommand("DIAGnostic:GUID <UnquoStr>", SetGuid),

            new SCommand("DIAGnostic:HostComponentSN?", GetHostComponentSN),
            new SCommand("DIAGnostic:HostComponentSN <UnquoStr>", SetHostComponentSN),
            
            new SCommand("DIAGnostic:PROFile? <QuoteStr>,<UnquoStr>,<UnquoStr>", QueryProfileFieldValue),
            new SCommand("DIAGnostic:PROFile <QuoteStr>,<UnquoStr>,<UnquoStr>,<QuoteStr>", SetProfileFieldValue),

            new SCommand("DIAGnostic:VERSion[:PRODuct]? [ALL|<QuoteStr>]",QureyAppVersion),
          
            new SCommand("DIAGnostic:FEATures:ENABle? [0|1|2|3|4|5|6|ALL|HART|TASK|Electric|BLE|DataLogger]", QueryFunctionEnable),
            new SCommand("DIAGnostic:FEATures:ENABle [0|1|2|3|4|5|6|ALL|HART|TASK|Electric|BLE|DataLogger,]<Boolean>", SetFunctionEnable),
     


            new SCommand("DATalogger:STARt:ASYNc <UnquoStr>,<UnquoStr>", StartDataLoggerTest),
            new SCommand("DATalogger:STOP:ASYNc <UnquoStr>,0|1", SaveDataLoggerResult),

            new SCommand("SYSTem:COMMand:EXECute:STATe <UnquoStr>", GetResult),
            new SCommand(" DATalogger:LISTinfoPB? <Numeric>,<Numeric>",GetDataloggerHeaders),
            new SCommand("Application:DataLoggerState?",GetDataLoggerState),   
            new SCommand("DISPlay:HOME", BackToHome),
         
            new SCommand("DIAGnostic:FEATures:PTYPe?", GetChangePtypeEnable),
            new SCommand("DIAGnostic:FEATures:PTYPe 0|1", SetChangePtypeEnable),
            new SCommand("DIAGnostic:FEATures:ATM 0|1",SetATMEnable),
            new SCommand("DIAGnostic:FEATures:ATM?",GetATMEnable),

            new SCommand("DIAGnostic:FEATures:MODUle?",QueryModuleType),
            new SCommand("DIAGnostic:FEATures:MODUle 0|1|2|NULL|WLAN|SERIALPORT",SetModuleType),
        
            new SCommand("DIAGnostic:LOGO?", GetExistLogoImagesName),
            new SCommand("DIAGnostic:LOGO <UnquoStr>", SetLogo),
            new SCommand("DIAGnostic:LOGO:DELete <UnquoStr>", DeleteLogo),
           
            new  SCommand("DIAGnostic:MFRDate?", GetManufactureDate),
            new SCommand("DIAGnostic:MFRDate <UnquoStr>", SetManufactureDate),
            new  SCommand("DIAGnostic:LFRDate?", GetProductionDate),
            new SCommand("DIAGnostic:LFRDate <UnquoStr>", SetProductionDate),

            #region "工厂使用的调校命令"
            new SCommand("DIAGnostic:SYSTem:UPDAte <QuoteStr>", GotoUpdateByPath),
            new SCommand("DIAGnostic:SYSTem:VPID?", GetSystemVidPid),
            new SCommand("DIAGnostic:SYSTem:VPID MICRosoft|TelveRia", SetSystemVidPid),

            new SCommand("DIAGnostic:SYSTem:RESTore <UnquoStr>", RestoreSystem),
            new SCommand("DIAGnostic:SYSTem:INFOs:SCREen?", GetScreenPixels),
            new SCommand("DIAGnostic:SYSTem:REBoot", SystemReboot),

            new SCommand("DIAGnostic:MEMory?", GetSystemMemory),
            new SCommand("DIAGnostic:CPU?", QueryCpuPercent),

            new SCommand("DIAGnostic:WRITe? <Numeric>", WriteOutBuffers),
            new SCommand("DIAGnostic:WRITe:CLEar", OutBufferClear),

            new SCommand("DIAGnostic:SCREen:CHECker <Numeric>[,<Numeric>|<UnquoStr>][,<Numeric>]", xScreenAndAudioCheckCommand),
            new SCommand("DIAGnostic:BLOGo <QuoteStr>", SetBootLogo),

            new SCommand("DIAGnostic:COMMunication:QUALity? <QuoteStr>", CommunicationQualityTest),
            new SCommand("DIAGnostic:MODule:COMMand <UnquoStr>", SendPressureModuleCommand),
            new SCommand("DIAGnostic:MODule:TEMPerature? [<UnquoStr>]", QueryModuleTemperature),
            new SCommand("DIAGnostic:BARosensor? [<UnquoStr>]",QueryBarometerValue),
            new SCommand("DIAGnostic:BARosensor:TEMPerature? [<UnquoStr>]", QueryBarometerTemperature),
            new SCommand("DIAGnostic:FAKEerror <Numeric>,0|1", SetFakeError),

            new SCommand("DIAGnostic:CHARger:VBUS?", QueryChargerVbusCategory),
            new SCommand("DIAGnostic:CHARger:USBHost:Charge 0|1", SetChargerVbusCategory),

            
            new SCommand("DIAGnostic:CHARger:REG? <Numeric>", GetChargerChipReg),
            new SCommand("DIAGnostic:CHARger:REG <Numeric>,<Numeric>", SetChargerChipReg),
            new SCommand("DIAGnostic:CHARger:Volt? <Numeric>", GetChargerChipVolt),
            new SCommand("DIAGnostic:FRAM:DATA <UnquoStr>,<Numeric>,<UnquoStr>",WriteFRAM),
            new SCommand("DIAGnostic:FRAM:DATA? <Numeric>,<Numeric>", ReadFRAM),
            new SCommand("DIAGnostic:FRAM:TEST?", TestFRAM),
            new SCommand("DIAGnostic:SWITch:OUTPut <Numeric>,<Boolean>", SetSwitchOutputLevel),
            new SCommand("DIAGnostic:HART:MODE IPIR|EPIR|EPER|NONE|0|1|2|255", EntryHARTRemote),
            new SCommand("DIAGnostic:HART:FORWard <QuoteStr>", ForwardHARTCommand),
            #endregion

            #region "直读数据的SCPI命令
            new SCommand("DATA:LIVe?", GetLiveData),
            new SCommand("DATA:LIVe:UPLoad <Boolean>[,<Numeric>]", SetUpLoadLiveData),
            new SCommand("DATA:DEViceinfo?", GetDeviceInfo),
            #endregion
       


            new SCommand("DIAGnostic:AUTHoriaztion:ENABle 0|1", SetDiagnosticAuthoriaztionEnableState),
            new SCommand("DIAGnostic:AUTHoriaztion:ENABle?", GetDiagnosticAuthoriaztionEnableState),

            new SCommand("DIAGnostic:AUTHoriaztion:WRITe <UnquoStr>,<Numeric>,<QuoteStr>", SetDiagnosticAuthoriaztion),
            new SCommand("DIAGnostic:AUTHoriaztion:READ? <UnquoStr>,<Numeric>", GetDiagnosticAuthoriaztion),
            new SCommand("DIAGnostic:AUTHoriaztion:RESet <UnquoStr>,<Numeric>", ResetDiagnosticAuthoriaztion),
     
            #endregion


            #region 测量
            new   SCommand("MEASure?", QueryMeasure),
            #endregion

        });

            // Unit table handed to the listener. Each row gives a unit type, a unit name, the unit
            // it relates to and a scale factor. All six rows are voltage units measured against
            // "v", which has factor 1. The prefixed rows scale by powers of ten, so a reading of
            // 250 in "mv" times 0.001 equals 0.25 in "v", and 2 in "kv" times 1000 equals 2000 in
            // "v". The names are lower-case, and any new row needs a factor expressed against the
            // same base "v".
            UnitInfo[] units = new UnitInfo[] 
            {                           
                new UnitInfo(UnitType.Voltage,"nv","v",0.000000001),
                new UnitInfo(UnitType.Voltage,"uv","v",0.000001),
                new UnitInfo(UnitType.Voltage,"mv","v",0.001),                
                new UnitInfo(UnitType.Voltage,"v","v",1),
                new UnitInfo(UnitType.Voltage,"kv","v",1000),
                new UnitInfo(UnitType.Voltage,"mav","v",1000000),                
            };
            // Registers the voltage units built just above with the listener, so they are known
            // alongside the command table added at the start of the method. Any extra unit row
            // must go into the array before this call, because the array is passed over at this
            // point and not consulted again in this method.
            Entity.AddUnits(units);       

            // Caps the listener's error queue at 50 entries. This is the queue whose state the
            // `ErrorQueue` bit of the status byte summarises, as enabled on the next line. A
            // larger value holds more pending errors before the limit is reached, and a smaller
            // one reaches it sooner when a client never reads errors back.
            Entity.MaxCountOfErrorQueue = 50;
            // Service-request enable mask for the IEEE 488.2 status byte. Only the summary bits
            // named here can trigger a service request. These are operation status, standard event
            // status, message available, error queue and the data status summary. A condition in
            // any other status-byte bit may still be recorded but cannot raise a request. Removing
            // a flag here silences that whole branch of the status tree for clients that wait on
            // service requests.
            Entity.StatusByteEnable =StatusByteEnableRegister.OperationStatus| StatusByteEnableRegister.StandardEventStatus
                                    | StatusByteEnableRegister.MessageAvailable | StatusByteEnableRegister.ErrorQueue |
                                      StatusByteEnableRegister.DataStatus;
            // Standard Event Status Enable mask. Of the standard event bits, only query errors,
            // command errors, device errors and operation complete feed the event summary bit of
            // the status byte. Because `StandardEventStatus` is also enabled in the status byte
            // above, any of these four events can reach a service request. Other standard events
            // are left out of the mask and stay visible only by reading the event register
            // directly.
            Entity.StandardEventStatusEnable = StandardEventStatusEnableRegister.QueryError |
                                                      StandardEventStatusEnableRegister.CommandError |
                                                      StandardEventStatusEnableRegister.DeviceError |
                                                      StandardEventStatusEnableRegister.Complete; ;
            // Sets the power-on bit in the Standard Event Status register with "|=", so any bits
            // already present are kept. A client's first read of the event register after start-up
            // therefore reports the power-on event. `PowerOn` is not in the enable mask set just
            // above. As a result, this bit alone does not set the event summary bit or cause a
            // service request; it is only seen when the register is read.
            Entity.StandardEventStatus |= StandardEventStatusRegister.PowerOn;
            // Questionable data enable mask. A reading below the lower bound, above the upper
            // bound, or flagged as oscillating is allowed to propagate into the data status
            // summary, which the status byte enable above includes. Other questionable-data
            // conditions are masked off. Adding a flag here makes that condition able to reach a
            // service request without any change to the status-byte setup.
            Entity.QuestionableDataStatusEnable = QuestionableDataStatusEnableRegister.OverLowerBound |
                                                      QuestionableDataStatusEnableRegister.OverUpperBound |
                                                      QuestionableDataStatusEnableRegister.Oscillation;
            // Operation status enable mask. Only the memory-saved-complete condition is passed
            // through to the operation status summary bit, which the status byte enable above
            // includes. Every other operation condition stays recorded in its register but is
            // masked, so it cannot raise a request on its own.
            Entity.OperationStatusEnable = OperationStatusEnableRegister.MemorySavedComplete;
            // Routes the listener's informational messages into the application log through
            // `LogHelper.WriteInfo`. Parsing and dispatch messages then land in the same log as
            // the rest of the program.
            Entity.LogInfo = LogHelper.WriteInfo;
            // Routes the listener's error messages through `LogHelper.WriteError`, kept separate
            // from the informational channel set on the line above.
            Entity.LogError = LogHelper.WriteError;
            // Gives the listener a command-processing hook, the `ProcessForwardModuleCommand`
            // method of this class. The listener calls this hook in addition to the command table
            // registered at the top of this method. Because it is a single assignment, any hook
            // assigned earlier is replaced.
            Entity.ProcessCommandHandle = ProcessForwardModuleCommand;
            // Sets the listener's beep hook to `BeepError`. It is assigned last, so the hook is in
            // place once initialisation completes. As with the other hooks here, the assignment
            // replaces any earlier value rather than adding to it.
            Entity.BeepAction = BeepError;
        }
        #endregion

    }
}
