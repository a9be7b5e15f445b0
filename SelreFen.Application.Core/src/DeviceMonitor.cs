/*
 * Turns a once-a-second check of USB disk volumes into attach and detach notifications. The first
 * subscriber takes a snapshot of the volumes and starts a one-second timer, and removing the last
 * subscriber stops it. Each tick compares a fresh list against the snapshot under locker and
 * stores it. The handler is then called outside the lock with a null sender, removals before
 * additions.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using SelreFen.OS;

namespace SelreFen.Application.Core
{
    public delegate void OnUSBDetectNotificatonHandler(object sender, string diskName, bool bAttached);

    /// <summary>
    /// Watches the USB disks: while anyone listens, the disk volumes are looked at once a second
    /// and each volume that came or went is reported.
    /// </summary>
    public static class DeviceMonitor
    {
        private static readonly object locker = new object();
        private static OnUSBDetectNotificatonHandler _OnUSBDetectNotificaton = null;
        private static Timer _Timer = null;
        private static List<string> _Volumes = new List<string>();

        public static bool IsUsbDiskAttached
        {
            get { return Native.GetUsbDiskCount() > 0; }
        }

        public static event OnUSBDetectNotificatonHandler OnUSBDetectNotificaton
        {
            add
            {
                lock (locker)
                {
                    _OnUSBDetectNotificaton += value;
                    if (_Timer == null && _OnUSBDetectNotificaton != null)
                    {
                        // The snapshot is taken when the timer starts, so disks already present at
                        // that moment are never reported as attached.
                        _Volumes = new List<string>(Native.GetUsbDiskVolumes());
                        _Timer = new Timer(Poll, null, 1000, 1000);
                    }
                }
            }
            remove
            {
                lock (locker)
                {
                    _OnUSBDetectNotificaton -= value;
                    if (_Timer != null && _OnUSBDetectNotificaton == null)
                    {
                        _Timer.Dispose();
                        _Timer = null;
                    }
                }
            }
        }

        private static void Poll(object state)
        {
            // The list is read before locking, so the native call does not hold locker.
            List<string> volumes = new List<string>(Native.GetUsbDiskVolumes());
            List<string> removed, added;
            OnUSBDetectNotificatonHandler handler;
            lock (locker)
            {
                // Example: a snapshot of {E:, F:} and a fresh list of {F:, G:} give removed {E:}
                // and added {G:}.
                removed = _Volumes.FindAll(delegate(string v) { return !volumes.Contains(v); });
                added = volumes.FindAll(delegate(string v) { return !_Volumes.Contains(v); });
                _Volumes = volumes;
                // The handler is copied under the lock and called after it is released, so
                // handlers run without holding locker.
                handler = _OnUSBDetectNotificaton;
            }
            if (handler == null)
                return;
            foreach (string volume in removed)
                handler(null, volume, false);
            foreach (string volume in added)
                handler(null, volume, true);
        }
    }
}
