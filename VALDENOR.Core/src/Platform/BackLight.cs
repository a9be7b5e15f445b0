/*
 * Sets and reads the screen backlight level. Setting it stores the percentage in the current
 * user's registry, then signals a named system event so the backlight driver picks up the change.
 * Reading it goes to the registry only.
 */
using System;
using Microsoft.Win32;
using SelreFen.OS;

namespace VALDENOR.Core.Platform
{
    /// <summary>
    /// 屏幕背光亮度（0..100%）。亮度写入注册表 ControlPanel\Backlight 的 Brightness，
    /// 再触发系统事件 BackLightChangeEvent，背光驱动据此重新读取。
    /// </summary>
    public static class BackLight
    {
        private const string KEY = @"ControlPanel\Backlight";
        private const string VALUE = "Brightness";
        private const string CHANGE_EVENT = "BackLightChangeEvent";

        public static bool SetBackLightPercent(uint percent)
        {
            // Values over 100 are clamped, so 150 is stored as 100.
            if (percent > 100)
                percent = 100;
            RegistryKey key = Registry.CurrentUser.CreateSubKey(KEY);
            if (key == null)
                return false;
            // The value is stored as an integer so GetBackLightPercent can recognize it.
            key.SetValue(VALUE, (int)percent);
            key.Close();

            // The event is auto-reset and starts unsignaled; if the named event already exists,
            // the existing one is opened. If it can't be created, the driver isn't notified, but
            // the registry has been written and true is still returned.
            IntPtr hEvent = Native.CreateEvent(IntPtr.Zero, false, false, CHANGE_EVENT);
            if (hEvent != IntPtr.Zero)
            {
                Native.SetEvent(hEvent);
                Native.CloseHandle(hEvent);
            }
            return true;
        }

        /// <summary>
        /// 未设置过时为 100。
        /// </summary>
        public static int GetBackLightPercent()
        {
            RegistryKey key = Registry.CurrentUser.OpenSubKey(KEY);
            if (key == null)
                return 100;
            object value = key.GetValue(VALUE);
            key.Close();
            // A value of any other type is treated the same as one that was never set.
            return value is int ? (int)value : 100;
        }
    }
}
