using System;
using System.Collections;
using System.Reflection;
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
    /// 系统时钟. The time the program shows is the system clock (UTC, set through coredll's
    /// SetSystemTime) in TimeZoneEx.SystemTimeZone; setting it also sets the board's real-time
    /// clock through the handler InitializeSystemTime gets. Once a second OnDateTimeChanged
    /// reports the time.
    /// </summary>
    public static class SystemClock
    {
        public static event OnDateTimeChangedHandler OnDateTimeChanged;

        public static event OnDateTimeSettingChangedHandler OnDateTimeSettingChanged;

        private static readonly object locker = new object();
        private static SetSystemTimeHandler _SetTime = null;
        private static Timer _Timer = null;

        /// <summary>
        /// The current time in UTC.
        /// </summary>
        internal static DateTime UtcNow
        {
            get
            {
                lock (locker)
                    return DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Takes the real-time clock's handlers and starts the once-a-second OnDateTimeChanged.
        /// </summary>
        public static void InitializeSystemTime(GetSystemTimeHandler getTime, SetSystemTimeHandler setTime)
        {
            lock (locker)
            {
                _SetTime = setTime;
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
        /// the real-time clock or the system clock refuses the time; otherwise OnDateTimeSettingChanged
        /// is raised.
        /// </summary>
        public static bool SetSystemTime(DateTimeEx dt)
        {
            if (dt == null)
                return false;
            DateTime oldDt;
            lock (locker)
            {
                oldDt = TimeZoneEx.ToLocal(DateTime.UtcNow);
                SYSTEMTIME utc = new SYSTEMTIME(TimeZoneEx.ToUtc(dt.Value));
                if ((_SetTime != null && !_SetTime(utc)) || !Native.SetSystemTime(utc))
                    return false;
            }
            OnDateTimeSettingChangedHandler handler = OnDateTimeSettingChanged;
            if (handler != null)
                handler(null, dt, oldDt);
            return true;
        }

        /// <summary>
        /// The device's form timers count ticks; Mono's fall due by the clock, so after the clock was
        /// set back they would stay silent until it is past their old due time. Once a second, a
        /// timer due more than its interval and a second from now counts its interval from now.
        /// </summary>
        private static void RestartFormsTimers()
        {
            Type timer = typeof(System.Windows.Forms.Timer);
            Type x11 = timer.Assembly.GetType("System.Windows.Forms.XplatUIX11");
            FieldInfo queues = x11 == null ? null : x11.GetField("MessageQueues", BindingFlags.NonPublic | BindingFlags.Static);
            MethodInfo update = timer.GetMethod("Update", BindingFlags.NonPublic | BindingFlags.Instance);
            FieldInfo expires = timer.GetField("expires", BindingFlags.NonPublic | BindingFlags.Instance);
            Hashtable all = queues == null ? null : (Hashtable)queues.GetValue(null);
            if (all == null || update == null || expires == null)
                return;
            ArrayList list;
            lock (all.SyncRoot)
                list = new ArrayList(all.Values);
            foreach (object queue in list)
            {
                // The form thread changes its list unlocked: a copy is walked.
                ArrayList timers = (ArrayList)queue.GetType().GetField("timer_list", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(queue);
                foreach (System.Windows.Forms.Timer t in timers.ToArray())
                {
                    DateTime now = DateTime.UtcNow;
                    if (t != null && ((DateTime)expires.GetValue(t) - now).TotalMilliseconds > t.Interval + 1000)
                        update.Invoke(t, new object[] { now });
                }
            }
        }

        private static void Tick(object state)
        {
            RestartFormsTimers();
            OnDateTimeChangedHandler handler = OnDateTimeChanged;
            if (handler != null)
            {
                handler(null, DateTimeEx.Now);
            }
        }
    }
}
