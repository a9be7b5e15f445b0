using System;
using System.IO.Ports;
using System.Reflection;
using System.Threading;

namespace VALDENOR.Communication.Comm
{
    /// <summary>
    /// Mono's SerialPort never raises DataReceived. Watch starts a background thread that raises
    /// the port's own DataReceived every 10 ms while unread bytes wait on the open port, so the
    /// handlers the clients attach and detach run as on the device. Where the runtime has no
    /// OnDataReceived to call (it raises the event itself), nothing is started. The handlers do not
    /// read the event arguments, which are left null.
    /// </summary>
    static class SerialDataWatcher
    {
        static readonly MethodInfo raise = typeof(SerialPort).GetMethod("OnDataReceived",
            BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { typeof(SerialDataReceivedEventArgs) }, null);

        public static void Watch(SerialPort port)
        {
            if (raise == null) return;
            bool disposed = false;
            port.Disposed += delegate { disposed = true; };
            Thread watcher = new Thread(delegate ()
            {
                while (!disposed)
                {
                    Thread.Sleep(10);
                    try
                    {
                        if (port.IsOpen && port.BytesToRead > 0)
                            raise.Invoke(port, new object[] { null });
                    }
                    catch (Exception)
                    {
                        // The port was closed while in use; keep watching for the next open.
                    }
                }
            });
            watcher.IsBackground = true;
            watcher.Start();
        }
    }
}
