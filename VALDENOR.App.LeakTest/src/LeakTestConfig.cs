/*
 * Keeps two leak-test timing values in static fields, loads them once from a profile file when the
 * class is first used, and writes each back to the same section whenever a setter changes it.
 */
namespace VALDENOR.App.LeakTest
{
    /// <summary>
    /// 테이트 파라메타 설정 저장 및 로드
    /// </summary>
    public class LeakTestConfig
    {
        private static SelreFen.IO.Profile.iProfile _profile = null;
        private static SelreFen.IO.Profile.iProfile Profile {

            get {
                // The profile object is created on first access, whether that comes from the
                // static constructor or from a setter.
                if (_profile == null) {
                    _profile = new SelreFen.IO.Profile.iProfile(string.Format("{0}\\LeakTest.Config", VALDENOR.Core.FilePath.Profiles_Config));
                }
                return _profile;
            }
        }

        private static readonly string _section = "TestParameters";
        private static int _waitTimeSeconds = 10;
        public static int WaitTimeSeconds {
            get {
                return _waitTimeSeconds;
            }
            set {
                // Assigning the value already held skips the profile write.
                if (_waitTimeSeconds != value) {
                    _waitTimeSeconds = value;
                    Profile.SetValue(_section, "WaitTime", value);
                }
            }
        }

        private static int _testTimeSeconds = 60;
        public static int TestTimeSeconds {
            get {
                return _testTimeSeconds;
            }
            set {
                if (_testTimeSeconds != value) {
                    _testTimeSeconds = value;
                    Profile.SetValue(_section, "TestTime", value);
                }
            }
        }

        static LeakTestConfig() {
            // If WaitTime fails to parse, TestTime is never read and both keep their defaults of
            // 10 and 60.
            try {
                _waitTimeSeconds        = int.Parse(Profile.GetValue(_section, "WaitTime", "10"));
                _testTimeSeconds        = int.Parse(Profile.GetValue(_section, "TestTime", "60"));
            } catch {
                // ignored
            }
        }
    }
}
