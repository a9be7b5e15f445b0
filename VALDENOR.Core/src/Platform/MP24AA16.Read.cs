/*
 * Reads bytes from the 24AA16 EEPROM one at a time: the public Read loops over the private
 * single-byte Read. Each byte sets its own slave address and in-page register, so a multi-byte
 * read may cross page boundaries.
 */
using System;
using VALDENOR.Core.Platform.TdxAllLibraries;

namespace VALDENOR.Core.Platform
{
    public partial class MP24AA16
    {
        /// <summary>
        /// 从 address 起读 size 个字节；任一字节读失败或越界则返回 false。
        /// </summary>
        public static bool Read(UInt16 address, int size, out byte[] buff)
        {
            buff = null;
            // The range must lie within PAGES × PAGE_BYTES.
            if (size <= 0 || address + size > PAGES * PAGE_BYTES)
                return false;
            byte[] data = new byte[size];
            for (int i = 0; i < size; i++)
            {
                // The first failing byte ends the read. buff stays null and any bytes already read
                // are discarded.
                if (!Read((ushort)(address + i), out data[i]))
                    return false;
            }
            buff = data;
            return true;
        }

        private static unsafe bool Read(ushort addr, out byte dat)
        {
            dat = 0;
            if (!IsHandleValid)
                return false;
            // 与写入相同：页号选从地址，余数为页内地址。
            byte pages = (byte)(0x50 | (addr / PAGE_BYTES));
            byte offset = (byte)(addr % PAGE_BYTES);
            i2c_imx7.Imx7I2c_SetConfigInt(Handle, "SlaveAddr", pages, TdxCommon.ParamStorageType.StoreVolatile);
            i2c_imx7.Imx7I2c_SetConfigInt(Handle, "RegisterAddr", offset, TdxCommon.ParamStorageType.StoreVolatile);
            byte value = 0;
            // The byte is read into a local and copied only on success, so dat stays 0 when the
            // read fails.
            if (i2c_imx7.Imx7I2c_Read(Handle, new IntPtr(&value), 1) != 1)
                return false;
            dat = value;
            return true;
        }
    }
}
