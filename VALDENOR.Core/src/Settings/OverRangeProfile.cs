/*
 * Loads the over-range thresholds from OverRange.Config once, in the static constructor, into
 * readonly fields that then stay fixed for the life of the process. Every read goes through
 * GetValue, which turns a profile exception into the fallback. As a result, a missing or malformed
 * entry yields the built-in default.
 */
using System;
using SelreFen.IO.Profile;

namespace VALDENOR.Core.Settings
{
    /// <summary>
    /// 超量程界限，以量程跨度的比例表示：Low/High 为超量程提示，LowLow/HighHigh 为报警；
    /// ModuleZeroLimit 为允许清零的最大零点（满量程的比例）。存于 Profiles\Config\OverRange.Config。
    /// </summary>
    public static class OverRangeProfile
    {
        private static readonly string Section = "OverRange";

        public static readonly double PLowLimit;
        public static readonly double PLowLowLimit;
        public static readonly double PHighLimit;
        public static readonly double PHighHighLimit;
        public static readonly double ModuleZeroLimit;

        public static readonly double FieldbusLowLimit;
        public static readonly double FieldbusLowLowLimit;
        public static readonly double FieldbusHighLimit;
        public static readonly double FieldbusHighHighLimit;

        /// <summary>
        /// 对现场总线（HART）变量也判定超量程。
        /// </summary>
        public static readonly bool ApplyFielbusOverrangeAlarm;

        static OverRangeProfile()
        {
            // Kept local because nothing is written back, so the profile is not needed after the
            // constructor finishes.
            iProfile profile = new iProfile(string.Format(@"{0}\OverRange.Config", FilePath.Profiles_Config));
            PLowLimit = Read(profile, "PLowLimit", 0.0);
            PLowLowLimit = Read(profile, "PLowLowLimit", 0.1);
            PHighLimit = Read(profile, "PHighLimit", 0.0);
            PHighHighLimit = Read(profile, "PHighHighLimit", 0.1);
            ModuleZeroLimit = Read(profile, "ModuleZeroLimit", 0.05);
            FieldbusLowLimit = Read(profile, "FieldbusLowLimit", 0.0);
            FieldbusLowLowLimit = Read(profile, "FieldbusLowLowLimit", 0.1);
            FieldbusHighLimit = Read(profile, "FieldbusHighLimit", 0.0);
            FieldbusHighHighLimit = Read(profile, "FieldbusHighHighLimit", 0.1);
            bool apply;
            // Any text other than true/false (case ignored), or a failed read, leaves the flag on.
            ApplyFielbusOverrangeAlarm = bool.TryParse(GetValue(profile, "ApplyFielbusOverrangeAlarm", "true"), out apply) ? apply : true;
        }

        private static string GetValue(iProfile profile, string key, string defaultValue)
        {
            try
            {
                return profile.GetValue(Section, key, defaultValue);
            }
            catch
            {
                return defaultValue;
            }
        }

        private static double Read(iProfile profile, string key, double defaultValue)
        {
            double value;
            // An empty string is passed as the fallback, so an absent key fails TryParse and
            // returns the numeric default. Float style with invariant culture accepts 0.05 or 5e-2
            // but rejects 5% or 0,05, which also fall back.
            return double.TryParse(GetValue(profile, key, string.Empty), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }
    }
}
