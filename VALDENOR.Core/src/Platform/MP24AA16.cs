/*
 * Writes bytes to a 2048-byte memory on I2C bus "I2C2" through the i2c_imx7 native library.
 * Initialize must run first: it stores the shared static handle, opens it, and sets 7-bit device
 * addresses, 8-bit register addresses and 100 kHz, returning 0 or a negative code for the failing
 * step. The public Write sends each byte through the private Write, which picks the device address
 * from the byte's address.
 */
using System;
using SelreFen.OS;
using VALDENOR.Resources.Strings;
using VALDENOR.Core.Platform.TdxAllLibraries;
using SelreFen.IO.Log;

namespace VALDENOR.Core.Platform
{
    public partial class MP24AA16
    {

        /// <summary>
        /// Eight blocks of 256 bytes span the 2048 addresses that the public Write checks.
        /// </summary>
        const int PAGES = 8;
        const int PAGE_BYTES = 256;

        private static IntPtr _Handle = IntPtr.Zero;

        public static IntPtr Handle
        {
            get { return _Handle; }
            private set { _Handle = value; }
        }

        private static bool IsHandleValid
        {
            get
            {
                return Handle != IntPtr.Zero && Handle != Native.INVALID_HANDLE_VALUE;
            }
        }

        public static int Initialize()
        {
            Handle = i2c_imx7.Imx7I2c_Init("I2C2");
            if (!IsHandleValid)
            {
                return -1;
            }
            if (!i2c_imx7.Imx7I2c_Open(Handle))
            {
                return -2;
            }
            var flag = i2c_imx7.Imx7I2c_SetConfigInt(Handle, "SlaveAddrSize", 7, TdxCommon.ParamStorageType.StoreVolatile);
            // Boolean &= does not short-circuit, so every setting is still attempted after one
            // fails.
            flag &= i2c_imx7.Imx7I2c_SetConfigInt(Handle, "RegisterAddrSize", 8, TdxCommon.ParamStorageType.StoreVolatile);
            flag &= i2c_imx7.Imx7I2c_SetConfigInt(Handle, "BitRateHz", 100000, TdxCommon.ParamStorageType.StoreVolatile);
            if (!flag)
                return -3;
            return 0;
        }

        /// <summary>
        /// bytes array write
        /// </summary>
        /// <param name="address">start address</param>
        /// <param name="buff">write buff</param>
        /// <returns>write suceeded</returns>
        public static bool Write(UInt16 address, byte[] buff)
        {
            if (buff == null)
                return false;
            int len = buff.Length;
            // Address 2040 with 9 bytes gives 2049 and is refused before anything is written.
            if (address + len > 2048)
                return false;
            int i;
            for (i = 0; i < len; i++)
            {
                // Stops at the first byte whose write returns 0, so a partial write returns false.
                if (MP24AA16.Write((ushort)(address + i), buff[i]) == 0)
                    break;
                System.Threading.Thread.Sleep(5);
            }
            return i == len;
        }

        private static unsafe uint Write(ushort addr, byte dat)
        {
            uint ret = 0;
            // Address 421 gives block 1 and offset 165, so device address 0x51.
            byte pages = (byte)(addr / PAGE_BYTES);
            byte offset = (byte)(addr % PAGE_BYTES);
            pages |= 0x50;

            // Returns 0 when Initialize has not produced a usable handle.
            if (IsHandleValid)
            {
                i2c_imx7.Imx7I2c_SetConfigInt(Handle, "SlaveAddr", pages, TdxCommon.ParamStorageType.StoreVolatile);
                i2c_imx7.Imx7I2c_SetConfigInt(Handle, "RegisterAddr", offset, TdxCommon.ParamStorageType.StoreVolatile);
                byte* p = &dat;
                ret = i2c_imx7.Imx7I2c_Write(Handle, new IntPtr(p), 1);
            }
            return ret;
        }
    }
}
