/*
 * Holds diagnosis settings as statics: fixed limit values set in code, and a roll-backup index
 * loaded from and written back to the DiagnosisSettings.config profile. The profile object is
 * created lazily on first access, so the static constructor must assign the path before it reads
 * the index.
 */
using SelreFen.IO.Profile;

namespace VALDENOR.Diagnosis
{
    public class DiagnosisParams
    {
        private static readonly string GeneralSection;
        private static string _diagnosisParamsPath;

        private static iProfile _profile;
        private static iProfile Profile
        {
            get
            {
                if (_profile == null)
                    _profile = new iProfile(_diagnosisParamsPath);

                return _profile;
            }
        }
        private static int _NotificationRollBackupIndex;
        public static int NotificationRollBackupIndex
        {
            get { return _NotificationRollBackupIndex; }
            set
            {
                // Only a changed value is passed to the profile, so assigning the same index again
                // causes no write.
                if (_NotificationRollBackupIndex != value)
                {
                    _NotificationRollBackupIndex = value;
                    Profile.SetValue(GeneralSection, "NotificationRollBackupIndex", value);
                }
            }
        }
        public static readonly float MB24VOnLowLimit;
        public static readonly float MB24VOnHighLimit;
        public static readonly float MB24VOffLowLimit;
        public static readonly float MB24VOffHighLimit;
        public static readonly float MB2_55VLowLimit;
        public static readonly float MB2_55VHighLimit;
        public static readonly float MBN2_55VLowLimit;
        public static readonly float MBN2_55VHighLimit;
        public static readonly float MBUSBVLowLimit;
        public static readonly float MBUSBVHighLimit;
        public static readonly float BMP_Original_HighLimit;
        static DiagnosisParams()
        {
            GeneralSection = "General";
            _diagnosisParamsPath = string.Format(@"{0}\DiagnosisSettings.config", Core.FilePath.Profiles_Diagnosis);
            _profile = null;

            _NotificationRollBackupIndex = 0;
            
            // These limits are set in code, not read from the profile. Each pair gives a lower and
            // an upper bound, such as 22 and 26 for MB24VOn.
            MB24VOnLowLimit = 22;
            MB24VOnHighLimit = 26;
            MB24VOffLowLimit = -2;
            MB24VOffHighLimit = 2;
            MB2_55VLowLimit = 2;
            MB2_55VHighLimit = 3;
            MBN2_55VLowLimit = -3;
            MBN2_55VHighLimit = -2;
            MBUSBVLowLimit = 3.3f;
            MBUSBVHighLimit = 4.5f;
            BMP_Original_HighLimit = 125;
            // If the stored text makes int.Parse throw, the empty catch swallows it and the index
            // keeps its initial 0.
            try
            {
                _NotificationRollBackupIndex = int.Parse(Profile.GetValue(GeneralSection, "NotificationRollBackupIndex", "0"));
            }
            catch
            {
            }
        }
    }
}
