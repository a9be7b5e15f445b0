/*
 * Gives static access to an iProfile on IPMSettings.config under Profiles_Config and caches one
 * setting, IPMReadingRate, in memory. The static constructor loads that setting with "3" as the
 * default, and the setter writes to the profile only when the value changes.
 */
using VALDENOR.Core;
using SelreFen.IO.Profile;

namespace VALDENOR.Module.Pressure
{
    public class IPMProfile
    {
        static iProfile _profile = null;

        public static iProfile Profile
        {
            get
            {
                if (_profile == null)
                {
                    // Created on first use of Profile, including the read in the static
                    // constructor.
                    _profile = new iProfile(string.Format(@"{0}\IPMSettings.config", FilePath.Profiles_Config));
                }
                return _profile;
            }
        }

        static readonly string GeneralSection = "General";

        /// <summary>
        /// The initializer value 3 is replaced by the static constructor before any member of the
        /// class is used.
        /// </summary>
        static int _IPMReadingRate = 3;

        public static int IPMReadingRate
        {
            get { return IPMProfile._IPMReadingRate; }
            set
            {
                // An unchanged value is not written back to the profile.
                if (IPMProfile._IPMReadingRate != value)
                {
                    IPMProfile._IPMReadingRate = value;
                    IPMProfile.Profile.SetValue(GeneralSection, "IPMReadingRate", value);
                }
            }
        }

        static IPMProfile()
        {
            _IPMReadingRate = int.Parse(IPMProfile.Profile.GetValue(GeneralSection, "IPMReadingRate", "3"));
        }
    }
}
