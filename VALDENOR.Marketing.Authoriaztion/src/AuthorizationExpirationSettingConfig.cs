/*
 * Holds the authorization expiration settings as one shared in-memory instance backed by a profile
 * file, all under the Authorization_Setting section. The first read of Entity builds the instance
 * under a lock and fills it through LoadProfile, where any missing key falls back to a default.
 * Each property setter writes only its own key back, and only when the value changes, while
 * SaveProfile writes every key at once. Dates are stored as yyyy-MM-dd text, and booleans are read
 * back by matching ON, 1 or TRUE, so the load and save paths must keep those forms in step.
 */
using System;
using System.Threading;

using SelreFen.IO.Profile;
using VALDENOR.Core;

namespace VALDENOR.Marketing.Authoriaztion
{
    public class AuthorizationExpirationSettingConfig
    {
        #region  Private Property (管理物件)

        /// <summary>
        /// Created from Profile_Path on first access and then reused by every read and write in the
        /// class; the path is read only at that moment, so assigning Profile_Path afterwards does
        /// not switch files.
        /// </summary>
        private static SelreFen.IO.Profile.iProfile Profile
        {
            get
            {
                if (_profile == null)
                {
                    _profile = new SelreFen.IO.Profile.iProfile(Profile_Path);
                }

                return _profile;
            }

        }
        #endregion

        #region  Private Field Members (私用成員)
        /// <summary>
        /// These initializers are the values a field keeps when LoadProfile fails before reaching
        /// it; Enable starts false here even though a missing Enable key loads as true.
        /// </summary>
        private bool _Enable = false;
        private int _AdvancePrompt = 7;
        private bool _IsAuthorized_T0 = false;
        private bool _IsAuthorized_T1 = false;
        private bool _IsAuthorized_T2 = false;
        private bool _IsAuthorized_T3 = false;
        private bool _IsAuthorized_T4 = false;
        /// <summary>
        /// DateTime.MaxValue marks a date that has not been set; GetDate maps the stored form back
        /// to exactly this value, so comparisons against it still hold after a reload.
        /// </summary>
        private DateTime _T0 = DateTime.MaxValue;
        private DateTime _T0_Old = DateTime.MaxValue;
        private DateTime _T1 = DateTime.MaxValue;
        private DateTime _T1_Old = DateTime.MaxValue;
        private DateTime _T2 = DateTime.MaxValue;
        private DateTime _T2_Old = DateTime.MaxValue;
        private DateTime _T3 = DateTime.MaxValue;
        private DateTime _T3_Old = DateTime.MaxValue;
        private DateTime _T4 = DateTime.MaxValue;
        private DateTime _T4_Old = DateTime.MaxValue;
        #endregion

        #region Static Property Member and Field Members

        /// <summary>
        /// Computed once from FilePath.Profiles_Config when the class is first used, with a
        /// backslash joining the folder and the file name.
        /// </summary>
        public static string Profile_Path = string.Format("{0}\\AuthorizationExpirationSetting.config", FilePath.Profiles_Config);

        // Implement Thread Safe Singleton Pattern
        private static object locker = new object();
        private static SelreFen.IO.Profile.iProfile _profile = null;
        private static AuthorizationExpirationSettingConfig _Entity = null;
        private static readonly string Authorization_Setting = "Authorization_Setting";
        /// <summary>
        /// Double-checked locking: the outer null test skips the lock once the instance exists, and
        /// the inner test stops two threads that both saw null from each creating and loading an
        /// instance.
        /// </summary>
        public static AuthorizationExpirationSettingConfig Entity
        {
            get
            {
                if (_Entity == null)
                {
                    lock (locker)
                    {
                        if (_Entity == null)
                        {
                            _Entity = new AuthorizationExpirationSettingConfig();
                            _Entity.LoadProfile();
                        }

                    }
                }
                return _Entity;
            }
        }

        public bool Enable
        {
            get { return _Enable; }
            set
            {
                // Writes to the profile only on a real change, so assigning the current value does
                // nothing; the bool and int here go to SetValue as they are, not as strings.
                if (_Enable != value)
                {
                    _Enable = value;
                    Profile.SetValue(Authorization_Setting, "Enable", _Enable);
                }
            }
        }

        public int AdvancePrompt
        {
            get { return _AdvancePrompt; }
            set
            {
                if (_AdvancePrompt != value)
                {
                    _AdvancePrompt = value;
                    Profile.SetValue(Authorization_Setting, "AdvancePrompt", _AdvancePrompt);
                }
            }

        }

        public bool IsAuthorized_T0
        {
            get { return _IsAuthorized_T0; }
            set
            {
                if (_IsAuthorized_T0 != value)
                {
                    _IsAuthorized_T0 = value;
                    // Passes bool.ToString(), which gives True or False; LoadProfile upper-cases
                    // this to TRUE, which reads back as true, while False matches nothing and
                    // reads as false.
                    Profile.SetValue(Authorization_Setting, "IsAuthorized_T0", _IsAuthorized_T0.ToString());
                }

            }

        }

        public bool IsAuthorized_T1
        {
            get { return _IsAuthorized_T1; }
            set
            {
                if (_IsAuthorized_T1 != value)
                {
                    _IsAuthorized_T1 = value;
                    Profile.SetValue(Authorization_Setting, "IsAuthorized_T1", _IsAuthorized_T1.ToString());
                }
            }

        }

        public bool IsAuthorized_T2
        {
            get { return _IsAuthorized_T2; }
            set
            {
                if (_IsAuthorized_T2 != value)
                {
                    _IsAuthorized_T2 = value;
                    Profile.SetValue(Authorization_Setting, "IsAuthorized_T2", _IsAuthorized_T2.ToString());
                }
            }

        }

        public bool IsAuthorized_T3
        {
            get { return _IsAuthorized_T3; }
            set
            {
                if (_IsAuthorized_T3 != value)
                {
                    _IsAuthorized_T3 = value;
                    Profile.SetValue(Authorization_Setting, "IsAuthorized_T3", _IsAuthorized_T3.ToString());
                }
            }

        }

        public bool IsAuthorized_T4
        {
            get { return _IsAuthorized_T4; }
            set
            {
                if (_IsAuthorized_T4 != value)
                {
                    _IsAuthorized_T4 = value;
                    Profile.SetValue(Authorization_Setting, "IsAuthorized_T4", _IsAuthorized_T4.ToString());
                }
            }

        }

        public DateTime T0
        {
            get { return _T0; }
            set
            {
                // The check compares the full DateTime, time of day included, so a new value on
                // the same day still triggers a write even though the stored text stays the same.
                if (_T0 != value)
                {
                    _T0 = value;
                    // Only the day is stored: a value at 15:30 keeps its time in memory, but after
                    // a reload it comes back as midnight of that day.
                    Profile.SetValue(Authorization_Setting, "T0", _T0.ToString("yyyy-MM-dd"));
                }
            }

        }

        /// <summary>
        /// Follows the same write-on-change rule and day-only storage as T0, under its own key.
        /// </summary>
        public DateTime T0_Old
        {
            get { return _T0_Old; }
            set
            {
                if (_T0_Old != value)
                {
                    _T0_Old = value;
                    Profile.SetValue(Authorization_Setting, "T0_Old", _T0_Old.ToString("yyyy-MM-dd"));
                }
            }

        }

        public DateTime T1
        {
            get { return _T1; }
            set
            {
                if (_T1 != value)
                {
                    _T1 = value;
                    Profile.SetValue(Authorization_Setting, "T1", _T1.ToString("yyyy-MM-dd"));
                }
            }

        }

        public DateTime T1_Old
        {
            get { return _T1_Old; }
            set
            {
                if (_T1_Old != value)
                {
                    _T1_Old = value;
                    Profile.SetValue(Authorization_Setting, "T1_Old", _T1_Old.ToString("yyyy-MM-dd"));
                }

            }

        }

        public DateTime T2
        {
            get { return _T2; }
            set
            {
                if (_T2 != value)
                {
                    _T2 = value;
                    Profile.SetValue(Authorization_Setting, "T2", _T2.ToString("yyyy-MM-dd"));
                }
            }

        }

        public DateTime T2_Old
        {
            get { return _T2_Old; }
            set
            {
                if (_T2_Old != value)
                {
                    _T2_Old = value;
                    Profile.SetValue(Authorization_Setting, "T2_Old", _T2_Old.ToString("yyyy-MM-dd"));
                }
            }

        }

        public DateTime T3
        {
            get { return _T3; }
            set
            {
                if (_T3 != value)
                {
                    _T3 = value;
                    Profile.SetValue(Authorization_Setting, "T3", _T3.ToString("yyyy-MM-dd"));
                }
            }

        }

        public DateTime T3_Old
        {
            get { return _T3_Old; }
            set
            {
                if (_T3_Old != value)
                {
                    _T3_Old = value;
                    Profile.SetValue(Authorization_Setting, "T3_Old", _T3_Old.ToString("yyyy-MM-dd"));
                }
            }

        }

        public DateTime T4
        {
            get { return _T4; }
            set
            {
                if (_T4 != value)
                {
                    _T4 = value;
                    Profile.SetValue(Authorization_Setting, "T4", _T4.ToString("yyyy-MM-dd"));
                }
            }

        }

        public DateTime T4_Old
        {
            get { return _T4_Old; }
            set
            {
                if (_T4_Old != value)
                {
                    _T4_Old = value;
                    Profile.SetValue(Authorization_Setting, "T4_Old", _T4_Old.ToString("yyyy-MM-dd"));
                }
            }

        }


        #endregion

        #region  Save/Load Methods (序列化/撈取設定方法)

        public void SaveProfile()
        {
            // Shares locker with the Entity getter, so a save never overlaps the first creation
            // and load of the shared instance.
            lock (locker)
            {
                // Any exception is swallowed: keys written before the failing call stay written,
                // the rest keep their earlier stored values, and the caller gets no signal.
                try
                {
                    // Writes every key whether changed or not; these booleans go through as bool
                    // values rather than in the ToString form the IsAuthorized setters use.
                    Profile.SetValue(Authorization_Setting, "Enable", _Enable);
                    Profile.SetValue(Authorization_Setting, "AdvancePrompt", _AdvancePrompt);
                    Profile.SetValue(Authorization_Setting, "IsAuthorized_T0", _IsAuthorized_T0);
                    Profile.SetValue(Authorization_Setting, "IsAuthorized_T1", _IsAuthorized_T1);
                    Profile.SetValue(Authorization_Setting, "IsAuthorized_T2", _IsAuthorized_T2);
                    Profile.SetValue(Authorization_Setting, "IsAuthorized_T3", _IsAuthorized_T3);
                    Profile.SetValue(Authorization_Setting, "IsAuthorized_T4", _IsAuthorized_T4);
                    Profile.SetValue(Authorization_Setting, "T0", _T0.ToString("yyyy-MM-dd"));
                    Profile.SetValue(Authorization_Setting, "T0_Old", _T0_Old.ToString("yyyy-MM-dd"));
                    Profile.SetValue(Authorization_Setting, "T1", _T1.ToString("yyyy-MM-dd"));
                    Profile.SetValue(Authorization_Setting, "T1_Old", _T1_Old.ToString("yyyy-MM-dd"));
                    Profile.SetValue(Authorization_Setting, "T2", _T2.ToString("yyyy-MM-dd"));
                    Profile.SetValue(Authorization_Setting, "T2_Old", _T2_Old.ToString("yyyy-MM-dd"));
                    Profile.SetValue(Authorization_Setting, "T3", _T3.ToString("yyyy-MM-dd"));
                    Profile.SetValue(Authorization_Setting, "T3_Old", _T3_Old.ToString("yyyy-MM-dd"));
                    Profile.SetValue(Authorization_Setting, "T4", _T4.ToString("yyyy-MM-dd"));
                    Profile.SetValue(Authorization_Setting, "T4_Old", _T4_Old.ToString("yyyy-MM-dd"));

                }
                catch { }

            }
        }

        /// <summary>
        /// Replaces each in-memory field with what the profile holds now; the Entity getter calls
        /// it once, right after creating the shared instance.
        /// </summary>
        public void LoadProfile()
        {
            // Fields are filled in order, and the catch swallows any exception, so a failure stops
            // the load at that point: if AdvancePrompt holds abc, Int32.Parse throws, Enable is
            // already loaded, and every IsAuthorized flag and date keeps its previous value.
            try
            {
                // A missing key defaults to true; Trim and ToUpper let on, 1, True or TRUE, with
                // or without surrounding spaces, all mean true, and any other text, such as yes,
                // means false.
                string Enable = Profile.GetValue(Authorization_Setting, "Enable", "true").Trim().ToUpper();
                _Enable = (Enable == "ON" || Enable == "1" || Enable == "TRUE") ? true : false;
                // Parsed with no trimming or range check; a missing key gives 7, which matches the
                // field initializer.
                _AdvancePrompt = Int32.Parse(Profile.GetValue(Authorization_Setting, "AdvancePrompt", "7"));
                string _IsAuthorized_T0str = Profile.GetValue(Authorization_Setting, "IsAuthorized_T0", "false").Trim().ToUpper();
                string _IsAuthorized_T1str = Profile.GetValue(Authorization_Setting, "IsAuthorized_T1", "false").Trim().ToUpper();
                string _IsAuthorized_T2str = Profile.GetValue(Authorization_Setting, "IsAuthorized_T2", "false").Trim().ToUpper();
                string _IsAuthorized_T3str = Profile.GetValue(Authorization_Setting, "IsAuthorized_T3", "false").Trim().ToUpper();
                string _IsAuthorized_T4str = Profile.GetValue(Authorization_Setting, "IsAuthorized_T4", "false").Trim().ToUpper();
                _IsAuthorized_T0 = (_IsAuthorized_T0str == "ON" || _IsAuthorized_T0str == "1" || _IsAuthorized_T0str == "TRUE") ? true : false;
                _IsAuthorized_T1 = (_IsAuthorized_T1str == "ON" || _IsAuthorized_T1str == "1" || _IsAuthorized_T1str == "TRUE") ? true : false;
                _IsAuthorized_T2 = (_IsAuthorized_T2str == "ON" || _IsAuthorized_T2str == "1" || _IsAuthorized_T2str == "TRUE") ? true : false;
                _IsAuthorized_T3 = (_IsAuthorized_T3str == "ON" || _IsAuthorized_T3str == "1" || _IsAuthorized_T3str == "TRUE") ? true : false;
                _IsAuthorized_T4 = (_IsAuthorized_T4str == "ON" || _IsAuthorized_T4str == "1" || _IsAuthorized_T4str == "TRUE") ? true : false;
                // Each date goes through GetDate, which throws on text that DateTime.Parse cannot
                // read, so the load ends at that key.
                _T0 = GetDate("T0");
                _T0_Old = GetDate("T0_Old");
                _T1 = GetDate("T1");
                _T1_Old = GetDate("T1_Old");
                _T2 = GetDate("T2");
                _T2_Old = GetDate("T2_Old");
                _T3 = GetDate("T3");
                _T3_Old = GetDate("T3_Old");
                _T4 = GetDate("T4");
                _T4_Old = GetDate("T4_Old");

            }
            catch { }

        }

        /// <summary>
        /// Reads a date as it is stored, the day only. 9999-12-31, the stored form of
        /// DateTime.MaxValue, reads back as DateTime.MaxValue: a date that was never set.
        /// </summary>
        private static DateTime GetDate(string key)
        {
            // A missing key defaults to the yyyy-MM-dd text of DateTime.MaxValue, which is then
            // parsed the same way as a stored date.
            DateTime date = DateTime.Parse(Profile.GetValue(Authorization_Setting, key, DateTime.MaxValue.ToString("yyyy-MM-dd")));
            // Parsing that text gives midnight of the last day, which does not equal
            // DateTime.MaxValue with its end-of-day ticks; mapping it back keeps the unset marker
            // equal to the field initializer and to the values the setters compare against.
            return date.Date == DateTime.MaxValue.Date ? DateTime.MaxValue : date;
        }
        #endregion

    }
}
