/*
 * Holds two boolean flags in the General section of Profiles\FactoryReset.Config and caches them
 * in fields after loading them once in the static constructor. Getters return the cached value.
 * Setters write to the profile first and update the cache only when SetValue reports success.
 */
using System;
using SelreFen.OS;
using SelreFen.IO.Profile;

namespace VALDENOR.Core.Settings
{
    /// <summary>
    /// 無檔名化組態
    /// </summary>
    public class FactoryResetConfig
    {
        private static iProfile _profile = null;
        private static readonly string GeneralSection = "General";
        private static bool _FactoryReset = false;
        private static bool _ManufactureReset = false;

        private static iProfile Profile
        {
            get
            {
                if (_profile == null)
                {
                    // Created on first use, so the profile path is built only when a flag is first
                    // loaded or written.
                    _profile = new iProfile(string.Format("{0}\\FactoryReset.Config", Core.FilePath.Profiles));
                }
                return _profile;
            }
        }

        static FactoryResetConfig()
        {
            // At design time neither flag is loaded, and both stay false.
            if (!Utility.IsDesignTime)
            {
                try
                {
                    _FactoryReset = Boolean.Parse(Profile.GetValue(GeneralSection, "FactoryReset", "False"));
                    _ManufactureReset = Boolean.Parse(Profile.GetValue(GeneralSection, "ManufactureReset", "False"));
                    
                }
                catch { }
            }
        }

        public static bool FactoryReset
        {
            get
            {
                return _FactoryReset;
            }
            set
            {
                if (Profile.SetValue(GeneralSection, "FactoryReset", value))
                {
                    _FactoryReset = value;
                }
            }
        }

        public static bool ManufactureReset
        {
            get
            {
                return _ManufactureReset;
            }
            set
            {
                if (Profile.SetValue(GeneralSection, "ManufactureReset", value))
                {
                    _ManufactureReset = value;
                }
            }
        }
    }
}
