/*
 * Native axis queries for minimum, maximum, logarithmic flag and unit text are exposed to managed
 * code. Only the unit text needs managed work: hCaxisGetUnitString copies the UTF-16 string and
 * then releases the native holder that came with it.
 */
using System;
using System.Runtime.InteropServices;
using SDCModule.SDCDrawClass;

namespace SDCModule.SDCDataExchange
{
    internal class SDChCaxisInterface
    {
        #region DLL_IMPORT CALLS
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCaxisGetMinValueInDouble(IntPtr hCaxisPtr, ref double axisMinValue);

        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCaxisGetMaxValueInDouble(IntPtr hCaxisPtr, ref double axisMaxValue);

        /// <summary>
        /// Returns two pointers: one to UTF-16 text, and one to a holder that must later be passed
        /// to SDCDeleteWStringPtr. Callers go through hCaxisGetUnitString, which does both steps.
        /// </summary>
        [DllImport("SDCDll.dll")]
        protected static extern RETURNCODE SDChCaxisGetUnitString(IntPtr hCaxisPtr, out IntPtr unitStringData, out IntPtr wstringHoldPtr);

        [DllImport("SDCDll.dll")]
        public static extern bool SDChCaxisIsLogarithmic(IntPtr hCaxisPtr);

        #endregion


        /// <summary>
        /// Returns FAILURE with an empty string for a null axis. Otherwise it returns the native
        /// result code, and the string stays empty unless that code is SUCCESS and the text pointer
        /// is non-null.
        /// </summary>
        public static RETURNCODE hCaxisGetUnitString(IntPtr hCaxisPtr, out string unitString)
        {
            RETURNCODE ret;
            IntPtr unitStringPtr;
            IntPtr sdcDataHolder;
            if (hCaxisPtr == IntPtr.Zero)
            {
                unitString = string.Empty;
                return RETURNCODE.FAILURE;
            }
            unitString = string.Empty;
            unitStringPtr = IntPtr.Zero;
            sdcDataHolder = IntPtr.Zero;
            ret = RETURNCODE.SUCCESS;

            ret = SDChCaxisGetUnitString(hCaxisPtr, out unitStringPtr, out sdcDataHolder);
            if (ret == RETURNCODE.SUCCESS && unitStringPtr != IntPtr.Zero)
                unitString = Marshal.PtrToStringUni(unitStringPtr);

           // The holder is released on every path after the native call, including failure. This
           // happens only after the text has been copied into a managed string.
           SDCGeneralInterface .SDCDeleteWStringPtr(sdcDataHolder);
           return ret;
        }
    }
}
