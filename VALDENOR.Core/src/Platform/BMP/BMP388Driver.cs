/*
 * Talks to a device on the I2C2 bus through the i2c_imx7 library and keeps the opened bus handle
 * in shared static state. Initialize opens and configures the bus, then reads the ID register to
 * confirm the device answers. Every read uses two calls on that handle: it first sets the
 * "RegisterAddr" configuration value, then reads bytes, so each read must select its register
 * before reading. Until Initialize has stored a usable handle, IsHandleValid is false and the Read
 * methods report failure with zeroed or null outputs.
 */
using System;
using SelreFen.OS;
using VALDENOR.Core.Platform.TdxAllLibraries;

namespace VALDENOR.Core.Platform.BMP
{
    public static partial class BMP388Driver
    {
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
                // The handle is usable only if it is neither IntPtr.Zero, its value before
                // Initialize, nor Native.INVALID_HANDLE_VALUE.
                return Handle != IntPtr.Zero && Handle != Native.INVALID_HANDLE_VALUE;
            }
        }

        private static byte _ChipID = 0;

        public static byte ChipId
        {
            get { return _ChipID; }
            private set { _ChipID = value; }
        }

        /// <summary>
        /// Returns 0 on success, or a distinct negative code for the step that failed: -1 init, -2
        /// open, -3 bus settings, -4 slave address, and -5 when the ID read gives 0.
        /// </summary>
        public static int Initialize()
        {
            Handle = i2c_imx7.Imx7I2c_Init("I2C2");
            if (!IsHandleValid)
                return -1;
            else if (!i2c_imx7.Imx7I2c_Open(Handle))
                return -2;

            bool success = true;
            // Uses &= rather than &&, so all three settings are attempted even after one fails.
            // The result is -3 if any of them failed.
            success &= i2c_imx7.Imx7I2c_SetConfigInt(Handle, "SlaveAddrSize", 7, TdxCommon.ParamStorageType.StoreVolatile);
            success &= i2c_imx7.Imx7I2c_SetConfigInt(Handle, "RegisterAddrSize", 8, TdxCommon.ParamStorageType.StoreVolatile);
            success &= i2c_imx7.Imx7I2c_SetConfigInt(Handle, "BitRateHz", 100 * 1000, TdxCommon.ParamStorageType.StoreVolatile);
            if (!success)
                return -3;

            const byte c_SlaveAddress = 0x76;
            if (!i2c_imx7.Imx7I2c_SetConfigInt(Handle, "SlaveAddr", c_SlaveAddress, TdxCommon.ParamStorageType.StoreVolatile))
                return -4;

            // ChipId is stored even when it is 0, so after a failed ID read ChipId stays 0.
            ChipId = ReadID();

            return ChipId != 0 ? 0 : -5;
        }

        /// <summary>
        /// Returns 0 when the handle is invalid, the register cannot be selected, or the read
        /// returns anything other than one byte. This is why Initialize treats an ID of 0 as
        /// failure.
        /// </summary>
        private static unsafe byte ReadID()
        {
            const byte Register_ID = 0x00;

            if (!IsHandleValid)
                return 0;

            byte value = 0;
            if (i2c_imx7.Imx7I2c_SetConfigInt(Handle, "RegisterAddr", Register_ID, TdxCommon.ParamStorageType.StoreVolatile))
            {
                byte[] dataBuffOut = new byte[1];
                // fixed pins the managed array, so the garbage collector cannot move it while the
                // native read writes through the pointer.
                fixed (byte* pData = dataBuffOut)
                {
                    if (1 == i2c_imx7.Imx7I2c_Read(Handle, (IntPtr)pData, 1))
                        value = dataBuffOut[0];
                }
            }

            return value;
        }

        public static unsafe bool ReadErrorFlag(out byte errFlag)
        {
            errFlag = 0;

            const byte Register_ErrFlag = 0x02;

            bool success = false;

            // The && short-circuit skips selecting the register when the handle is invalid.
            if (IsHandleValid && i2c_imx7.Imx7I2c_SetConfigInt(Handle, "RegisterAddr", Register_ErrFlag, TdxCommon.ParamStorageType.StoreVolatile))
            {
                byte[] dataBuffOut = new byte[1];
                fixed (byte* pData = dataBuffOut)
                {
                    if (i2c_imx7.Imx7I2c_Read(Handle, (IntPtr)pData, (uint)dataBuffOut.Length) == 1)
                    {
                        errFlag = dataBuffOut[0];
                        success = true;
                    }
                }
            }

            return success;
        }

        public static unsafe bool ReadStatus(out byte status)
        {
            status = 0;

            const byte Register_Status = 0x03;

            bool success = false;

            if (IsHandleValid && i2c_imx7.Imx7I2c_SetConfigInt(Handle, "RegisterAddr", Register_Status, TdxCommon.ParamStorageType.StoreVolatile))
            {
                byte[] dataBuffOut = new byte[1];
                fixed (byte* pData = dataBuffOut)
                {
                    if (i2c_imx7.Imx7I2c_Read(Handle, (IntPtr)pData, (uint)dataBuffOut.Length) == 1)
                    {
                        status = dataBuffOut[0];
                        success = true;
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Reads 21 consecutive bytes starting at register 0x31 in one transfer. If the register
        /// cannot be selected, bytes stays null. If it can be selected but the read returns fewer
        /// than 21 bytes, bytes is a non-null array while the method returns false, so callers must
        /// check the result rather than test for null.
        /// </summary>
        public static unsafe bool ReadSelfCalibrationParam(out byte[] bytes)
        {
            bytes = null;

            bool success = false;

            const byte REGISTER_BASE_ADDRESS = 49;  // 0x31

            if (IsHandleValid && i2c_imx7.Imx7I2c_SetConfigInt(Handle, "RegisterAddr", REGISTER_BASE_ADDRESS, TdxCommon.ParamStorageType.StoreVolatile))
            {
                bytes = new byte[21];
                fixed (byte* pData = bytes)
                {
                    if (i2c_imx7.Imx7I2c_Read(Handle, (IntPtr)pData, (uint)bytes.Length) == 21)
                        success = true;
                }
            }

            return success;
        }

        public static unsafe bool ReadPWRCtrlStatus(out byte status)
        {
            status = 0;

            const byte Register_PWRCtrlStatus = 27;

            bool success = false;

            if (IsHandleValid && i2c_imx7.Imx7I2c_SetConfigInt(Handle, "RegisterAddr", Register_PWRCtrlStatus, TdxCommon.ParamStorageType.StoreVolatile))
            {
                byte[] dataBuffOut = new byte[1];
                fixed (byte* pData = dataBuffOut)
                {
                    if (i2c_imx7.Imx7I2c_Read(Handle, (IntPtr)pData, (uint)dataBuffOut.Length) == 1)
                    {
                        status = dataBuffOut[0];
                        success = true;
                    }
                }
            }

            return success;
        }
    }
}
