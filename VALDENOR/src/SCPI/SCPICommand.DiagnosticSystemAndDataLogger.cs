/*
 * Implements SCPI command handlers for the instrument's system and data-logger commands. Each
 * handler reads its arguments from commandInfo.ParamInfo, reads or changes the shared
 * Settings.VALDENORHost flags or calls platform helpers, and writes any reply with
 * ScpiListener.Entity.WriteToOutBuffer. On bad input a handler queues an error with
 * AddMessageToErrorQueue and returns false. The data logger is driven in order: START configures
 * it and opens LoggerRunningForm, QUERY reports its state, and STOP saves or abandons the run.
 * START and STOP record the caller's GUID in ExecuteResults so a later GetResult call can confirm
 * that the command ran.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SelreFen.Protocols.SCPI;
using SelreFen.OS;
using SelreFen.OS.Platform;
using VALDENOR.Communication.Comm;
using VALDENOR.Core;
using VALDENOR.Core.DataManager;
using VALDENOR.Core.Settings;
using Settings = VALDENOR.Core.Settings;
using System.Text.RegularExpressions;
using VALDENOR.CloudClient.MqttR.Serialization;
using VALDENOR.UI.DataLogger;
using VALDENOR.UI.Base;
using VALDENOR.UI.QuickTest;
using VALDENOR.Module.Pressure;
using VALDENOR.Windows.Forms;

using VALDENOR.Core.Platform;
using VALDENOR.Resources.Strings;
using VALDENOR.Module.Base;
using SelreFen.Application.Core;
using SelreFen.Comm.Core;

namespace VALDENOR.SCPI
{
    public partial class SCPICommand
    {
        #region function
        /// <summary>
        /// SYST:FUNC? 0:Enable 1:Disable accounding to functions, in this function all settings are covered but electrical settings
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool QueryFunctionEnable(CommandInfo commandInfo)
        {
            // The selector is upper-cased, so "hart" and "HART" both match. An empty selector
            // falls into the same case as "0" and "ALL".
            switch (commandInfo.ParamInfo[0].Value.ToUpper())
            {
                case "":
                case "0":
                case "ALL":
                    // Five flags are written as a comma-separated line in a fixed order: HART,
                    // TASK, ELECTRIC, BLE, DATALOGGER. For example, all enabled except BLE gives
                    // "1,1,1,0,1".
                    ScpiListener.Entity.WriteToOutBuffer(string.Format("{0},{1},{2},{3},{4}",
                                                                    Settings.VALDENORHost.HARTEnable ? "1" : "0",
                                                                    Settings.VALDENORHost.TASKEnable ? "1" : "0",
                                                                    Settings.VALDENORHost.ElectricEnable ? "1" : "0",
                                                                    Settings.VALDENORHost.BTEnable ? "1" : "0",
                                                                    Settings.VALDENORHost.DLEnable ? "1" : "0"));
                    break;
                case "1":
                case "HART":
                    ScpiListener.Entity.WriteToOutBuffer(Settings.VALDENORHost.HARTEnable ? "1" : "0");
                    break;
                case "2":
                case "TASK":
                    ScpiListener.Entity.WriteToOutBuffer(Settings.VALDENORHost.TASKEnable ? "1" : "0");
                    break;
                case "3":
                case "ELECTRIC":
                    ScpiListener.Entity.WriteToOutBuffer(Settings.VALDENORHost.ElectricEnable ? "1" : "0");
                    break;
                case "4":
                case "BLE":
                    ScpiListener.Entity.WriteToOutBuffer(Settings.VALDENORHost.BTEnable ? "1" : "0");
                    break;
                case "5":
                case "DATALOGGER":
                    ScpiListener.Entity.WriteToOutBuffer(Settings.VALDENORHost.DLEnable ? "1" : "0");
                    break;
                default:
                    // Any other selector, such as "6", is rejected without writing a reply.
                    AddMessageToErrorQueue(ExecutionError.Invalid_parameters, commandInfo);
                    return false;
            }
            return true;
        }

        /// <summary>
        /// CONF:DATA GUID,"configcmd"  கூFormat : Base64String(Serializer(configcmd))
        /// </summary>
        /// <param name="configCmd"></param>
        /// <returns></returns>
        private static bool ConfigDataLogger(LoggerConfigPB configCmd)
        {
            try
            {
                // The saved profile is loaded first, so settings that the command does not carry
                // keep their stored values.
                LoggerConfig loggerconfig = new LoggerConfig();
                LoggerConfig.LoadProfile(out loggerconfig);
                loggerconfig.IntervalMilliSeconds = (int)configCmd.IntervalMilliseconds;
                loggerconfig.TotalSeconds = (int)configCmd.TestTimeSeconds;
                // The sample count is the test time divided by the interval in seconds. For
                // example, 600 s at 500 ms gives 600 / 0.5 = 1200 samples; the division is done in
                // double and truncated to int.
                int samples = (int)(loggerconfig.TotalSeconds / (loggerconfig.IntervalMilliSeconds / 1000.0));
                loggerconfig.Samples = samples;
                loggerconfig.PType = configCmd.PressureType;
                loggerconfig.NeedRecordAtm = configCmd.RecordATMPressure;
                loggerconfig.IsRelativeTime = configCmd.IsRelativeTime;
                loggerconfig.EFuncType = configCmd.ElectricalChannelType;
                loggerconfig.UnitID = configCmd.PressureUnit;
                // save
                LoggerRunningForm.name = configCmd.Name;
                LoggerRunningForm.person = configCmd.Operator;
                LoggerRunningForm.config = loggerconfig;
                // Persists both the merged config and the raw command. Any exception in this
                // method is swallowed and reported only as a false return.
                LoggerConfig.SaveConfigCMD(loggerconfig, configCmd);

                return true;
            }
            catch
            { return false; }
        }

        /// <summary>
        /// Keeps a bounded queue of GUIDs for completed commands. The oldest entry is dropped only
        /// when the count is already above 10, so the queue settles at 11 entries: at 11 it
        /// dequeues to 10, then enqueues back to 11.
        /// </summary>
        public static void SetResultPass(string guid)
        {
            if (ExecuteResults.Count > 10)
            {
                ExecuteResults.Dequeue();
            }
            ExecuteResults.Enqueue(guid);
        }

        /// <summary>
        /// Reports whether the GUID is among the recently recorded ones. A GUID that has aged out
        /// of the queue reads as not passed.
        /// </summary>
        public static bool GetResultPass(string guid)
        {
            if (ExecuteResults.Count > 0 && ExecuteResults.Contains(guid))
                return true;
            return false;
        }

        /// <summary>
        /// START:DATA GUID,Base64 String  கூFormat : Base64String(Serializer(configcmd))
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool StartDataLoggerTest(CommandInfo commandInfo)
        {
            try
            {
                // The first parameter is the caller's GUID and the second is the Base64 config.
                string GuidString = commandInfo.ParamInfo[0].Value;
                // If the logger window is already open, the GUID is recorded as passed without
                // decoding or applying the new config.
                if (LoggerRunningForm.IsShowed)
                {
                    SetResultPass(GuidString);
                    return true;
                }
                // Starting is refused when some other window is in the foreground. A zero
                // foreground handle, or the main window found by its title, lets the start go
                // ahead.
                IntPtr target = Native.FindWindow(null, "VALDENOR");
                IntPtr foregroundHWND = Native.GetForegroundWindow();
                if (foregroundHWND != IntPtr.Zero && foregroundHWND != target)
                {
                    AddMessageToErrorQueue(ExecutionError.Cannot_execute_command, commandInfo);
                    ScpiListener.Entity.WriteToOutBuffer("Please go to mainform to start");
                    return false;
                }
                string paras = commandInfo.ParamInfo[1].Value;
                // Base64 text is decoded to bytes and then deserialized into LoggerConfigPB. A
                // malformed string throws here, and the outer catch returns false with no queued
                // error.
                byte[] paradata = Convert.FromBase64String(paras);
                LoggerConfigPB LoggerconfigCMD = new ProtobufSerializer().Deserialize<LoggerConfigPB>(paradata);

                ConfigDataLogger(LoggerconfigCMD);
                // The dialog is shown on the UI thread of the main form, because this handler runs
                // on the SCPI side.
                UIHelper.UIThread(ucStatusBar.Entity.MainForm, () => ((ucForm)LoggerRunningForm.Entity).ShowDialog());
                SetResultPass(GuidString);
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Get DataLogger state: QUERY:DATA?    கூReturn: running,finished
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool GetDataLoggerState(CommandInfo commandInfo)
        {
            try
            {
                // Writes the enum name of the form's RunningState as the reply.
                ScpiListener.Entity.WriteToOutBuffer(LoggerRunningForm.Entity.RunningState.ToString());
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// STOP:DATA GUID,1:Save 0:Give up    கூStop data recording kept result
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool SaveDataLoggerResult(CommandInfo commandInfo)
        {
            // STOP is accepted only while the logger window is open; otherwise
            // Cannot_execute_command is queued.
            if (!LoggerRunningForm.IsShowed)
            {
                AddMessageToErrorQueue(ExecutionError.Cannot_execute_command, commandInfo);
                return false;
            }
            string GuidString = commandInfo.ParamInfo[0].Value;

            //stop
            LoggerRunningForm.Entity.Stop();
            System.Threading.Thread.Sleep(200);
            // Only the exact value "1" saves. Any other value, including "0" or an empty string,
            // abandons the run.
            if (commandInfo.ParamInfo[1].Value == "1")
            {
                try
                {
                    UIHelper.UIThread(LoggerRunningForm.Entity, () =>
                    {
                        LoggerRunningForm.Entity.Save();
                        // Setting DialogResult on a modal form closes it, which returns control
                        // from the ShowDialog opened by StartDataLoggerTest.
                        LoggerRunningForm.Entity.DialogResult = System.Windows.Forms.DialogResult.OK;
                    });
                    SetResultPass(GuidString);
                    return true;
                }
                catch { return false; }

            }
            else
            {
                // Abandon has no try/catch, unlike the save branch, so exceptions here leave this
                // method.
                UIHelper.UIThread(LoggerRunningForm.Entity, () =>
                {
                    LoggerRunningForm.Entity.Abandon();
                    LoggerRunningForm.Entity.DialogResult = System.Windows.Forms.DialogResult.OK;
                });
                SetResultPass(GuidString);
                return true;
            }
        }

        private static bool BackToHome(CommandInfo commandInfo)
        {
            // Asks ucFormManager to return to the main screen, marshalled onto the main form's UI
            // thread.
            UIHelper.UIThread(Program.Mainform, ucFormManager.BackToMain);
            return true;
        }

        private static bool GetResult(CommandInfo commandInfo)
        {
            // Returns true only when this GUID was recorded by SetResultPass, for example after
            // START or STOP. It writes no reply and queues no error when the GUID is unknown.
            string guid = commandInfo.ParamInfo[0].Value;
            return GetResultPass(guid);
        }

        /// <summary>
        /// FETCH:DATA<start>,<count>"Returns dataloggerresult headers that are computed with count from start 
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool GetDataloggerHeaders(CommandInfo commandInfo)
        {
            // The data view is used only as a presence check further down; the header data comes
            // from DataLoggerDataMgr.
            IDataView idv = GetIDataView("DATALogger");
            int Start = 0;
            int Count = 0;
            try
            {
                // Start and count must both be integers, such as "0" and "20"; a parse failure
                // queues Invalid_parameters.
                Start = int.Parse(commandInfo.ParamInfo[0].Value);
                Count = int.Parse(commandInfo.ParamInfo[1].Value);
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.Invalid_parameters, commandInfo);
                return false;
            }
            List<string> HeaderNames = new List<string>();
            HeaderNames = DataLoggerDataMgr.GetResultInfosPB(Start, Count);
            if (idv != null)
            {
                string SemiColonString = string.Format(@"{0}{1}", ',', '\u00A0');
                ScpiListener.Entity.WriteToOutBuffer((string.Join(SemiColonString, HeaderNames.ToArray())));
                return true;
            }
            AddMessageToErrorQueue(ExecutionError.Invalid_parameters, commandInfo);
            return false;

        }

        /// <summary>
        /// SYST:FUNC:EN:0(1):0/1  源0 all (but electric) enable/disable; 1 hart; 2 Task; 3 electric; 4 ble; 5 Datalogger; 
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool SetFunctionEnable(CommandInfo commandInfo)
        {
            // Only "1" enables; any other second parameter disables.
            bool enable = commandInfo.ParamInfo[1].Value == "1";
            switch (commandInfo.ParamInfo[0].Value.ToUpper())
            {
                case "":
                case "0":
                case "ALL":
                    // "ALL" sets DLEnable, BTEnable, TASKEnable and HARTEnable. ElectricEnable is
                    // left unchanged and is set only through selector "3" or "ELECTRIC".
                    Settings.VALDENORHost.DLEnable = Settings.VALDENORHost.BTEnable = Settings.VALDENORHost.TASKEnable = Settings.VALDENORHost.HARTEnable = enable;
                    break;
                case "1":
                case "HART":
                    Settings.VALDENORHost.HARTEnable = enable;
                    break;
                case "2":
                case "TASK":
                    Settings.VALDENORHost.TASKEnable = enable;
                    break;
                case "3":
                case "ELECTRIC":
                    Settings.VALDENORHost.ElectricEnable = enable;
                    break;
                case "4":
                case "BLE":
                    Settings.VALDENORHost.BTEnable = enable;
                    break;
                case "5":
                case "DATALOGGER":
                    Settings.VALDENORHost.DLEnable = enable;
                    break;
                default:
                    AddMessageToErrorQueue(ExecutionError.Invalid_parameters, commandInfo);
                    return false;
            }
            return true;
        }

        /// <summary>
        /// SYST:MODU:TYPE? 0:null 1:wlan 2:uart
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool QueryModuleType(CommandInfo commandInfo)
        {
            // Writes the ExternalModuleType value with ToString, so the reply is the enum name
            // rather than the number.
            ScpiListener.Entity.WriteToOutBuffer(Settings.VALDENORHost.ExternalModule.ToString());
            return true;
        }

        /// <summary>
        /// SYST:PTCHANGE:EN:0/1 : 1=Enable, 0=Disable
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool SetChangePtypeEnable(CommandInfo commandInfo)
        {
            // Only "1" enables; any other value turns PType change support off.
            bool enable = commandInfo.ParamInfo[0].Value == "1";
            Settings.VALDENORHost.IsSupportPTypeChange = enable;
            return true;
        }

        /// <summary>
        /// SYST:ATM:EN:0/1 : 1=Enable, 0=Disable
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool SetATMEnable(CommandInfo commandInfo)
        {
            // Only "1" enables; any other value turns ATM off.
            bool enable = (commandInfo.ParamInfo[0].Value == "1");
            Settings.VALDENORHost.ATMEnable = enable;
            return true;
        }

        /// <summary>
        /// SYST:ATM:EN?
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool GetATMEnable(CommandInfo commandInfo)
        {
            string enableString = Settings.VALDENORHost.ATMEnable ? "1" : "0";
            ScpiListener.Entity.WriteToOutBuffer(enableString);
            return true;
        }

        /// <summary>
        /// Get SYST:PTCHANGE:EN:0/1 1 = Enable, 0 = Disable
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool GetChangePtypeEnable(CommandInfo commandInfo)
        {
            string enableString = Settings.VALDENORHost.IsSupportPTypeChange ? "1" : "0";
            ScpiListener.Entity.WriteToOutBuffer(enableString);
            return true;
        }

        /// <summary>
        /// SYST:MODU:TYPE 0/null/1/wlan/2/uart
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool SetModuleType(CommandInfo commandInfo)
        {
            // The previous type is kept so the clients are restarted only when the type actually
            // changes.
            ExternalModuleType  oldModuleType = Settings.VALDENORHost.ExternalModule;
            switch (commandInfo.ParamInfo[0].Value.ToUpper())
            {
                case "0":
                case "NULL":
                    Settings.VALDENORHost.ExternalModule = ExternalModuleType.NULL;
                    break;
                case "1":
                case "WLAN":
                    Settings.VALDENORHost.ExternalModule = ExternalModuleType.WLAN;
                    break;
                case "2":
                // The text alias here is "SERIALPORT". Numeric "2" selects the same type.
                case "SERIALPORT":
                    Settings.VALDENORHost.ExternalModule = ExternalModuleType.SerialPort;
                    break;
                default:
                    AddMessageToErrorQueue(ExecutionError.Invalid_parameters, commandInfo);
                    return false;
            }
            // The old module's client is shut down first (false), then after a 500 ms pause the
            // new one is started (true). NULL has no client on either side, so switching to or
            // from NULL runs only one of the two steps.
            if (oldModuleType != Settings.VALDENORHost.ExternalModule)
            { 
                switch (oldModuleType)
                {
                    case ExternalModuleType.WLAN:
                        CommClients.InitialWGM110(false);
                        break;
                    case ExternalModuleType.SerialPort:
                        CommClients.InitializeRS232Client(false);
                        break;
                }
                System.Threading.Thread.Sleep(500);
                switch (Settings.VALDENORHost.ExternalModule)
                {
                    case ExternalModuleType.WLAN:
                        CommClients.InitialWGM110(true);
                        break;
                    case ExternalModuleType.SerialPort:
                        CommClients.InitializeRS232Client(true);
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// SYST:LOGO:DIR? 
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool GetExistLogoImagesName(CommandInfo commandInfo)
        {
            // Logos are looked up in a Logo folder under the startup path.
            string srcDir = string.Format(@"{0}\Logo\", Utility.StartupPath);
            if (!Directory.Exists(srcDir))
            {
                AddMessageToErrorQueue(CustomError.Directory_not_exist, commandInfo);
                return false;
            }
            FileInfo[] files = new DirectoryInfo(srcDir).GetFiles();
            string logoNames = string.Empty;
            foreach (FileInfo fi in files)
            {
                // Every file name is quoted and followed by a comma, including the last one. For
                // example, two files give "\"a.bmp\",\"b.bmp\",".
                logoNames += string.Format("\"{0}\",", fi.Name);
            }
            // An empty folder gives the reply "No Logos" instead of an empty string.
            ScpiListener.Entity.WriteToOutBuffer(string.IsNullOrEmpty(logoNames) ? "No Logos" : logoNames);
            return true;
        }

        /// <summary>
        /// SYST:LOGO:SET <logoname>
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool SetLogo(CommandInfo commandInfo)
        {
            string srcDir = string.Format(@"{0}\Logo\", Utility.StartupPath);
            // The argument is expected wrapped in one character on each side, usually quotes. The
            // first and last characters are cut, so "\"logo1\"" becomes logo1.
            string logoPath = commandInfo.ParamInfo[0].Value.Substring(1,commandInfo.ParamInfo[0].Value.Length-2);
            // The check is case-sensitive, so "A.BMP" becomes "A.BMP.bmp" and then has to exist
            // under that name.
            if (!logoPath.EndsWith(".bmp"))
                logoPath += ".bmp";
            // IsLogoFileName rejects names with directory parts, so only files directly inside the
            // Logo folder can be picked.
            if (!IsLogoFileName(logoPath) || !File.Exists(srcDir + logoPath))
            {
                AddMessageToErrorQueue(CustomError.File_not_found, commandInfo);
                return false;
            }
            try
            {
                // The chosen file is copied over FlashDisk\Logo.bmp. That path is relative to the
                // process's current directory, not to srcDir.
                File.Copy(srcDir + logoPath, @"FlashDisk\Logo.bmp", true);
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.Cannot_execute_command, commandInfo);
                return false;
            }
            return true;
        }

        /// <summary>
        /// SYST:LOGO:DEL <path> mayber one file in flashdisk
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool DeleteLogo(CommandInfo commandInfo)
        {
            string srcDir = string.Format(@"{0}\Logo\", Utility.StartupPath);
            // The name is unwrapped, suffixed and checked exactly as in SetLogo before anything is
            // deleted.
            string logoPath = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length-2);
            if (!logoPath.EndsWith(".bmp"))
                logoPath += ".bmp";
            if (!IsLogoFileName(logoPath) || !File.Exists(srcDir + logoPath))
            {
                AddMessageToErrorQueue(CustomError.File_not_found, commandInfo);
                return false;
            }
            try
            {
                File.Delete(srcDir + logoPath);
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.Cannot_execute_command, commandInfo);
                return false;
            }
            return true;
        }

        /// <summary>
        /// A name is accepted only when it is non-empty and Path.GetFileName returns it unchanged.
        /// For example, "a.bmp" passes, while "sub\\a.bmp" becomes "a.bmp" and fails. If
        /// GetFileName throws on invalid characters, the name counts as invalid.
        /// </summary>
        private static bool IsLogoFileName(string name)
        {
            try
            {
                return !string.IsNullOrEmpty(name) && name == Path.GetFileName(name);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// SYST:MANU:DATE? Query Engineering Administrator date that generate GUI 
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool GetManufactureDate(CommandInfo commandInfo)
        {
            // Returns the stored string as-is; the format is not checked.
            string manuDate = Settings.VALDENORHost.ManufacDate;
            ScpiListener.Entity.WriteToOutBuffer(manuDate);
            return true;
        }

        /// <summary>
        /// SYST:MANU:DATE Set Engineering Administrator date that generate GUI
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool SetManufactureDate(CommandInfo commandInfo)
        {
            try
            {
                // The value is stored without checking its format.
                string manuDate = commandInfo.ParamInfo[0].Value;
                Settings.VALDENORHost.ManufacDate = manuDate;
                return true;
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.Invalid_parameters, commandInfo);
                return false;
            }
        }

        /// <summary>
        /// SYST:PRODUCT:DATE? Query production date fomat:dd.mm.yyyy
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool GetProductionDate(CommandInfo commandInfo)
        {
            // The value is written as stored; the dd.mm.yyyy format noted above is not enforced on
            // set.
            ScpiListener.Entity.WriteToOutBuffer(string.Format("{0}",Settings.VALDENORHost.ProductionDate));
            return true;
        }

        /// <summary>
        /// SYST:PRODUCT:DATE Set production date
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool SetProductionDate(CommandInfo commandInfo)
        {
            try
            {
                string prdDate = commandInfo.ParamInfo[0].Value;
                Settings.VALDENORHost.ProductionDate = prdDate;
                return true;
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.Cannot_execute_command, commandInfo);
                return false;
            }
        }

        /// <summary>
        /// SYST:DEV:VIDPID? Query vid and pid of device.  
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool GetSystemVidPid(CommandInfo commandInfo)
        {
            ushort vendorID, productID;
            // Both IDs are written as four upper-case hex digits, so 4660 and 171 become
            // "1234,00AB".
            USBFn.GetVIDPID(out vendorID, out productID);
            ScpiListener.Entity.WriteToOutBuffer(string.Format("{0},{1}", vendorID.ToString("X4"), productID.ToString("X4")));
            return true;
        }

        /// <summary>
        /// SYST:DEV:VIDPID:0:0 ack int vid = 0x1234, pid = 0x1234 or vid== "Micr" &&pid=="Micr" change id to 0x045e: 0x00ce
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool SetSystemVidPid(CommandInfo commandInfo)
        {
            ushort vendorID, productID;
            // The current IDs are read first. A keyword that matches neither branch writes the
            // current pair back unchanged.
            USBFn.GetVIDPID(out vendorID, out productID);
            // Keyword matches are exact and case-sensitive. Each branch replaces both IDs with a
            // fixed pair.
            if (commandInfo.ParamInfo[0].Value == "MICRosoft"||commandInfo.ParamInfo[0].Value=="MICR")
            { 
                vendorID = 0x045e;
                productID = 0x00ce;
            }else if(commandInfo.ParamInfo[0].Value == "TelveRia"||commandInfo.ParamInfo[0].Value=="ADD")
            { 
                vendorID = 0x2e19;
                productID = 0x02a1;
            }
            try
            {
                USBFn.SetVIDPID(vendorID, productID);
                // After the new IDs are set, the USB function controller is updated and the code
                // waits 500 ms before saving the registry, so the change is persisted. Any failure
                // in these steps queues Execution_Error.
                USBFn.UpdateUFNController();
                System.Threading.Thread.Sleep(500);
                PlatformHelper.SaveRegistry();
            }
            catch
            {
                AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                return false;
            }
            return true;
        }

        /// <summary>
        /// SYST:REST-FACTORY:<password>
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool RestoreSystem(CommandInfo commandInfo)
        {
            try
            {
                // The first three passwords are compared directly and case-insensitively. The
                // fourth check compares an MD5 of the input with DataPassword. The administrator
                // and engineer passwords also set ManufactureReset; the user-admin and data
                // passwords reset only the factory settings. Every match reboots.
                if (commandInfo.ParamInfo[0].Value.Equals(AuthorityManager.FacturerAdminPassword, StringComparison.InvariantCultureIgnoreCase))
                {
                    Settings.FactoryResetConfig.ManufactureReset = true;
                    Settings.FactoryResetConfig.FactoryReset = true;
                    PlatformHelper.ReBoot();
                }
                else if (commandInfo.ParamInfo[0].Value.Equals(AuthorityManager.EngineerPassword, StringComparison.InvariantCultureIgnoreCase))
                {
                    Settings.FactoryResetConfig.ManufactureReset = true;
                    Settings.FactoryResetConfig.FactoryReset = true;
                    PlatformHelper.ReBoot();
                }
                else if (commandInfo.ParamInfo[0].Value.Equals(AuthorityManager.UserAdminPassword, StringComparison.InvariantCultureIgnoreCase))
                {
                    Settings.FactoryResetConfig.ManufactureReset = false;
                    Settings.FactoryResetConfig.FactoryReset = true;
                    PlatformHelper.ReBoot();
                }
                else if (AuthorityManager.DataPassword.Equals(AuthorityManager.GetPasswordMD5(commandInfo.ParamInfo[0].Value), StringComparison.InvariantCultureIgnoreCase))
                {
                    Settings.FactoryResetConfig.ManufactureReset = false;
                    Settings.FactoryResetConfig.FactoryReset = true;
                    PlatformHelper.ReBoot();
                }
                else
                {
                    // A password matching none of the four queues Invalid_parameters and does not
                    // reboot.
                    AddMessageToErrorQueue(ExecutionError.Invalid_parameters, commandInfo);
                    return false;
                }
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.Invalid_parameters, commandInfo);
                return false;
            }
            return false;
        }

        /// <summary>
        /// SYST:SCREEN? Query device screen rew and column parameters
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool GetScreenPixels(CommandInfo commandInfo)
        {
            // Replies with the primary screen bounds as "WIDTHxHEIGHT", for example "800x480".
            int width = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            int height = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
            ScpiListener.Entity.WriteToOutBuffer(string.Format("{0}x{1}", width, height));
            return true;
        }

        /// <summary>
        /// SYST:REBOOT reboot the system
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool SystemReboot(CommandInfo commandInfo)
        {
            PlatformHelper.ReBoot();
            return true;
        }

        /// <summary>
        /// SYST:MEM? Query system's memory: free&total size
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool GetSystemMemory(CommandInfo commandInfo)
        {
            OSMemoryStatus gm = new OSMemoryStatus();
            gm = new OSMemoryStatus();
            // GlobalMemoryStatus fills the struct. Eight fields are written in a fixed order:
            // available page file, available physical, available virtual, struct length, memory
            // load, total page file, total physical, total virtual.
            Native.GlobalMemoryStatus(out gm);
            ScpiListener.Entity.WriteToOutBuffer(string.Format("{0},{1},{2},{3},{4},{5},{6},{7}", 
                                            gm.dwAvailPageFile,gm.dwAvailPhys,gm.dwAvailVirtual,gm.dwLength,gm.dwMemoryLoad,gm.dwTotalPageFile,gm.dwTotalPhys,gm.dwTotalVirtual));
            return true;
        }

        /// <summary>
        /// SYST:CPU? Query CPU's usage
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool QueryCpuPercent(CommandInfo commandInfo)
        {
            // Usage is 100 minus the idle percentage, so 73 % idle gives "27".
            ScpiListener.Entity.WriteToOutBuffer((100-Native.GetCpuIdelPercent()).ToString());
            return true;
        }

        /// <summary>
        /// PRESMOD:CMD%0%1%:R%:MRX? Use %0%1% to specified the address can be changed with "%" -> quick!
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool SendPressureModuleCommand(CommandInfo commandInfo)
        {
            // The pattern finds the first "digits:non-space" run in the parameter, so "129:R:MRX?"
            // gives address 129 and command "R:MRX?". A command containing spaces is cut at the
            // first space.
            string pattern = @"(?<1>\d+):(?<2>\S+)";
            Match m = Regex.Match(commandInfo.ParamInfo[0].Value, pattern);
            if (m.Success)
            {
                //ParamSplit: 1 module address 2 command
                byte address = byte.Parse(m.Groups[1].Value);
                string cmd = m.Groups[2].Value;
                if (!FwModuleCommand(address, cmd))
                {
                    AddMessageToErrorQueue(ExecutionError.Invalid_parameters, commandInfo);
                    return false;
                }
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.Invalid_parameters, commandInfo);
                return false;
            }
            return true;
        }

        /// <summary>
        /// hex address for inner module that talk to deivce directly
        /// string address for inner module that talk to deivce directly and in  
        /// </summary>
        /// <param name="address"></param>
        /// <param name="cmd"></param>
        /// <returns></returns>
        private static bool FwModuleCommand(byte address, string cmd)
        {  
            // Decimal-address form with no client; it uses the overload below.
            return FwModuleCommand(address, false, cmd, null);
        }
        /// <param name="address"></param>
        /// <param name="isHexAddress"></param>
        /// <param name="cmd"></param>
        /// <param name="client"></param>
        /// <returns></returns>
        private static bool FwModuleCommand(byte address, bool isHexAddress, string cmd, IClient client)
        {
            try
            {
                // Only decimal addresses are mapped to built-in modules: 129 to IPM, and 130 or
                // 133 to BPM. Hex addresses and all other values go to FwModuleCommand283.
                IModule module = null;
                if (!isHexAddress)
                {
                    switch (address)
                    {
                        case 129:
                            module = VALDENOR.Module.Pressure.IPM.Entity;
                            break;
                        case 130:
                        case 133:
                            module = VALDENOR.Module.Pressure.BPM.Entity;
                            break;                        
                    }
                }
                bool res = false;
                if (module != null)
                {
                    if (module is VALDENOR.Module.Pressure.BPM)
                    {
                        // The BPM command is split on ':' and matched on its first two parts. For
                        // example, "R:MRMD" and "W:OTYPE:SN1" match on "R:MRMD" and "W:OTYPE", and
                        // anything shorter than two parts leaves res false with no reply.
                        string[] cmdPart = cmd.Trim().Split(new char[] { ':' });
                        if (cmdPart.Length >= 2)
                        {
                            res = true;  //Read Command 
                            switch (string.Format("{0}:{1}", cmdPart[0], cmdPart[1]))
                            {
                                case "R:MRMD":
                                    //Read BPM raw Command Read Measured Data
                                    ScpiListener.Entity.WriteToOutBuffer(string.Format("{0}:F:MRMD:{1}:KPA", address.ToString("D3"), Units.Convert(BPM.Entity.PV.Value, BPM.Entity.PUnit, PressureUnit.kPa)));
                                    break;
                                case "R:OVER":
                                    ScpiListener.Entity.WriteToOutBuffer(string.Format("{0}:F:OVER:BMP388", address.ToString("D3")));
                                    break;
                                case "R:ORAN":
                                    ScpiListener.Entity.WriteToOutBuffer(string.Format("{0}:F:ORAN:60KPA:110KPA:A:0.05", address.ToString("D3")));
                                    break;
                                case "R:OTYPE":
                                    ScpiListener.Entity.WriteToOutBuffer(string.Format("{0}:F:OTYPE:{1}", address.ToString("D3"), BPM.Entity.SN));
                                    break;
                                case "W:OTYPE":  //Set serial number
                                    {
                                        // W:OTYPE needs a third part, the serial number. res stays
                                        // true even when SetSerialnumber fails; the failure shows
                                        // only as an E reply.
                                        if (cmdPart.Length < 3)
                                        {
                                            ScpiListener.Entity.WriteToOutBuffer(string.Format("{0}:E:{1}:1017", address.ToString("D3"), cmdPart[1]));
                                            res = false;
                                        }
                                        else
                                        {
                                            if (VALDENOR.Core.Platform.BMP.BMP388.SetSerialnumber(cmdPart[2]))
                                                ScpiListener.Entity.WriteToOutBuffer(string.Format("{0}:F:OTYPE:{1}", address.ToString("D3"), cmdPart[2]));
                                            else
                                                ScpiListener.Entity.WriteToOutBuffer(string.Format("{0}:E:OTYPE:{1}", address.ToString("D3"), cmdPart[2]));
                                        }
                                    }
                                    break;
                                case "W:OUNIT:2":
                                    ScpiListener.Entity.WriteToOutBuffer(string.Format("{0}:E:OUNIT:1024", address.ToString("D3")));
                                    break;
                                default:
                                    // An unknown command gets an E reply naming its second part,
                                    // and res is set to false.
                                    ScpiListener.Entity.WriteToOutBuffer(string.Format("{0}:E:{1}:1018", address.ToString("D3"), cmdPart[1]));
                                    res = false;
                                    break;
                            }
                        }
                    }
                    else
                    {
                        string responseSCPI="",responseModule="";
                        VALDENOR.Module.Channels.PressureModule ip = (VALDENOR.Module.Channels.PressureModule)module;
                        // Other mapped modules forward the raw command through PMCommand. Only a
                        // non-empty module-side response is written; the SCPI-side response is not
                        // written.
                        res = ip.PMCommand.ForwardCommand(cmd, out responseSCPI, out responseModule);
                        if(!string.IsNullOrEmpty(responseModule))ScpiListener.Entity.WriteToOutBuffer(responseModule);
                    }
                }
                else
                {
                    // Everything not mapped above, including all hex addresses, is handled by
                    // FwModuleCommand283 with the given client.
                    res = FwModuleCommand283(address, isHexAddress, cmd, client);
                }
                return res;
            }
            catch { return false; }
        }
        #endregion

        #region Files&Folders process

        /// <summary>
        /// Recursively collects files under path whose names match a simple '*' wildcard pattern.
        /// It returns null when the folder does not exist or cannot be listed, and an empty array
        /// when nothing matches.
        /// </summary>
        private static FileInfo[] SearchFiles(string searchPattern, string path)
        {
            List<FileInfo> fis = new List<FileInfo>();
            DirectoryInfo di = new DirectoryInfo(path);
            if (!di.Exists)
                return null;
            FileSystemInfo[] fsis;
            try
            {
                fsis = di.GetFileSystemInfos();
            }
            catch
            {
                return null;
            }
            if (fsis == null)
                return null;
            // Each '*' becomes \S*, and the dots are escaped just before matching. For example,
            // "*.bmp" becomes the regex ^\S*\.bmp$, which matches the whole file name.
            searchPattern = searchPattern.Replace("*", @"\S*");
            foreach (FileSystemInfo item in fsis)
            {
                if (item is DirectoryInfo)
                {
                    // Subfolder results are appended only when the recursive call returns
                    // non-null, so unreadable subfolders are skipped rather than failing the whole
                    // search.
                    FileInfo[] fiss = SearchFiles(searchPattern, item.FullName);
                    if (fiss != null)
                        fis.AddRange(fiss);
                }
                else if (item is FileInfo)
                {
                    // The pattern is anchored at both ends, so "a.bmp" matches "*.bmp" but
                    // "a.bmp.bak" does not.
                    Match m = Regex.Match(item.Name, "^" + searchPattern.Replace(".", @"\.") + "$", RegexOptions.Singleline);
                    if (m.Success)
                    {
                        fis.Add((FileInfo)item);
                    }
                }
            }
            return fis.ToArray();
        }

        #endregion

    }
}
