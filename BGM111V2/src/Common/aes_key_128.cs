/*
 * Holds a 128-bit AES key as an inline 16-byte array for marshaling.
 */
using System.Runtime.InteropServices;

namespace BGM111V2.Common
{
    [StructLayout(LayoutKind.Sequential)]
    public struct aes_key_128
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=16)]
        public byte[] data;
    }
}
