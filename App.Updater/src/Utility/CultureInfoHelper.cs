using System.Globalization;
using Microsoft.Win32;

namespace VALDENOR.Core.Utility
{
    /// <summary>
    /// Which user interface languages the system can switch to (HKCU\MUI\CurLang): its own language
    /// (HKLM\MUI\SysLang) and the language packs listed under HKLM\MUI\Available by LCID in hex.
    /// </summary>
    public static class CultureInfoHelper
    {
        public static bool IsSupport(int lcid)
        {
            using (RegistryKey mui = Registry.LocalMachine.OpenSubKey("MUI"))
            {
                if (mui == null)
                    return false;
                object sysLang = mui.GetValue("SysLang");
                if (sysLang is int && (int)sysLang == lcid)
                    return true;
                using (RegistryKey available = mui.OpenSubKey("Available"))
                {
                    return available != null && available.GetValue(lcid.ToString("x4", CultureInfo.InvariantCulture)) != null;
                }
            }
        }
    }
}
