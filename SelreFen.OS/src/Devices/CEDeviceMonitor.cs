/*
 * Turns system device notifications into .NET events. The constructor creates one read-only
 * message queue, requests notifications into it for each device class and starts a background
 * thread that blocks reading that queue. Each message is parsed as a DEVDETAIL record into class,
 * name and attach flag, then raised through OnDeviceNotifications on that thread, not on the
 * caller's. Dispose sets the closing flag, stops the requests and closes the queue, and the loop
 * then stops at its next failed read or next pass.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace SelreFen.OS.Devices
{
    /// <summary>
    /// Carries one parsed notification; its three values are set once, in the constructor.
    /// </summary>
    public class CEDeviceNotificationEventArgs : EventArgs
    {
        public CEDeviceNotificationEventArgs(Guid deviceClass, string name, bool attached)
        {
            DeviceClass = deviceClass;
            Name = name;
            Attached = attached;
        }

        public Guid DeviceClass { get; private set; }

        /// <summary> The device name, e.g. "COM0:". </summary>
        public string Name { get; private set; }

        public bool Attached { get; private set; }
    }

    public delegate void CEDeviceNotificationEventHandler(object sender, CEDeviceNotificationEventArgs e);

    /// <summary>
    /// Watches the system's device notifications for the given device classes and reports each
    /// device that comes or goes.
    /// </summary>
    public class CEDeviceMonitor : IDisposable
    {
        /// <summary> The device interface class of serial ports (the USB serial function shows as one). </summary>
        public static readonly Guid USBSER_CLASS_GUID = new Guid("CC5195AC-BA49-48A0-BE17-DF6D1B0173DD");

        // DEVDETAIL: guidDevClass (16), dwReserved (4), fAttached (4), cbName (4), szName[64] (128).
        private const int DEVDETAIL_SIZE = 156;
        /// <summary>
        /// Passed as the read timeout, so ReadMsgQueue waits until a message arrives.
        /// </summary>
        private const int INFINITE = -1;

        private IntPtr _Queue;
        private readonly IntPtr[] _Requests;
        private Thread _Thread;
        /// <summary>
        /// Volatile, so the listening thread sees the value that Dispose writes from another
        /// thread.
        /// </summary>
        private volatile bool _Closing = false;

        public event CEDeviceNotificationEventHandler OnDeviceNotifications;

        public CEDeviceMonitor(Guid[] deviceClasses, bool fAll)
        {
            MSGQUEUEOPTIONS opt = new MSGQUEUEOPTIONS();
            opt.dwSize = Marshal.SizeOf(typeof(MSGQUEUEOPTIONS));
            // No message may exceed one DEVDETAIL, which is also the size of the buffer in Listen.
            opt.cbMaxMessage = DEVDETAIL_SIZE;
            opt.bReadAccess = true;
            _Queue = Native.CreateMsgQueue(null, opt);
            // One request handle per class, in the order given; Dispose stops each nonzero one.
            _Requests = new IntPtr[deviceClasses.Length];
            for (int i = 0; i < deviceClasses.Length; i++)
                _Requests[i] = Native.RequestDeviceNotifications(deviceClasses[i].ToByteArray(), _Queue, fAll);

            _Thread = new Thread(Listen);
            _Thread.IsBackground = true;
            _Thread.Start();
        }

        private void Listen()
        {
            byte[] buffer = new byte[DEVDETAIL_SIZE];
            while (!_Closing)
            {
                int read = 0;
                int flags = 0;
                // A failed read while the monitor is open is retried after 100 ms; after Dispose
                // it ends the loop.
                if (!Native.ReadMsgQueue(_Queue, buffer, buffer.Length, ref read, INFINITE, ref flags))
                {
                    if (_Closing) break;
                    Thread.Sleep(100);
                    continue;
                }
                // Fewer than 28 bytes lacks the fixed header, so the message is dropped.
                if (read < 28) continue;

                byte[] guid = new byte[16];
                Array.Copy(buffer, 0, guid, 0, 16);
                bool attached = BitConverter.ToInt32(buffer, 20) != 0;
                // cbName is taken as a byte count and clamped to what arrived: read 40 with cbName
                // 20 gives 12 bytes, six UTF-16 characters.
                int cbName = Math.Min(BitConverter.ToInt32(buffer, 24), read - 28);
                string name = Encoding.Unicode.GetString(buffer, 28, Math.Max(0, cbName)).TrimEnd('\0');

                // Copied to a local so a handler removed between the check and the call cannot
                // leave a null to invoke.
                CEDeviceNotificationEventHandler handler = OnDeviceNotifications;
                if (handler != null)
                    handler(this, new CEDeviceNotificationEventArgs(new Guid(guid), name, attached));
            }
        }

        public void Dispose()
        {
            _Closing = true;
            foreach (IntPtr request in _Requests)
                if (request != IntPtr.Zero) Native.StopDeviceNotifications(request);
            if (_Queue != IntPtr.Zero)
            {
                Native.CloseMsgQueue(_Queue);
                _Queue = IntPtr.Zero;
            }
        }
    }
}
