/*
 * Implements the handlers for SCPI system commands, covering sleep and power-off timeouts, the
 * error queue, screen lock, version strings, captcha display, date, time, time format, beeps,
 * volume, language, brightness, battery and WLAN. Each handler takes a parsed CommandInfo and
 * reads its parameters by position from ParamInfo. A query writes its reply with
 * ScpiListener.Entity.WriteToOutBuffer. A setter writes to SystemSettings, WLANSettings or a
 * hardware helper. On bad input or a failed hardware call most handlers push an error code through
 * AddMessageToErrorQueue and return false, and the text that GetItemFromErrorQueue hands back to
 * the error query comes from that queue.
 */
using Microsoft.Win32;
using VALDENOR.BGM111;
using VALDENOR.CloudClient;
using VALDENOR.Core;
using VALDENOR.Core.HARTDDVersion;
using VALDENOR.Core.Platform;
using VALDENOR.Core.Power;
using VALDENOR.Core.Settings;
using VALDENOR.Core.Settings.Configs;
using VALDENOR.Wlan.WGM110;
using System;
using System.Text;
using VALDENOR.Resources;
using VALDENOR.Windows;
using System.Linq;
using System.Threading;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using SelreFen.IO.Log;
using SelreFen.Protocols.SCPI;
using Math = System.Math;
using VALDENOR.UI.Components;




namespace VALDENOR.SCPI
{
    /// <summary>
    /// PGC指令集
    /// </summary>
    public partial class SCPICommand
    {
        #region 系统设置 System Settings
        /// <summary>
        /// :SYS:SET:AUTO:SLEEP:TIME?
        /// 查询自动进入睡眠时间
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool QueryAutoSleepTime(CommandInfo commandInfo)
        {
            // Builds a display label for every timeout option so that the stored option index can
            // select one label, and the reply matches the list the LIST query returns.
            string[] strOptions = new string[SystemSettings.AutoSleepOptions.Length];
            for (int i = 0; i < SystemSettings.AutoSleepOptions.Length; i++)
            {
                // These defaults are overwritten by ParseTimeout's out parameters and are never
                // read before that call.
                int value = -1;
                TimeOutUnit unit = TimeOutUnit.Never;
                SystemSettings.ParseTimeout(SystemSettings.AutoSleepOptions[i], out value, out unit);
                // A Never option gets the localized "Never" text. Any other option is formatted as
                // its number plus the localized name of its unit, with the enum member name used
                // as the resource key, so a value of 5 comes out as "5 " followed by that unit
                // text.
                if (unit == TimeOutUnit.Never)
                    strOptions[i] = StringsManager.GetString("Never");
                else
                    strOptions[i] = string.Format("{0} {1}", value, StringsManager.GetString(unit.ToString()));
            }

            // AutoSleepOption is an index into AutoSleepOptions, the same index that
            // SetAutoSleepTime stores.
            string strResult = strOptions[SystemSettings.AutoSleepOption];
            ScpiListener.Entity.WriteToOutBuffer(strResult);

            return true;
        }

        /// <summary>
        /// :SYS:SET:AUTO:SLEEP:TIME:LIST?
        /// 查询自动进入睡眠时间列表
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool QueryAutoSleepTimeList(CommandInfo commandInfo)
        {
            // Uses the same label construction as QueryAutoSleepTime, so position i in this list
            // is the index a client passes to SetAutoSleepTime to choose that entry.
            string[] strOptions = new string[SystemSettings.AutoSleepOptions.Length];
            for (int i = 0; i < SystemSettings.AutoSleepOptions.Length; i++)
            {
                int value = -1;
                TimeOutUnit unit = TimeOutUnit.Never;
                SystemSettings.ParseTimeout(SystemSettings.AutoSleepOptions[i], out value, out unit);
                if (unit == TimeOutUnit.Never)
                    strOptions[i] = StringsManager.GetString("Never");
                else
                    strOptions[i] = string.Format("{0} {1}", value, StringsManager.GetString(unit.ToString()));
            }

            // Joins the labels with bare commas, so three options give a reply such as
            // "Never,label1,label2".
            string strResult = string.Join(",", strOptions);
            ScpiListener.Entity.WriteToOutBuffer(strResult);

            return true;
        }

        /// <summary>
        /// :SYS:SET:AUTO:SLEEP:TIME
        /// 设置自动进入睡眠时间
        /// 参数范围(0-autoSleepOptions.Length)
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool SetAutoSleepTime(CommandInfo commandInfo)
        {
            // Only the length of this array is used, as the upper bound for the index check.
            string[] strOptions = new string[SystemSettings.AutoSleepOptions.Length];

            int index = 0;

            try
            {
                // The parameter is an option index, not a duration. int.Parse rejects text such as
                // "1.5" or "abc", and the catch turns that into a parameter error.
                index = int.Parse(commandInfo.ParamInfo[0].Value);
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_error, commandInfo);
                return false;
            }
            // The valid range is 0 to Length-1. With 4 options, index 4 is rejected, and so is -1.
            if (index < 0 || index >= strOptions.Length)
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_error, commandInfo);
                return false;
            }

            // Stores only the index. The option itself is found later by looking it up in
            // AutoSleepOptions.
            SystemSettings.AutoSleepOption = index;

            return true;
        }

        /// <summary>
        /// :SYS:SET:POWEROFF:TIME?
        /// 查询自动关机时间
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool QueryPowerOffTime(CommandInfo commandInfo)
        {
            // Mirrors QueryAutoSleepTime, but uses the power-off option list and the
            // PowerOffOption index.
            string[] strOptions = new string[SystemSettings.PowerOffTimeoutOptions.Length];
            for (int i = 0; i < SystemSettings.PowerOffTimeoutOptions.Length; i++)
            {
                int value = -1;
                TimeOutUnit unit = TimeOutUnit.Never;
                SystemSettings.ParseTimeout(SystemSettings.PowerOffTimeoutOptions[i], out value, out unit);
                if (unit == TimeOutUnit.Never)
                    strOptions[i] = StringsManager.GetString("Never");
                else
                    strOptions[i] = string.Format("{0} {1}", value, StringsManager.GetString(unit.ToString()));
            }

            // PowerOffOption indexes PowerOffTimeoutOptions in the same order that
            // QueryPowerOffTimeList builds.
            string strResult = strOptions[SystemSettings.PowerOffOption];
            ScpiListener.Entity.WriteToOutBuffer(strResult);

            return true;
        }

        /// <summary>
        ///  :SYS:SET:POWEROFF:TIME:LIST?
        ///  查询自动关机时间列表
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool QueryPowerOffTimeList(CommandInfo commandInfo)
        {
            // Produces the comma-joined power-off labels, whose positions are the indexes
            // SetPowerOffTime accepts.
            string[] strOptions = new string[SystemSettings.PowerOffTimeoutOptions.Length];
            for (int i = 0; i < SystemSettings.PowerOffTimeoutOptions.Length; i++)
            {
                int value = -1;
                TimeOutUnit unit = TimeOutUnit.Never;
                SystemSettings.ParseTimeout(SystemSettings.PowerOffTimeoutOptions[i], out value, out unit);
                if (unit == TimeOutUnit.Never)
                    strOptions[i] = StringsManager.GetString("Never");
                else
                    strOptions[i] = string.Format("{0} {1}", value, StringsManager.GetString(unit.ToString()));
            }

            string strResult = string.Join(",", strOptions);
            ScpiListener.Entity.WriteToOutBuffer(strResult);

            return true;
        }

        /// <summary>
        /// :SYS:SET:POWEROFF:TIME
        /// 设置自动关机时间
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool SetPowerOffTime(CommandInfo commandInfo)
        {
            // As in SetAutoSleepTime, the array serves only as the upper bound for the index.
            string[] strOptions = new string[SystemSettings.PowerOffTimeoutOptions.Length];    
            int index = 0;

            try
            {
                // A missing or non-integer parameter falls into the catch and is reported as a
                // parameter error.
                index = int.Parse(commandInfo.ParamInfo[0].Value);
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_error, commandInfo);
                return false;
            }
            // Accepts 0 to PowerOffTimeoutOptions.Length-1. Anything outside that range is
            // reported as a parameter error and leaves the stored option unchanged.
            if (index < 0 || index >= strOptions.Length)
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_error, commandInfo);
                return false;
            }

            SystemSettings.PowerOffOption = index;

            return true;
        }
      
        /// <summary>
        /// USEP:SYST:ERR? 
        /// 查询已发生的错误，返回一个错误代码和消息
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool QueryErrorMessage(CommandInfo commandInfo)
        {
            // Echoes whatever entry GetItemFromErrorQueue returns. The entries are the ones the
            // other handlers put there through AddMessageToErrorQueue.
            string message = ScpiListener.Entity.GetItemFromErrorQueue();

            ScpiListener.Entity.WriteToOutBuffer(message);

            return true;
        }
        #endregion

       
        #region 查询当前自动锁屏状态 :SYS:DIS:LOCK:STATUS?

        private static bool QueryScreenLockState(CommandInfo commandInfo)
        {
            // Reports the current lock flag as "1" when locked and "0" when not.
            ScpiListener.Entity.WriteToOutBuffer(ScreenLocker.Entity.Locked ? "1" : "0");
            return true;
        }
        #endregion
        #region 设置自动锁屏状态 :SYS:DIS:LOCK:STATUS 1/ON:0/OFF

        private static bool SetScreenLockState(CommandInfo commandInfo)
        {
            // Starts unlocked, so any text other than the exact strings "1" or "ON" turns the lock
            // off. "on" in lower case also counts as off.
            bool newLockState = false;
            string stateText = commandInfo.ParamInfo[0].Value;
            switch (stateText)
            {
                case "1":
                case "ON":
                    newLockState = true;
                    break;
            }

            // The lock is always written, even when the new state equals the current one.
            ScreenLocker.Entity.Locked = newLockState;
            return true;
        }
        #endregion
        #region Version
        /// <summary>
        /// 「APP、OS:FIR、OS:HARD、WIFI:FIR、BT:FIR、HART:DD」
        /// :SYS:VERSION? “APP”
        /// :SYS:VERSION? “ OS:FIRMware” 
        /// :SYS:VERSION? “ OS:HARDware “
        /// :SYS:VERSION? “ WIFI:FIRMware” 
        /// :SYS:VERSION? “ BT:FIRMware” 
        /// :SYS:VERSION? “ HART:DD” 
        /// 查询版本信息
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool GetVersion(CommandInfo commandInfo)
        {
            // Each case either fills retString or returns false after queuing an execution error.
            // The reply is written once, after the switch.
            string retString = string.Empty;
            string param = commandInfo.ParamInfo[0].Value;
            // The parameter is matched together with its surrounding double quotes and with exact
            // casing, for example "\"APPLication\"". A short form such as "\"APP\"" does not match
            // and falls to the default.
            switch (param)
            {

                case "\"APPLication\"":
                    retString = "VALDENOR-HOST " + VALDENORHost.AppVersion.ToString();
                    break;
                case "\"OS:FIRMware\"":
                    // Registry.GetValue returns the supplied "" default when KernelVersion is
                    // absent under the Ident key. The empty check below reports that case as an
                    // execution error.
                    retString = Registry.GetValue(@"HKEY_LOCAL_MACHINE\Ident", "KernelVersion", "").ToString();
                    if (retString == string.Empty)
                    {
                        AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                        return false;
                    }
                    break;
                case "\"OS:HARDware\"":
                    // Reads BoardVersion from the same Ident key and uses the same empty-string
                    // check as the kernel version.
                    retString = Registry.GetValue(@"HKEY_LOCAL_MACHINE\Ident", "BoardVersion", "").ToString();
                    if (retString == string.Empty)
                    {
                        AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                        return false;
                    }
                    break;
                case "\"WIFI:FIRMware\"":
                    // The WIFI case reports HWVersion from the Wi-Fi module, turned into a string.
                    retString = WifiModule.Entity.HWVersion.ToString();
                    if (retString == string.Empty)
                    {
                        AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                        return false;
                    }
                    break;
                case "\"BT:FIRMware\"":
                    // The Bluetooth firmware string comes from the BLE service singleton. An empty
                    // string means no version is known and is reported as an error.
                    retString = VALDENOR.BGM111.BLEService.Instance.FirmwareVersion;
                    if (retString == string.Empty)
                    {
                        AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                        return false;
                    }
                    break;
                case "\"HART:DD\"":
                    // The HART DD version is taken from the HARTDD entity and checked for empty in
                    // the same way.
                    retString = HARTDD.Entity.Version;
                    if (retString == string.Empty)
                    {
                        AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                        return false;
                    }
                    break;
                default:
                    // Any unrecognised parameter returns the application version, the same reply
                    // as the APPLication case.
                    retString = "VALDENOR-HOST " + VALDENORHost.AppVersion.ToString();
                    break;
            }
            ScpiListener.Entity.WriteToOutBuffer(retString);
            return true;
        }
        #endregion
        #region DISPlay：显示captcha图片 「1」显示图片

        /// <summary>
        /// 显示captcha代办事件句柄声明
        /// </summary>
        /// <param name="isDisplay">是否显示captcha</param>
        /// <param name="text">显示的文本</param>
        /// <param name="timeDelay">延时时间(毫秒)</param>
        public delegate void CaptchaBoxEventHandler(bool isDisplay, string text, int timeDelay);

        /// <summary>
        /// 显示captcha代办事件
        /// </summary>
        public static event CaptchaBoxEventHandler CaptchaBoxEvent;

        private static bool DisplayCaptcha(CommandInfo commandInfo)
        {
            // Captcha display is refused with an execution error unless the link profile reports a
            // server connection.
            if (!LinkProfile.LinkedToServer)
            {
                AddMessageToErrorQueue(ExecutionError.Execution_error, commandInfo);
                return false;
            }

            bool isDisplay = false;
            // The first parameter must be exactly "1" to show or "0" to hide. Anything else is a
            // parameter error.
            if (commandInfo.ParamInfo[0].Value == "1")
            {
                isDisplay = true;
            }
            else if (commandInfo.ParamInfo[0].Value == "0")
            {
                isDisplay = false;
            }
            else
            {             
                AddMessageToErrorQueue(ExecutionError.Parameter_error, commandInfo);
                return false;
            }

            string showText = string.Empty;
            // A display text is required even when hiding. An empty second parameter fails.
            if (!string.IsNullOrEmpty(commandInfo.ParamInfo[1].Value))
            {
                showText = commandInfo.ParamInfo[1].Value;
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_error, commandInfo);
                return false;
            }

            // The 2 is only an initial value. A third parameter is required, because a parse
            // failure returns a parameter error instead of keeping 2.
            int timeDelay = 2;
            try
            {
                timeDelay = int.Parse(commandInfo.ParamInfo[2].Value);
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_error, commandInfo);
                return false;
            }

            // The command value is multiplied by 60*1000 before it is passed as the handler's
            // millisecond delay, so an argument of 2 becomes 120000 ms. When no handler is
            // subscribed, nothing is shown but the command still returns true.
            if (CaptchaBoxEvent != null)
                CaptchaBoxEvent(isDisplay, showText, timeDelay * 60 * 1000);

            return true;
        }
                 
        #endregion
        #region System Time

        /// <summary>
        /// :SYS:DATE?
        /// 查询当前系统日期
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool GetSystemDate(CommandInfo commandInfo)
        {
            // Replies with the local date as comma-separated fields, for example "2024,03,07".
            ScpiListener.Entity.WriteToOutBuffer(DateTime.Now.ToString("yyyy,MM,dd"));
            return true;
        }

        /// <summary>
        /// :SYS:DATE
        /// 设置当前系统日期
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool SetSystemDate(CommandInfo commandInfo)
        {
            // Each field is parsed as a float and converted to an int by
            // ScpiListener.DecimalRound, so a decimal argument is accepted here.
            int year = ScpiListener.DecimalRound(float.Parse(commandInfo.ParamInfo[0].Value));
            // Only years 2020 to 2048 inclusive are accepted. Month and day are checked later by
            // DateTime.Parse.
            if (year < 2020 || year > 2048)
            {
                AddMessageToErrorQueue(ExecutionError.Data_out_of_range, commandInfo);
                return false;
            }
            int month = ScpiListener.DecimalRound(float.Parse(commandInfo.ParamInfo[1].Value));
            int day = ScpiListener.DecimalRound(float.Parse(commandInfo.ParamInfo[2].Value));

            // Builds "year-month-day" followed by the current long time, purely as validation
            // input. 2024,2,30 produces text that DateTime.Parse rejects.
            string dateTimeText = string.Format("{0}-{1}-{2} {3}", year, month, day, DateTime.Now.ToLongTimeString());

            try
            {
                // The parsed value is discarded. The parse only decides whether the date is real,
                // and a failure is reported as out of range.
                DateTime dt = DateTime.Parse(dateTimeText);
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.Data_out_of_range, commandInfo);
                return false;
            }

            var currentTime = DateTimeEx.Now;
            // Keeps the current hour, minute and second and replaces only the date. A false return
            // from SetSystemTime is reported as an execution error.
            if (!SystemClock.SetSystemTime(new DateTimeEx(year, month, day, currentTime.Hour, currentTime.Minute, currentTime.Second)))
            {
                AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                return false;
            }

            return true;
        }

        /// <summary>
        /// :SYS:TIME?
        /// 读取系统时间
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool GetSystemTime(CommandInfo commandInfo)
        {
            // Replies with the local time as 24-hour comma-separated fields, for example
            // "14,05,09".
            ScpiListener.Entity.WriteToOutBuffer(DateTime.Now.ToString("HH,mm,ss"));
            return true;
        }

        /// <summary>
        /// :SYS:TIME
        /// 设置当前系统时间
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool SetSystemTime(CommandInfo commandInfo)
        {

            int hours = 0;
            int minutes = 0;
            int seconds = 0;

            try
            {
                // All three fields go through the same float parse and DecimalRound conversion as
                // the date. A missing or non-numeric field gives a parameter error.
                hours = ScpiListener.DecimalRound(float.Parse(commandInfo.ParamInfo[0].Value));
                minutes = ScpiListener.DecimalRound(float.Parse(commandInfo.ParamInfo[1].Value));
                seconds = ScpiListener.DecimalRound(float.Parse(commandInfo.ParamInfo[2].Value));
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_error, commandInfo);
                return false;
            }

            // Pairs the current short date with the requested time only to validate it. 25,0,0 or
            // 12,60,0 fail to parse and become Data_out_of_range.
            string dateTimeText = string.Format("{0} {1}:{2}:{3}", DateTime.Now.ToShortDateString(), hours, minutes, seconds);
            try
            {
                DateTime dt = DateTime.Parse(dateTimeText);
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.Data_out_of_range, commandInfo);
                return false;    
            }

            var currentTime = DateTimeEx.Now;
            // Keeps today's date and sets only hours, minutes and seconds. If the system clock
            // call fails, an execution error is queued.
            if (SystemClock.SetSystemTime(new DateTimeEx(currentTime.Year, currentTime.Month, currentTime.Day, hours, minutes, seconds)))
                return true;
            else
            {
                AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                return false;    
            }
        }



        #endregion

        #region 时间格式

        /// <summary>
        /// :SYST:TIME:FORMAT?
        /// 获取时间格式
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool GetSystemTimeFormat(CommandInfo commandInfo)
        {
            // Replies "1" or "0" for the 24-hour flag, followed by a comma and the time zone's
            // display name.
            ScpiListener.Entity.WriteToOutBuffer(string.Format("{0},{1}",
                DateTimeEx.Is24HourFormat ? "1" : "0",
                TimeZoneEx.SystemTimeZone.DisplayName));

            return true;
        }

        /// <summary>
        /// :SYST:TIME:FORMAT {1|OFF}, {时区ID}
        ///  配置时间格式  1 - 24小时制 
        ///                 0 - 12小时制
        ///                 时区ID  <see cref="TimeZoneEx" />
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool SetSystemTimeFormat(CommandInfo commandInfo)
        {
            bool is24HourFormat = true;
            int timeZone = 0;
            try
            {
                // The first parameter counts as 24-hour mode only when it is exactly "1" or "ON".
                // Anything else selects 12-hour mode.
                is24HourFormat = (commandInfo.ParamInfo[0].Value == "1" || commandInfo.ParamInfo[0].Value == "ON");
                // The second parameter is a numeric zone id. It is matched against the Id of the
                // entries in iTimeZoneInfo.TimeZoneInfoList.
                timeZone = int.Parse(commandInfo.ParamInfo[1].Value);

                DateTimeEx.Is24HourFormat = is24HourFormat;

                // Find returns null when no entry has that id. The throw below sends that case
                // into the catch, so an unknown id becomes a parameter error.
                var tz = iTimeZoneInfo.TimeZoneInfoList.Find(x => x.Id == timeZone);
                if (tz != null)
                {
                    TimeZoneEx.SystemTimeZone = tz;
                }
                else
                {
                    throw new Exception("parameter error");
                }
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_error, commandInfo);
                return false;
            }

            return true;
        }
        #endregion

        #region 触摸按键提示音
        /// <summary>
        /// :SYS:SOUND:TOUCH?
        /// 查询触摸按键提示音状态
        /// 返回  1 - 打开
        ///       0 - 关闭
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool QueryTouchBeepState(CommandInfo commandInfo)
        {
            // Reports the stored touch-beep flag as "1" or "0".
            ScpiListener.Entity.WriteToOutBuffer(SystemSettings.TouchBeepEnable ? "1" : "0");
            return true;
        }

        /// <summary>
        /// :SYS:SOUND:TOUCH 1/ON:0/OFF
        /// 设置触摸按健提示音状态  1 - 打开
        ///       0或其他 - 关闭
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool SetTouchBeepState(CommandInfo commandInfo)
        {
            // Only the exact strings "1" and "ON" enable the beep. "0", "OFF", "on" or any other
            // text disables it.
            if (commandInfo.ParamInfo[0].Value == "1" || commandInfo.ParamInfo[0].Value == "ON")
                SystemSettings.TouchBeepEnable = true;
            else
                SystemSettings.TouchBeepEnable = false;
            return true;
        }
        #endregion

        #region 提示音
        /// <summary>
        /// :SYS:SOUND:PROMPT?
        ///  查询提示音状态
        /// 返回  1 - 打开
        ///       0 - 关闭
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool QueryPromptBeepState(CommandInfo commandInfo)
        {
            // Reports the prompt-beep flag as "1" or "0".
            ScpiListener.Entity.WriteToOutBuffer(SystemSettings.PromptBeepEnable ? "1" : "0");
            return true;
        }

        /// <summary>
        /// :SYS:SOUND:PROMPT 1/ON:0/OFF
        /// 设置提示音状态
        /// 参数   1 - 打开
        ///      0或其他 - 关闭
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool SetPromptBeepState(CommandInfo commandInfo)
        {
            // Uses the same exact "1"/"ON" test as the touch beep. Every other value turns the
            // prompt beep off.
            if (commandInfo.ParamInfo[0].Value == "1" || commandInfo.ParamInfo[0].Value == "ON")
                SystemSettings.PromptBeepEnable = true;
            else
                SystemSettings.PromptBeepEnable = false;
            return true;
        }
        #endregion

        #region 超量程提示音

        /// <summary>
        /// :SYS:SOUND:OVER?
        /// 查询超量程提示音是否启用
        /// 返回  1 - 打开
        ///       0 - 关闭
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool QueryOverRangeBeepState(CommandInfo commandInfo)
        {
            // Reports whether the over-range beep is enabled, as "1" or "0".
            ScpiListener.Entity.WriteToOutBuffer(SystemSettings.OverRangeBeepEnable ? "1" : "0");
            return true;
        }

        /// <summary>
        /// :SYS:SOUND:OVER 1/ON:0/OFF
        /// 设置超量程提示音
        /// 参数   1 - 打开
        ///        0或其他 - 关闭
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool SetOverRangeBeepState(CommandInfo commandInfo)
        {
            // Sets the over-range beep on for "1" or "ON" and off for anything else.
            if (commandInfo.ParamInfo[0].Value == "1" || commandInfo.ParamInfo[0].Value == "ON")
                SystemSettings.OverRangeBeepEnable = true;
            else
                SystemSettings.OverRangeBeepEnable = false;
            return true;
        }
        #endregion

        #region 稳定读数提示音
        /// <summary>
        /// :SYS:SOUND:STABLE?
        ///  查询稳定读数提示音状态
        /// 返回  1 - 打开
        ///       0 - 关闭
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool QueryStableBeepState(CommandInfo commandInfo)
        {
            // Reports the stable-reading beep flag as "1" or "0".
            ScpiListener.Entity.WriteToOutBuffer(SystemSettings.StableBeepEnable ? "1" : "0");
            return true;
        }

        /// <summary>
        /// :SYS:SOUND:STABLE 1/ON:0/OFF
        /// 设置稳定读数提示音状态
        /// 参数   1 - 打开
        ///        0或其他 - 关闭
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool SetStableBeepState(CommandInfo commandInfo)
        {
            // Sets the stable-reading beep on for "1" or "ON" and off for anything else.
            if (commandInfo.ParamInfo[0].Value == "1" || commandInfo.ParamInfo[0].Value == "ON")
                SystemSettings.StableBeepEnable = true;
            else
                SystemSettings.StableBeepEnable = false;
            return true;
        }
        #endregion

        #region 快照提示音

        /// <summary>
        /// :SYS:SOUND:CAM?
        /// 查询快照提示音状态
        /// 返回  1 - 打开
        ///       0 - 关闭
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool QuerySnapshotBeepState(CommandInfo commandInfo)
        {
            // The snapshot beep state is stored in SystemSettings.CameraBeepEnable.
            ScpiListener.Entity.WriteToOutBuffer(SystemSettings.CameraBeepEnable ? "1" : "0");
            return true;
        }

        /// <summary>
        /// :SYS:SOUND:CAM 1/ON:0/OFF
        /// 设置快照提示音状态
        /// 参数   1 - 打开
        ///        0或其他 - 关闭
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool SetSnapshotBeepState(CommandInfo commandInfo)
        {
            // Sets the camera beep flag on for "1" or "ON" and off for any other text.
            if (commandInfo.ParamInfo[0].Value == "1" || commandInfo.ParamInfo[0].Value == "ON")
                SystemSettings.CameraBeepEnable = true;
            else
                SystemSettings.CameraBeepEnable = false;
            return true;
        }
        #endregion

        #region 系统音量

        /// <summary>
        /// :SYS:SOUND:VOLUME?
        /// 获取出声音量
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool GetSoundVolume(CommandInfo commandInfo)
        {
            // The volume is read from the wave-out device as a percentage and formatted by
            // TextConverter.Format with 0 as its second argument.
            uint volume = Multimedia.GetWaveOutVolumePercent();
            ScpiListener.Entity.WriteToOutBuffer(TextConverter.Format(volume, 0));
            return true;
        }

        /// <summary>
        /// :SYS:SOUND:VOLUME
        /// 设置出声音量
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool SetSoundVolume(CommandInfo commandInfo)
        {
            // The value read here is replaced by the parsed parameter before it is used. A parse
            // failure returns before that happens.
            float volume = Multimedia.GetWaveOutVolumePercent();
            try
            {
                volume = float.Parse(commandInfo.ParamInfo[0].Value);
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_error, commandInfo);
                return false;
            }
            // Values above 100 are clamped to 100. The result of the platform set call is returned
            // directly, and no error is queued when it fails.
            if (volume > 100) volume = 100;
            return Multimedia.SetWaveOutVolumePercent(volume);
        }

        #endregion

        #region System Language

        /// <summary>
        /// :SYST:LANG?
        /// 查询语言，返回当前语言名称
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool QueryLanguage(CommandInfo commandInfo)
        {
            // Reports the language name from Helper, which is the same source SetLanguage compares
            // against.
            ScpiListener.Entity.WriteToOutBuffer(Helper.GetCurrentLanguageName());
            return true;
        }
       
        /// <summary>
        /// :SYST:LANG
        /// 设置语言
        /// 参数:
        /// zh-CHS
        /// en-US
        ///
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool SetLanguage(CommandInfo commandInfo)
        {
            // Nothing happens when the requested name already matches the current one. That
            // includes skipping the reboot, and the command still returns true.
            string last = Helper.GetCurrentLanguageName();
            string languageName = commandInfo.ParamInfo[0].Value;
            if (last != languageName)
            {
                LogHelper.WriteInfo(typeof(SCPICommand), string.Format("Local: Set Language:{0}", languageName));
                // The name is stored as given, with no check against a list of supported names.
                Helper.SetCurrentLanguageName(languageName);    
                // Waits one second after storing the new name and before the optional reboot.
                Thread.Sleep(1000);

                // The device reboots unless a non-empty second parameter other than "1" is given.
                // "zh-CHS" alone reboots, and "zh-CHS,0" does not.
                var needReboot = true;
                if(commandInfo.ParamInfo.Length > 1 && !string.IsNullOrEmpty(commandInfo.ParamInfo[1].Value))
                    needReboot = commandInfo.ParamInfo[1].Value.Equals("1",StringComparison.OrdinalIgnoreCase);
                if(needReboot)
                    PlatformHelper.ReBoot();
            }
            return true;
        }

        /// <summary>
        /// 查询语言String
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool QueryLanguageStr(CommandInfo commandInfo)
        {
            // Returns VALDENORHost.Language, which SetLanguageStr stores. This is a separate value
            // from the name reported by QueryLanguage.
            ScpiListener.Entity.WriteToOutBuffer(VALDENORHost.Language);
            return true;
        }

        /// <summary>
        /// 设置语言String
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool SetLanguageStr(CommandInfo commandInfo)
        {
            string[] supportString = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2).Split(new char[] { ',' });
            // Drops the first and last character of the parameter, its quotes, before storing.
            // "\"en-US,zh-CHS\"" is stored as en-US,zh-CHS.
            VALDENORHost.Language = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            return true;
        }
        #endregion
        #region System Brightness
        /// <summary>
        /// :SYS:BRIGhtness? {Percentage|Value}
        /// 获取屏幕亮度
        /// 参数
        /// Percentage：亮度百分比，返回一个 0到 100 的数值
        /// Value：收到的参数 设定亮度 值，返回一个 2000 到 65535 的数值
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool QueryDisplayBrightness(CommandInfo commandInfo)
        {
            string ret = string.Empty;
            // SystemSettings.Brightness holds a percentage in the range 0 to 100. The Value form
            // is derived from it.
            uint brightness = SystemSettings.Brightness;
            if (commandInfo.ParamInfo[0].Value == "Percentage")
            {
                ret = string.Format("{0}", brightness);
            }
            else if (commandInfo.ParamInfo[0].Value == "Value")
            {
                // Maps the percentage linearly onto 2000 to 65535. For example, 50 gives
                // 50/100*63535+2000 = 33767.5.
                ret = string.Format("{0}", Math.Round((float)brightness / 100.0f * (65535 - 2000) + 2000, 2));
            }
            ScpiListener.Entity.WriteToOutBuffer(ret);
            return true;
        }


        /// <summary>
        /// :SYS:SET:BRIGhtness {Percentage|Value}, <val>
        /// 设置屏幕亮度
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool SetDisplayBrightness(CommandInfo commandInfo)
        {
            float val = float.NaN;
            try
            {
                // The second parameter is the level. NaN and infinity are turned into a parameter
                // error through the catch.
                val = float.Parse(commandInfo.ParamInfo[1].Value);
                if (float.IsNaN(val) || float.IsInfinity(val))
                    throw new Exception("Value not a number");
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_error, commandInfo);
                return false;
            }
            uint newBrightness = 0;
            if (commandInfo.ParamInfo[0].Value == "Percentage")
            {
                // A percentage is clamped to 0 to 100 and then truncated, so 55.9 becomes 55 and
                // 150 becomes 100.
                if (val > 100)
                    newBrightness = 100;
                else if (val < 0)
                    newBrightness = 0;
                else
                    newBrightness = (uint)val;
            }
            else if (commandInfo.ParamInfo[0].Value == "Value")
            {
                // Inverts the query's mapping. A value of 33767.5 gives 31767.5*100/63535 = 50,
                // and values below 2000 clamp to 0.
                float percent = (val - 2000) * 100 / (65535 - 2000);
                if (percent > 100) newBrightness = 100;
                else if (percent < 0) newBrightness = 0;
                else newBrightness = (uint)percent;
            }

            // The setting is saved only after the backlight accepts the new level. That keeps the
            // stored brightness in step with the hardware.
            if (BackLight.SetBackLightPercent(newBrightness))
            {
                SystemSettings.Brightness = newBrightness;
                return true;
            }
            else
            {
                AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                return false;
            }
        }


        #endregion
        #region Battery

        /// <summary>
        /// :BATT:ONLINE?
        /// 指示电池是否在线
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool QueryBatteryOnline(CommandInfo commandInfo)
        {
            // Reports battery presence as "1" or "0".
            ScpiListener.Entity.WriteToOutBuffer(PowerManager.BatteryInfo.IsBatteryOnline ? "1" : "0");
            return true;
        }

        /// <summary>
        /// :BATT:PROBE?
        /// 指示电池是否接触良好
        /// 在线则返回 0/1, 不在线则执行失败
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool QueryBatteryStatus(CommandInfo commandInfo)
        {
            // When no battery is present, the handler returns false with no reply and no error
            // queued. Otherwise it reports IsBatteryOk as "1" or "0".
            if (!PowerManager.BatteryInfo.IsBatteryOnline) return false;            
            ScpiListener.Entity.WriteToOutBuffer(PowerManager.BatteryInfo.IsBatteryOk ? "1" : "0");
            return true;
        }

        /// <summary>
        /// 查询电池信息
        /// USER:BATT:INFO?
        ///  0×××mAh,0×××mAh, 0××V, 0×××mA
        /// 分别是当前容量，总容量，电压，电流。
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool QueryBatteryInfomation(CommandInfo commandInfo)
        {
            // The reply needs a battery that is both present and OK. In any other case the command
            // returns false and writes nothing.
            if (!PowerManager.BatteryInfo.IsBatteryOnline || !PowerManager.BatteryInfo.IsBatteryOk) return false;

            string remainingCapacity = PowerManager.BatteryInfo.RemainingCapacityText;
            string fullCapacity = PowerManager.BatteryInfo.FullCapacityText;
            string voltage = PowerManager.BatteryInfo.VoltageText;
            // Current is formatted with "{0:d}", so it is written as a whole decimal number.
            string current = string.Format("{0:d}", PowerManager.BatteryInfo.Current);

            // The reply takes the form "<remaining>mAh, <full>mAh, <voltage>V, <current>mA", with
            // a comma and a space between fields.
            ScpiListener.Entity.WriteToOutBuffer(string.Format("{0}mAh, {1}mAh, {2}V, {3}mA",remainingCapacity,fullCapacity,voltage,current));
            return true;
        }
        #endregion


        #region wifi
        /// <summary>
        /// 查询无线设备连接信号dBm
        /// :into:RSSI?
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool QueryWlanDBM(CommandInfo commandInfo)
        {
            // A reply is given only when the external module is WLAN and the Wi-Fi module reports
            // a connection. Otherwise the handler returns false without queuing an error.
            if (VALDENORHost.ExternalModule != ExternalModuleType.EWLAN || !WifiModule.Entity.Connected) return false;
            string strWlanDBM = WifiModule.Entity.RSSI.ToString();
            ScpiListener.Entity.WriteToOutBuffer(string.Format("{0}", strWlanDBM));
            return true;
        }

        /// <summary>
        /// 设置WIFI
        /// :USER:WLAN 1/On
        /// :USER:WLAN 0/OFF
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool SetWLANState(CommandInfo commandInfo)
        {
            // Boards without a WLAN external module get Function_Not_Support before the parameter
            // is looked at.
            if (!VALDENORHost.IsExternalModuleWLAN)
            {
                AddMessageToErrorQueue(CustomError.Function_Not_Support, commandInfo);
                return false;
            }
            if (commandInfo.ParamInfo[0].Value == "1" || commandInfo.ParamInfo[0].Value == "ON")
            {
                // Opening reuses the stored static address settings, the DHCP flag and the last
                // SSID and password. No network details come from the command.
                if (WifiModule.Entity.Open(
                      WLANSettings.DefaultStaticIP,
                      WLANSettings.DefaultStaticNetmask,
                      WLANSettings.DefaultStaticGateway,
                      WLANSettings.DHCP,
                      WLANSettings.LastSSIDName,
                      WLANSettings.LastPassword))
                {
                    // IsOpened is set only after Open succeeds, and QueryWLANState later reports
                    // this flag.
                    WLANSettings.IsOpened = true;

                }
                else
                {
                    AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                    return false;
                }
            }
            else
            {
                // The module disconnects first, then waits 50 ms, and is closed after that.
                // IsOpened is cleared only if Close reports success.
                WifiModule.Entity.DisConnect();
                Thread.Sleep(50);
                if (WifiModule.Entity.Close())
                {
                    WLANSettings.IsOpened = false;
                }
                else
                {
                    AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo); return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 查询WIFI信息
        /// USER:WLAN?
        /// 返回1或0
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool QueryWLANState(CommandInfo commandInfo)
        {
            // Unlike the RSSI query, this check queues Function_Not_Support before returning
            // false.
            if (VALDENORHost.ExternalModule != ExternalModuleType.EWLAN)
            {
                AddMessageToErrorQueue(CustomError.Function_Not_Support, commandInfo);
                return false;
            }
            // Reports the stored IsOpened flag, not a live query of the module, so it reflects the
            // last successful open or close.
            if (WLANSettings.IsOpened)
            {
                ScpiListener.Entity.WriteToOutBuffer("1");
            }
            else
            {
                ScpiListener.Entity.WriteToOutBuffer("0");
            }
            return true;
        }

        /// <summary>
        /// 查询WIFI模块IP地址
        /// USER:WLAN:ADDress?
        /// 返回IP地址；Wifi未连接时记录错误
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool QueryWLANAddress(CommandInfo commandInfo)
        {
            // Two cases fail with distinct error codes: a module type that is not WLAN, and a WLAN
            // module that is not connected.
            if (VALDENORHost.ExternalModule != ExternalModuleType.EWLAN)
            {
                AddMessageToErrorQueue(CustomError.Function_Not_Support, commandInfo);
                return false;
            }
            else if (!WifiModule.Entity.Connected)
            {
                AddMessageToErrorQueue(CustomError.Communication_port_to_WIFI_module_is_not_open, commandInfo);
                return false;
            }

            // LocalIP is written as it is, with no formatting.
            string IPAddress = WifiModule.Entity.LocalIP;
            ScpiListener.Entity.WriteToOutBuffer(IPAddress); // 返回IP地址               
            return true;
        }


        #endregion
    }
}
