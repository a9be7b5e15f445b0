/*
 * Drives SDCManager the way the HART communicator does, with a manager whose command sender always
 * answers 0 and whose device identity is set. RunSDCMainForm blocks while the SDC screens run, so
 * each test arms a Forms timer that waits until SDCMainFormInstanceRunTime is non-null, records
 * what it needs and calls StepBack so the call returns. The first test checks the empty root
 * screen's title and row count; the second runs the screens on another thread and uses Xlib to
 * find which window the root screen's frame sits under.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SDCModule;
using VALDENOR.SDC;
using VALDENOR.SDCControls.BaseComponent;
using VALDENOR.SDCControls.Forms;
using VALDENOR.Windows.Forms;
using Xunit;

namespace VALDENOR.Tests {
    public class SDCManagerTests {
        // Opens the SDC screens as the HART communicator does (HartService.ConnectToSDC, then
        // ShowSDCForm): the engine stand-in has no device description, so the root screen is empty.
        [Fact]
        public void StartedManagerShowsTheEmptyRootScreenUntilBack() {
            SDCManager manager = ManagerOfADevice();
            string title = null;
            int rows = -1;
            // A Forms timer ticks on the thread pumping messages, the one inside RunSDCMainForm,
            // so the handler may touch the form directly.
            Timer backTapper = new Timer();
            backTapper.Interval = 200;
            backTapper.Tick += delegate {
                SDCMainForm form = SDCMainForm.SDCMainFormInstanceRunTime;
                if (form != null) {
                    // Disabled first so a later tick cannot step back a second time.
                    backTapper.Enabled = false;
                    title = form.Title;
                    // Single throws unless the form holds exactly one page grid.
                    rows = form.Controls.OfType<ucSDCDrawBasePageGrid>().Single().SDCItemList.Count;
                    form.StepBack();
                }
            };
            try {
                Assert.True(manager.StartUpSDCModule());
                backTapper.Enabled = true;
                // Returns only after the timer's StepBack closes the root screen.
                manager.RunSDCMainForm();

                Assert.Equal("Device", title);
                Assert.Equal(0, rows);
                Assert.False(SDCMainForm.IsShowingSDC);
            } finally {
                backTapper.Dispose();
                manager.CloseSDCModule();
                manager.Dispose();
            }
        }

        // ShowSDCForm runs the screens on a thread of their own while the communicator's form is
        // open: the root screen must come up as a window of the screen, not under a hidden one.
        [Fact]
        public void RootScreenShownFromItsOwnThreadIsATopLevelWindow() {
            SDCManager manager = ManagerOfADevice();
            // This test's own Xlib connection, used only to query the window tree.
            IntPtr display = XOpenDisplay(null), root = XDefaultRootWindow(display), screenParent = IntPtr.Zero;
            ucForm host = new ucForm();
            // A registered host form stands for the communicator's open form.
            ucFormManager.Add(host);
            // The timer is created inside the thread so its ticks run on that thread's message
            // loop.
            System.Threading.Thread sdc = new System.Threading.Thread(delegate() {
                Timer backTapper = new Timer();
                backTapper.Interval = 200;
                backTapper.Tick += delegate {
                    SDCMainForm form = SDCMainForm.SDCMainFormInstanceRunTime;
                    if (form == null) return;
                    backTapper.Enabled = false;
                    IntPtr r, frame, children; int count;
                    // The first query gives the form's parent window (named frame here); the
                    // second gives that window's parent, which must be the root window.
                    XQueryTree(display, form.Handle, out r, out frame, out children, out count);
                    XQueryTree(display, frame, out r, out screenParent, out children, out count);
                    form.StepBack();
                };
                backTapper.Enabled = true;
                manager.RunSDCMainForm();
                backTapper.Dispose();
            });
            try {
                Assert.True(manager.StartUpSDCModule());
                sdc.Start();
                // The 20 s bound makes a screen that never comes up fail instead of hanging.
                Assert.True(sdc.Join(20000));
                Assert.Equal(root, screenParent);
            } finally {
                ucFormManager.Remove(host);
                host.Dispose();
                XCloseDisplay(display);
                manager.CloseSDCModule();
                manager.Dispose();
            }
        }

        // The manager as the HART communicator sets it up for a connected device.
        static SDCManager ManagerOfADevice() {
            SDCManager manager = SDCManager.Entity;
            // Every command returns 0 without filling a reply.
            manager.CommModule.SendCommandSyncEvent = delegate(byte cmd, IntPtr send, byte sendCount, IntPtr received, ref byte receivedCount, IntPtr status) { return 0; };
            DeviceIdentity id = new DeviceIdentity();
            id.wManufacturer = 0x26;
            id.wDeviceType = 0x80;
            manager.DeviceID = id;
            return manager;
        }

        /// <summary>
        /// Xlib imports used only by the top-level window test.
        /// </summary>
        [DllImport("libX11.so.6")] static extern IntPtr XOpenDisplay(string name);
        [DllImport("libX11.so.6")] static extern IntPtr XDefaultRootWindow(IntPtr display);
        [DllImport("libX11.so.6")] static extern int XQueryTree(IntPtr display, IntPtr window, out IntPtr root, out IntPtr parent, out IntPtr children, out int count);
        [DllImport("libX11.so.6")] static extern int XCloseDisplay(IntPtr display);
    }
}
