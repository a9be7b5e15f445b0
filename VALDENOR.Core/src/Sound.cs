/*
 * Plays short sounds loaded once by Initialize and runs a repeating over-range alarm. The alarm is
 * reference-counted: each StartOverRangeAlarm adds one, each StopOverRangeAlarm removes one, and a
 * threading timer plays the error sound once a second while the count is above zero. Each playback
 * checks its SystemSettings switch at the moment it plays, so a change to a switch takes effect at
 * once.
 */
using System;
using System.Threading;
using SelreFen.Media.Audios;
using VALDENOR.Core.Settings;

namespace VALDENOR.Core
{
    /// <summary>
    /// 提示音：触摸、提示、错误、拍照和超量程报警。声音文件在 FilePath.Waves 下，
    /// 加载失败的声音不播放；各声音受 SystemSettings 中对应的开关控制。
    /// </summary>
    public static class Sound
    {
        /// <summary>
        /// 超量程报警的重复间隔（毫秒）。
        /// </summary>
        private const int ALARM_INTERVAL = 1000;

        private static IAudio _TouchSound = null;
        private static IAudio _PromptSound = null;
        private static IAudio _ErrorSound = null;
        private static IAudio _CameraSound = null;
        private static Timer _AlarmTimer = null;
        private static int _AlarmCount = 0;
        private static object syncObj = new object();

        public static void Initialize()
        {
            _TouchSound = Load("menusel.wav");
            _PromptSound = Load("notify.wav");
            _ErrorSound = Load("error.wav");
            _CameraSound = Load("camera.wav");
            if (_AlarmTimer == null)
                _AlarmTimer = new Timer(AlarmCallback, null, Timeout.Infinite, Timeout.Infinite);
        }

        private static IAudio Load(string fileName)
        {
            try
            {
                // A missing or unreadable file yields null, which Play treats as silence.
                return new Wave(string.Format(@"{0}\{1}", FilePath.Waves, fileName));
            }
            catch
            {
                return null;
            }
        }

        private static void Play(IAudio sound, bool enabled)
        {
            if (enabled && sound != null)
                sound.PlaySound();
        }

        public static void Touch()
        {
            Play(_TouchSound, SystemSettings.TouchBeepEnable);
        }

        public static void Prompt()
        {
            Play(_PromptSound, SystemSettings.PromptBeepEnable);
        }

        public static void Error()
        {
            Play(_ErrorSound, SystemSettings.PromptBeepEnable);
        }

        public static void Camera()
        {
            Play(_CameraSound, SystemSettings.CameraBeepEnable);
        }

        /// <summary>
        /// 每个超量程的通道调用一次；直到所有通道都调用了 StopOverRangeAlarm，报警才停止。
        /// </summary>
        public static void StartOverRangeAlarm()
        {
            lock (syncObj)
            {
                _AlarmCount++;
                if (_AlarmCount == 1 && _AlarmTimer != null)
                    _AlarmTimer.Change(0, ALARM_INTERVAL);
            }
        }

        public static void StopOverRangeAlarm()
        {
            lock (syncObj)
            {
                // The count never drops below zero, so an extra Stop cannot stop a later Start
                // from restarting the alarm.
                if (_AlarmCount > 0)
                    _AlarmCount--;
                if (_AlarmCount == 0 && _AlarmTimer != null)
                    _AlarmTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }

        private static void AlarmCallback(object state)
        {
            // Runs on a thread-pool thread. Because the switch is read per beep, turning it off
            // silences the alarm even while the count stays above zero.
            Play(_ErrorSound, SystemSettings.OverRangeBeepEnable);
        }
    }
}
