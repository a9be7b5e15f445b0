/*
 * Holds the remote update settings in static fields, backed by a config file section named
 * RemoteUpdate. The static constructor loads all four values on first use of the class. Each
 * setter writes to the file only when the value actually changes. The profile object behind the
 * file is created on first access, so nothing touches the file until a setting is read or
 * assigned.
 */
namespace VALDENOR.RemoteUpdater
{
    /// <summary>
    /// 远程更新配置类
    /// </summary>
    public class UpdateProfile
    {
        static SelreFen.IO.Profile.iProfile _profile = null;
        static readonly string GeneralSection = "RemoteUpdate";
        /// <summary>
        /// 用户配置管理器
        /// </summary>
        static SelreFen.IO.Profile.iProfile Profile
        {
            get
            {
                // Created on first access; the file sits under the Profiles_Config folder.
                if (_profile == null)
                {
                    _profile = new SelreFen.IO.Profile.iProfile($"{VALDENOR.Core.FilePath.Profiles_Config}\\RemoteUpdateSettings.config");
                }

                return _profile;
            }
        }
        /// <summary>
        /// 是否自动开启已发布的程序包的下载
        /// </summary>
        static bool _autoDownload = false;
        public static bool AutoDownload
        {
            get => _autoDownload;
            set
            {
                // Comparing first avoids rewriting the config file when the same value is assigned
                // again.
                if (_autoDownload != value)
                {
                    _autoDownload = value;
                    Profile.SetValue(GeneralSection, "AutoDownload", value);
                }
            }
        }

        /// <summary>
        /// 远程更新服务器的地址
        /// </summary>
        static string _remoteURL = "http://api.updates.example/OTA";
        public static string RemoteURL
        {
            get => _remoteURL;
            set
            {
                if (_remoteURL != value)
                {
                    _remoteURL = value;
                    Profile.SetValue(GeneralSection, "RemoteURL", value);
                }
            }
        }

        /// <summary>
        /// 远程服务器的端口
        /// </summary>
        static int _remotePort = 80;
        public static int RemotePort
        {
            get => _remotePort;
            set
            {
                if (_remotePort != value)
                {
                    _remotePort = value;
                    Profile.SetValue(GeneralSection, "RemotePort", value);
                }
            }
        }
        /// <summary>
        /// 当传输软链接断开后是否暂停更新下载
        /// </summary>
        static bool _downloadingPause = true;
        public static bool DownloadingPause
        {
            get => _downloadingPause;
            set
            {
                if (_downloadingPause != value)
                {
                    _downloadingPause = value;
                    Profile.SetValue(GeneralSection, "DownloadingPause", value);
                }
            }
        }

        /// <summary>
        /// Field initializers run before this body, so every setting already holds its default when
        /// loading starts.
        /// </summary>
        static UpdateProfile()
        {
            // Any exception skips the remaining lines and is swallowed. Example: if the stored
            // AutoDownload text is not true or false, bool.Parse throws, and URL, port and pause
            // all keep their defaults even if the file holds valid values for them.
            try
            {
                _autoDownload = bool.Parse(Profile.GetValue(GeneralSection, "AutoDownload", "false"));
                // Values are assigned to the fields directly, not through the setters, so loading
                // never writes back to the file.
                _remoteURL = Profile.GetValue(GeneralSection, "RemoteURL", "http://api.updates.example/OTA");
                _remotePort = int.Parse(Profile.GetValue(GeneralSection, "RemotePort", "80"));
                _downloadingPause = bool.Parse(Profile.GetValue(GeneralSection, "DownloadingPause", "true"));
            }
            catch
            {

            }
        }

    }
}
