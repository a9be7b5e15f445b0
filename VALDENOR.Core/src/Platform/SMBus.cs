/*
 * Reads 16-bit words from the smart battery through SMBusDriver and initializes the driver on
 * first use. ReadWord is the single path for every command code. It holds a lock for both
 * initialization and the transfer, and it returns false when the driver cannot start or returns
 * fewer than two bytes.
 */
namespace VALDENOR.Core.Platform
{
    /// <summary>
    /// 智能电池（SMBus，从地址 0x0B，经 SMBusDriver）的读数。每个命令返回一个 16 位小端字。
    /// </summary>
    public static class SMBus
    {
        internal const byte CMD_VOLTAGE = 0x09;
        internal const byte CMD_CURRENT = 0x0A;
        internal const byte CMD_RELATIVE_STATE_OF_CHARGE = 0x0D;
        internal const byte CMD_REMAINING_CAPACITY = 0x0F;
        internal const byte CMD_FULL_CHARGE_CAPACITY = 0x10;
        internal const byte CMD_AVERAGE_TIME_TO_EMPTY = 0x12;
        internal const byte CMD_AVERAGE_TIME_TO_FULL = 0x13;
        internal const byte CMD_BATTERY_STATUS = 0x16;

        private static bool _IsInitialized = false;
        private static object syncObj = new object();

        internal static bool ReadWord(byte command, out ushort value)
        {
            value = 0;
            lock (syncObj)
            {
                // Initialization is retried on each call until it succeeds and is not repeated
                // after that.
                if (!_IsInitialized)
                    _IsInitialized = SMBusDriver.Initialize() == 0;
                if (!_IsInitialized)
                    return false;
                byte[] buff = new byte[2];
                if (SMBusDriver.Read(command, 2, ref buff) != 2)
                    return false;
                // Low byte first: bytes 0x34, 0x0E give 0x0E34 = 3636.
                value = (ushort)(buff[0] | (buff[1] << 8));
                return true;
            }
        }

        /// <summary>
        /// 电池电压（毫伏）。
        /// </summary>
        public static bool GetVoltage(out ushort milliVolt)
        {
            return ReadWord(CMD_VOLTAGE, out milliVolt);
        }
    }
}
