/*
 * Holds the temperature, its unit ID and the humidity used as defaults when quick-test results are
 * saved. Each value is read once from the profile by a static initializer and then served from
 * memory. Changes made to the file while the program runs are not picked up, since nothing reads
 * the profile again.
 */
using VALDENOR.Core;
using SelreFen.IO.Profile;

namespace VALDENOR.UI.QuickTest.Running
{
    /// <summary>
    /// 快速测试保存结果时的环境条件默认值，存于 Profiles\Config\QuickTestSaveInfo.config 的 General 节；
    /// 仅在值变化时写文件。
    /// </summary>
    public static class SaveInfoSettings
    {
        private const string GeneralSection = "General";
        private static readonly iProfile Profile = new iProfile(string.Format("{0}\\QuickTestSaveInfo.config", FilePath.Profiles_Config));

        /// <summary>
        /// Static initializers run in textual order, so Profile above is created before these three
        /// calls to Read. Moving these fields above it would make Read use a null Profile.
        /// </summary>
        private static double _temperature = Read("Temperature", 20);
        /// <summary>
        /// The unit ID goes through the double reader and is cast back, so a stored value of 2.9
        /// would become 2.
        /// </summary>
        private static int _temUnitID = (int)Read("TemUnitID", SelreFen.Application.Core.TemperatureUnit.C.Id);
        private static double _humidity = Read("Humidity", 45);

        private static double Read(string key, double defaultValue)
        {
            double value;
            return double.TryParse(Profile.GetValue(GeneralSection, key), out value) ? value : defaultValue;
        }

        public static double Temperature
        {
            get { return _temperature; }
            set
            {
                if (_temperature != value)
                {
                    _temperature = value;
                    Profile.SetValue(GeneralSection, "Temperature", value);
                }
            }
        }

        public static int TemUnitID
        {
            get { return _temUnitID; }
            set
            {
                if (_temUnitID != value)
                {
                    _temUnitID = value;
                    Profile.SetValue(GeneralSection, "TemUnitID", value);
                }
            }
        }

        public static double Humidity
        {
            get { return _humidity; }
            set
            {
                if (_humidity != value)
                {
                    _humidity = value;
                    Profile.SetValue(GeneralSection, "Humidity", value);
                }
            }
        }
    }
}
