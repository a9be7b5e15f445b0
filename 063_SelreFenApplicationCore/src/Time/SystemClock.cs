using System;
using System.Threading;
using SelreFen.OS;

namespace SelreFen.Application.Core
{
    public delegate void OnDateTimeChangedHandler(object sender, DateTimeEx dt);

    /// <summary>
    /// Raised after the user (or a remote command) set the clock: the new local time and the
    /// local time just before.
    /// </summary>
    public delegate void OnDateTimeSettingChangedHandler(object sender, DateTimeEx newDt, DateTime oldDt);

    public delegate bool GetSystemTimeHandler(out SYSTEMTIME utcTime);

    public delegate bool SetSystemTimeHandler(SYSTEMTIME utcTime);

    /// <summary>
    /// 系统时钟. The time the program shows is the time of the board's real-time clock (UTC, read
    /// and written through the handlers InitializeSystemTime gets) in TimeZoneEx.SystemTimeZone.
    /// It is kept as an offset to the computer's clock, which the program never sets. Once a
    /// second OnDateTimeChanged reports the time.
    /// </summary>
    public static class SystemClock
    {
        public static event OnDateTimeChangedHandler OnDateTimeChanged;

        public static event OnDateTimeSettingChangedHandler OnDateTimeSettingChanged;

        private static readonly object locker = new object();
        private static GetSystemTimeHandler _GetTime = null;
        private static SetSystemTimeHandler _SetTime = null;
        private static TimeSpan _Offset = TimeSpan.Zero;
        private static Timer _Timer = null;

        /// <summary>
        /// The current time in UTC.
        /// </summary>
        internal static DateTime UtcNow
        {
            get
            {
                lock (locker)
                    return DateTime.UtcNow + _Offset;
            }
        }

        /// <summary>
        /// Takes the real-time clock's handlers, takes its time as the current time and starts the
        /// once-a-second OnDateTimeChanged.
        /// </summary>
        public static void InitializeSystemTime(GetSystemTimeHandler getTime, SetSystemTimeHandler setTime)
        {
            lock (locker)
            {
                _GetTime = getTime;
                _SetTime = setTime;
                SYSTEMTIME st;
                if (_GetTime != null && _GetTime(out st))
                {
                    DateTime rtc = new DateTime(st.wYear, st.wMonth, st.wDay, st.wHour, st.wMinute, st.wSecond, st.wMilliseconds, DateTimeKind.Utc);
                    _Offset = rtc - DateTime.UtcNow;
                }
                if (_Timer == null)
                    _Timer = new Timer(Tick, null, 1000 - DateTime.UtcNow.Millisecond, 1000);
            }
        }

        /// <summary>
        /// Stops OnDateTimeChanged (at the program's end).
        /// </summary>
        public static void Stop()
        {
            lock (locker)
            {
                if (_Timer != null)
                {
                    _Timer.Dispose();
                    _Timer = null;
                }
            }
        }

        /// <summary>
        /// Sets the clock to the local time dt. False (and the clock unchanged) when dt is null or
        /// the real-time clock refuses the time; otherwise OnDateTimeSettingChanged is raised.
        /// </summary>
        public static bool SetSystemTime(DateTimeEx dt)
        {
            if (dt == null)
                return false;
            DateTime oldDt;
            lock (locker)
            {
                oldDt = TimeZoneEx.ToLocal(DateTime.UtcNow + _Offset);
                DateTime utc = TimeZoneEx.ToUtc(dt.Value);
                if (_SetTime != null && !_SetTime(new SYSTEMTIME(utc)))
                    return false;
                _Offset = utc - DateTime.UtcNow;
            }
            OnDateTimeSettingChangedHandler handler = OnDateTimeSettingChanged;
            if (handler != null)
                handler(null, dt, oldDt);
            return true;
        }

        private static void Tick(object state)
        {
            OnDateTimeChangedHandler handler = OnDateTimeChanged;
            if (handler != null)
            {
                handler(null, DateTimeEx.Now);
            }
        }
    }
}
