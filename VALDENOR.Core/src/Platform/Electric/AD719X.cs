/*
 * Drives the measurement board's Σ-Δ converter over SPI1 through one lazily created instance. Its
 * constructor opens and configures the bus and reads the ID once. Each register access is a single
 * full-duplex transfer: a command byte followed by the payload, most significant byte first, run
 * under a per-instance lock. ADConfiguration chooses an input pair for a measurement item and
 * writes the config and mode registers in that order. If the bus can't be opened, the handle stays
 * zero; every read then returns 0, and every write does nothing.
 */
using System;
using System.Runtime.InteropServices;
using SelreFen.OS;
using VALDENOR.Core.Platform.TdxAllLibraries;

namespace VALDENOR.Core.Platform.Electric
{
    /// <summary>
    /// 电测量板的 Σ-Δ 模数转换器 AD719X（SPI1）。通信寄存器选择要读写的寄存器：
    /// 0x40 | (寄存器 &lt;&lt; 3) 为读；ID 寄存器 4，数据寄存器 3（24 位，双极性时为偏移二进制），模式寄存器 1，配置寄存器 2。
    /// </summary>
    public class AD719X
    {
        private const byte REG_MODE = 1;
        private const byte REG_CONFIG = 2;
        private const byte REG_DATA = 3;
        private const byte REG_ID = 4;
        /// <summary>
        /// The read flag is ORed into the command byte. Write commands leave it clear.
        /// </summary>
        private const byte COMM_READ = 0x40;

        private static object locker = new object();
        private static AD719X _Entity = null;
        public static AD719X Entity
        {
            get
            {
                // Double-checked locking: the lock is taken only while the instance may still be
                // missing, and the second check stops two threads both creating it.
                if (_Entity == null)
                {
                    lock (locker)
                    {
                        if (_Entity == null)
                            _Entity = new AD719X();
                    }
                }
                return _Entity;
            }
        }

        /// <summary>
        /// The handle belongs to the single instance. All transfers on it are serialized by
        /// syncObj.
        /// </summary>
        private IntPtr _Handle = IntPtr.Zero;
        private object syncObj = new object();

        /// <summary>
        /// 初始化时读到的 ID 寄存器，0 表示芯片未应答。
        /// </summary>
        public byte ChipId { get; private set; }

        /// <summary>
        /// 最近一次转换结果（数据寄存器，24 位）。
        /// </summary>
        public uint ADCode
        {
            // Each get does a new three-byte read of the data register; nothing is cached.
            get { return ReadRegister(REG_DATA, 3); }
        }

        private bool IsHandleValid
        {
            get { return _Handle != IntPtr.Zero && _Handle != Native.INVALID_HANDLE_VALUE; }
        }

        private AD719X()
        {
            try
            {
                // On failure the handle is zeroed, and ChipId keeps its default of 0.
                _Handle = Imx7Spi_Init("SPI1");
                if (IsHandleValid && Imx7Spi_Open(_Handle))
                {
                    // SPI 模式 3，8 位字，1 MHz
                    Imx7Spi_SetConfigInt(_Handle, "BitsPerWord", 8, TdxCommon.ParamStorageType.StoreVolatile);
                    Imx7Spi_SetConfigInt(_Handle, "ClockPolarity", 1, TdxCommon.ParamStorageType.StoreVolatile);
                    Imx7Spi_SetConfigInt(_Handle, "ClockPhase", 1, TdxCommon.ParamStorageType.StoreVolatile);
                    Imx7Spi_SetConfigInt(_Handle, "BitRateHz", 1000000, TdxCommon.ParamStorageType.StoreVolatile);
                    // The ID is read only after the bus settings are applied, so the read uses the
                    // configured clock mode.
                    ChipId = (byte)ReadRegister(REG_ID, 1);
                }
                else
                    _Handle = IntPtr.Zero;
            }
            catch (EntryPointNotFoundException)
            {
                // This is raised when the DLL lacks an SPI export; the instance then works without
                // hardware and reads 0.
                _Handle = IntPtr.Zero;
            }
        }

        /// <summary>
        /// 读寄存器，高字节在前。句柄无效时返回 0。
        /// </summary>
        internal uint ReadRegister(byte register, int size)
        {
            lock (syncObj)
            {
                if (!IsHandleValid)
                    return 0;
                // One extra byte carries the command. rx[0] is clocked in while the command goes
                // out and is ignored.
                byte[] tx = new byte[size + 1];
                byte[] rx = new byte[size + 1];
                // Example: data register 3 gives 0x40 | 0x18 = 0x58; ID register 4 gives 0x60.
                tx[0] = (byte)(COMM_READ | (register << 3));
                Imx7Spi_ReadWrite(_Handle, rx, tx, (uint)tx.Length);
                uint value = 0;
                // Big-endian assembly. Example: rx bytes 0x12, 0x34, 0x56 give 0x123456. Up to
                // four bytes fit in the uint.
                for (int i = 1; i <= size; i++)
                    value = (value << 8) | rx[i];
                return value;
            }
        }

        /// <summary>
        /// 写寄存器，高字节在前。
        /// </summary>
        internal void WriteRegister(byte register, uint value, int size)
        {
            lock (syncObj)
            {
                if (!IsHandleValid)
                    return;
                byte[] tx = new byte[size + 1];
                byte[] rx = new byte[size + 1];
                // A write command is only the register shifted left. Example: mode register 1
                // gives 0x08; config register 2 gives 0x10.
                tx[0] = (byte)(register << 3);
                // The payload is filled from the last byte backwards. Example: 0x123456 with size
                // 3 gives tx[1]=0x12, tx[2]=0x34, tx[3]=0x56. Bits above size×8 are dropped.
                for (int i = size; i >= 1; i--, value >>= 8)
                    tx[i] = (byte)(value & 0xFF);
                Imx7Spi_ReadWrite(_Handle, rx, tx, (uint)tx.Length);
            }
        }

        /// <summary>
        /// Both registers are written as 24-bit values.
        /// </summary>
        internal void WriteMode(uint mode) { WriteRegister(REG_MODE, mode, 3); }
        internal void WriteConfig(uint config) { WriteRegister(REG_CONFIG, config, 3); }

        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Imx7Spi_Init")]
        private static extern IntPtr Imx7Spi_Init(string portName);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Imx7Spi_Open")]
        private static extern bool Imx7Spi_Open(IntPtr hPort);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Imx7Spi_SetConfigInt")]
        private static extern bool Imx7Spi_SetConfigInt(IntPtr hPort, string paramName, UInt32 value, TdxCommon.ParamStorageType storageType);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Imx7Spi_ReadWrite")]
        private static extern Int32 Imx7Spi_ReadWrite(IntPtr hPort, byte[] rxBuffer, byte[] txBuffer, UInt32 count);
    }

    /// <summary>
    /// 按测量项设置 AD719X：电压走 AIN1-AIN2，电流走 AIN3-AIN4，均为双极性、增益 1，连续转换。
    /// </summary>
    public static class ADConfiguration
    {
        /// <summary>
        /// These are the channel-select values for the two input pairs, combined with the buffer
        /// flag below.
        /// </summary>
        private const uint CONFIG_CH_AIN1_AIN2 = 0x000100;
        private const uint CONFIG_CH_AIN3_AIN4 = 0x000200;
        private const uint CONFIG_BUFFER = 0x000010;
        private const uint MODE_CONTINUOUS_FS96 = 0x080060;

        public static void Config(InternalADItem item)
        {
            uint channel;
            switch (item)
            {
                case InternalADItem.V_30:
                    channel = CONFIG_CH_AIN1_AIN2;
                    break;
                case InternalADItem.MA:
                    channel = CONFIG_CH_AIN3_AIN4;
                    break;
                // Items that aren't handled here leave the chip with the settings of its last
                // configuration.
                default:
                    // 开关测量不用 AD。
                    return;
            }
            // Example: for V_30 the config written is 0x000100 | 0x000010 = 0x000110. The config
            // is written before the mode.
            AD719X.Entity.WriteConfig(channel | CONFIG_BUFFER);
            AD719X.Entity.WriteMode(MODE_CONTINUOUS_FS96);
        }
    }
}
