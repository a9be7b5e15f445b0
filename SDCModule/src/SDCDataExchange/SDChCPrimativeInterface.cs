/*
 * Declares entry points into SDCDll.dll for a native bit-string object: the pointer returned by
 * the construct call is passed to the get and set calls, then released with destruct.
 */
using System;
using System.Runtime.InteropServices;

namespace SDCModule.SDCDataExchange
{
    // bit Enumeration class
    class SDChCPrimativeInterface
    {
        #region This section contains some of the bit enumeration functions and other primitive function may vs.........

        // bit enumeration class functions
        [DllImport("SDCDll.dll")]
        public static extern IntPtr SDChCbitStringConstruct(int deviceHandle);
        [DllImport("SDCDll.dll")]
        public static extern void SDChCbitStringDestruct(IntPtr targethCbitStringPtr);
        /// <summary>
        /// The 64-bit value comes back through the ref argument.
        /// </summary>
        [DllImport("SDCDll.dll")]
        public static extern void SDChCbitStringGetBitString(IntPtr hCbitStringPtr, ref UInt64 bitStringClass);
        [DllImport("SDCDll.dll")]
        public static extern void SDChCbitStringSetBitString(IntPtr hCbitStringPtr, UInt64 bitStringValue);
        #endregion

    }
}
