/*
 * Pairs a 16-bit length with an inline 65535-byte buffer, so every len value fits within it.
 */
using System;
using System.Runtime.InteropServices;

namespace BGM111V2.Common
{
    [StructLayout(LayoutKind.Sequential)]
    public struct byte_array
    {
        public UInt16 len; // Length of data
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 65535)]
        public byte[] data;
    }
}
