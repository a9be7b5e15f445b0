/*
 * Keeps four process-wide save options (temperature, its unit id, humidity and a save type) as
 * static values mirrored in the General section of SaveInfo.config under FilePath.Profiles_Task.
 * The static constructor reads them once with fallback defaults. Each setter writes back to the
 * profile only when the value changes, so assigning the same value again causes no write.
 */
using Newtonsoft.Json;
using VALDENOR.Core;
using VALDENOR.Module;
using VALDENOR.UI.Documenting.CreationProfile;
using System.Windows.Forms;
using VALDENOR.UI.HART;
using SelreFen.Conversion;
using SelreFen.IO.Profile;

namespace VALDENOR.UI.Documenting.Test
{
    public class SaveInfoSettings
    {
        static iProfile _profile;
        /// <summary>
        /// Creates the profile object on first access, so the config file is opened only when a
        /// setting is first read or written.
        /// </summary>
        private static iProfile Profile
        {
            get
            {
                if (_profile == null)
                {
                    _profile = new iProfile(string.Format("{0}\\SaveInfo.config", FilePath.Profiles_Task));
                }

                return _profile;
            }
        }

        static readonly string GeneralSection;
        static SaveInfoSettings()
        {
            // Assigned before any profile read, because every GetValue and SetValue call here uses
            // this section name.
            GeneralSection = "General";
            // The values are parsed in this order inside one try. If one stored value cannot be
            // parsed, those after it keep the type default of 0 rather than their listed fallback,
            // so a bad Temperature leaves TemUnitID at 0 instead of 1001. double.Parse and
            // int.Parse use the current culture.
            try
            {
                _temperature = double.Parse(Profile.GetValue(GeneralSection, "Temperature", "20"));
                _temUnitID = int.Parse(Profile.GetValue(GeneralSection, "TemUnitID", "1001"));
                _humidity = double.Parse(Profile.GetValue(GeneralSection, "Humidity","45"));
                _saveType = int.Parse(Profile.GetValue(GeneralSection, "SaveType","0"));
            }
            catch { }
        }
        private static double _temperature;

        public static double Temperature
        {
            get { return SaveInfoSettings._temperature; }
            set
            {
                if (SaveInfoSettings._temperature != value)
                {
                    SaveInfoSettings._temperature = value;
                    Profile.SetValue(GeneralSection, "Temperature", value);
                }
            }
        }

        private static int _temUnitID;

        public static int TemUnitID
        {
            get { return SaveInfoSettings._temUnitID; }
            set
            {
                if (SaveInfoSettings._temUnitID != value)
                {
                    SaveInfoSettings._temUnitID = value;
                    Profile.SetValue(GeneralSection, "TemUnitID", value);
                }
            }
        }

        private static double _humidity;

        public static double Humidity
        {
            get { return SaveInfoSettings._humidity; }
            set
            {
                if (SaveInfoSettings._humidity != value)
                {
                    SaveInfoSettings._humidity = value;
                    Profile.SetValue(GeneralSection, "Humidity", value);
                }
            }
        }
        private static int _saveType;

        public static int SaveType
        {
            get { return SaveInfoSettings._saveType; }
            set
            {
                if (SaveInfoSettings._saveType != value)
                {
                    SaveInfoSettings._saveType = value;
                    Profile.SetValue(GeneralSection, "SaveType", value);
                }
            }
        }
    }
}
