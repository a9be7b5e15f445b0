using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;

namespace SelreFen.OS
{
    /// <summary>
    /// Where the program runs: its folder, and whether it runs for real or inside a form designer.
    /// </summary>
    public static class Utility
    {
        private static string _StartupPath = null;

        /// <summary>
        /// The folder of the program (the folder holding this assembly), without a trailing separator.
        /// </summary>
        public static string StartupPath
        {
            get
            {
                if (_StartupPath == null)
                {
                    string path = Path.GetDirectoryName(typeof(Utility).Assembly.Location);
                    _StartupPath = path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                }
                return _StartupPath;
            }
        }

        /// <summary>
        /// True while a form designer hosts the code (no device, no native libraries).
        /// </summary>
        public static bool IsDesignTime
        {
            get
            {
                if (LicenseManager.UsageMode == LicenseUsageMode.Designtime) return true;
                try
                {
                    return Process.GetCurrentProcess().ProcessName.Equals("devenv", StringComparison.OrdinalIgnoreCase);
                }
                catch
                {
                    return false;
                }
            }
        }

        public static bool IsRunTime
        {
            get { return !IsDesignTime; }
        }

        /// <summary>
        /// Turns off the clock's automatic daylight-saving change.
        /// </summary>
        public static void CloseAutoDST()
        {
            using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"Software\Microsoft\Clock"))
            {
                rk.SetValue("AutoDST", 0, Microsoft.Win32.RegistryValueKind.DWord);
            }
        }

        /// <summary>
        /// Sets the device's time zone to UTC (no bias, no daylight saving).
        /// </summary>
        public static void InitializeUTCTimeZone()
        {
            using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("Time"))
            {
                rk.SetValue("TimeZoneInformation", new byte[172], Microsoft.Win32.RegistryValueKind.Binary);
            }
        }
    }
}
