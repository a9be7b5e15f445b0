/*
 * Looks up localized strings in the project's resource table. The culture comes from the host
 * profile's CurrentLanguage setting, is read once and is cached for later calls.
 */
using System;
using System.Text;
using SelreFen.IO.Profile;
using System.Globalization;
namespace App.Updater
{
    public class Resources
    {
        static CultureInfo _Culture = null;
        private static CultureInfo Culture
        {
            get
            {
                if (_Culture == null)
                {
                    iProfile homeProfile = new iProfile(@"FlashDisk\VALDENOR\userdata\Profiles\VALDENOR.Host"); 
                    string store_language = homeProfile.GetValue("General", "CurrentLanguage", "en-US");
                    // Any other language, case ignored, falls back to en-us; e.g. "fr-FR" becomes
                    // "en-us".
                    if (!store_language.Equals("en-us", StringComparison.OrdinalIgnoreCase) && !store_language.Equals("zh-CN", StringComparison.OrdinalIgnoreCase))
                        store_language = "en-us";
                    try
                    {
                        _Culture = new CultureInfo(store_language);
                    }
                    catch (Exception _Ex)
                    {
                        // On failure _Culture stays null, so the next access reads the profile
                        // again, and GetString uses the resource manager's default culture.
                        Log.WriteLine("Resources", string.Format("Get CultureInfo error:{0}", _Ex.Message));
                    }
                }
                return _Culture;
            }
        }
        public static string GetString(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                string value = name;
                if (Culture != null)
                    value = Properties.Resources.ResourceManager.GetString(name, Culture);
                else
                    value = Properties.Resources.ResourceManager.GetString(name);
                // May be null when the table has no entry for name; a null or empty name gives an
                // empty string.
                return value;
            }
            else
                return string.Empty;
        }

    }
}
