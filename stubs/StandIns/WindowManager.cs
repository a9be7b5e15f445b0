using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace VALDENOR.Stubs
{
    /// <summary>
    /// Stand-in for the window activation of Windows CE's window manager (GWE) on the X display the
    /// programs run on, which has no window manager of its own (Xvfb): a top-level window becomes the
    /// active one when it is shown, when it is tapped and when a program asks for it (Mono's Form.Activate
    /// and a shown form send _NET_ACTIVE_WINDOW to the root window); when the active one is hidden or
    /// closed, the one below it does. It says so in the root window's _NET_ACTIVE_WINDOW, which Mono's X11
    /// driver turns into WM_ACTIVATE (Form.OnActivated, OnDeactivate), and gives that window the keyboard
    /// focus. It moves, sizes, stacks and decorates nothing: each window stays where its form put it.
    /// Popups that bypass window managers (override-redirect: menus, drop-downs, tool tips) are left alone.
    /// "DeviceStandIns.exe WindowManager" runs it on $DISPLAY until the display closes (stubs/start.sh).
    /// </summary>
    public static class WindowManager
    {
        private const int ButtonPress = 4, DestroyNotify = 17, UnmapNotify = 18, MapNotify = 19, ClientMessage = 33;
        private static readonly int P = IntPtr.Size;    // Xlib's events are laid out in longs and pointers
        private static IntPtr display, root, netActiveWindow, active;
        private static readonly List<IntPtr> shown = new List<IntPtr>();
        private static readonly ErrorHandler ignoreErrors = (d, e) => 0;   // a window may go away at any time

        public static void Run()
        {
            display = XOpenDisplay(IntPtr.Zero);
            if (display == IntPtr.Zero) return;
            XSetErrorHandler(ignoreErrors);
            root = XDefaultRootWindow(display);
            netActiveWindow = XInternAtom(display, "_NET_ACTIVE_WINDOW", false);
            XSelectInput(display, root, (IntPtr)(1 << 19));     // SubstructureNotifyMask
            // Every press anywhere comes here first (pointer held), then goes on to the window as if unseen.
            XGrabButton(display, 0, 1 << 15, root, false, 1 << 2, 0, 1, IntPtr.Zero, IntPtr.Zero);
            IntPtr ev = Marshal.AllocHGlobal(24 * P);
            while (XNextEvent(display, ev) == 0)
            {
                IntPtr window = Marshal.ReadIntPtr(ev, 5 * P);
                switch (Marshal.ReadInt32(ev))
                {
                    case MapNotify:
                        if (Marshal.ReadInt32(ev, 6 * P) == 0) { shown.Add(window); Activate(window); }
                        break;
                    case UnmapNotify:
                    case DestroyNotify:
                        if (shown.Remove(window) && window == active) Activate(TopmostShown());
                        break;
                    case ClientMessage:
                        if (Marshal.ReadIntPtr(ev, 5 * P) == netActiveWindow)
                        {
                            IntPtr top = TopLevel(Marshal.ReadIntPtr(ev, 4 * P));
                            if (shown.Contains(top)) Activate(top);
                        }
                        break;
                    case ButtonPress:
                        IntPtr tapped = Marshal.ReadIntPtr(ev, 6 * P);
                        if (shown.Contains(tapped) && tapped != active) Activate(tapped);
                        XAllowEvents(display, 2, IntPtr.Zero);      // ReplayPointer
                        break;
                }
                XFlush(display);
            }
        }

        private static void Activate(IntPtr window)
        {
            if (window == active) return;
            active = window;
            XChangeProperty(display, root, netActiveWindow, (IntPtr)33, 32, 0, ref window, 1);    // XA_WINDOW, replace
            // With no window active, the keys go where the pointer is (PointerRoot), as without this.
            XSetInputFocus(display, window == IntPtr.Zero ? (IntPtr)1 : window, 1, IntPtr.Zero);
        }

        /// <summary>The child of the root window that holds window, or zero.</summary>
        private static IntPtr TopLevel(IntPtr window)
        {
            while (window != IntPtr.Zero && window != root)
            {
                IntPtr r, parent, children; int count;
                if (XQueryTree(display, window, out r, out parent, out children, out count) == 0) return IntPtr.Zero;
                if (children != IntPtr.Zero) XFree(children);
                if (parent == root) return window;
                window = parent;
            }
            return IntPtr.Zero;
        }

        /// <summary>The highest in stacking order of the shown top-level windows, or zero.</summary>
        private static IntPtr TopmostShown()
        {
            IntPtr r, parent, children; int count;
            IntPtr found = IntPtr.Zero;
            if (XQueryTree(display, root, out r, out parent, out children, out count) == 0) return found;
            for (int i = count - 1; i >= 0 && found == IntPtr.Zero; i--)
            {
                IntPtr child = Marshal.ReadIntPtr(children, i * P);
                if (shown.Contains(child)) found = child;
            }
            if (children != IntPtr.Zero) XFree(children);
            return found;
        }

        private delegate int ErrorHandler(IntPtr display, IntPtr errorEvent);

        private const string X11 = "libX11.so.6";
        [DllImport(X11)] private static extern IntPtr XOpenDisplay(IntPtr name);
        [DllImport(X11)] private static extern IntPtr XSetErrorHandler(ErrorHandler handler);
        [DllImport(X11)] private static extern IntPtr XDefaultRootWindow(IntPtr display);
        [DllImport(X11)] private static extern IntPtr XInternAtom(IntPtr display, string name, bool onlyIfExists);
        [DllImport(X11)] private static extern int XSelectInput(IntPtr display, IntPtr window, IntPtr mask);
        [DllImport(X11)] private static extern int XGrabButton(IntPtr display, uint button, uint modifiers, IntPtr window, bool ownerEvents,
            uint mask, int pointerMode, int keyboardMode, IntPtr confineTo, IntPtr cursor);
        [DllImport(X11)] private static extern int XAllowEvents(IntPtr display, int mode, IntPtr time);
        [DllImport(X11)] private static extern int XNextEvent(IntPtr display, IntPtr xevent);
        [DllImport(X11)] private static extern int XChangeProperty(IntPtr display, IntPtr window, IntPtr property, IntPtr type, int format,
            int mode, ref IntPtr data, int count);
        [DllImport(X11)] private static extern int XSetInputFocus(IntPtr display, IntPtr focus, int revertTo, IntPtr time);
        [DllImport(X11)] private static extern int XQueryTree(IntPtr display, IntPtr window, out IntPtr root, out IntPtr parent,
            out IntPtr children, out int count);
        [DllImport(X11)] private static extern int XFree(IntPtr data);
        [DllImport(X11)] private static extern int XFlush(IntPtr display);
    }
}
