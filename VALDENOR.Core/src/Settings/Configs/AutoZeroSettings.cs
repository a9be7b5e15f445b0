/*
 * Holds the four auto-zero tuning values as static fields. They are loaded once from
 * AutoZeroSettings.Config when the class is first used, and each assignment writes back through
 * the lazily created profile. Fractions are written and read with the invariant culture, so the
 * file reads the same under any regional decimal separator.
 */
using System.Globalization;
using SelreFen.IO.Profile;

namespace VALDENOR.Core.Settings.Configs
{
    /// <summary>
    /// 自动置零参数（是否启用在 VALDENORHost.AutoZeroEnable）。两个限值是量程的比例（界面按 %FS 显示），
    /// IntervalSecond 是读数须保持在零点附近的秒数，AdjustTime 是偏移逐步调到新零点所用的毫秒数。
    /// 每次赋值都立即写入配置文件。
    /// </summary>
    public class AutoZeroSettings
    {
        private const string SECTION = @"AutoZero";

        private static iProfile _profile = null;
        /// <summary>
        /// Shared by the static constructor and every setter; one instance serves the whole
        /// process.
        /// </summary>
        private static iProfile Profile
        {
            get
            {
                if (_profile == null)
                {
                    _profile = new iProfile(string.Format(@"{0}\AutoZeroSettings.Config", FilePath.Profiles_Config));
                }
                return _profile;
            }
        }

        /// <summary>
        /// These values are used when the file lacks a key or a parse fails. They match the
        /// fallback strings the static constructor passes to GetValue.
        /// </summary>
        static double autoZeroLimit = 0.001;
        static double stableLimit = 0.0002;
        static int intervalSecond = 5;
        static int adjustTime = 1000;

        /// <summary>
        /// 读数距零点在量程的这一比例之内才开始采集置零数据。
        /// </summary>
        public static double AutoZeroLimit
        {
            get { return autoZeroLimit; }
            set
            {
                // Written unconditionally, even when the value is unchanged. With the default
                // 0.001, a reading within 0.1 %FS of zero qualifies; the 0.0002 stable default is
                // 0.02 %FS.
                autoZeroLimit = value;
                Profile.SetValue(SECTION, "AutoZeroLimit", value.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// 采集期间读数的最大波动（量程的比例）。
        /// </summary>
        public static double StableLimit
        {
            get { return stableLimit; }
            set
            {
                stableLimit = value;
                Profile.SetValue(SECTION, "StableLimit", value.ToString(CultureInfo.InvariantCulture));
            }
        }

        public static int IntervalSecond
        {
            get { return intervalSecond; }
            set
            {
                intervalSecond = value;
                Profile.SetValue(SECTION, "IntervalSecond", value);
            }
        }

        public static int AdjustTime
        {
            get { return adjustTime; }
            set
            {
                adjustTime = value;
                Profile.SetValue(SECTION, "AdjustTime", value);
            }
        }

        static AutoZeroSettings()
        {
            try
            {
                // The keys are read in order inside one try. If one value fails to parse, the keys
                // before it keep their file values, and it and the later ones keep the field
                // defaults.
                autoZeroLimit = double.Parse(Profile.GetValue(SECTION, "AutoZeroLimit", "0.001"), CultureInfo.InvariantCulture);
                stableLimit = double.Parse(Profile.GetValue(SECTION, "StableLimit", "0.0002"), CultureInfo.InvariantCulture);
                intervalSecond = int.Parse(Profile.GetValue(SECTION, "IntervalSecond", "5"));
                adjustTime = int.Parse(Profile.GetValue(SECTION, "AdjustTime", "1000"));
            }
            catch { }
        }
    }
}
