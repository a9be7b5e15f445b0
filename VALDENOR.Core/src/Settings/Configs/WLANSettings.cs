/*
 * Keeps the wireless state (on/off, DHCP, last access point name and passphrase) in static fields
 * mirrored to WLANSettings.Config. The static constructor loads the fields once. Each setter
 * writes to the file only when the new value differs from the cached one, so repeated assignments
 * of the same value cost no file I/O.
 */
namespace VALDENOR.Core.Settings.Configs
{
    /// <summary>
    /// 无线网络设置：是否开启、DHCP、上次连接的接入点及其口令。静态地址在不用 DHCP 时使用。
    /// </summary>
    public class WLANSettings
    {
        public const string DefaultStaticIP = "192.168.1.100";
        public const string DefaultStaticNetmask = "255.255.255.0";
        public const string DefaultStaticGateway = "192.168.1.1";

        private static SelreFen.IO.Profile.iProfile _profile = null;
        /// <summary>
        /// Created on first access, which is normally the static constructor unless it returned
        /// early at design time.
        /// </summary>
        static SelreFen.IO.Profile.iProfile Profile
        {
            get
            {
                if (_profile == null)
                    _profile = new SelreFen.IO.Profile.iProfile(string.Format("{0}\\WLANSettings.Config", FilePath.Profiles_Config));
                return _profile;
            }
        }

        static readonly string Section = "WLAN";
        static bool _isOpened = false;
        static bool _dhcp = true;
        static string _lastSSIDName = string.Empty;
        static string _lastPassword = string.Empty;

        public static bool IsOpened
        {
            get { return _isOpened; }
            set
            {
                // The inequality check guards the write. For the strings it is value equality, so
                // assigning null over an empty string still counts as a change and is written.
                if (_isOpened != value)
                {
                    _isOpened = value;
                    Profile.SetValue(Section, "IsOpened", value);
                }
            }
        }

        public static bool DHCP
        {
            get { return _dhcp; }
            set
            {
                if (_dhcp != value)
                {
                    _dhcp = value;
                    Profile.SetValue(Section, "DHCP", value);
                }
            }
        }

        public static string LastSSIDName
        {
            get { return _lastSSIDName; }
            set
            {
                if (_lastSSIDName != value)
                {
                    _lastSSIDName = value;
                    Profile.SetValue(Section, "LastSSIDName", value);
                }
            }
        }

        public static string LastPassword
        {
            get { return _lastPassword; }
            set
            {
                if (_lastPassword != value)
                {
                    _lastPassword = value;
                    Profile.SetValue(Section, "LastPassword", value);
                }
            }
        }

        static WLANSettings()
        {
            // In a designer host the file is never opened, and all four fields keep their
            // initializer values.
            if (SelreFen.OS.Utility.IsDesignTime)
                return;

            try
            {
                // bool.Parse accepts true/false in any letter case and throws on other text. The
                // catch then leaves this field and every later field at its default, while the
                // fields already read keep their file values.
                _isOpened = bool.Parse(Profile.GetValue(Section, "IsOpened", "false"));
                _dhcp = bool.Parse(Profile.GetValue(Section, "DHCP", "true"));
                _lastSSIDName = Profile.GetValue(Section, "LastSSIDName", string.Empty);
                _lastPassword = Profile.GetValue(Section, "LastPassword", string.Empty);
            }
            catch { }
        }
    }
}
