/*
 * Tracks up to five expiry dates (slots 0 to 4), each with a current date, an originally set date
 * and an authorized flag, all stored in AuthorizationExpirationSettingConfig.Entity. When the
 * system clock setting changes, the current dates shift by the same number of whole days, while
 * the originally set dates stay fixed. Read-only properties decide from today's date whether a
 * reminder or a password is needed, and count the slots that are set, authorized or due. GetIDCode
 * combines an OTP code with those counts into an ID code, and GetAuthorizationCode derives the
 * matching eight-digit reply. Slots are cleared by writing DateTime.MaxValue, which
 * IsInvalidDateTime treats as unused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelreFen.Application.Core;
using SelreFen.Security;
namespace VALDENOR.Marketing.Authoriaztion
{
    /// <summary>
    /// Process-wide single instance reached through Entity; the constructor is private, so the slot
    /// state is shared by every caller.
    /// </summary>
    public class AuthorizationExpirationManager
    {
        /// <summary>
        /// Guards only the first creation of the single instance.
        /// </summary>
        private static object locker = new object();
        private static AuthorizationExpirationManager _Entity = null;        
        /// <summary>
        /// Double-checked locking: the outer null test skips the lock once the instance exists, and
        /// the inner test stops two threads that both passed the outer test from building two
        /// instances.
        /// </summary>
        public static AuthorizationExpirationManager Entity
        {
            get
            {
                if (_Entity == null)
                {
                    lock (locker)
                    {
                        if (_Entity == null)
                        {
                            _Entity = new AuthorizationExpirationManager();
                        }

                    }
                }
                return _Entity;
            }
        }
        /// <summary>
        /// Passes straight through to the config flag; isNeedPrompt and IsNeedPassword return false
        /// while it is off.
        /// </summary>
        public bool Enable
        {
            get
            {
                return AuthorizationExpirationSettingConfig.Entity.Enable;
            }
            set
            {
                AuthorizationExpirationSettingConfig.Entity.Enable = value;
            }
        }
        /// <summary>
        /// Filled once from T0 to T4 when the instance is built and not refreshed afterwards;
        /// within this class only its Count is used, as the loop bound.
        /// </summary>
        public List<DateTime> dtList = new List<DateTime>();
        /// <summary>
        /// Subscribing after a removal of the same handler keeps it attached exactly once.
        /// </summary>
        private AuthorizationExpirationManager()
        {           
            dtList.Clear();
            dtList.Add(AuthorizationExpirationSettingConfig.Entity.T0);
            dtList.Add(AuthorizationExpirationSettingConfig.Entity.T1);
            dtList.Add(AuthorizationExpirationSettingConfig.Entity.T2);
            dtList.Add(AuthorizationExpirationSettingConfig.Entity.T3);
            dtList.Add(AuthorizationExpirationSettingConfig.Entity.T4);
            SystemClock.OnDateTimeSettingChanged -= new SelreFen.Application.Core.OnDateTimeSettingChangedHandler(OnDateTimeSettingChanged_Handler);
            SystemClock.OnDateTimeSettingChanged += new SelreFen.Application.Core.OnDateTimeSettingChangedHandler(OnDateTimeSettingChanged_Handler);
        }
        ~AuthorizationExpirationManager()
        {
            SystemClock.OnDateTimeSettingChanged -= new SelreFen.Application.Core.OnDateTimeSettingChangedHandler(OnDateTimeSettingChanged_Handler);
        }
        /// <summary>
        /// Shifts every set slot's current date by the whole-day difference between the old and new
        /// clock settings, leaving the _Old dates unchanged. Times of day are dropped first, so a
        /// change from 23:00 on one day to 01:00 three days later gives dtSpan.Days = 3. Slots
        /// holding DateTime.MaxValue are skipped because AddDays would overflow past it.
        /// </summary>
        private void OnDateTimeSettingChanged_Handler(object sender, DateTimeEx newDt, DateTime oldDt)
        {
            TimeSpan dtSpan = new DateTime(newDt.Year, newDt.Month, newDt.Day) - new DateTime(oldDt.Year, oldDt.Month, oldDt.Day);
            for (int i = 0; i < dtList.Count(); i++)
            {
                if (GetDateByNumber(i) != DateTime.MaxValue)
                {
                    SetDateAdd(i, dtSpan.Days);
                }
            }
        }
        #region DateTime By number
        /// <summary>
        /// Any number outside 0 to 4 returns DateTime.MaxValue, the same value an unused slot
        /// holds.
        /// </summary>
        public DateTime GetDateByNumber(int number)
        {
            DateTime tmpDateTime = DateTime.MaxValue;
            switch (number)
            {
                case 0: tmpDateTime = AuthorizationExpirationSettingConfig.Entity.T0; break;
                case 1: tmpDateTime = AuthorizationExpirationSettingConfig.Entity.T1; break;
                case 2: tmpDateTime = AuthorizationExpirationSettingConfig.Entity.T2; break;
                case 3: tmpDateTime = AuthorizationExpirationSettingConfig.Entity.T3; break;
                case 4: tmpDateTime = AuthorizationExpirationSettingConfig.Entity.T4; break;
            }
            return tmpDateTime;
        }
        /// <summary>
        /// Returns the date as last set through SetDateByNumber, which clock-change shifts never
        /// move; numbers outside 0 to 4 return DateTime.MaxValue.
        /// </summary>
        public DateTime GetOldDateByNumber(int number)
        {
            DateTime tmpDateTime = DateTime.MaxValue;
            switch (number)
            {
                case 0: tmpDateTime = AuthorizationExpirationSettingConfig.Entity.T0_Old; break;
                case 1: tmpDateTime = AuthorizationExpirationSettingConfig.Entity.T1_Old; break;
                case 2: tmpDateTime = AuthorizationExpirationSettingConfig.Entity.T2_Old; break;
                case 3: tmpDateTime = AuthorizationExpirationSettingConfig.Entity.T3_Old; break;
                case 4: tmpDateTime = AuthorizationExpirationSettingConfig.Entity.T4_Old; break;
            }
            return tmpDateTime;
        }
        /// <summary>
        /// Writes both the current and the original date and clears the authorized flag, so setting
        /// a date always starts a new, unauthorized expiry; numbers outside 0 to 4 do nothing.
        /// </summary>
        public void SetDateByNumber(int number, DateTime date)
        {
            switch (number)
            {
                case 0:
                    AuthorizationExpirationSettingConfig.Entity.T0 = date;
                    AuthorizationExpirationSettingConfig.Entity.T0_Old = date;
                    AuthorizationExpirationSettingConfig.Entity.IsAuthorized_T0 = false;
                    break;
                case 1:
                    AuthorizationExpirationSettingConfig.Entity.T1 = date;
                    AuthorizationExpirationSettingConfig.Entity.T1_Old = date;
                    AuthorizationExpirationSettingConfig.Entity.IsAuthorized_T1 = false;
                    break;
                case 2:
                    AuthorizationExpirationSettingConfig.Entity.T2 = date;
                    AuthorizationExpirationSettingConfig.Entity.T2_Old = date;
                    AuthorizationExpirationSettingConfig.Entity.IsAuthorized_T2 = false;
                    break;
                case 3:
                    AuthorizationExpirationSettingConfig.Entity.T3 = date;
                    AuthorizationExpirationSettingConfig.Entity.T3_Old = date;
                    AuthorizationExpirationSettingConfig.Entity.IsAuthorized_T3 = false;
                    break;
                case 4:
                    AuthorizationExpirationSettingConfig.Entity.T4 = date;
                    AuthorizationExpirationSettingConfig.Entity.T4_Old = date;
                    AuthorizationExpirationSettingConfig.Entity.IsAuthorized_T4 = false;
                    break;
            }
        }
        /// <summary>
        /// Moves only the current date, keeping the _Old value as it was first set; the caller must
        /// skip MaxValue slots to avoid an overflow.
        /// </summary>
        public void SetDateAdd(int number, int add)
        {
            switch (number)
            {
                case 0: AuthorizationExpirationSettingConfig.Entity.T0 = AuthorizationExpirationSettingConfig.Entity.T0.AddDays(add); break;
                case 1: AuthorizationExpirationSettingConfig.Entity.T1 = AuthorizationExpirationSettingConfig.Entity.T1.AddDays(add); break;
                case 2: AuthorizationExpirationSettingConfig.Entity.T2 = AuthorizationExpirationSettingConfig.Entity.T2.AddDays(add); break;
                case 3: AuthorizationExpirationSettingConfig.Entity.T3 = AuthorizationExpirationSettingConfig.Entity.T3.AddDays(add); break;
                case 4: AuthorizationExpirationSettingConfig.Entity.T4 = AuthorizationExpirationSettingConfig.Entity.T4.AddDays(add); break;
            }
        }
        private void SetDateAuthorizedState(int number, bool isAuthorized)
        {
            switch (number)
            {
                case 0: AuthorizationExpirationSettingConfig.Entity.IsAuthorized_T0 = isAuthorized; break;
                case 1: AuthorizationExpirationSettingConfig.Entity.IsAuthorized_T1 = isAuthorized; break;
                case 2: AuthorizationExpirationSettingConfig.Entity.IsAuthorized_T2 = isAuthorized; break;
                case 3: AuthorizationExpirationSettingConfig.Entity.IsAuthorized_T3 = isAuthorized; break;
                case 4: AuthorizationExpirationSettingConfig.Entity.IsAuthorized_T4 = isAuthorized; break;
            }
        }
        /// <summary>
        /// Numbers outside 0 to 4 read as not authorized.
        /// </summary>
        public bool GetDateAuthorizedState(int number)
        {
            bool tmpDateState = false;
            switch (number)
            {
                case 0: tmpDateState = AuthorizationExpirationSettingConfig.Entity.IsAuthorized_T0; break;
                case 1: tmpDateState = AuthorizationExpirationSettingConfig.Entity.IsAuthorized_T1; break;
                case 2: tmpDateState = AuthorizationExpirationSettingConfig.Entity.IsAuthorized_T2; break;
                case 3: tmpDateState = AuthorizationExpirationSettingConfig.Entity.IsAuthorized_T3; break;
                case 4: tmpDateState = AuthorizationExpirationSettingConfig.Entity.IsAuthorized_T4; break;
            }
            return tmpDateState;
        }
        #endregion
        /// <summary>
        /// A reminder is due when the earliest unauthorized date is no more than AdvancePrompt days
        /// away. For example, with that date 3 days ahead and AdvancePrompt 5, 3 &lt;= 5 gives
        /// true; dates already passed give a negative distance and also prompt. An AdvancePrompt of
        /// zero or less is rewritten to 1 in the config before the comparison.
        /// </summary>
        public bool isNeedPrompt
        {
            get
            {
                bool isPrompt = false;
                if (AuthorizationExpirationSettingConfig.Entity.Enable)
                {
                    if (AuthorizationExpirationSettingConfig.Entity.AdvancePrompt <= 0) AuthorizationExpirationSettingConfig.Entity.AdvancePrompt = 1;
                    if (MinUnauthorizedToPrompt <= AuthorizationExpirationSettingConfig.Entity.AdvancePrompt)
                        isPrompt = true;
                }
                return isPrompt;
            }
        }
        /// <summary>
        /// True as soon as any unauthorized slot's current date is today or earlier.
        /// </summary>
        public bool IsNeedPassword
        {
            get
            {
                bool isPassword = false;
                if (AuthorizationExpirationSettingConfig.Entity.Enable)
                {
                    DateTime systemDay = DateTime.Today;
                    for (int i = 0; i <= dtList.Count(); i++)
                    {
                        if (!GetDateAuthorizedState(i) && systemDay >= GetDateByNumber(i))
                        {
                            isPassword = true;
                            break;
                        }
                    }
                }
                return isPassword;
            }
        }
        /// <summary>
        /// Whole days from today to the earliest unauthorized date; the cast truncates toward zero.
        /// </summary>
        public int MinUnauthorizedToPrompt
        {
            get
            {
                DateTime systemDay = DateTime.Today;
                return (int)(this.MinUnauthorized - systemDay).TotalDays;
            }
        }
        /// <summary>
        /// Earliest current date among slots whose authorized flag is clear.
        /// </summary>
        public DateTime MinUnauthorized
        {
            get
            {
                List<DateTime> dt = new List<DateTime>();
                for (int i = 0; i <= dtList.Count(); i++)
                {
                    if (!GetDateAuthorizedState(i))
                    {
                        dt.Add(GetDateByNumber(i));
                    }
                }
                return (DateTime)(dt.Min());
            }
        }
        /// <summary>
        /// Among unauthorized slots that are already due, returns the latest originally set date,
        /// or DateTime.MaxValue when none are due.
        /// </summary>
        public DateTime Max_Reach
        {
            get
            {
                List<DateTime> dt = new List<DateTime>();
                DateTime systemDay = DateTime.Today;
                for (int i = 0; i <= dtList.Count(); i++)
                {
                    if (!GetDateAuthorizedState(i) && systemDay >= GetDateByNumber(i))
                    {
                        dt.Add(GetOldDateByNumber(i));
                    }
                }
                if (dt.Count() > 0)
                    return (DateTime)(dt.Max());
                else
                    return DateTime.MaxValue;
            }
        }
        /// <summary>
        /// Among unauthorized slots falling due within the next AdvancePrompt days (after today, up
        /// to and including today plus AdvancePrompt), returns the earliest originally set date, or
        /// DateTime.MaxValue when none qualify.
        /// </summary>
        private DateTime Min_RemindBefore
        {
            get
            {
                List<DateTime> dt = new List<DateTime>();
                DateTime systemDay = DateTime.Today;
                for (int i = 0; i <= dtList.Count(); i++)
                {
                    if (!GetDateAuthorizedState(i) && systemDay.AddDays(AuthorizationExpirationSettingConfig.Entity.AdvancePrompt) >= GetDateByNumber(i) && systemDay < GetDateByNumber(i))
                    {
                        dt.Add(GetOldDateByNumber(i));
                    }
                }
                if (dt.Count() > 0)
                    return (DateTime)(dt.Min());
                else
                    return DateTime.MaxValue;
            }
        }
        /// <summary>
        /// Due slots take priority over upcoming reminders; the result feeds the OTP input in
        /// GetIDCode.
        /// </summary>
        public DateTime Need_DateTime
        {
            get
            {
                if (Max_Reach != DateTime.MaxValue)
                {
                    return Max_Reach;
                }
                else
                    return Min_RemindBefore;
            }
        }
        /// <summary>
        /// Number of slots whose original date is not the MaxValue day, i.e. slots that have been
        /// set.
        /// </summary>
        public int TotalCount
        {
            get
            {
                int count = 0;
                for (int i = 0; i <= dtList.Count(); i++)
                {
                    if (!IsInvalidDateTime(GetOldDateByNumber(i)))
                    {
                        count++;
                    }
                }
                return count;
            }
        }
        /// <summary>
        /// Set slots that are also marked authorized.
        /// </summary>
        public int AuthorizeCount
        {
            get
            {
                int count = 0;
                for (int i = 0; i <= dtList.Count(); i++)
                {
                    if (GetDateAuthorizedState(i) && !IsInvalidDateTime(GetOldDateByNumber(i)))
                    {
                        count++;
                    }
                }
                return count;
            }
        }
        /// <summary>
        /// Unauthorized slots whose current date is today or earlier, using the same test as
        /// IsNeedPassword.
        /// </summary>
        public int UnauthorizedReachCount
        {
            get
            {
                int count = 0;
                DateTime systemDay = DateTime.Today;
                for (int i = 0; i <= dtList.Count(); i++)
                {
                    if (!GetDateAuthorizedState(i) && systemDay >= GetDateByNumber(i))
                    {
                        count++;
                    }
                }
                return count;
            }
        }
        /// <summary>
        /// Counts slots whose current date equals MinUnauthorized, which is recomputed on every
        /// pass, without checking their authorized flag.
        /// </summary>
        public int UnauthorizedPromptCount
        {
            get
            {
                int count = 0;
                for (int i = 0; i <= dtList.Count(); i++)
                {
                    if (GetDateByNumber(i) == MinUnauthorized)
                        count++;
                }
                return count;
            }
        }
        /// <summary>
        /// Exact DateTime equality, so a time-of-day component has to match too; stored dates are
        /// midnight when set through SetSingleDate(int, DateTime).
        /// </summary>
        public void AuthorizeSameDate(DateTime date)
        {
            for (int i = 0; i <= dtList.Count(); i++)
            {
                if (GetDateByNumber(i) == date)
                    SetDateAuthorizedState(i, true);
            }
        }
        /// <summary>
        /// Marks every slot dated today or earlier as authorized, whatever its previous flag.
        /// </summary>
        public void AuthorizeRemindDate()
        {
            DateTime systemDay = DateTime.Today;
            for (int i = 0; i <= dtList.Count(); i++)
            {
                if (systemDay >= GetDateByNumber(i))
                {
                    SetDateAuthorizedState(i, true);
                }
            }
        }

        /// <summary>
        /// Drops the time of day before storing, so later equality tests in AuthorizeSameDate and
        /// ResetSameDate can match a plain date; always returns true.
        /// </summary>
        public bool SetSingleDate(int number, DateTime date)
        {
            DateTime tmpDateTime;
            tmpDateTime = new DateTime(date.Year, date.Month, date.Day);
            SetDateByNumber(number, tmpDateTime);
            return true;
        }
        /// <summary>
        /// Returns false if any exception occurs while reading the date or storing it.
        /// </summary>
        public bool SetSingleDate(int number, DateTimeEx date)
        {
            try
            {
                DateTime tmpDateTime = new DateTime(date.Year, date.Month, date.Day);
                SetDateByNumber(number, (DateTime)date);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Clearing writes MaxValue to both dates and resets the flag, so the slot drops out of
        /// TotalCount and of the date tests.
        /// </summary>
        public void ResetSameDate(DateTime date)
        {
            for (int i = 0; i <= dtList.Count(); i++)
            {
                if (GetDateByNumber(i) == date)
                    SetDateByNumber(i, DateTime.MaxValue);
            }
        }
        /// <summary>
        /// Clears every slot whose current date is today or earlier.
        /// </summary>
        public void ResetRemindDate()
        {
            DateTime systemDay = DateTime.Today;
            for (int i = 0; i <= dtList.Count(); i++)
            {
                if (systemDay >= GetDateByNumber(i))
                {
                    SetDateByNumber(i, DateTime.MaxValue);
                }
            }
        }
        public void ResetSingleDate(int number)
        {
            SetDateByNumber(number, DateTime.MaxValue);
        }
        public void ResetAllDate()
        {
            for (int i = 0; i <= dtList.Count(); i++)
            {
                SetDateByNumber(i, DateTime.MaxValue);
            }
        }
        /// <summary>
        /// Builds a six-digit OTP from the serial number plus Need_DateTime as a short date string
        /// (current culture format), keyed by mainModel. It then appends two digits: tens =
        /// authorized plus due (if isExpire) or authorized plus prompt count, units = TotalCount.
        /// For example, OTP 123456 with 1 authorized, 2 due and 4 set gives 123456*100 + 3*10 + 4 =
        /// 12345634. "D8" left-pads shorter results with zeros to eight digits.
        /// </summary>
        public string GetIDCode(bool isExpire, string sn, string mainModel)
        {
            int tmpCode = HOTPAlgorithm.GenerateOTPCode(sn + Need_DateTime.ToShortDateString(), mainModel, 6);
            if (isExpire)
                tmpCode = tmpCode * 100 + (AuthorizeCount + UnauthorizedReachCount) * 10 + TotalCount;
            else
                tmpCode = tmpCode * 100 + (AuthorizeCount + UnauthorizedPromptCount) * 10 + TotalCount;
            return tmpCode.ToString("D8");
        }
        /// <summary>
        /// The ID code is used as both the OTP input and its key, so the same ID code always yields
        /// the same eight-digit reply.
        /// </summary>
        public string GetAuthorizationCode(string idCode)
        {
            return HOTPAlgorithm.GenerateOTPCode(idCode, idCode, 8).ToString("D8");
        }
        /// <summary>
        /// Compares only year, month and day, so any time on the last representable day counts as
        /// unused, not just DateTime.MaxValue itself.
        /// </summary>
        public bool IsInvalidDateTime(DateTime date)
        {
            if (date.Year == (DateTime.MaxValue.Year) && date.Month == (DateTime.MaxValue.Month) && date.Day == (DateTime.MaxValue.Day))
            {
                return true;
            }
            return false;
        }
    }
}
