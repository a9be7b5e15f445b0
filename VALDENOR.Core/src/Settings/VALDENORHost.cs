/*
 * Exposes the instrument's factory and feature settings as static properties over the
 * VALDENOR.Host profile, with a string cache in front of it. Profile-backed getters go through
 * GetString, which reads a key from the file at most once per process and then serves the cached
 * text. Setters go through Set, which updates the cache and the file together. Typed properties
 * parse the cached text on each call and fall back to their default when it does not parse.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using SelreFen.Application.Core;
using SelreFen.IO.Profile;

namespace VALDENOR.Core.Settings
{
    /// <summary>
    /// 外接扩展模块。WLAN 模块的几种写法是同一个值；SCPI 以 0/1/2 设置。
    /// </summary>
    public enum ExternalModuleType
    {
        /// <summary>
        /// Stored as the integer value. The WLAN spellings are aliases of 1, so ToString on that
        /// value may yield any of those names, not necessarily WLAN.
        /// </summary>
        NULL = 0,
        WLAN = 1,
        WIFI = WLAN,
        WiFi = WLAN,
        EWLAN = WLAN,
        WiFi_Module = WLAN,
        SerialPort = 2
    }

    /// <summary>
    /// 本机的出厂信息与功能配置（型号、序列号、日期、选配功能、外接模块），
    /// 存于 Profiles\VALDENOR.Host 的 [Host] 节（语言两项在 [General] 节）；每项第一次读取后留在内存中，每次设置立即写入。
    /// </summary>
    public static class VALDENORHost
    {
        private static readonly string Section = "Host";
        private static readonly string GeneralSection = "General";
        private static iProfile _profile = null;
        /// <summary>
        /// Keyed by section and key joined with a backslash, e.g. Host\Model. The same object is
        /// the lock for reads and writes, so every profile access here is serialized.
        /// </summary>
        private static readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        private static iProfile Profile
        {
            get
            {
                if (_profile == null)
                    _profile = new iProfile(string.Format(@"{0}\VALDENOR.Host", FilePath.Profiles));
                return _profile;
            }
        }

        private static string GetString(string key, string defaultValue)
        {
            return GetString(Section, key, defaultValue);
        }

        /// <summary>
        /// The first call for a key fixes its cached value. A failed read stores the default, and
        /// later calls passing a different default still get that first value.
        /// </summary>
        private static string GetString(string section, string key, string defaultValue)
        {
            lock (_values)
            {
                string value;
                if (!_values.TryGetValue(section + "\\" + key, out value))
                {
                    try
                    {
                        value = Profile.GetValue(section, key, defaultValue);
                    }
                    catch
                    {
                        value = defaultValue;
                    }
                    _values[section + "\\" + key] = value;
                }
                return value;
            }
        }

        private static bool GetBool(string key, bool defaultValue)
        {
            bool value;
            // The default is passed as text (True/False), so a missing key parses back to it;
            // unparseable text also yields the default.
            return bool.TryParse(GetString(key, defaultValue.ToString()), out value) ? value : defaultValue;
        }

        private static void Set(string key, object value)
        {
            Set(Section, key, value);
        }

        private static void Set(string section, string key, object value)
        {
            lock (_values)
            {
                // The cache is updated before the file write. Bools are cached as True/False,
                // which bool.TryParse reads back; enums are passed in as integers by their
                // setters.
                _values[section + "\\" + key] = Convert.ToString(value);
                Profile.SetValue(section, key, value);
            }
        }

        /// <summary>
        /// 程序版本，即本程序集的版本。
        /// </summary>
        public static Version AppVersion
        {
            // Read from the assembly metadata on every call; it is neither cached nor stored in
            // the profile.
            get { return Assembly.GetExecutingAssembly().GetName().Version; }
        }

        /// <summary>
        /// Text properties return empty until set, and setting one writes straight through to the
        /// [Host] section.
        /// </summary>
        public static string Model { get { return GetString("Model", string.Empty); } set { Set("Model", value); } }
        public static string SerialNumber { get { return GetString("SerialNumber", string.Empty); } set { Set("SerialNumber", value); } }
        public static string Name { get { return GetString("Name", string.Empty); } set { Set("Name", value); } }
        public static string Tag { get { return GetString("Tag", string.Empty); } set { Set("Tag", value); } }
        public static string Guid { get { return GetString("Guid", string.Empty); } set { Set("Guid", value); } }
        public static string HostComponentSN { get { return GetString("HostComponentSN", string.Empty); } set { Set("HostComponentSN", value); } }
        public static string ManufacDate { get { return GetString("ManufacDate", string.Empty); } set { Set("ManufacDate", value); } }
        public static string ProductionDate { get { return GetString("ProductionDate", string.Empty); } set { Set("ProductionDate", value); } }

        /// <summary>
        /// 可选的界面语言，以逗号分隔，如 en-US,zh-CN；存于 [General] 节，App.Updater 追加语言时也写这里。
        /// </summary>
        public static string Language { get { return GetString(GeneralSection, "Language", "en-US"); } set { Set(GeneralSection, "Language", value); } }

        /// <summary>
        /// 当前界面语言名，如 en-US（lang 目录下的语言文件名）；存于 [General] 节，App.Updater 也从这里读。
        /// </summary>
        public static string CurrentLanguage { get { return GetString(GeneralSection, "CurrentLanguage", "en-US"); } set { Set(GeneralSection, "CurrentLanguage", value); } }

        public static bool ElectricEnable { get { return GetBool("ElectricEnable", true); } set { Set("ElectricEnable", value); } }
        public static bool BTEnable { get { return GetBool("BTEnable", true); } set { Set("BTEnable", value); } }
        public static bool DLEnable { get { return GetBool("DLEnable", true); } set { Set("DLEnable", value); } }
        public static bool TASKEnable { get { return GetBool("TASKEnable", true); } set { Set("TASKEnable", value); } }
        public static bool HARTEnable { get { return GetBool("HARTEnable", true); } set { Set("HARTEnable", value); } }
        public static bool ATMEnable { get { return GetBool("ATMEnable", true); } set { Set("ATMEnable", value); } }
        /// <summary>
        /// Off unless the file sets it, whereas the feature switches above default to on.
        /// </summary>
        public static bool AutoZeroEnable { get { return GetBool("AutoZeroEnable", false); } set { Set("AutoZeroEnable", value); } }
        public static bool IsSupportPTypeChange { get { return GetBool("IsSupportPTypeChange", false); } set { Set("IsSupportPTypeChange", value); } }

        /// <summary>
        /// 本机带 24V 回路供电输出。
        /// </summary>
        public static bool Is24VPowerOutput { get { return GetBool("Is24VPowerOutput", true); } set { Set("Is24VPowerOutput", value); } }

        /// <summary>
        /// 出厂时压力模块的压力类型。
        /// </summary>
        public static PressureType FactoryPtype
        {
            get
            {
                int value;
                // A stored integer is cast without a range check, so an unknown number becomes an
                // unnamed PressureType. Only non-numeric text falls back to Gauge.
                return int.TryParse(GetString("FactoryPtype", ((int)PressureType.Gauge).ToString()), out value) ? (PressureType)value : PressureType.Gauge;
            }
            set { Set("FactoryPtype", (int)value); }
        }

        public static ExternalModuleType ExternalModule
        {
            get
            {
                int value;
                // Same pattern: a stored 3 gives a value that is neither WLAN nor SerialPort, so
                // both checks below return false.
                return int.TryParse(GetString("ExternalModule", "0"), out value) ? (ExternalModuleType)value : ExternalModuleType.NULL;
            }
            set { Set("ExternalModule", (int)value); }
        }

        public static bool IsExternalModuleWLAN
        {
            get { return ExternalModule == ExternalModuleType.WLAN; }
        }

        public static bool IsExternalModuleSerialport
        {
            get { return ExternalModule == ExternalModuleType.SerialPort; }
        }
    }
}
