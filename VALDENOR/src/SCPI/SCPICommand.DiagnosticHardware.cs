/*
 * Runs the SCPI commands used for factory and diagnostic checks of the device hardware. Each
 * handler takes a CommandInfo, reads its parameters by position, and returns true on success.
 * Replies go to the SCPI out buffer, and most failures are queued with AddMessageToErrorQueue.
 * Some handlers report failure in the reply text instead, or return false without queuing
 * anything. The screen check handler drives a separate checker program through process control,
 * WM_COPYDATA messages and a shared memory block. WriteOutBuffers and OutBufferClear share the
 * valueBuffer string across calls.
 */
using System;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Runtime.InteropServices;

using SelreFen.OS;
using SelreFen.OS.IPC;
using SelreFen.Application.Core;
using SelreFen.Diagnostics;
using SelreFen.IO.Profile;
using SelreFen.Protocols.SCPI;
using SelreFen.Conversion;

using VALDENOR.Core;
using VALDENOR.Core.Platform;
using VALDENOR.Core.Power;
using VALDENOR.Core.Settings;
using VALDENOR.UI.Components;
using VALDENOR.Wlan.WGM110;
using VALDENOR.Windows.Forms;

using VALDENOR.FieldBus.HART;
using VALDENOR.Module.Common;
using VALDENOR.Module.Channels;
using VALDENOR.Module.Pressure;
using VALDENOR.Module.Electricity;
using VALDENOR.Module.Electricity.Channels;
using VALDENOR.Module.Electricity.Hart;
using VALDENOR.FieldBus.HART.DataLink;
using VALDENOR.Resources.Strings;
using VALDENOR.Diagnosis;

namespace VALDENOR.SCPI
{
    public partial class SCPICommand
    {
        #region 系統驗證
        /// <summary>
        /// The first parameter selects the mode: "0" stops the checker program, "1" starts it and
        /// opens a test page, "2" opens a page in a program that is already running, and "3"
        /// returns the shared status bytes. The second parameter selects the page, and for page "4"
        /// in mode "1" the third parameter gives a backlight percentage. Any other mode value falls
        /// through and returns true without doing anything.
        /// </summary>
        private static bool xScreenAndAudioCheckCommand(CommandInfo commandInfo)
        {
            // The checker executable must sit in the startup folder; every mode first checks that
            // it exists there.
            string strProcessPath = string.Format("{0}\\{1}", Utility.StartupPath, "Tools.ScreenCheck.exe");

            //檢查程式是否存在
            if (!File.Exists(strProcessPath))
            {
                AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo, "Program name not found.");
                return false;
            }

            try
            {

                // Stops the checker only if it is running, then turns the arc timer back on; if
                // the process is already stopped, this mode just re-enables the timer and
                // succeeds.
                if (commandInfo.ParamInfo[0].Value == "0")
                {
                    //關閉相關的測試程式
                    if (CEProcess.IsRunning(strProcessPath))
                    {
                        //檢查啟動的狀態
                        if (!CEProcess.Kill(strProcessPath))
                        {
                            AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                            return false;
                        }              
                    }

                    
                    ArcForm.Entity.SetArcTimer(true);
                    
                }
                else if (commandInfo.ParamInfo[0].Value == "1")
                {
                    //開啟相關的測試程式
                    if (!CEProcess.IsRunning(strProcessPath))
                    {
                        // Mode "1" does nothing when the checker is already running and returns
                        // true; only a fresh start turns off the arc timer.
                        ArcForm.Entity.SetArcTimer(false);

                        System.Diagnostics.Process.Start(strProcessPath, "");

                        // The 2-second wait gives the new process time before the page message
                        // below is sent, because SendNativeMessage silently does nothing when it
                        // cannot find the checker window.
                        Thread.Sleep(2000);

                        //檢查是否有進入下一個測試項目
                        if (!string.IsNullOrEmpty(commandInfo.ParamInfo[1].Value))
                        {
                            // Page codes "0" to "9" map to the message strings sent to the
                            // checker, and any other code is a parameter error; the same table is
                            // repeated for mode "2".
                            if (commandInfo.ParamInfo[1].Value == "0")
                                //開啟設定視窗
                                SendNativeMessage("MainForm");
                            else if (commandInfo.ParamInfo[1].Value == "1")
                                //開啟亮點測試視圖
                                SendNativeMessage("DEAD_PIXEL_TEST");
                            else if (commandInfo.ParamInfo[1].Value == "2")
                                //開啟帳鍵開啟項目
                                SendNativeMessage("DRAWER_TEST");
                            else if (commandInfo.ParamInfo[1].Value == "3")
                                //開啟音效測試項目
                                SendNativeMessage("AUDIO_TEST");
                            else if (commandInfo.ParamInfo[1].Value == "4")
                            {
                                //開啟背光視圖
                                SendNativeMessage("LIGHT_TEST");

                                //直接啟動背光
                                UInt32 uivalue = 0;

                                // A non-numeric third parameter throws here, and the outer catch
                                // turns that into Execution_Error.
                                uivalue = UInt32.Parse(commandInfo.ParamInfo[2].Value);

                                if (uivalue < 0 || uivalue > 100)
                                {
                                    AddMessageToErrorQueue(ExecutionError.Parameter_error, commandInfo);
                                    return false;
                                }

                                // The backlight is set directly from this process after the
                                // LIGHT_TEST page message is sent, so a value such as "80" gives
                                // 80 percent.
                                BackLight.SetBackLightPercent(uivalue);
                            }
                            else if (commandInfo.ParamInfo[1].Value == "5")
                                //開啟wifi測試項目
                                SendNativeMessage("WIFI_TEST");
                            else if (commandInfo.ParamInfo[1].Value == "6")
                                //開啟網口測試項目
                                SendNativeMessage("LAN_TEST");
                            else if (commandInfo.ParamInfo[1].Value == "7")
                                //開啟藍芽測試項目
                                SendNativeMessage("BLE_TEST");
                            else if (commandInfo.ParamInfo[1].Value == "8")
                                //開啟USB測試項目
                                SendNativeMessage("USB_TEST");
                            else if (commandInfo.ParamInfo[1].Value == "9")
                                //開啟按鍵測試
                                SendNativeMessage("KEY_TEST");
                            else
                            {
                                AddMessageToErrorQueue(ExecutionError.Parameter_error, commandInfo);
                                return false;
                            }
                        }
                        else
                        {
                            // An empty page code is an error even though the checker process has
                            // already been started by this call and is left running.
                            AddMessageToErrorQueue(ExecutionError.Execution_error, commandInfo);
                            return false;
                        }
                    }
                }
                else if (commandInfo.ParamInfo[0].Value == "2")
                {
                    //程式已經啟動在進行進入下一個項目的動作
                    if (CEProcess.IsRunning(strProcessPath))
                    {
                        //檢查是否有進入下一個測試項目
                        if (!string.IsNullOrEmpty(commandInfo.ParamInfo[1].Value))
                        {
                            // Same page table as mode "1", except that page "4" only opens the
                            // view and does not read a backlight value.
                            if (commandInfo.ParamInfo[1].Value == "0")
                                //開啟設定視窗
                                SendNativeMessage("MainForm");
                            else if (commandInfo.ParamInfo[1].Value == "1")
                                //開啟亮點測試視圖
                                SendNativeMessage("DEAD_PIXEL_TEST");
                            else if (commandInfo.ParamInfo[1].Value == "2")
                                //開啟帳鍵開啟項目
                                SendNativeMessage("DRAWER_TEST");
                            else if (commandInfo.ParamInfo[1].Value == "3")
                                //開啟音效測試項目
                                SendNativeMessage("AUDIO_TEST");
                            else if (commandInfo.ParamInfo[1].Value == "4")
                                //開啟背光視圖
                                SendNativeMessage("LIGHT_TEST");
                            else if (commandInfo.ParamInfo[1].Value == "5")
                                //開啟wifi測試項目
                                SendNativeMessage("WIFI_TEST");
                            else if (commandInfo.ParamInfo[1].Value == "6")
                                //開啟網口測試項目
                                SendNativeMessage("LAN_TEST");
                            else if (commandInfo.ParamInfo[1].Value == "7")
                                //開啟藍芽測試項目
                                SendNativeMessage("BLE_TEST");
                            else if (commandInfo.ParamInfo[1].Value == "8")
                                //開啟USB測試項目
                                SendNativeMessage("USB_TEST");
                            else if (commandInfo.ParamInfo[1].Value == "9")
                                //開啟按鍵測試
                                SendNativeMessage("KEY_TEST");
                            else
                            {
                                AddMessageToErrorQueue(ExecutionError.Parameter_error, commandInfo);
                                return false;
                            }
                        }
                        else
                        {
                            AddMessageToErrorQueue(ExecutionError.Execution_error, commandInfo);
                            return false;
                        }
                    }
                    else
                    {
                        // Mode "2" requires the checker to be running already; otherwise it
                        // reports a parameter error.
                        AddMessageToErrorQueue(ExecutionError.Parameter_error, commandInfo);
                        return false;
                    }
                }
                else if (commandInfo.ParamInfo[0].Value == "3")
                {
                    // Mode "3" opens the 9-byte shared block by name, so it only returns data
                    // while the checker is running.
                    if (CEProcess.IsRunning(strProcessPath))

                    {
                        //讀取目前按鍵的狀態
                        MemoryMappedFile mf = new MemoryMappedFile("APC_Screen_Audio_Check_Memory", 9);
                        MemoryMappedReader mr = new MemoryMappedReader(mf, 0, 9);

                        //讀取共享出來的資料
                        byte[] btdata = mr.Read();
                        // Each byte is written in decimal and joined with commas, so bytes 1, 0,
                        // 255, and so on produce "1,0,255,…", always with 9 values.
                        string strdata = Convert.ToString(btdata[0]);
                        for (int i = 1; i < btdata.Length; i++)
                        {
                            strdata += ",";
                            strdata += Convert.ToString(btdata[i]);
                        }

                        //寫出到Out Buffer
                        ScpiListener.Entity.WriteToOutBuffer(strdata);
                    }
                    else
                    {
                        AddMessageToErrorQueue(ExecutionError.Execution_error, commandInfo);
                        return false;
                    }
                }
            }
            catch
            {
                // Any exception in the modes, such as a missing parameter index or a failed parse,
                // ends up here as a generic execution error.
                AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                return false;
            }

            return true;
        }


        /// <summary>
        /// Sends a text command to the checker window through WM_COPYDATA; if the window is not
        /// found, nothing is sent and no error is reported.
        /// </summary>
        static void SendNativeMessage(string data)
        {
            IntPtr hwnd = SelreFen.OS.Native.FindWindow("#NETCF_AGL_BASE_", "ScreenAndAudioChecker");//標題規則
            if (hwnd != IntPtr.Zero)
            {
                // The bytes use the system default code page and carry no trailing zero, so the
                // receiver has to rely on cbData for the length.
                byte[] sarr = System.Text.Encoding.Default.GetBytes(data);
                int len = sarr.Length;
                // The text is copied into unmanaged memory because WM_COPYDATA passes a raw
                // pointer and byte count to the receiving window.
                IntPtr ptr = Marshal.AllocHGlobal(len);
                Marshal.Copy(sarr, 0, ptr, len);

                COPYDATASTRUCT cds = new COPYDATASTRUCT();
                cds.dwData = IntPtr.Zero;
                cds.cbData = len;
                cds.lpData = ptr;
                SelreFen.OS.Native.SendMessage(hwnd, WM.WM_COPYDATA, IntPtr.Zero, ref cds);
                // Freeing right after SendMessage is possible because SendMessage blocks until the
                // target window has handled the message.
                Marshal.FreeHGlobal(ptr);

            }
        }


        /// <summary>
        /// Builds the 1024-character block of 'i' characters once and caches it in the test field;
        /// later calls return the cached string.
        /// </summary>
        static string testBuffer
        {
            get
            {
                if (string.IsNullOrEmpty(test))
                {
                    for (int i = 0; i < 1024; i++)
                    {
                        test += 'i';
                    }
                }
                return test;
            }
        }

        /// <summary>
        /// Grows the shared valueBuffer in 1024-character steps until it is at least the parameter
        /// times 1024 characters long, then writes the whole buffer out. The buffer only grows, so
        /// a later call with a smaller factor still returns the longer text until OutBufferClear
        /// runs.
        /// </summary>
        private static bool WriteOutBuffers(CommandInfo commandInfo)
        {
            try
            {
                float outputSizeConst = float.Parse(commandInfo.ParamInfo[0].Value);
                if (valueBuffer.Length < outputSizeConst * testBuffer.Length)
                {
                    // Example: a factor of 2.5 gives a target of 2560; starting empty, the loop
                    // appends at lengths 0, 1024 and 2048, which leaves 3072 characters.
                    for (int i = valueBuffer.Length; i < outputSizeConst * testBuffer.Length; i += testBuffer.Length)
                    {
                        valueBuffer += testBuffer;
                    }
                }
                // A non-numeric factor throws at the parse above and is reported as a parameter
                // error by the catch.
                ScpiListener.Entity.WriteToOutBuffer(valueBuffer);
                return true;
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_error, commandInfo);
                return false;
            }

        }

        /// <summary>
        /// Resets the buffer shared with WriteOutBuffers so the next write starts again from an
        /// empty string.
        /// </summary>
        private static bool OutBufferClear(CommandInfo commandInfo)
        {
            valueBuffer = string.Empty;
            return true;
        }



        #endregion

        #region 開機顯示訊息修改
        /// <summary>
        /// 簡易設定開機Logo
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool SetBootLogo(CommandInfo commandInfo)
        {
            string fileMainFolder = string.Format("{0}\\BootLogo\\", Utility.StartupPath);
            // When the BootLogo folder is missing, the method returns false without queuing any
            // error.
            if (Directory.Exists(fileMainFolder))
            {
                //開機Logo Bmp檔案名稱，最長不超過20字
                string inputString = commandInfo.ParamInfo[0].Value;
                if (inputString.Length > 2)
                {
                    // The first and last characters are dropped, so a quoted argument such as
                    // "logo.bmp" becomes logo.bmp. The name is then rejected if it contains a
                    // slash or backslash, is not a bare file name, or consists only of dots and
                    // spaces, such as "..". This keeps the file inside the BootLogo folder.
                    inputString = inputString.Substring(1, inputString.Length - 2);
                }
                else
                {
                    AddMessageToErrorQueue(ExecutionError.Parameter_error, commandInfo);
                    return false;
                }

                //檔名只能是BootLogo資料夾內的檔案
                if (inputString.IndexOfAny(new char[] { '\\', '/' }) >= 0 ||
                    inputString != Path.GetFileName(inputString) ||
                    inputString.Trim('.', ' ').Length == 0)
                {
                    AddMessageToErrorQueue(ExecutionError.Parameter_error, commandInfo);
                    return false;
                }

                //開機Logo Bmp檔名
                string fileName = fileMainFolder + inputString;

                //檢查檔案是否存在
                if (!File.Exists(fileName))
                {
                    AddMessageToErrorQueue(ExecutionError.File_name_not_found, commandInfo);
                    return false;
                }

                //設定開機Logo圖檔
                if (PlatformHelper.SetBootLogo(fileName))
                {
                    return true;
                }
                else
                {
                    // The file is known to exist at this point, so a false result from the
                    // platform helper is reported as an execution error rather than a missing
                    // file.
                    AddMessageToErrorQueue(ExecutionError.Execution_error, commandInfo);
                    return false;
                }
            }
            else
                return false;
        }
        #endregion

        #region 溫度模組

        /// <summary>
        /// Replies with the module temperature and a Celsius unit, given as its numeric Id when the
        /// parameter is "1" and as its alias otherwise. A failed read returns false without queuing
        /// an error.
        /// </summary>
        private static bool QueryModuleTemperature(CommandInfo commandInfo)
        {
            float f_modTemp = 0;
            if (IPM.Entity.PMCommand.GetModuleTemperature(out f_modTemp))
            {
                ScpiListener.Entity.WriteToOutBuffer(
                    string.Format("{0},{1}", f_modTemp, commandInfo.ParamInfo[0].Value == "1" ? TemperatureUnit.C.Id.ToString() : TemperatureUnit.C.Alias));
                return true;
            }
            else
                return false;
        }
        #endregion

        #region 大氣壓力模組
        /// <summary>
        /// Replies with the barometer reading text and its unit, as a numeric Id when the parameter
        /// is "1" and as the unit name otherwise.
        /// </summary>
        private static bool QueryBarometerValue(CommandInfo commandInfo)
        {
            // A missing pressure unit is reported as Id 0.
            string barometerUnit = (BPM.Entity.PUnit != null ? BPM.Entity.PUnit.Id : 0).ToString();
            ScpiListener.Entity.WriteToOutBuffer(string.Format("{0},{1}", BPM.Entity.PVText, commandInfo.ParamInfo[0].Value == "1" ? barometerUnit : BPM.Entity.UnitName));
            return true;
        }

        private static bool QueryBarometerTemperature(CommandInfo commandInfo)
        {
            string unitName = string.Empty;
            int unitId = 0;

            // Without a unit, the reply carries Id 0 or an empty unit name.
            if (BPM.Entity.TemperatureVar.Unit != null)
            {
                unitName = BPM.Entity.TemperatureVar.Unit.Alias;
                unitId = BPM.Entity.TemperatureVar.Unit.Id;
            }

            ScpiListener.Entity.WriteToOutBuffer(
                string.Format("{0},{1}", BPM.Entity.TemperatureVar.ValueText, commandInfo.ParamInfo[0].Value == "1" ? unitId.ToString() : unitName));
            return true;
        }
        #endregion
        #region 假錯誤
        /// <summary>
        /// Parses an integer mask and an add flag ("1" adds, anything else does not), passes both
        /// to the running-diagnosis manager, and then runs the power-on diagnosis again. A parse
        /// failure returns false without queuing an error.
        /// </summary>
        private static bool SetFakeError(CommandInfo commandInfo)
        {
            try
            {
                int mask = int.Parse(commandInfo.ParamInfo[0].Value);
                bool isAdd = commandInfo.ParamInfo[1].Value == "1";
                RunningDiagnosisManager.SetFakeErrorMask(mask, isAdd);
                MainBoardPowerOnDiagnosis.PowerOnDiagnosis();
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region 充電IC
        /// <summary>
        /// Replies with the ToString text of the VBUS status read from the charger; a failed read
        /// is queued as an execution error.
        /// </summary>
        private static bool QueryChargerVbusCategory(CommandInfo commandInfo)
        {
            VBUSStatus outStatus = new VBUSStatus();
            if (ChargerChipManager.GetVBUSStatus(ref outStatus))
            {
                ScpiListener.Entity.WriteToOutBuffer(string.Format("{0}", outStatus.ToString()));
                return true;
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.Execution_error, commandInfo);
                return false;
            }
        }

        /// <summary>
        /// Only "0" and "1" are accepted; the value switches the PowerManager flag for charging
        /// from a USB host SDP source.
        /// </summary>
        private static bool SetChargerVbusCategory(CommandInfo commandInfo)
        {
            if (commandInfo.ParamInfo[0].Value != "0" && commandInfo.ParamInfo[0].Value != "1")
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_error, commandInfo);
                return false;
            }
            PowerManager.IsChargingEnableWithUSBHostSDP = commandInfo.ParamInfo[0].Value == "1" ? true : false;

            return true;

        }

        /// <summary>
        /// Reads one charger register in the range 0 to 20 and replies with the address, the value
        /// in decimal, and the value in hex.
        /// </summary>
        private static bool GetChargerChipReg(CommandInfo commandInfo)
        {
            byte reg = 0;
            int addr;
            if (!TextConverter.TryParse(commandInfo.ParamInfo[0].Value, out addr))
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_error, commandInfo);
                return false;
            }
            if (addr < 0 || addr > 20)
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_error, commandInfo);
                return false;
            }

            // Example: address 3 holding 0x1A produces the reply "3, 26, 0x1A".
            if (BQ25890.ReadReg((byte)addr, ref reg))
            {
                ScpiListener.Entity.WriteToOutBuffer(string.Format("{0}, {1}, 0x{1:X2}", addr, reg));
                return true;
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.Execution_error, commandInfo);
                return false;
            }
        }

        /// <summary>
        /// Writes one charger register in the range 0 to 20; the value is cast to a byte, so only
        /// its low 8 bits are written, for example 511 becomes 255.
        /// </summary>
        private static bool SetChargerChipReg(CommandInfo commandInfo)
        {
            int value;
            int addr;
            if (!TextConverter.TryParse(commandInfo.ParamInfo[0].Value, out addr) ||
                !TextConverter.TryParse(commandInfo.ParamInfo[1].Value, out value)
                )
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_error, commandInfo);
                return false;
            }
            if (addr < 0 || addr > 20)
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_error, commandInfo);
                return false;
            }

            // Failure of the register write is queued as an execution error; the register is not
            // read back here.
            if (!BQ25890.WriteReg((byte)addr, (byte)value))
            {
                AddMessageToErrorQueue(ExecutionError.Execution_error, commandInfo);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Replies with a voltage formatted to three decimals: id 0 reads the system voltage and id
        /// 1 reads the battery voltage.
        /// </summary>
        private static bool GetChargerChipVolt(CommandInfo commandInfo)
        {
            int id;
            if (!TextConverter.TryParse(commandInfo.ParamInfo[0].Value, out id))
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_error, commandInfo);
                return false;
            }

            float value = 0;
            bool success = false;


            // Any other id leaves success false and is reported as an execution error, not a
            // parameter error.
            switch (id)
            {
                case 0:     //SYS_Voltage
                    success = ChargerChipManager.GetSYSVoltage(ref value);
                    break;
                case 1:     //battery_voltage
                    success = ChargerChipManager.GetBatVoltage(ref value);
                    break;
            }

            if (!success)
            {
                AddMessageToErrorQueue(ExecutionError.Execution_error, commandInfo);
                return false;
            }

            // Example: a reading of 4.2 produces the reply "4.200".
            ScpiListener.Entity.WriteToOutBuffer(string.Format("{0:F3}", value));
            return true;
        }

        #endregion

        #region FRAM
        /// <summary>
        /// 寫FRAM
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool WriteFRAM(CommandInfo commandInfo)
        {
            //檢查是否有啟用EM Module
            if (!VALDENORHost.ElectricEnable)
            {
                // FRAM access is refused unless the electricity module is enabled.
                AddMessageToErrorQueue(ExecutionError.Execution_error, commandInfo);
                return false;
            }

            //出廠校正檢查碼
            if (string.Compare(factorCalibrationCode, commandInfo.ParamInfo[0].Value) != 0 ||
                string.IsNullOrEmpty(commandInfo.ParamInfo[1].Value) ||
                string.IsNullOrEmpty(commandInfo.ParamInfo[2].Value))
            {
                // The first parameter must equal the factory calibration code, and the start
                // address and data must both be non-empty.
                AddMessageToErrorQueue(ExecutionError.Parameter_error, commandInfo);
                return false;
            }

            //寫入FRAM
            ushort startByte;
            byte[] dataByteArray;
            try
            {
                // The start address must fit a ushort and the data must be valid Base64; either
                // failure is reported as a parameter error.
                startByte = ushort.Parse(commandInfo.ParamInfo[1].Value);
                dataByteArray = Convert.FromBase64String(commandInfo.ParamInfo[2].Value);
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_error, commandInfo);
                return false;
            }

            // Succeeds only when the reported number of written bytes equals the decoded data
            // length; a partial write counts as an execution error.
            if (FM24CL64.Write(startByte, dataByteArray) == (ulong)dataByteArray.Length)
                return true;
            else
            {
                AddMessageToErrorQueue(ExecutionError.Execution_error, commandInfo);
                return false;
            }
        }

        /// <summary>
        /// 讀FRAM
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool ReadFRAM(CommandInfo commandInfo)
        {
            // Reads up to 255 bytes from FRAM and replies with them as Base64. Any parse failure,
            // exception or short read falls through to one execution error at the end.
            ushort startByte, totalByte;
            byte[] ra = null;

            //檢查是否有啟用EM Module
            if (!VALDENORHost.ElectricEnable)
            {
                AddMessageToErrorQueue(ExecutionError.Execution_error, commandInfo);
                return false;
            }

            try
            {
                startByte = ushort.Parse(commandInfo.ParamInfo[0].Value);
                totalByte = ushort.Parse(commandInfo.ParamInfo[1].Value);
                // The count is limited to 255 because it is passed to the read as a byte.
                if (totalByte>255)
                {
                    AddMessageToErrorQueue(ExecutionError.Parameter_error, commandInfo);
                    return false;
                }
                
                //讀取FRAM
                if (FM24CL64.Read(startByte, (byte)totalByte, ref ra) == totalByte)
                {
                    // The reply is written only when the full requested count was read.
                    string base64_data = Convert.ToBase64String(ra);
                    ScpiListener.Entity.WriteToOutBuffer(base64_data);
                    return true;
                }
            }
            catch
            {
                //什麼都不做
            }

            //顯示錯誤
            AddMessageToErrorQueue(ExecutionError.Execution_error, commandInfo);
            return false;
        }

        // Generates a random string with a given size.    
        // https://stackoverflow.com/questions/1344221/how-can-i-generate-random-alphanumeric-strings
        public static string GetRandomString(int length, bool useNum, bool useLow, bool useUpp, bool useSpe, string custom)
        {
            // Four bytes from the cryptographic generator seed an ordinary Random, which then
            // picks every character.
            var cryptoResult = new byte[4];
            new RNGCryptoServiceProvider().GetBytes(cryptoResult);           
            var random = new Random(BitConverter.ToInt32(cryptoResult, 0));

            StringBuilder res = new StringBuilder();
            // The pool starts with the custom characters and then appends each selected set, so
            // repeated characters weigh more in the draw. When length is above zero, at least one
            // source must add characters, because indexing an empty pool throws.
            StringBuilder saAllowedCharacters = new StringBuilder(
                string.IsNullOrEmpty(custom) ? string.Empty : custom
                );
            
            if (useNum)
            {
                saAllowedCharacters.Append("0123456789"); // 10
            }

            if (useLow)
            {
                saAllowedCharacters.Append("abcdefghijklmnopqrstuvwxyz"); // 26
            }

            if (useUpp)
            {
                saAllowedCharacters.Append("ABCDEFGHIJKLMNOPQRSTUVWXYZ"); // 26
            }

            if (useSpe)
            {
                saAllowedCharacters.Append("!\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~"); // 32
            }

            // Each position is drawn uniformly from the whole pool, so a character can appear more
            // than once.
            for (int i = 0; i < length; i++)
            {
                res.Append(saAllowedCharacters[random.Next(0, saAllowedCharacters.Length)]);
            }

            return res.ToString();
        }
        
        /// <summary>
        /// 測試FRAM
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool TestFRAM(CommandInfo commandInfo)
        {
            //檢查是否有啟用EM Module
            if (!VALDENORHost.ElectricEnable)
            {
                // The self-test needs the electricity module enabled, like the FRAM read and write
                // commands.
                AddMessageToErrorQueue(ExecutionError.Execution_error, commandInfo);
                return false;
            }

            //亂數產生 10 字串
            string randomString = GetRandomString(10, true, true, true, true, null);
            // The 10 random characters are all ASCII, so the byte count equals the string length.
            // The start address is computed so the block ends just below 8192: with 10 bytes it
            // starts at 8181 and fills 8181 to 8190.
            byte[] testData = Encoding.ASCII.GetBytes(randomString);

            //測試的start address
            ushort startByte = (ushort)(8192 - testData.Length - 1);
            
            //寫入 FRAM
            if (FM24CL64.Write(startByte, testData) == (ulong)testData.Length)
            {
                byte[] rd = null;

                //讀取 FRAM
                if (FM24CL64.Read(startByte, (byte)testData.Length, ref rd) == (ulong)testData.Length)
                {
                    string readString = Encoding.ASCII.GetString(rd, 0, rd.Length);

                    // Compares the written and read text without regard to case and replies "1"
                    // only when they match.
                    if (string.Compare(randomString, readString, true) == 0)
                    {
                        ScpiListener.Entity.WriteToOutBuffer("1");
                        return true;
                    }
                }
            }

            // Any write, read or compare failure replies "0" and returns false without queuing an
            // error.
            ScpiListener.Entity.WriteToOutBuffer("0");
            return false;
        }

        #endregion

        #region HART Module 指令

        /// <summary>
        /// 專門用來切換Switch Module的chanel
        /// </summary>
        private static bool SetSwitchOutputLevel(CommandInfo commandInfo)
        {
            //檢查是否有啟用外部模組串口
            if (!VALDENORHost.IsExternalModuleSerialport)
            {
                AddMessageToErrorQueue(ExecutionError.Execution_error, commandInfo);
                return false;
            }

            //變數的初始化與檢查
            int switchChID;
            bool highLevel;
            try
            {
                // The channel must be 1 or 2; a level of "1" sets it high and any other value sets
                // it low.
                switchChID = int.Parse(commandInfo.ParamInfo[0].Value);
                highLevel = commandInfo.ParamInfo[1].Value == "1" ? true : false;
                if (switchChID != 1 && switchChID != 2)
                {
                    AddMessageToErrorQueue(ExecutionError.Parameter_error, commandInfo);
                    return false;
                }
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_error, commandInfo);
                return false;
            }

            // Each channel has its own GPIO call, and the validation above ensures one of the two
            // cases always runs.
            switch (switchChID)
            {
                case 1:
                    Gpios.EnableExSwitchModuleSW1Level(highLevel);
                    break;
                case 2:
                    Gpios.EnableExSwitchModuleSW2Level(highLevel);
                    break;

            }
            return true;
        }

        /// <summary>
        /// Puts the HART channel into remote mode on one range, or with "NONE" returns to
        /// background polling. The range can be given by name (IPIR, EPIR, EPER) or by number 0 to
        /// 2. Errors are returned as "0,\"text\"" in the reply, and success as "1".
        /// </summary>
        private static bool EntryHARTRemote(CommandInfo commandInfo)
        {
            /*以下判斷最終要用到的結果*/
            byte irIndex;
            if (commandInfo.ParamInfo[0].Value == "IPIR")
            {
                irIndex = 0;
            }
            else if (commandInfo.ParamInfo[0].Value == "EPIR")
            {
                irIndex = 1;
            }
            else if (commandInfo.ParamInfo[0].Value == "EPER")
            {
                irIndex = 2;
            }
            else if (commandInfo.ParamInfo[0].Value == "NONE")
            {
                irIndex = 255;
            }
            else
            {
                // Anything other than the four names must be a numeric byte value; a non-numeric
                // text throws from byte.Parse, which is not caught in this method.
                irIndex = byte.Parse(commandInfo.ParamInfo[0].Value);
            }

            // Numeric values other than 0, 1, 2 and 255 are rejected. The error name is written
            // with underscores replaced by spaces, so Parameter_error becomes "Parameter error".
            if ((irIndex < 0 || irIndex > 2) && irIndex != 255)
            {
                ScpiListener.Entity.WriteToOutBuffer("0,\"" + ExecutionError.Parameter_error.ToString().Replace("_", " ") + "\"");
                return false;
            }

            bool HART_status = false;
            if (irIndex != 255)
            {
                TRange range;
                // The numeric index picks the same ranges as the names: 0 for IPIR, 1 for EPIR and
                // 2 for EPER.
                EMHartChannel chn = Electricity.Entity.HARTChannel;
                switch (irIndex)
                {
                    case 2:
                        range = chn.HartEPER;
                        break;
                    case 1:
                        range = chn.HartEPIR;
                        break;
                    case 0:
                    default:
                        range = chn.HartIPIR;
                        break;
                }
                if (!Electricity.Entity.LoadChannel(chn, range))
                {
                    ScpiListener.Entity.WriteToOutBuffer("0,\"" + ExecutionError.Execution_error.ToString().Replace("_", " ") + "\"");
                    return false;
                }
                // After the channel is loaded, connected devices are cleared and background HART
                // reading is stopped so that later forwarded commands run without the poller.
                if (HartService.Entity.HART != null)
                {
                    HartService.Entity.HART.ClearAllConnectedDevices();
                    HartService.Entity.StopToReadHart();
                    HART_status = true;
                }
                else
                {
                    ScpiListener.Entity.WriteToOutBuffer("0,\"" + CustomError.HART_Initialize_error.ToString().Replace("_", " ") + "\"");
                    return false;
                }
            }
            else
            {
                // "NONE" restarts device polling and the async worker without changing the loaded
                // channel.
                HartService.Entity.StartToPollDevice();
                HartService.Entity.AsyncWorker.Start();
                HART_status = true;
            }
            // HART_status is true on every path that reaches here, so a reply of "1" is always
            // written before returning true.
            if (HART_status)
            {
                ScpiListener.Entity.WriteToOutBuffer("1");
            }
            return true;
        }

        /// <summary>
        /// 轉送Base64格式的HART命令，並回傳Base64格式的回應
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool ForwardHARTCommand(CommandInfo commandInfo)
        {
            // When the HART channel check fails, this method returns false without writing
            // anything itself.
            if (!IsInHartChannel(commandInfo))
            {
                return false;
            }

            /* 輸出需要的 Variable */
            String rdStr = string.Empty;
            /* 操作需要的 Variable */
            string str = string.Empty;
            // The first and last characters of the argument are dropped before the Base64 text is
            // decoded, so a quoted argument works; invalid Base64 throws from the decode.
            if (commandInfo.ParamInfo[0].Value.Length > 2)
                str = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            byte[] adArray = Convert.FromBase64String(str);

            // Forwarding is possible only through the ADDriverPDUDataLink data link; any other
            // data link type is reported as not initialized.
            ADDriverPDUDataLink datalink = HartService.Entity.HART.DataLink as ADDriverPDUDataLink;
            if (datalink == null)
            {
                ScpiListener.Entity.WriteToOutBuffer("0,\""+CustomError.HART_NoInitialize.ToString().Replace("_", " ")+"\"");
                return false;
            }
            byte[] recived = null;
            // Success needs no HART error and a non-empty response; the response is returned as
            // "1,\"Base64\"" and failures as "0,\"message\"".
            HartError hartError = datalink.ForwardHARTCmd(adArray, out recived);
            if (HartError.IsNullOrNoError(hartError) && recived != null && recived.Length > 0)
            {
                String data = Convert.ToBase64String(recived);
                ScpiListener.Entity.WriteToOutBuffer("1,\"" + data + "\"");
                return true;
            }
            else
            {
                ScpiListener.Entity.WriteToOutBuffer("0,\"" + hartError.Message + "\"");
                return false;
            }
        }

        /// <summary>
        /// 調整 IPM 的整合時間，SCPIListener專用
        /// </summary>
        /// <param name="rate">int</param>
        /// <returns>bool</returns>
        public static bool SetMeasurementSpeedFor273(int rate)
        {
            // Only rates 15 and 60 are adjusted for the module firmware version; any other rate is
            // passed through unchanged. Firmware older than the first version string uses 10,
            // firmware older than the second uses 15, and newer firmware keeps the requested rate.
            // If the version check throws, the rate falls back to 10.
            if (rate == 15 || rate == 60)
            {
                try
                {
                    if (IPM.Entity.SWVersion < new iVersion("DPS-EX V00.00.00.10"))
                        rate = 10;
                    else if (IPM.Entity.SWVersion < new iVersion("DPS-EX V00.00.00.14"))
                        rate = 15;
                }
                catch (Exception)
                {
                    rate = 10;
                }
            }
            // The rate is stored in the IPM profile and in Electricity's oldReadingRate only after
            // the module accepts it, so a rejected rate leaves both unchanged.
            bool success = IPM.Entity.PMCommand.SetMeasurementSpeed(IPMReadingRate.umSecure, 1, rate);
            if (success)
            {
                IPMProfile.IPMReadingRate = rate;
                Electricity.Entity.oldReadingRate = rate;
            }
            return success;
        }
        #endregion

        #region private
        /// <summary>
        /// 格式化Ascii command 位址
        /// </summary>
        /// <param name="address">0以上數值,Ascii為3碼</param>
        /// <param name="isHexAddress">是否為Hex位址</param>
        /// <returns>回傳string</returns>
        private static string FormatAsciiCommandAddress(byte address, bool isHexAddress)
        {
            if (isHexAddress)
            {
                // hex address cannot get formated address
                return string.Empty;
            }
            else
            {
                // Decimal addresses are zero-padded to three digits, for example 7 becomes "007";
                // hex addresses get no prefix.
                return string.Format("{0:D3}", address);
            }
        }

        /// <summary>
        /// Prefixes the formatted command with the address text, for example address 7 with format
        /// "RD{0}" and argument 5 gives "007RD5".
        /// </summary>
        private static string FormatAsciiCommand(byte address, bool isHexAddress, string format, params object[] args)
        {
            StringBuilder cmd = new StringBuilder();
            cmd.Append(FormatAsciiCommandAddress(address, isHexAddress));
            cmd.AppendFormat(format, args);
            return cmd.ToString();
        }
        #endregion
    }
}
