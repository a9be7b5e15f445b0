/*
 * Measurement part of the BMP388 driver, using the handle and validity check from the class's
 * other part. Each access first points the I2C register address at the wanted register, then
 * transfers bytes. EnableMeasurement writes the power-control byte. ReadData reads pressure and
 * temperature together in one six-byte burst.
 */
using System;
using VALDENOR.Core.Platform.TdxAllLibraries;

namespace VALDENOR.Core.Platform.BMP
{
    public static partial class BMP388Driver
    {
        private const byte Register_Data = 0x04;

        /// <summary>
        /// 测量开关（PWR_CTRL 寄存器 0x1B）：开时压力、温度都测量并进入连续测量（normal）模式，关时进入睡眠。
        /// </summary>
        public static unsafe bool EnableMeasurement(bool enable)
        {
            const byte Register_PWRCtrl = 0x1B;
            byte value = (byte)(enable ? 0x33 : 0x00);

            // The register address must be set before the write. If it can't be set, nothing is
            // written and false is returned.
            if (IsHandleValid && i2c_imx7.Imx7I2c_SetConfigInt(Handle, "RegisterAddr", Register_PWRCtrl, TdxCommon.ParamStorageType.StoreVolatile))
                return i2c_imx7.Imx7I2c_Write(Handle, (IntPtr)(&value), 1) == 1;
            return false;
        }

        /// <summary>
        /// 读原始测量值：寄存器 0x04..0x06 为压力、0x07..0x09 为温度，各 24 位，低字节在前。
        /// </summary>
        public static unsafe bool ReadData(out UInt32 temperature, out UInt32 pressure)
        {
            temperature = pressure = 0;
            // A single read from 0x04 gets all six bytes, because the address moves forward
            // through the consecutive data registers.
            if (!IsHandleValid || !i2c_imx7.Imx7I2c_SetConfigInt(Handle, "RegisterAddr", Register_Data, TdxCommon.ParamStorageType.StoreVolatile))
                return false;

            byte[] data = new byte[6];
            // The array is pinned so its address stays valid during the native read.
            fixed (byte* pData = data)
            {
                if (i2c_imx7.Imx7I2c_Read(Handle, (IntPtr)pData, (uint)data.Length) != data.Length)
                    return false;
            }
            // Little-endian assembly. Example: bytes 0x00, 0x80, 0x6B give pressure 0x6B8000.
            pressure = (UInt32)(data[2] << 16 | data[1] << 8 | data[0]);
            temperature = (UInt32)(data[5] << 16 | data[4] << 8 | data[3]);
            return true;
        }
    }
}
