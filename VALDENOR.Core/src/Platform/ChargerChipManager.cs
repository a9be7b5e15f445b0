/*
 * Decodes the charger chip's status, fault and voltage registers, all read through
 * BQ25890.ReadReg. Each query reads one register and picks out its bit field with a shift and
 * mask. Setting values (Initialize, EnableCharging) reads a register, changes one bit, and writes
 * it back, so the other bits are kept. The Boolean return value reports whether the register could
 * be read or written. The out and ref values carry the decoded field.
 */
namespace VALDENOR.Core.Platform
{
    /// <summary>
    /// 输入电源类型（BQ25890 寄存器 0x0B 的 VBUS_STAT）。
    /// </summary>
    public enum VBUSStatus : byte
    {
        NoInput = 0,
        USBHostSDP = 1,
        Adapter = 2,
        OTG = 7
    }

    /// <summary>
    /// 充电芯片的状态与故障。故障查询的输出为 true 表示正常（无该故障）。
    /// </summary>
    public static class ChargerChipManager
    {
        private const byte REG_ADC = 0x02;
        private const byte REG_STATUS = 0x0B;
        private const byte REG_FAULT = 0x0C;
        private const byte REG_BATV = 0x0E;
        private const byte REG_SYSV = 0x0F;

        /// <summary>
        /// 打开芯片并让其 ADC 连续转换（寄存器 0x02 的 CONV_RATE 位），电压读数才会更新。
        /// </summary>
        public static bool Initialize()
        {
            byte value = 0;
            if (!BQ25890.ReadReg(REG_ADC, ref value))
                return false;
            // Read-modify-write sets bit 6 and keeps the rest. Example: 0x31 becomes 0x71.
            return BQ25890.WriteReg(REG_ADC, (byte)(value | 0x40));
        }

        public static bool GetVBUSStatus(ref VBUSStatus status)
        {
            byte value = 0;
            if (!BQ25890.ReadReg(REG_STATUS, ref value))
                return false;
            // The top three bits are used. Example: 0x44 >> 5 = 2, which is Adapter. Field values
            // 3 to 6 are cast as well and give enum values with no name.
            status = (VBUSStatus)(value >> 5);
            return true;
        }

        /// <summary>
        /// 电源正常（PG_STAT）。
        /// </summary>
        internal static bool IsPowerGood()
        {
            byte value = 0;
            // Bit 2 of the status register. A failed read counts as no good power.
            return BQ25890.ReadReg(REG_STATUS, ref value) && (value & 0x04) != 0;
        }

        /// <summary>
        /// 是否在充电（CHRG_STAT 为预充或快充）。
        /// </summary>
        internal static bool IsCharging()
        {
            byte value = 0;
            if (!BQ25890.ReadReg(REG_STATUS, ref value))
                return false;
            // Bits 4..3. Example: 0x08 gives 1, which counts as charging; 0x18 gives 3, which does
            // not.
            int chrg = (value >> 3) & 0x03;
            return chrg == 1 || chrg == 2;
        }

        /// <summary>
        /// 系统电压（伏）：2.304V + SYSV × 20mV。
        /// </summary>
        public static bool GetSYSVoltage(ref float volt)
        {
            byte value = 0;
            if (!BQ25890.ReadReg(REG_SYSV, ref value))
                return false;
            // Bit 7 is masked off, leaving 0..127 steps. Example: 0x40 = 64 gives 2.304 + 1.28 =
            // 3.584 V.
            volt = 2.304f + (value & 0x7F) * 0.02f;
            return true;
        }

        /// <summary>
        /// 电池电压（伏）：2.304V + BATV × 20mV。
        /// </summary>
        public static bool GetBatVoltage(ref float volt)
        {
            byte value = 0;
            if (!BQ25890.ReadReg(REG_BATV, ref value))
                return false;
            // The same formula applies. Example: 0x5A = 90 gives 2.304 + 1.8 = 4.104 V.
            volt = 2.304f + (value & 0x7F) * 0.02f;
            return true;
        }

        /// <summary>
        /// isNormal：电池无过压故障（BAT_FAULT 为 0）。
        /// </summary>
        public static bool GetBatteryFaultStatus(out bool isNormal)
        {
            byte fault;
            bool ok = ReadFault(out fault);
            // Bit 3. If the read fails, fault is 0, so isNormal is true even though the return
            // value is false.
            isNormal = (fault & 0x08) == 0;
            return ok;
        }

        /// <summary>
        /// NTC_FAULT（0 正常，5 过冷，6 过热）。
        /// </summary>
        public static bool GetNTCFaultStatus(out byte status)
        {
            byte fault;
            bool ok = ReadFault(out fault);
            // The low three bits. On a failed read the status is 0.
            status = (byte)(fault & 0x07);
            return ok;
        }

        /// <summary>
        /// CHRG_FAULT（0 正常，1 输入故障，2 过热，3 充电超时）。
        /// </summary>
        public static bool GetChargeFaultStatus(out byte status)
        {
            byte fault;
            bool ok = ReadFault(out fault);
            // Bits 5..4. Example: 0x30 gives 3.
            status = (byte)((fault >> 4) & 0x03);
            return ok;
        }

        /// <summary>
        /// isNormal：升压（OTG）无故障（BOOST_FAULT 为 0）。
        /// </summary>
        public static bool GetBoostModeFaultStatus(out bool isNormal)
        {
            byte fault;
            bool ok = ReadFault(out fault);
            // Bit 6.
            isNormal = (fault & 0x40) == 0;
            return ok;
        }

        /// <summary>
        /// 故障寄存器读后即清，读不到时按无故障处理。
        /// </summary>
        private static bool ReadFault(out byte fault)
        {
            fault = 0;
            return BQ25890.ReadReg(REG_FAULT, ref fault);
        }

        /// <summary>
        /// 打开或关闭充电（寄存器 0x03 的 CHG_CONFIG 位）。
        /// </summary>
        internal static bool EnableCharging(bool enable)
        {
            byte value = 0;
            if (!BQ25890.ReadReg(0x03, ref value))
                return false;
            // Bit 4 is set or cleared; the other bits of register 0x03 are written back unchanged.
            // Example: 0x1A with enable false becomes 0x0A.
            value = enable ? (byte)(value | 0x10) : (byte)(value & ~0x10);
            return BQ25890.WriteReg(0x03, value);
        }
    }
}
