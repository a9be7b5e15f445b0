/*
 * Holds one snapshot of power and battery state read through SMBus. Read treats a successful
 * voltage read as proof that the battery is present. Only then does it read status, charge,
 * current and capacities, and any of these keeps its default when its own read fails. SameState
 * compares just the fields the display depends on, so PowerManager raises its change event only
 * when one of them differs.
 */
using VALDENOR.Core.Platform;

namespace VALDENOR.Core.Power
{
    /// <summary>
    /// 一次读取的电源与电池状态：外接电源、电池在位与正常、电量、电压、电流和容量。
    /// </summary>
    public class BatteryStatusInfo
    {
        /// <summary>
        /// 低于此电压（伏）须关机。
        /// </summary>
        public const float SHUTDOWN_VOLTAGE_LIMIT = 3.4f;

        /// <summary>
        /// 电量不高于此百分比时报低电量。
        /// </summary>
        public const int LOW_LIFE_LIMIT = 10;

        public bool IsACOnline { get; private set; }
        public bool IsBatteryOnline { get; private set; }

        /// <summary>
        /// 电池自报的错误码（BatteryStatus 低 4 位）为 0。
        /// </summary>
        public bool IsBatteryOk { get; private set; }
        /// <summary>
        /// Read caps this value at 100.
        /// </summary>
        public byte LifePercent { get; private set; }

        /// <summary>毫伏</summary>
        public ushort Voltage { get; private set; }

        /// <summary>毫安，放电为负</summary>
        public short Current { get; private set; }

        /// <summary>毫安时</summary>
        public ushort RemainingCapacity { get; private set; }

        /// <summary>毫安时</summary>
        public ushort FullCapacity { get; private set; }

        public bool IsLowVoltage
        {
            // 3.4 × 1000 = 3400 mV, so 3399 counts as low. Without a battery, Voltage stays 0,
            // which is why the presence check comes first.
            get { return IsBatteryOnline && Voltage < SHUTDOWN_VOLTAGE_LIMIT * 1000; }
        }

        public bool IsLifeTooLow
        {
            // The presence check keeps the default 0 of an absent battery from reporting low
            // charge.
            get { return IsBatteryOnline && LifePercent <= LOW_LIFE_LIMIT; }
        }

        public string VoltageText
        {
            // For example, 3712 mV gives "3.71".
            get { return (Voltage / 1000f).ToString("0.00"); }
        }

        public string RemainingCapacityText
        {
            get { return RemainingCapacity.ToString(); }
        }

        public string FullCapacityText
        {
            get { return FullCapacity.ToString(); }
        }

        internal static BatteryStatusInfo Read(bool isACOnline)
        {
            BatteryStatusInfo info = new BatteryStatusInfo();
            info.IsACOnline = isACOnline;
            ushort value;
            // When the voltage read fails, the battery counts as absent and every other field
            // keeps its default.
            if (SMBus.ReadWord(SMBus.CMD_VOLTAGE, out value))
            {
                info.IsBatteryOnline = true;
                info.Voltage = value;
                if (SMBus.ReadWord(SMBus.CMD_BATTERY_STATUS, out value))
                    info.IsBatteryOk = (value & 0x000F) == 0;
                if (SMBus.ReadWord(SMBus.CMD_RELATIVE_STATE_OF_CHARGE, out value))
                    info.LifePercent = (byte)(value > 100 ? 100 : value);
                if (SMBus.ReadWord(SMBus.CMD_CURRENT, out value))
                    info.Current = (short)value;
                if (SMBus.ReadWord(SMBus.CMD_REMAINING_CAPACITY, out value))
                    info.RemainingCapacity = value;
                if (SMBus.ReadWord(SMBus.CMD_FULL_CHARGE_CAPACITY, out value))
                    info.FullCapacity = value;
            }
            return info;
        }

        /// <summary>
        /// 界面关心的状态（电源、在位、正常、电量、低电压、低电量）是否相同。
        /// </summary>
        internal bool SameState(BatteryStatusInfo other)
        {
            // Voltage enters only through IsLowVoltage, and current and capacities are not
            // compared. Changes in those alone raise no event.
            return other != null
                && IsACOnline == other.IsACOnline
                && IsBatteryOnline == other.IsBatteryOnline
                && IsBatteryOk == other.IsBatteryOk
                && LifePercent == other.LifePercent
                && IsLowVoltage == other.IsLowVoltage;
        }
    }
}
