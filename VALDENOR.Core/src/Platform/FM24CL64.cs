/*
 * Gives static access to the FM24CL64 memory on the I2C1 bus through one shared native handle,
 * with every access serialized by a lock. Initialize must succeed first: it sets 7-bit slave
 * addressing, 16-bit register addressing and 100 kHz, then selects slave 0x50. Until a handle
 * exists, Read and Write return 0. Each transfer sets the register address and then moves the
 * bytes under the same lock, so two threads cannot interleave one transfer's address with
 * another's data.
 */
using System;
using SelreFen.OS;
using VALDENOR.Core.Platform.TdxAllLibraries;

namespace VALDENOR.Core.Platform
{
    /// <summary>
    /// 铁电存储器 FM24CL64（8K 字节，从地址 0x50，16 位存储地址）。电测量校准数据存放于此。
    /// 它在 I2C1 总线上：I2C2 上的 24AA16（MP24AA16）占用了 0x50..0x57。与 SMBusDriver 一样以一个静态句柄访问。
    /// </summary>
    public class FM24CL64
    {
        /// <summary>
        /// Read and Write refuse any range that ends past this size.
        /// </summary>
        public const int SIZE = 8192;

        /// <summary>
        /// 存储区起始地址：出厂区与标签区（各一个 256 字节的块）。
        /// </summary>
        public enum AddressType
        {
            Factory = 0x0000,
            Tag = 0x0100,
        }
        private const byte SLAVE_ADDRESS = 0x50;

        private static IntPtr _Handle = IntPtr.Zero;
        private static object syncObj = new object();

        private static bool IsHandleValid
        {
            get { return _Handle != IntPtr.Zero && _Handle != Native.INVALID_HANDLE_VALUE; }
        }

        /// <summary>
        /// 返回 0 成功，-1 总线无法创建，-2 无法打开，-3 总线设置失败，-4 从地址设置失败。
        /// </summary>
        public static int Initialize()
        {
            lock (syncObj)
            {
                _Handle = i2c_imx7.Imx7I2c_Init("I2C1");
                if (!IsHandleValid)
                    return -1;
                if (!i2c_imx7.Imx7I2c_Open(_Handle))
                    return -2;
                // The &= operator still evaluates the right side, so all three settings are
                // attempted even if an earlier one failed.
                var flag = i2c_imx7.Imx7I2c_SetConfigInt(_Handle, "SlaveAddrSize", 7, TdxCommon.ParamStorageType.StoreVolatile);
                flag &= i2c_imx7.Imx7I2c_SetConfigInt(_Handle, "RegisterAddrSize", 16, TdxCommon.ParamStorageType.StoreVolatile);
                flag &= i2c_imx7.Imx7I2c_SetConfigInt(_Handle, "BitRateHz", 100000, TdxCommon.ParamStorageType.StoreVolatile);
                if (!flag)
                    return -3;
                if (!i2c_imx7.Imx7I2c_SetConfigInt(_Handle, "SlaveAddr", SLAVE_ADDRESS, TdxCommon.ParamStorageType.StoreVolatile))
                    return -4;
                return 0;
            }
        }

        /// <summary>
        /// 从 address 读 count 字节到 buff（buff 为空或太短时重新分配），返回读到的字节数。
        /// </summary>
        public static unsafe uint Read(ushort address, byte count, ref byte[] buff)
        {
            uint ret = 0;
            // The range is checked before taking the lock. For example, address 8100 with count
            // 100 ends at 8200, which is past 8192, so the call returns 0.
            if (count == 0 || address + count > SIZE)
                return 0;
            lock (syncObj)
            {
                if (!IsHandleValid)
                    return 0;
                // A buffer that is long enough is reused and may be longer than count. Callers
                // should therefore use the returned count, not buff.Length.
                if (buff == null || buff.Length < count)
                    buff = new byte[count];
                i2c_imx7.Imx7I2c_SetConfigInt(_Handle, "RegisterAddr", address, TdxCommon.ParamStorageType.StoreVolatile);
                // Pinning keeps the array from moving while the native call writes into it.
                fixed (byte* p = buff)
                {
                    ret = i2c_imx7.Imx7I2c_Read(_Handle, new IntPtr(p), count);
                }
            }
            return ret;
        }

        /// <summary>
        /// 把 buff 写到 address 起始处，返回写入的字节数。
        /// </summary>
        public static unsafe uint Write(ushort address, byte[] buff)
        {
            uint ret = 0;
            // The whole array is written, so the record length is buff.Length.
            if (buff == null || buff.Length == 0 || address + buff.Length > SIZE)
                return 0;
            lock (syncObj)
            {
                if (!IsHandleValid)
                    return 0;
                i2c_imx7.Imx7I2c_SetConfigInt(_Handle, "RegisterAddr", address, TdxCommon.ParamStorageType.StoreVolatile);
                fixed (byte* p = buff)
                {
                    ret = i2c_imx7.Imx7I2c_Write(_Handle, new IntPtr(p), (uint)buff.Length);
                }
            }
            return ret;
        }
    }
}
