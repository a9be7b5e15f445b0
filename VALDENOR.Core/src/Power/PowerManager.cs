/*
 * Polls battery and charger state on a timer and drives idle power states. Standby turns the
 * backlight off. A later power-off cuts power when no external supply is present. Sleep turns the
 * backlight off until a touch or a power-key release. A one-second timer counts idle seconds under
 * syncObj; the message filter, the sleep waker thread and ResetStandByTimeout reset that count,
 * and OnUserActivity restores from standby or sleep. Initialize must run first to start the
 * timers, the filter and the screen-saver thread. Handlers run outside the lock.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using VALDENOR.Core.Platform;
using VALDENOR.Core.Settings;
using SelreFen.OS;

namespace VALDENOR.Core.Power
{
    public delegate void PowerToShutdownHandler(out bool bPowerOff);
    public delegate void PowerToStandByHandler(bool standByMode);
    /// <summary>
    /// Used in two ways: before sleeping, true enters sleep; on resume, true keeps the sleeping
    /// flag set.
    /// </summary>
    public delegate void PowerSleepHandler(out bool bIntoSleep);
    public delegate void BatteryStatusInfoChangedHandler(object sender, BatteryStatusInfo batteryStatus);
    public delegate void PowerWillShutdownHandler(bool isShutdownByKill);

    /// <summary>
    /// 电源管理：外接电源与电池状态（充电芯片 BQ25890 与智能电池），以及无操作后的待机（关背光）、
    /// 待机后关机和休眠（关背光至触摸或电源键）。超时取自 SystemSettings（秒，-1 为永不）；触摸或按键即重新计时并唤醒。
    /// </summary>
    public static class PowerManager
    {
        private const int BATTERY_POLL_INTERVAL = 5000;
        /// <summary>
        /// Each tick adds one idle second, and the timeouts from SystemSettings are compared in
        /// seconds.
        /// </summary>
        private const int IDLE_TICK = 1000;
        private const int WATCHER_INTERVAL = 500;
        private const int WAKE_POLL = 100;
        /// <summary>
        /// These named events are shared with the system and with the screen saver.
        /// </summary>
        private const string USER_ACTIVE_EVENT = "PowerManager/UserActivity_Active";
        private const string USER_INACTIVE_EVENT = "PowerManager/UserActivity_Inactive";

        /// <summary>
        /// 关机前询问；输出 false 则不关机。
        /// </summary>
        public static PowerToShutdownHandler OnPowerToShutdown = null;
        public static event PowerToStandByHandler OnPowerToStandBy;
        public static event PowerSleepHandler OnPowerResumed;
        public static event PowerSleepHandler OnPowerToSleeped;
        public static event BatteryStatusInfoChangedHandler OnBatteryStatusInfoChanged;

        private static object syncObj = new object();
        private static string _screenSaverPath = null;
        private static Process _screenSaver = null;
        private static System.Threading.Timer _batteryTimer = null;
        private static System.Threading.Timer _idleTimer = null;
        private static BatteryStatusInfo _batteryInfo = null;
        private static bool _enabled = true;
        private static bool _isStandBy = false;
        private static bool _isSleeped = false;
        /// <summary>
        /// This count is guarded by syncObj and goes back to 0 on any user activity.
        /// </summary>
        private static int _idleSeconds = 0;
        private static bool _chargingWithSDP = true;
        private static PowerWillShutdownHandler _willShutdown = null;
        private static Thread _watcher = null;
        private static Thread _screenSaverStarter = null;

        /// <summary>
        /// 外接电源在线：输入为 USB 主机或适配器。
        /// </summary>
        public static bool IsACOnline
        {
            get
            {
                VBUSStatus status = VBUSStatus.NoInput;
                // A failed read of the charger counts as no external power.
                if (!ChargerChipManager.GetVBUSStatus(ref status))
                    return false;
                return status == VBUSStatus.USBHostSDP || status == VBUSStatus.Adapter;
            }
        }

        public static bool IsBatteryOnline
        {
            get
            {
                ushort milliVolt;
                // The battery counts as present exactly when its voltage can be read.
                return SMBus.GetVoltage(out milliVolt);
            }
        }

        /// <summary>
        /// 最近一次读到的电池状态；尚未读过时立即读取。
        /// </summary>
        public static BatteryStatusInfo BatteryInfo
        {
            get
            {
                // This read happens only before the first timer poll; Initialize starts that poll
                // at due time 0.
                if (_batteryInfo == null)
                    _batteryInfo = BatteryStatusInfo.Read(IsACOnline);
                return _batteryInfo;
            }
        }

        public static bool IsSleeped
        {
            get { return _isSleeped; }
        }

        /// <summary>
        /// 输入为 USB 主机（SDP）时是否充电。
        /// </summary>
        public static bool IsChargingEnableWithUSBHostSDP
        {
            get { return _chargingWithSDP; }
            set
            {
                _chargingWithSDP = value;
                // The setting takes effect at once only while the input is SDP. Otherwise the
                // battery poll applies it when the external-power state changes.
                ApplySDPCharging();
            }
        }

        /// <param name="screenSaverPath">屏保程序：用户无操作时（系统置 PowerManager/UserActivity_Inactive）及充电待机时启动。</param>
        public static void Initialize(string screenSaverPath)
        {
            _screenSaverPath = screenSaverPath;
            // The charger must be initialized before ApplySDPCharging queries it.
            ChargerChipManager.Initialize();
            ApplySDPCharging();
            if (_batteryTimer == null)
                _batteryTimer = new System.Threading.Timer(BatteryTimerCallback, null, 0, BATTERY_POLL_INTERVAL);
            if (_idleTimer == null)
            {
                // The filter is added together with the idle timer, so a repeated Initialize does
                // not add it twice.
                Application.AddMessageFilter(new UserActivityFilter());
                _idleTimer = new System.Threading.Timer(IdleTimerCallback, null, IDLE_TICK, IDLE_TICK);
            }
            if (_screenSaverStarter == null)
            {
                _screenSaverStarter = new Thread(StartScreenSaverWhenInactive);
                _screenSaverStarter.IsBackground = true;
                _screenSaverStarter.Start();
            }
        }

        /// <summary>
        /// 关闭时不再自动待机、关机或休眠。
        /// </summary>
        public static void SetPowerManagerEnabled(bool enabled)
        {
            lock (syncObj)
            {
                _enabled = enabled;
                // The count is reset so that enabling again starts a full timeout.
                _idleSeconds = 0;
            }
        }

        /// <summary>
        /// 重新开始计时（超时设置改变或有操作时）；standByNow 为 true 则立即待机。
        /// </summary>
        public static void ResetStandByTimeout(bool standByNow)
        {
            bool toStandBy = false;
            lock (syncObj)
            {
                _idleSeconds = 0;
                // When already in standby, the call only resets the count.
                if (standByNow && !_isStandBy)
                {
                    _isStandBy = true;
                    toStandBy = true;
                }
            }
            if (toStandBy)
                EnterStandBy();
        }

        /// <summary>
        /// 关机：先询问 OnPowerToShutdown，同意后通知关机观察者并切断电源。
        /// </summary>
        public static void PowerOffTimerCallback(object state)
        {
            bool powerOff = true;
            // Copying the handler to a local means it cannot become null between the check and the
            // call.
            PowerToShutdownHandler handler = OnPowerToShutdown;
            if (handler != null)
                handler(out powerOff);
            if (!powerOff)
            {
                // On a veto the count restarts. _isStandBy stays set, so power-off is reconsidered
                // only after another standby-plus-power-off period.
                ResetStandByTimeout(false);
                return;
            }
            PowerWillShutdownHandler willShutdown = _willShutdown;
            if (willShutdown != null)
                willShutdown(true);
            Gpios.Kill(true);
        }

        /// <summary>
        /// 电源管理芯片的运行信号（PWRON_WDO）由高变低，表示即将断电，调用 handler(false) 一次。
        /// </summary>
        public static void StartPowerWillShutdownWacther(PowerWillShutdownHandler handler)
        {
            // The handler is replaced even when the watcher already runs. The thread reads
            // _willShutdown at the moment it fires.
            _willShutdown = handler;
            if (_watcher != null)
                return;
            _watcher = new Thread(delegate ()
            {
                // Starting from false means only a fall from high to low fires. If the signal is
                // never seen high, the handler is never called.
                bool wasOn = false;
                while (true)
                {
                    bool isOn = Gpios.IsInitialized && Gpios.IsPowerManagerOnWDO;
                    if (wasOn && !isOn)
                    {
                        PowerWillShutdownHandler h = _willShutdown;
                        if (h != null)
                            h(false);
                        // The thread ends after a single notification.
                        break;
                    }
                    wasOn = isOn;
                    Thread.Sleep(WATCHER_INTERVAL);
                }
            });
            _watcher.IsBackground = true;
            _watcher.Start();
        }

        public static void StartScreenSaver_Charge()
        {
            lock (syncObj)
            {
                // At most one screen-saver process is started, and only when its file exists.
                if (ScreenSaverRunning_Charge() || string.IsNullOrEmpty(_screenSaverPath) || !File.Exists(_screenSaverPath))
                    return;
                _screenSaver = Process.Start(_screenSaverPath);
            }
        }

        public static void StopScreenSaver_Charge()
        {
            lock (syncObj)
            {
                if (ScreenSaverRunning_Charge())
                    _screenSaver.Kill();
                _screenSaver = null;
            }
        }

        public static bool ScreenSaverRunning_Charge()
        {
            Process p = _screenSaver;
            try
            {
                // Any exception from HasExited counts as not running.
                return p != null && !p.HasExited;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 外接电源时为充满所需时间，否则为剩余使用时间，"h:mm"；电池不能估计时为 "--:--"。
        /// </summary>
        public static string GetBatteryRemainingOrChargingTimeText()
        {
            ushort minutes;
            byte command = IsACOnline ? SMBus.CMD_AVERAGE_TIME_TO_FULL : SMBus.CMD_AVERAGE_TIME_TO_EMPTY;
            // 0xFFFF means the battery cannot estimate. Otherwise, 125 minutes gives "2:05".
            if (!SMBus.ReadWord(command, out minutes) || minutes == ushort.MaxValue)
                return "--:--";
            return string.Format("{0}:{1:00}", minutes / 60, minutes % 60);
        }

        private static void ApplySDPCharging()
        {
            VBUSStatus status = VBUSStatus.NoInput;
            // The setting is applied only while the input is SDP.
            if (ChargerChipManager.GetVBUSStatus(ref status) && status == VBUSStatus.USBHostSDP)
                ChargerChipManager.EnableCharging(_chargingWithSDP);
        }

        /// <summary>
        /// 用户无操作时启动屏保，直到再有操作（屏保自己在 PowerManager/UserActivity_Active 时退出）。
        /// </summary>
        private static void StartScreenSaverWhenInactive()
        {
            IntPtr inactive = Native.OpenEvent(Native.EVENT_ALL_ACCESS, false, USER_INACTIVE_EVENT);
            IntPtr active = Native.OpenEvent(Native.EVENT_ALL_ACCESS, false, USER_ACTIVE_EVENT);
            while (Native.WaitForSingleObject(inactive, -1) == Native.WAIT_OBJECT_0)
            {
                StartScreenSaver_Charge();
                // Waiting for activity before looping stops the screen saver from being restarted
                // while the inactive event stays signaled.
                Native.WaitForSingleObject(active, -1);
            }
        }

        private static void BatteryTimerCallback(object state)
        {
            BatteryStatusInfo info = BatteryStatusInfo.Read(IsACOnline);
            BatteryStatusInfo old = _batteryInfo;
            _batteryInfo = info;
            if (old == null || !info.SameState(old))
            {
                // SDP charging is reapplied on the first poll and whenever external power comes or
                // goes.
                if (old == null || old.IsACOnline != info.IsACOnline)
                    ApplySDPCharging();
                BatteryStatusInfoChangedHandler handler = OnBatteryStatusInfoChanged;
                if (handler != null)
                    handler(null, info);
            }
        }

        private static void IdleTimerCallback(object state)
        {
            bool toStandBy = false, toPowerOff = false, toSleep = false;
            lock (syncObj)
            {
                // While disabled or asleep, idle time is not counted. The sleep waker thread
                // handles waking.
                if (!_enabled || _isSleeped)
                    return;
                _idleSeconds++;
                int standBy = SystemSettings.StandByTimeout;
                int powerOff = SystemSettings.PowerOffTimeout;
                int sleep = SystemSettings.SleepTimeout;
                // A timeout of 0 or less, such as -1, disables that stage.
                if (standBy > 0 && !_isStandBy && _idleSeconds >= standBy)
                {
                    _isStandBy = true;
                    toStandBy = true;
                }
                // The test uses == rather than >=, so power-off is checked only at that exact
                // second. With standBy 60 and powerOff 300 that is second 360. If external power
                // is present then, no power-off follows in this idle period.
                if (_isStandBy && powerOff > 0 && standBy > 0 && _idleSeconds == standBy + powerOff && !IsACOnline)
                    toPowerOff = true;
                // Until sleep begins, OnPowerToSleeped is asked again every second after the
                // timeout, as long as it keeps answering false.
                if (sleep > 0 && _idleSeconds >= sleep)
                    toSleep = true;
            }
            if (toStandBy)
                EnterStandBy();
            // When power-off and sleep fall in the same tick, power-off wins.
            if (toPowerOff)
                PowerOffTimerCallback(null);
            else if (toSleep)
            {
                bool intoSleep = false;
                PowerSleepHandler handler = OnPowerToSleeped;
                if (handler != null)
                    handler(out intoSleep);
                if (intoSleep)
                    Sleep();
            }
        }

        /// <summary>
        /// 休眠：关背光，直到触摸（系统置 PowerManager/UserActivity_Active，或本程序收到点击）
        /// 或按下并松开电源键时唤醒（松开后才唤醒，这一按不算截屏）。
        /// </summary>
        private static void Sleep()
        {
            IntPtr active = Native.OpenEvent(Native.EVENT_ALL_ACCESS, false, USER_ACTIVE_EVENT);
            // Clearing the event first stops an earlier touch from waking the device at once.
            if (active != IntPtr.Zero)
                Native.ResetEvent(active);
            BackLight.SetBackLightPercent(0);
            // The flag is set before the thread starts so its loop runs. The flag also stops idle
            // counting.
            _isSleeped = true;
            Thread waker = new Thread(delegate ()
            {
                bool pressed = false;
                while (_isSleeped)
                {
                    // Without an event handle, the thread sleeps for the same interval instead, so
                    // polling keeps the same pace.
                    bool touched = active != IntPtr.Zero && Native.WaitForSingleObject(active, WAKE_POLL) == Native.WAIT_OBJECT_0;
                    if (active == IntPtr.Zero)
                        Thread.Sleep(WAKE_POLL);
                    bool isPressed = Gpios.IsInitialized && Gpios.IsPowerButtonPress;
                    // The device wakes on release: the key was pressed at the last poll and is up
                    // now.
                    if (touched || (pressed && !isPressed))
                        OnUserActivity();
                    // The loop ends once OnUserActivity clears _isSleeped. It keeps running if
                    // OnPowerResumed asks to stay asleep.
                    pressed = isPressed;
                }
                if (active != IntPtr.Zero)
                    Native.CloseHandle(active);
            });
            waker.IsBackground = true;
            waker.Start();
        }

        private static void EnterStandBy()
        {
            // This does not set _isStandBy; both callers set it under the lock first.
            BackLight.SetBackLightPercent(0);
            PowerToStandByHandler handler = OnPowerToStandBy;
            if (handler != null)
                handler(true);
        }

        /// <summary>
        /// 有操作：重新计时，从待机或休眠中恢复。
        /// </summary>
        private static void OnUserActivity()
        {
            bool wasStandBy, wasSleeped;
            lock (syncObj)
            {
                _idleSeconds = 0;
                wasStandBy = _isStandBy;
                wasSleeped = _isSleeped;
                // Only standby is cleared here. The sleep flag follows the answer from
                // OnPowerResumed.
                _isStandBy = false;
            }
            if (wasSleeped)
            {
                bool intoSleep = false;
                PowerSleepHandler handler = OnPowerResumed;
                if (handler != null)
                    handler(out intoSleep);
                // With no handler, intoSleep stays false and the device wakes.
                _isSleeped = intoSleep;
            }
            if (wasStandBy)
            {
                BackLight.SetBackLightPercent(SystemSettings.Brightness);
                PowerToStandByHandler handler = OnPowerToStandBy;
                if (handler != null)
                    handler(false);
            }
        }

        private class UserActivityFilter : IMessageFilter
        {
            private const int WM_KEYDOWN = 0x0100;
            private const int WM_LBUTTONDOWN = 0x0201;
            private const int WM_MOUSEMOVE = 0x0200;

            public bool PreFilterMessage(ref Message m)
            {
                // Mouse movement counts as activity only during standby. Key presses and clicks
                // always count.
                if (m.Msg == WM_KEYDOWN || m.Msg == WM_LBUTTONDOWN || (m.Msg == WM_MOUSEMOVE && _isStandBy))
                    OnUserActivity();
                // Returning false lets every message continue to the application.
                return false;
            }
        }
    }
}
