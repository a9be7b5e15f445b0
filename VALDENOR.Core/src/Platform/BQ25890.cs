/*
 * Gives register-level access to the charger chip over I2C2. The bus handle is opened lazily and
 * reused. ReadReg and WriteReg call Open, then set the register address and transfer one byte,
 * with both steps inside one lock so threads can't interleave them. Addresses outside the chip's
 * register range are rejected before the bus is touched.
 */
using System;
using SelreFen.OS;
using VALDENOR.Core.Platform.TdxAllLibraries;

namespace VALDENOR.Core.Platform
{
    /// <summary>
    /// 充电芯片 BQ25890（I2C2 总线，从地址 0x6A，寄存器 0x00..0x14，每个 8 位）。
    /// </summary>
    public static class BQ25890
    {
        public const byte SLAVE_ADDRESS = 0x6A;
        /// <summary>
        /// There are 21 registers, so valid addresses run from 0x00 to 0x14; address 0x15 and above
        /// return false.
        /// </summary>
        public const byte REG_COUNT = 0x15;

        private static IntPtr _Handle = IntPtr.Zero;
        private static object syncObj = new object();

        private static bool IsHandleValid
        {
            get { return _Handle != IntPtr.Zero && _Handle != Native.INVALID_HANDLE_VALUE; }
        }

        /// <summary>
        /// 打开总线；已打开时直接返回 true。
        /// </summary>
        internal static bool Open()
        {
            // The lock keeps two threads from initializing the bus at the same time.
            lock (syncObj)
            {
                if (IsHandleValid)
                    return true;
                _Handle = i2c_imx7.Imx7I2c_Init("I2C2");
                if (!IsHandleValid)
                    return false;
                bool flag = i2c_imx7.Imx7I2c_Open(_Handle);
                // The && chain stops at the first failed step and skips the later settings.
                flag = flag && i2c_imx7.Imx7I2c_SetConfigInt(_Handle, "SlaveAddrSize", 7, TdxCommon.ParamStorageType.StoreVolatile);
                flag = flag && i2c_imx7.Imx7I2c_SetConfigInt(_Handle, "RegisterAddrSize", 8, TdxCommon.ParamStorageType.StoreVolatile);
                flag = flag && i2c_imx7.Imx7I2c_SetConfigInt(_Handle, "BitRateHz", 100000, TdxCommon.ParamStorageType.StoreVolatile);
                flag = flag && i2c_imx7.Imx7I2c_SetConfigInt(_Handle, "SlaveAddr", SLAVE_ADDRESS, TdxCommon.ParamStorageType.StoreVolatile);
                if (!flag)
                {
                    // After any failure the handle is released and zeroed, so the next Open starts
                    // over from Init.
                    i2c_imx7.Imx7I2c_Deinit(_Handle);
                    _Handle = IntPtr.Zero;
                }
                return flag;
            }
        }

        public static unsafe bool ReadReg(byte address, ref byte value)
        {
            // Open is called on every access; once the bus is open it returns true straight away.
            if (address >= REG_COUNT || !Open())
                return false;
            lock (syncObj)
            {
                byte data = 0;
                i2c_imx7.Imx7I2c_SetConfigInt(_Handle, "RegisterAddr", address, TdxCommon.ParamStorageType.StoreVolatile);
                // On a failed read the caller's value is left unchanged.
                if (i2c_imx7.Imx7I2c_Read(_Handle, new IntPtr(&data), 1) != 1)
                    return false;
                value = data;
                return true;
            }
        }

        public static unsafe bool WriteReg(byte address, byte value)
        {
            if (address >= REG_COUNT || !Open())
                return false;
            lock (syncObj)
            {
                i2c_imx7.Imx7I2c_SetConfigInt(_Handle, "RegisterAddr", address, TdxCommon.ParamStorageType.StoreVolatile);
                // Writes the byte stored in the value parameter, passing its address.
                return i2c_imx7.Imx7I2c_Write(_Handle, new IntPtr(&value), 1) == 1;
            }
        }
    }
}
