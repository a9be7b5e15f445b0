/*
 * Binds the native call that takes an attribute pointer and writes a result pointer into its ref
 * argument, which SDCDrawBit reads as a bit-string pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace SDCModule.SDCDataExchange
{
    class SDChCAttributeInterface
    {
        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern void SDChCAttributeProcure(IntPtr hCAttributePtr, ref IntPtr noTypePointer);
    }
}
