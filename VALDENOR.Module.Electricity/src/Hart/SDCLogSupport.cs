/*
 * Routes log text from the native SDC library into LogHelper: LogSetup and LogExit pass a flag to
 * the DLL's PermitLog, and the constructor attaches the pointer-based GeneralLog to
 * GeneralLogEvent.
 */
using SDCModule.SDCSupportModule;
using System;
using System.Runtime.InteropServices;
using SelreFen.IO.Log;

namespace VALDENOR.Module.Electricity.Hart
{
    public class SDCLogSupport : ISDCLogSupport
    {
        private GeneralLogEventHandler generalLogEvent;

        public GeneralLogEventHandler GeneralLogEvent { get => generalLogEvent; set => generalLogEvent = value; }

        [DllImport("SDCDll.dll", EntryPoint = "PermitLog")]
        private static extern void PermitLog(uint logFlag);

        public void LogSetup() => PermitLog(SDCModule.SDCMacro.LOGP_SDCDLL);

        /// <summary>
        /// Passes zero as the flag, in contrast to the LOGP_SDCDLL flag that LogSetup sends.
        /// </summary>
        public void LogExit() => PermitLog(0u);

        public SDCLogSupport()
        {
            GeneralLogEvent += new GeneralLogEventHandler(GeneralLog);
        }

        public int GeneralLog(int channel, IntPtr generalStringPtr, IntPtr specialStringPtr)
        {
            // Reads the general string as UTF-16 and ignores the special string; empty messages
            // are dropped and the result is always 0.
            string message = Marshal.PtrToStringUni(generalStringPtr);
            if (message.Length > 0)
                GeneralLog(channel, message);
            return 0;
        }

        public void GeneralLog(int channel, string logString)
        {
            // The info and error bits are tested separately, so a channel with both set is written
            // at both levels.
            if (logString.Length > 0 && (channel & SDCModule.SDCMacro.CONST_LOG_INFO) != 0L)
                LogHelper.WriteInfo(typeof(SDCModule.SDCModule), logString);
            if (logString.Length <= 0 || (channel & SDCModule.SDCMacro.CONST_LOG_ERROR) == 0L)
                return;
            LogHelper.WriteError(typeof(SDCModule.SDCModule), logString);
        }
    }
}
