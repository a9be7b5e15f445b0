/*
 * Holds the cloud-connection settings as static fields backed by a LinkSettings.config file under
 * the profiles folder. The static constructor loads every value once from the "CloudServer"
 * section, falling back to built-in defaults. It writes straight to the backing fields, so loading
 * neither saves nor notifies. Each property setter saves to the file only when the value actually
 * changes. Two setters also notify: LinkedToServer through a handler field, and UpdateInterval
 * through an event that receives the new value.
 */
using VALDENOR.Core;
using SelreFen.Application.Core;

namespace VALDENOR.CloudClient
{
    /// <summary>
    /// 连接服务器配置
    /// </summary>
    public class LinkProfile
    {
        /// <summary>
        /// Stays null until the first read of Profile, which creates the config object. Every read
        /// and write in this class goes through that property.
        /// </summary>
        private static SelreFen.IO.Profile.iProfile _profile = null; // 声明指定配置文件。
        private static SelreFen.IO.Profile.iProfile Profile
        {
            get
            {
                // Because creation is lazy, the path is built from FilePath.Profiles_Config at
                // first use, which is the static constructor below.
                if (_profile == null)
                {
                    _profile = new SelreFen.IO.Profile.iProfile(string.Format(@"{0}\LinkSettings.config", FilePath.Profiles_Config));
                }

                return _profile;
            }
        }

        /// <summary>
        /// Called with no arguments after a LinkedToServer change has been stored and saved. The
        /// call is skipped while no handler is assigned.
        /// </summary>
        public static LinkedToServerChangedHandler LinkedToServerChangedEvent;
        public static event UpdateIntervalChangedHandler UpdateIntervalChanged;

        /// <summary>
        /// Section name under which every key of this class is read and written.
        /// </summary>
        private static readonly string GeneralSection = "CloudServer";
        /// <summary>
        /// Guards only the LinkedToServer setter.
        /// </summary>
        private static object lockObj_Enable = new object();

        private static bool _LinkedToServer = false; // 是否用云端
        public static bool LinkedToServer
        {
            get { return _LinkedToServer; }
            set
            {
                // The lock makes compare, store, save and notify one step for concurrent setters.
                // The handler runs while the lock is held. Because the lock is re-entrant, the
                // handler may set the property again on the same thread.
                lock (lockObj_Enable)
                {
                    // Assigning the current value is a no-op: nothing is written and no handler
                    // runs.
                    if (_LinkedToServer != value)
                    {
                        // The field and file are updated before the handler is called, so a
                        // handler that reads LinkedToServer already sees the new value.
                        _LinkedToServer = value;
                        Profile.SetValue(GeneralSection, "LinkedToServer", value);
                        if (LinkedToServerChangedEvent != null) LinkedToServerChangedEvent();
                    }
                }
            }
        }
        private static bool _LogEnable;
        public static bool LogEnable
        {
            get { return _LogEnable; }
            set
            {
                // Same compare-then-persist pattern as the other setters, under a key of the same
                // name, with no lock and no notification.
                if (_LogEnable != value)
                {
                    _LogEnable = value;
                    Profile.SetValue(GeneralSection, "LogEnable", value);
                }
            }
        }

        private static string _ServerIP;// 服务器主机名称或IP
        public static string ServerIP
        {
            get { return _ServerIP; }
            set
            {
                // String inequality compares contents, so assigning an equal string writes
                // nothing. A null value is stored and handed to SetValue as given.
                if (_ServerIP != value)
                {
                    _ServerIP = value;
                    Profile.SetValue(GeneralSection, "ServerIP", value);
                }
            }
        }

        private static int _ServerPort;// 服务器端口
        public static int ServerPort
        {
            get { return _ServerPort; }
            set
            {
                if (_ServerPort != value)
                {
                    _ServerPort = value;
                    Profile.SetValue(GeneralSection, "ServerPort", value);
                }
            }
        }

        private static int _KeepAlivePeriod = 0;// 连接到服务器之后，直接发送保持连接帧的时间（秒）
        public static int KeepAlivePeriod
        {
            get { return _KeepAlivePeriod; }
            set
            {
                if (_KeepAlivePeriod != value)
                {
                    _KeepAlivePeriod = value;
                    Profile.SetValue(GeneralSection, "KeepAlivePeriod", value);
                }
            }
        }

        private static int _TimeoutOnRequesting = 0;// 发送请求包之后，等待响应包的超时时间（秒）
        public static int TimeoutOnRequesting
        {
            get { return _TimeoutOnRequesting; }
            set
            {
                if (_TimeoutOnRequesting != value)
                {
                    _TimeoutOnRequesting = value;
                    Profile.SetValue(GeneralSection, "TimeoutOnRequesting", value);
                }
            }
        }

        private static int _UpdateInterval = 0;// 采集数据的速度
        public static int UpdateInterval
        {
            get { return _UpdateInterval; }
            set
            {
                // UpdateIntervalChanged fires only after the new value is stored and saved, and it
                // receives that value directly.
                if (_UpdateInterval != value)
                {
                    _UpdateInterval = value;
                    Profile.SetValue(GeneralSection, "UpdateInterval", value);
                    if (UpdateIntervalChanged != null) UpdateIntervalChanged(value);
                }
            }
        }

        /// <summary>
        /// Persisted flag with no notification to listeners.
        /// </summary>
        private static bool _IsResetRelation = false;
        public static bool IsResetRelation
        {
            get { return _IsResetRelation; }
            set
            {
                if (_IsResetRelation != value)
                {
                    _IsResetRelation = value;
                    Profile.SetValue(GeneralSection, "IsResetRelation", value);
                }
            }
        }

        private static string _CompanyName;
        public static string CompanyName
        {
            get { return _CompanyName; }
            set
            {
                if (_CompanyName != value)
                {
                    _CompanyName = value;
                    Profile.SetValue(GeneralSection, "CompanyName", value); ;
                }
            }
        }

        private static string _UserName;
        public static string UserName
        {
            get { return _UserName; }
            set
            {
                if (_UserName != value)
                {
                    _UserName = value;
                    Profile.SetValue(GeneralSection, "UserName", value); ;
                }
            }
        }

        private static string _Password;
        public static string Password
        {
            get { return _Password; }
            set
            {
                if (_Password != value)
                {
                    _Password = value;
                    Profile.SetValue(GeneralSection, "Password", value); ;
                }
            }
        }

        /// <summary>
        /// Each key is read as text with a textual default, then bools go through bool.Parse and
        /// numbers through int.Parse.
        /// </summary>
        static LinkProfile()
        {
            // All reads share one try, so the first value that fails to parse ends loading there.
            // Every field after it keeps its initializer value (false, 0 or null) rather than its
            // default. Example: a ServerPort entry of "abc" leaves ServerPort, UpdateInterval,
            // KeepAlivePeriod and TimeoutOnRequesting at 0, IsResetRelation false, and
            // CompanyName, UserName and Password null.
            try
            {
                _LogEnable = bool.Parse(Profile.GetValue(GeneralSection, "LogEnable", "False"));
                _LinkedToServer = bool.Parse(Profile.GetValue(GeneralSection, "LinkedToServer", "False"));
                _ServerIP = Profile.GetValue(GeneralSection, "ServerIP", "broker.devicecloud.example");
                // Port 8870 is used when the key is absent.
                _ServerPort = int.Parse(Profile.GetValue(GeneralSection, "ServerPort", "8870"));
                _UpdateInterval = int.Parse(Profile.GetValue(GeneralSection, "UpdateInterval", "1"));
                _CompanyName = Profile.GetValue(GeneralSection, "CompanyName", "");
                _IsResetRelation = bool.Parse(Profile.GetValue(GeneralSection, "IsResetRelation", "False"));
                // Defaults of 10 and 5, both in seconds per the field comments.
                _KeepAlivePeriod = int.Parse(Profile.GetValue(GeneralSection, "KeepAlivePeriod", "10"));
                _TimeoutOnRequesting = int.Parse(Profile.GetValue(GeneralSection, "TimeoutOnRequesting", "5"));
                _UserName = Profile.GetValue(GeneralSection, "UserName", "user");
                _Password = Profile.GetValue(GeneralSection, "Password", "<broker-password>");
            }
            catch { }
        }
    }
}
