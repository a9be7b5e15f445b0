using System;
using System.Linq;
using System.Windows.Forms;
using SDCModule;
using VALDENOR.SDC;
using VALDENOR.SDCControls.BaseComponent;
using VALDENOR.SDCControls.Forms;
using Xunit;

namespace VALDENOR.Tests {
    public class SDCManagerTests {
        // Opens the SDC screens as the HART communicator does (HartService.ConnectToSDC, then
        // ShowSDCForm): the engine stand-in has no device description, so the root screen is empty.
        [Fact]
        public void StartedManagerShowsTheEmptyRootScreenUntilBack() {
            SDCManager manager = SDCManager.Entity;
            manager.CommModule.SendCommandSyncEvent = delegate(byte cmd, IntPtr send, byte sendCount, IntPtr received, ref byte receivedCount, IntPtr status) { return 0; };
            DeviceIdentity id = new DeviceIdentity();
            id.wManufacturer = 0x26;
            id.wDeviceType = 0x80;
            manager.DeviceID = id;
            string title = null;
            int rows = -1;
            Timer backTapper = new Timer();
            backTapper.Interval = 200;
            backTapper.Tick += delegate {
                SDCMainForm form = SDCMainForm.SDCMainFormInstanceRunTime;
                if (form != null) {
                    backTapper.Enabled = false;
                    title = form.Title;
                    rows = form.Controls.OfType<ucSDCDrawBasePageGrid>().Single().SDCItemList.Count;
                    form.StepBack();
                }
            };
            try {
                Assert.True(manager.StartUpSDCModule());
                backTapper.Enabled = true;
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
    }
}
