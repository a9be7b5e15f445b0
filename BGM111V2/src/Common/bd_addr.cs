using System;
using System.Runtime.InteropServices;

namespace BGM111V2.Common
{
    /// <summary>
    /// Bluetooth device address: six bytes, least significant byte first, as the module sends it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct bd_addr
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] addr;

        public bd_addr(byte[] bytes, int offset)
        {
            addr = new byte[6];
            Array.Copy(bytes, offset, addr, 0, 6);
        }

        /// <summary>
        /// A copy of the six address bytes; an address never filled in gives six zero bytes.
        /// </summary>
        public byte[] GetData()
        {
            byte[] data = new byte[6];
            if (addr != null)
                Array.Copy(addr, data, Math.Min(6, addr.Length));
            return data;
        }
    }
}
