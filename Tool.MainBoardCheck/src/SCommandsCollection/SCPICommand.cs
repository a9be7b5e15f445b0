/*
 * Turns text commands into board tests. Initialize sets up the shared ScpiListener: the *CLS and
 * *RST handlers, voltage units, status enable masks, error queue size, log and beep callbacks, and
 * a handler that claims lines beginning with "255:". ProccessASCIICommand splits such a line with
 * a regex into a code such as "255:W:P24V" and a parameter, then switches on the code to one small
 * test method. Each test answers "OK", "ERROR" or a measurement string; unknown codes answer "N/A"
 * and exceptions become "ERROR". The only state kept between calls is whether the FRAM chip was
 * initialized.
 */
using VALDENOR.Core;
using VALDENOR.Core.Platform;
using VALDENOR.Core.Platform.Electric;
using VALDENOR.Module.Base;
using VALDENOR.Module.Channels;
using VALDENOR.Module.Electricity;
using VALDENOR.Module.Electricity.Channels;
using VALDENOR.Module.Electricity.Hart;
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using SelreFen.Application.Core;
using SelreFen.Comm.Core;
using SelreFen.IO.Log;
using SelreFen.OS;
using SelreFen.Protocols.SCPI;

namespace Tool.MainBoardCheck.SCommandsCollection
{
    public class SCPICommand
    {
        private const string RESP_ERROR = "ERROR";
        private const string RESP_OK = "OK";

        /// <summary>
        /// Set once FM24CL64.Initialize returns 0; after a failed initialization it stays false, so
        /// the next FRAM test tries again.
        /// </summary>
        private static bool s_isFRAMInitialized = false;

        #region Command Methods
        ///CDP电源开关
        private static string WriteCDPPowersupply(string strParam)
        {
            // Only the exact strings "1" (on) and "0" (off) are accepted; "on", "2" or an empty
            // parameter give ERROR without touching the GPIO.
            if ("1" != strParam && "0" != strParam)
                return RESP_ERROR;

            Gpios.EnableCDP_PWROn("1" == strParam);

            return RESP_OK;
        }

        ///24V电源开关
        private static string Write24VSupply(string strParam)
        {
            // Same "1"/"0" rule, driving the 24 V enable line.
            if ("1" != strParam && "0" != strParam)
                return RESP_ERROR;

            Gpios.Enable24V("1" == strParam);

            return RESP_OK;
        }

        ///2.55V电源开关
        private static string Write2V55(string strParam)
        {
            // Same "1"/"0" rule, driving the 2.55 V enable line.
            if ("1" != strParam && "0" != strParam)
                return RESP_ERROR;

            Gpios.Enable2p55V("1" == strParam);            

            return RESP_OK;
        }

        ///LCD
        private static string WriteLCDOnOff(string strParam)
        {
            if ("1" != strParam && "0" != strParam)
                return RESP_ERROR;

            // "1" maps to a 100 percent backlight and "0" to none; no level in between can be set
            // through this command.
            uint value = (uint)("1" == strParam ? 100 : 0);
            VALDENOR.Core.Platform.BackLight.SetBackLightPercent(value);

            return RESP_OK;
        }

        /// <summary>
        /// Measure value
        /// </summary>
        private static string SetEMeasureFunction(ChannelFunctionType functionType, EInternalChannelCode intChannelCode)
        {
            // Loads the channel registered for functionType. For the switch function, the internal
            // code then selects the switch mode; the mA and voltage callers pass 0, which this
            // method does not use. A function missing from the dictionary throws, and the
            // dispatcher turns that into ERROR.
            if (Electricity.Entity.LoadChannel(Electricity.MeasurementChannelDic[functionType]))
            {
                if (functionType == ChannelFunctionType.SWPN)
                {
                    if (!((EMSwitchChannel)Electricity.Entity.MeasurementChannel).Load(intChannelCode))
                        return RESP_ERROR;
                }

                return RESP_OK;
            }
            else
                return RESP_ERROR; 
        }        

        ///MeasureOutand-Read
        /// PV：2:0.00000:V      特征头:数值:单位
        /// mA：1:0.00000:mA      特征头:数值:单位
        /// SW：3:NPN  特征头:状态
        /// 温度：4:0.0:°C      特征头:数值:单位
        /// 电阻：4:20:Ω     特征头:数值:单位
        private static string GetEMeasureValue()
        {
            string result = string.Empty;
            ElectricChannel channel = Electricity.Entity.MeasurementChannel;

            // The leading digit tags the reading: 1 mA, 2 voltage, 3 switch state with no unit, 4
            // HART value with its range's unit. For example, a voltage channel whose PVText is
            // 1.50000 answers "2:1.50000:" followed by the V unit's name. Any other function
            // answers "0".
            switch (channel.FunctionType)
            {
                case ChannelFunctionType.VDC:       //电压
                    result = string.Format("2:{0}:{1}", channel.PVText, ElectricUnit.V.Name);
                    break;
                case ChannelFunctionType.MADC:      //mA
                    result = string.Format("1:{0}:{1}", channel.PVText, ElectricUnit.mA.Name);
                    break;
                case ChannelFunctionType.SWPN:      //开关
                    result = string.Format("3:{0}", ((EMSwitchChannel)channel).SwitchStatus);
                    break;
                case ChannelFunctionType.HART:      //HART
                    result = string.Format("4:{0}:{1}", channel.PVText, channel.Range.Unit.Name);
                    break;
                default:
                    result = "0";
                    break;
            }

            return result;
        }

        private static string WriteTestHART()
        {
            ElectricChannel channel = Electricity.MeasurementChannelDic[ChannelFunctionType.HART];
            // The HART channel's shared settings are switched to HART_RES before loading and keep
            // that code afterwards.
            channel.ChannelSettings.InternalCode = (int)VALDENOR.Core.Platform.Electric.EInternalChannelCode.HART_RES;
            if (!Electricity.Entity.LoadChannel(channel))
            {
                return RESP_ERROR;
            }

            // Polls every 500 ms for up to 5000 ms, about ten checks, for an online HART device;
            // answers OK as soon as one appears, otherwise ERROR after the timeout.
            int start = System.Environment.TickCount;
            while (System.Environment.TickCount - start < 5 * 1000)
            {
                if (HartService.Entity.HART.OnlineDevice != null)
                {
                    return RESP_OK;
                }
                Thread.Sleep(500);
            }

            return RESP_ERROR;
        }        

        ///测试时间芯片OK
        private static string TestRTC()
        {
            // Always answers OK; no RTC access is made.
            return RESP_OK;
        }

        ///ReadTime
        private static string ReadTime()
        {
            // The initial value is replaced by GetSysTime's out parameter; the reply is that
            // SYSTEMTIME's ToString, or ERROR if the read fails.
            SelreFen.OS.SYSTEMTIME sysTime = new SelreFen.OS.SYSTEMTIME(DateTime.Now);
            if(RTC.GetSysTime(out sysTime))
                return sysTime.ToString();

            return RESP_ERROR;      
        }

        ///WriteTime
        private static string WriteTime(string dtStr)
        {
            // The parameter is everything after the colon following the code, so a time containing
            // colons arrives whole. DateTime.Parse uses the current culture and throws on text it
            // cannot read, which the dispatcher answers as ERROR.
            DateTime dt = DateTime.Parse(dtStr);
            if (SystemClock.SetSystemTime((DateTimeEx)dt))
                return RESP_OK;        

            return RESP_ERROR;          
        }

        private static string WriteTestFRAM()
        {
            // Initialze FRAM
            if (!s_isFRAMInitialized)
            {
                if (FM24CL64.Initialize() == 0)
                   s_isFRAMInitialized = true;
            }

            if (!s_isFRAMInitialized)
                return RESP_ERROR;

            // 测试读写FRAM
            string testString = "0123456789";
            byte[] testBytes = Encoding.ASCII.GetBytes(testString);
            // The test address is the integer mean of the Factory and Tag address values, cast to
            // a byte; for example, values 16 and 48 give 32. The ten test bytes overwrite whatever
            // was stored there.
            Byte address = (Byte)(((int)FM24CL64.AddressType.Factory + (int)FM24CL64.AddressType.Tag) / 2);
            // Write and read must each report exactly ten bytes, and the text read back is
            // compared case-insensitively with the written digits.
            if (FM24CL64.Write(address, testBytes) == testBytes.Length)
            {
                byte[] readBytes = null;
                if (FM24CL64.Read(address, (byte)testBytes.Length, ref readBytes) == testBytes.Length)
                {
                    // Convert to string
                    string readString = Encoding.ASCII.GetString(readBytes, 0, readBytes.Length);
                    if(string.Compare(testString, readString, true) == 0)
                        return RESP_OK;
                }
            }

            return RESP_ERROR;
        }

        public static string WriteTestTSD()
        {
            // The current time, formatted with the current culture, makes the file content differ
            // from run to run.
            string testData = string.Format("SDTest{0}", DateTime.Now);
            if (!IsDiskOk(@"\SD Card", "MBoardCheck_TSD.txt", testData))
                return RESP_ERROR;

            return RESP_OK;
        }
        #endregion
         
        #region Methods
        /// <summary>
        /// Writes testData to a fresh file, reads the whole file back and compares it ordinally.
        /// Any exception counts as failure, and once the directory check passes the finally block
        /// deletes the file in every outcome. testData must be pure ASCII to match, because ASCII
        /// encoding writes other characters as '?'.
        /// </summary>
        private static bool IsDiskOk(string diskName, string testFileName, string testData)
        {
            // A missing directory fails before any file is touched, so the finally block is not
            // reached.
            if (!Directory.Exists(diskName))
            {
                return false;
            }

            string fileName = string.Format("{0}\\{1}", diskName, testFileName);
            try
            {
                // Create test file
                if (File.Exists(fileName))
                    File.Delete(fileName);

                FileStream fs = File.Create(fileName);

                byte[] data = System.Text.Encoding.ASCII.GetBytes(testData);
                fs.Write(data, 0, data.Length);
                fs.Close();

                // Open it and read out
                FileStream fr = new FileStream(fileName, System.IO.FileMode.Open);
                byte[] readBack = new byte[fr.Length];  //返回的字节值
                fr.Position = 0;                 //设置file指针为0
                fr.Read(readBack, 0, readBack.Length);
                fr.Close();

                string readString = Encoding.ASCII.GetString(readBack, 0, readBack.Length);
                if(String.Equals(readString, testData))
                    return true;
            }
            catch (Exception)
            {
            }
            finally
            {
                File.Delete(fileName);
            }
            
            return false;
 
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// 注册命令
        /// </summary>
        public static void Initialize()
        {
            #region Register standard commands
            // Registers the two IEEE 488.2 common commands handled here: *CLS clears status and
            // *RST reboots.
            ScpiListener.Entity.AddCommands(
                new SCommand("*CLS", ClearStatus),
                new SCommand("*RST", Reset)
                );
            #endregion Register standard commands

            #region Register standard unites
            // Each unit maps a suffix to the base unit "v" with a multiplier; for example, 500 mv
            // is read as 500 × 1E-3 = 0.5 v.
            ScpiListener.Entity.AddUnits(
                new UnitInfo(UnitType.电压, "nv", "v", 1E-9),
                new UnitInfo(UnitType.电压, "uv", "v", 1E-6),
                new UnitInfo(UnitType.电压, "mv", "v", 1E-3),
                new UnitInfo(UnitType.电压, "v", "v", 1),
                new UnitInfo(UnitType.电压, "kv", "v", 1E3),
                new UnitInfo(UnitType.电压, "mav", "v", 1E6)
                );
            #endregion Register standard unites

            // Caps the error queue at 50 entries.
            ScpiListener.Entity.MaxCountOfErrorQueue = 50;
            ScpiListener.Entity.StatusByteEnable = StatusByteEnableRegister.报警标志 | StatusByteEnableRegister.质量事件寄存器查询 |
                                                       StatusByteEnableRegister.标准事件寄存器查询 | StatusByteEnableRegister.输出队列非空 |
                                                       StatusByteEnableRegister.工作寄存器查询;

            ScpiListener.Entity.StandardEventStatusEnable = StandardEventStatusEnableRegister.命令错误 | StandardEventStatusEnableRegister.执行错误 |
                                                                StandardEventStatusEnableRegister.设备错误 | StandardEventStatusEnableRegister.上电 |
                                                                StandardEventStatusEnableRegister.操作完成;

            // Marks the power-on event; ClearStatus resets the register to None.
            ScpiListener.Entity.StandardEventStatus |= StandardEventStatusRegister.上电;

            ScpiListener.Entity.QuestionableDataStatusEnable = QuestionableDataStatusEnableRegister.量程错误 | QuestionableDataStatusEnableRegister.HART通讯错误;

            ScpiListener.Entity.OperationStatusEnable = OperationStatusEnableRegister.校准中;

            ScpiListener.Entity.LogInfo = LogHelper.WriteInfo;
            ScpiListener.Entity.LogError = LogHelper.WriteError;

            // Installs the handler that claims "255:" test lines before normal SCPI parsing.
            ScpiListener.Entity.ProcessCommandHandle = ProcessForwardPressureModuleCommand;

            ScpiListener.Entity.BeepAction = BeepError;
        }

        #endregion

        #region Private Methods
        private static void BeepError()
        {
            Sound.Error();
        }
        /// <summary>
        /// 添加错误到队列中
        /// </summary>
        /// <param name="error">错误</param>
        private static void AddMessageToErrorQueue(CustomError error, CommandInfo commandInfo)
        {
            BeepError();
            string cmd = string.Format("{0} {1}", commandInfo.HeaderPart, commandInfo.ParamPart);

            // Builds "<code>,\"<name>;<command>\"", with underscores in the enum name turned into
            // spaces. For example, code -221 named A_B for header "X" with an empty parameter
            // gives -221,"A B;X" once the trailing space is trimmed.
            string message = string.Format("{0},\"{1};{2}\"", (int)error, error.ToString().Replace("_", " "), cmd.Trim());
            LogHelper.WriteError(typeof(SCPICommand), message);

            // Only absolute codes 200–299 (execution) and 300–399 (device) are queued; any other
            // code is only beeped and logged.
            if (Math.Abs((int)error) >= 200 && Math.Abs((int)error) <= 299)
            {
                ScpiListener.Entity.AddItemToErrorQueue(message, ErrorType.执行错误);
            }
            else if (Math.Abs((int)error) >= 300 && Math.Abs((int)error) <= 399)
            {
                ScpiListener.Entity.AddItemToErrorQueue(message, ErrorType.设备错误);
            }
        }

        /// <summary>
        /// 添加错误到队列中
        /// </summary>
        /// <param name="error">错误</param>
        private static void AddMessageToErrorQueue(ExecutionError error, CommandInfo commandInfo)
        {
            BeepError();
            string cmd = string.Format("{0} {1}", commandInfo.HeaderPart, commandInfo.ParamPart);

            // Same message format as the CustomError overload, always queued as an execution
            // error.
            string message = string.Format("{0},\"{1};{2}\"", (int)error, error.ToString().Replace("_", " "), cmd.Trim());
            LogHelper.WriteError(typeof(SCPICommand), message);

            ScpiListener.Entity.AddItemToErrorQueue(message, ErrorType.执行错误);
        }

        /// <summary>
        /// 添加错误到队列中
        /// </summary>
        /// <param name="error">错误</param>
        private static void AddMessageToErrorQueue(DeviceSpecificError error, CommandInfo commandInfo)
        {
            BeepError();
            string cmd = string.Format("{0} {1}", commandInfo.HeaderPart, commandInfo.ParamPart);

            // Same message format, always queued as a device error.
            string message = string.Format("{0},\"{1};{2}\"", (int)error, error.ToString().Replace("_", " "), cmd.Trim());
            LogHelper.WriteError(typeof(SCPICommand), message);

            ScpiListener.Entity.AddItemToErrorQueue(message, ErrorType.设备错误);
        }

        /// <summary>
        /// 添加错误到队列中
        /// </summary>
        /// <param name="error">错误</param>
        private static void AddMessageToErrorQueue(CommandError error, CommandInfo commandInfo)
        {
            BeepError();
            string cmd = string.Format("{0} {1}", commandInfo.HeaderPart, commandInfo.ParamPart);

            // Same message format, always queued as a command error.
            string message = string.Format("{0},\"{1};{2}\"", (int)error, error.ToString().Replace("_", " "), cmd.Trim());
            LogHelper.WriteError(typeof(SCPICommand), message);

            ScpiListener.Entity.AddItemToErrorQueue(message, ErrorType.命令错误);
        }

        /// <summary>
        /// 将空压模块特殊命令处理到队列中
        /// </summary>
        /// <param name="fullCommandText">完整的命令字符串</param>
        /// <param name="client">通道</param>
        /// <returns>true=成功, false=失败</returns>
        private static bool ProcessForwardPressureModuleCommand(string fullCommandText, IClient client)
        {
            // Claims only lines beginning with "255:" and returns true for them, even when the
            // answer is "N/A" or "ERROR"; a non-empty answer goes back to the sending client.
            // Other lines return false.
            if (fullCommandText.StartsWith("255:"))
            {
                string answer = ProccessASCIICommand(fullCommandText);
                if (!string.IsNullOrEmpty(answer))
                    client.Send(answer);
                
                return true;
            }

            return false;
        }

        #endregion

        #region SCPI Commands
        private static bool ClearStatus(CommandInfo commandInfo)
        {
            // Resets all four status registers and empties the error queue, which also clears the
            // power-on bit set in Initialize.
            ScpiListener.Entity.StatusByte = StatusByteRegister.None;
            ScpiListener.Entity.StandardEventStatus = StandardEventStatusRegister.None;
            ScpiListener.Entity.QuestionableDataStatus = QuestionableDataStatusRegister.None;
            ScpiListener.Entity.OperationStatus = OperationStatusRegister.None;

            ScpiListener.Entity.ClearErrorQueue();

            return true;
        }

        private static bool Reset(CommandInfo commandInfo)
        {
            // Reboots the board; true is returned only if ReBoot returns.
            PlatformHelper.ReBoot();
            return true;
        }

        #endregion
    
        #region Test Command
        public static string CommandTest(string cmd)
        {
            // Public entry to the same parser, for running a test line without the listener or a
            // client.
            return ProccessASCIICommand(cmd);
        }

        private static string ProccessASCIICommand(string cmd)
        {
            try
            {
                // The code is one to three digits, R or W, and an alphanumeric name; an optional
                // colon then captures the rest of the line, colons included. For "255:W:P24V:1",
                // group 1 is "255:W:P24V" and group 2 is "1"; for "255:R:TM", group 2 is empty.
                // The pattern is not anchored, so text before the code is skipped.
                Match matchResult = Regex.Match(cmd.Trim(), @"([0-9]{1,3}:[RW]:[0-9a-zA-Z]+)(?::(.*))*");
                if (!matchResult.Success && matchResult.Groups.Count < 2)
                    return RESP_ERROR;

                string cmdCode = matchResult.Groups[1].Value;
                string cmdParams = matchResult.Groups[2].Value;

                // Codes must match in full and by case, so "255:W:P24VX" or a lower-case code
                // falls to the default and answers "N/A".
                switch (cmdCode)
                {
                    //255:W:PCDP on/off:off=0, on=1                   
                    //255:W:P24V on/off:off=0, on=1
                    //255:W:P2V5 on/off:off=0, on=1
                    case "255:W:PCDP":          //CDP电源
                        return WriteCDPPowersupply(cmdParams);
                    case "255:W:P24V":          //24V电源
                        return Write24VSupply(cmdParams);
                    case "255:W:P2V5":          //2.5V电源
                        return Write2V55(cmdParams);
                    case "255:W:PLED":          //LCD
                        return WriteLCDOnOff(cmdParams);
                    case "255:W:TMAM":          //MA功能
                        return SetEMeasureFunction(ChannelFunctionType.MADC, 0);
                    case "255:W:TVM":           //VM功能
                        return SetEMeasureFunction(ChannelFunctionType.VDC, 0);
                    case "255:W:TSW":           //SW功能
                        // The three switch commands differ only in the internal code, which
                        // selects plain, NPN or PNP switch measurement.
                        return SetEMeasureFunction(ChannelFunctionType.SWPN, EInternalChannelCode.SW_OFF);
                    case "255:W:TNPN":          //SW-N功能
                        return SetEMeasureFunction(ChannelFunctionType.SWPN, EInternalChannelCode.SW_NPN_OFF);
                    case "255:W:TPNP":          //SW_PNP功能
                        return SetEMeasureFunction(ChannelFunctionType.SWPN, EInternalChannelCode.SW_PNP_OFF);
                    /// PV：2:0.00000:V      特征头:数值:单位
                    /// mA：1:0.00000:mA      特征头:数值:单位
                    /// SW：3:NPN  特征头:状态
                    /// 温度：4:0.0:°C      特征头:数值:单位
                    /// 电阻：4:20:Ω     特征头:数值:单位
                    case "255:R:TM":            //输出数值
                        // Reports whichever channel is currently loaded, for example the one
                        // chosen by a preceding TVM or TMAM command.
                        return GetEMeasureValue();
                    case "255:W:THART":          //155kΩ测试HART通讯
                        return WriteTestHART();

                    case "255:W:TRTC":          //测试时间芯片OK
                        return TestRTC();

                    case "255:W:TIME":          //TIME
                        return WriteTime(cmdParams);
                    case "255:R:TIME":          //READTIME
                        return ReadTime();
                    case "255:W:TFRAM":         //测试读写FRAM
                        return WriteTestFRAM();
                    case "255:W:TSD":           //SD Disk
                        return WriteTestTSD();
                    default:
                        break;
                }
            }
            catch (Exception)
            {
                return RESP_ERROR;
            }

            // Reached only when no case matched.
            return "N/A";
        }
        #endregion
    }
}
