/*
 * Holds the host's maximum volume setting, loaded from the "System" section of a profile file in
 * the profiles folder when the class is first used, and written back whenever the value changes.
 */
namespace VALDENOR.Core.Settings
{
    using SelreFen.IO.Profile;

    using System;
    using SelreFen.IO;

    public class VALDENORConfiguration
    {
        private const UInt16 VOLUME_MAX_DEFAULT = 65535;
        private static iProfile _profile = null;
        private static readonly string SystemConfiguratoinSection;

        private static iProfile Profile
        {
            get
            {
                // The profile object is created on first use and then reused for every later read
                // and write.
                if(_profile == null)
                    _profile = new iProfile(String.Format(@"{0}\VALDENOR.Configuration.Host", FilePath.Profiles));

                return _profile;
            }
        }

        private static UInt16 _VolumeMax;
        
        public static UInt16 VolumeMax
        {
            get { return _VolumeMax; }
            set
            {
                // Setting the current value again skips the profile write.
                if (_VolumeMax == value)
                    return;

                _VolumeMax = value;
                Profile.SetValue(SystemConfiguratoinSection, "VolumeMax", _VolumeMax);
            }
        }

        static VALDENORConfiguration()
        {
            SystemConfiguratoinSection = "System";
            _VolumeMax = VOLUME_MAX_DEFAULT;

            try
            {
                // A missing key returns the default text "65535"; a stored "70000" overflows
                // UInt16, and the catch keeps 65535.
                _VolumeMax = UInt16.Parse(Profile.GetValue(SystemConfiguratoinSection, "VolumeMax", VOLUME_MAX_DEFAULT.ToString()));
            }
            catch(Exception ex)
            {
            }
        }
    }
}
