// Stand-in for the device's touch panel: on the device a touch goes to Windows CE's gesture engine,
// which sends the controls WM_GESTURE. Here the pointer is the X display's mouse: this message filter
// hands Mono's mouse messages (press, move with the button down, release) to the gesture engine's
// stand-in in libcoredll.so (stubs/native/coredll.c, TouchPanelInput), with the point on the screen and
// the window under the pointer and its ancestors. It hands on a press or a move after Mono has handled
// it, so the controls still get the mouse as before; a release's gestures (the tap) come first and the
// release right after, as the controls expect on the device: both are queued, so when a tap opens a
// modal form, that form's loop hands the release to the window that was pressed, which lets the pointer
// go. It joins every program through Native, which each of them uses before it shows a window.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SelreFen.OS
{
    public static partial class Native
    {
        private static readonly bool touchPanelStarted = TouchPanel.Start();
    }

    internal sealed class TouchPanel : IMessageFilter
    {
        private const int WM_MOUSEMOVE = 0x0200;
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_LBUTTONUP = 0x0202;
        private const int WM_LBUTTONDBLCLK = 0x0203;
        private const int MK_LBUTTON = 0x0001;
        private static readonly MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
        [ThreadStatic] private static bool queueInOrder;

        /// <summary> what: 1 press, 0 move, 2 release. </summary>
        [DllImport("coredll.dll", EntryPoint = "TouchPanelInput")]
        private static extern void TouchPanelInput(int what, int x, int y, int ms, IntPtr[] windows, int count);

        /// <summary> Starts the watch of CE's power manager that marks the user inactive after this many seconds without a touch; 0 never. </summary>
        [DllImport("coredll.dll", EntryPoint = "UserIdleTimer")]
        private static extern void UserIdleTimer(int seconds);

        internal static bool Start()
        {
            System.Windows.Forms.Application.AddMessageFilter(new TouchPanel());
            // The user-idle time that CE's power manager reads from its registry (seconds, the board is on mains power).
            using (Microsoft.Win32.RegistryKey timeouts = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"System\CurrentControlSet\Control\Power\Timeouts"))
                UserIdleTimer(timeouts == null ? 0 : Convert.ToInt32(timeouts.GetValue("ACUserIdle", 0)));
            return true;
        }

        /// <summary>
        /// Mono keeps the messages waiting for a UI thread (presses, releases, BeginInvoke) in a ring of 10 that,
        /// grown while wrapped round, puts its newer part before its older one (XEventQueue.XQueue.Grow copies
        /// the ring as it lies), so a busy screen could get a release before its press. The ring of the thread
        /// that a message came to gets room for 1024 once, in its order, so that it does not grow in use.
        /// </summary>
        private static bool KeepQueueInOrder(IntPtr handle)
        {
            const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
            Type hwnd = typeof(Control).Assembly.GetType("System.Windows.Forms.Hwnd");
            object window = hwnd == null ? null : hwnd.GetMethod("ObjectFromHandle", all).Invoke(null, new object[] { handle });
            if (window == null) return hwnd == null;
            object queue = hwnd.GetProperty("Queue", all).GetValue(window, null);
            object ring = queue.GetType().GetField("lqueue", all).GetValue(queue);
            lock (ring)
            {
                Type type = ring.GetType();
                Array events = (Array)type.GetField("xevents", all).GetValue(ring);
                int head = (int)type.GetField("head", all).GetValue(ring), size = (int)type.GetField("size", all).GetValue(ring);
                Array room = Array.CreateInstance(events.GetType().GetElementType(), Math.Max(1024, events.Length));
                for (int i = 0; i < size; i++) room.SetValue(events.GetValue((head + i) % events.Length), i);
                type.GetField("xevents", all).SetValue(ring, room);
                type.GetField("head", all).SetValue(ring, 0);
                type.GetField("tail", all).SetValue(ring, size);
            }
            return true;
        }

        public bool PreFilterMessage(ref Message m)
        {
            if (!queueInOrder) queueInOrder = KeepQueueInOrder(m.HWnd);
            int what;
            if (m.Msg == WM_LBUTTONDOWN || m.Msg == WM_LBUTTONDBLCLK) what = 1;
            else if (m.Msg == WM_LBUTTONUP) what = 2;
            else if (m.Msg == WM_MOUSEMOVE && (m.WParam.ToInt64() & MK_LBUTTON) != 0) what = 0;
            else return false;
            Control control = Control.FromChildHandle(m.HWnd);
            if (control == null) return false;
            int lParam = (int)m.LParam.ToInt64();
            Point at = control.PointToScreen(new Point((short)lParam, (short)(lParam >> 16)));
            int ms = Environment.TickCount;
            // Handed on after Mono has handled the message; a release is held back until its gestures are.
            control.BeginInvoke((MethodInvoker)delegate
            {
                List<IntPtr> windows = new List<IntPtr>();
                for (Control c = control; c != null; c = c.Parent)
                    if (!c.IsDisposed && c.IsHandleCreated) windows.Add(c.Handle);
                // As on CE, the pressed window lets the pointer go before the tap, so a window of another
                // thread that the tap opens takes the next press while this thread waits for it.
                if (what == 2 && control.Capture) control.Capture = false;
                // A window procedure's exception goes where WinForms sends those of its own.
                try { TouchPanelInput(what, at.X, at.Y, ms, windows.ToArray(), windows.Count); }
                catch (Exception e) { System.Windows.Forms.Application.OnThreadException(e); }
            });
            if (what != 2) return false;
            Message up = m;
            control.BeginInvoke((MethodInvoker)delegate
            {
                if (control.IsDisposed || !control.IsHandleCreated) return;
                try { wndProc.Invoke(control, new object[] { up }); }
                catch (TargetInvocationException e) { System.Windows.Forms.Application.OnThreadException(e.InnerException); }
            });
            return true;
        }
    }
}
