using System;
using SelreFen.OS;
using VALDENOR.Core.Platform;
using VALDENOR.Core.Platform.TdxAllLibraries;
using VALDENOR.Resources.Strings;

namespace VALDENOR.Core.Platform
{
    using VALDENOR.Resources.Strings;

    /// <summary>
    /// Wraps one I2C2 handle held in static state, so all callers share a single bus configuration
    /// and slave address.
    /// </summary>
    sealed class SMBusDriver
    {
        static IntPtr _Handle = IntPtr.Zero;

        public static IntPtr Handle
        {
            get { return _Handle; }
            private set { _Handle = value; }
        }

        private static bool IsHandleValid
        {
            get
            {
                // Both zero and the platform's invalid-handle value count as "no handle"; every
                // operation is skipped until Initialize succeeds.
                return Handle != IntPtr.Zero && Handle != Native.INVALID_HANDLE_VALUE;
            }
        }

        /// <summary>
        /// Returns 0 on success, -1 if the bus could not be created, -2 if it could not be opened,
        /// -3 if size or rate settings failed, -4 if the slave address was rejected.
        /// </summary>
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
            // Settings are volatile, so they must be applied again after every Initialize; 7-bit
            // slave addresses, 8-bit register addresses, 100 kHz clock.
            var flag = i2c_imx7.Imx7I2c_SetConfigInt(Handle, "SlaveAddrSize", 7, TdxCommon.ParamStorageType.StoreVolatile);
            flag &= i2c_imx7.Imx7I2c_SetConfigInt(Handle, "RegisterAddrSize", 8, TdxCommon.ParamStorageType.StoreVolatile);
            flag &= i2c_imx7.Imx7I2c_SetConfigInt(Handle, "BitRateHz", 100000, TdxCommon.ParamStorageType.StoreVolatile);
            if (!flag)
                return -3;

            // The slave address is fixed here once; Read and Write only change the register
            // address.
            if (!i2c_imx7.Imx7I2c_SetConfigInt(Handle, "SlaveAddr", 0xb, TdxCommon.ParamStorageType.StoreVolatile))
                return -4;
            return 0;
        }

        public static void Uninitialize()
        {
            if (IsHandleValid)
            {
                i2c_imx7.Imx7I2c_Close(Handle);
                i2c_imx7.Imx7I2c_Deinit(Handle);
                // Reset to zero so IsHandleValid is false and a repeated call does nothing.
                _Handle = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Gets the specified length of data from the specified slave address.
        /// </summary>
        /// <param name="address">Slave device address.</param>
        /// <param name="count">Data size.</param>
        /// <param name="buff">Data buffer.</param>
        /// <returns>Whether the data was read correctly.</returns>
        internal static unsafe uint Read(byte address, byte count, ref byte[] buff)
        {
            uint ret = 0;
            // A count of zero or no handle returns 0 without touching the buffer.
            if (IsHandleValid && count > 0)
            {
                // The buffer is replaced only when missing or too short; a longer buffer is reused
                // and bytes past count keep their old values.
                if (buff == null || buff.Length < count)
                    buff = new byte[count];
                i2c_imx7.Imx7I2c_SetConfigInt(Handle, "RegisterAddr", address, TdxCommon.ParamStorageType.StoreVolatile);
                // Pinning stops the array from moving while the native read fills it.
                fixed (byte* p = buff)
                {
                    ret = i2c_imx7.Imx7I2c_Read(Handle, new IntPtr(p), count);
                }
            }
            return ret;
        }

        /// <summary>
        /// Sets the specified length of data to the specified slave address with the specified offset address.
        /// </summary>
        /// <param name="address">Slave device address.</param>
        /// <param name="buff">Data buffer.</param>
        /// <returns>Whether the data was written correctly.</returns>
        internal static unsafe uint Write(byte address, byte[] buff)
        {
            uint ret = 0;
            if (IsHandleValid && buff != null && buff.Length > 0)
            {
                i2c_imx7.Imx7I2c_SetConfigInt(Handle, "RegisterAddr", address, TdxCommon.ParamStorageType.StoreVolatile);
                fixed (byte* p = buff)
                {
                    ret = i2c_imx7.Imx7I2c_Write(Handle, new IntPtr(p), (uint)buff.Length);
                }
            }
            return ret;
        }
        /// <summary>
        /// Sets the specified length of data to the specified slave address with the specified offset address.
        /// </summary>
        /// <param name="addr">Data offset address.</param>
        /// <param name="buff">Data buffer.</param>
        /// <returns>Whether the data was written correctly.</returns>
        internal static unsafe uint Write(ushort addr, byte[] buff)
        {
            uint ret = 0;
            if (IsHandleValid && buff != null && buff.Length > 0)
            {
                // RegisterAddrSize is 8 bits, so an address above 255 may not fit the register
                // field.
                i2c_imx7.Imx7I2c_SetConfigInt(Handle, "RegisterAddr", addr, TdxCommon.ParamStorageType.StoreVolatile);
                fixed (byte* p = buff)
                {
                    ret = i2c_imx7.Imx7I2c_Write(Handle, new IntPtr(p), (uint)buff.Length);
                }
            }
            return ret;
        }

    }
}
