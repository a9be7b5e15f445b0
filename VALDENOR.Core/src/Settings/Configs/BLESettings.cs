/*
 * Holds two Bluetooth-read settings, an enabled flag and a name, in static fields that the static
 * constructor loads once from the BLE section of BLESettings.Config in the profiles config folder.
 * Each property setter writes back to that file only when the new value differs from the cached
 * one, so repeated assignments of the same value cause no writes.
 */
namespace VALDENOR.Core.Settings.Configs
{
    public class BLESettings
    {
        private static SelreFen.IO.Profile.iProfile _profile = null;
        static SelreFen.IO.Profile.iProfile Profile
        {
            get
            {
                // Created on first access, normally from the static constructor; in design mode
                // nothing touches it, so no profile object is made.
                if (_profile == null)
                {
                    _profile = new SelreFen.IO.Profile.iProfile(string.Format("{0}\\BLESettings.Config", FilePath.Profiles_Config));
                }
                return _profile;
            }
        }

        static readonly string Section = "BLE";
        static bool _isOpened = false;
        /// <summary>
        /// 是否开启蓝牙读取
        /// </summary>
        public static bool IsOpened
        {
            get { return _isOpened; }
            set
            {
                if (_isOpened != value)
                {
                    _isOpened = value;
                    Profile.SetValue(Section, "IsOpened", value);
                }
            }
        }

        static string _name;

        /// <summary>
        /// 蓝牙读取的名称
        /// </summary>
        public static string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    Profile.SetValue(Section, "Name", value);
                }
            }
        }

        static BLESettings()
        {
            if (SelreFen.OS.Utility.IsDesignTime)
                return;

            // Any read or parse failure is swallowed; if IsOpened fails to parse, Name is never
            // read and stays null.
            try
            {
                _isOpened = bool.Parse(Profile.GetValue(Section, "IsOpened", "false"));
                _name = Profile.GetValue(Section, "Name", "VALDENOR_BLE");
            }
            catch { }
        }

    }
}
