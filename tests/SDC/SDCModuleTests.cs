/*
 * Tests the SDC engine module and its drawing classes with no device description loaded. Start
 * wires a communication support object whose handlers do nothing or return 0, plus sleep and UI
 * update handlers, before StartSDCModule, and returns the shared SDCInstance; tests that start it
 * close it in finally. The tests check the Online, Closed and Started states, the error reported
 * when the sleep handler is missing, how MenuSize narrows an entry to five columns, that
 * DeleteElement removes by the id given to FillSelf, and that communication disable requests must
 * be undone by as many enable requests.
 */
using System;
using SDCModule;
using SDCModule.SDCDrawClass;
using SDCModule.SDCSupportModule;
using Xunit;

namespace VALDENOR.Tests {
    public class SDCModuleTests {
        /// <summary>
        /// A plain property holder for the interface; Start fills every handler.
        /// </summary>
        class CommSupport : ISDCCommunicationSupport {
            public SendCommandSyncEventHandler SendCommandSyncEvent { get; set; }
            public NotifyErrorResponseCodeSyncEventHandler NotifyErrorResponseCodeSyncEvent { get; set; }
            public NotifyCommErrorResponseCodeSyncEventHandler NotifyCommErrorResponseCodeSyncEvent { get; set; }
            public NotifyUIAbnormalDeviceStatusSyncEventHandler NotifyUIAbnormalDeviceStatusSyncEvent { get; set; }
            public NotifyHostNoResponseSyncEventHandler NotifyHostNoResponseSyncEvent { get; set; }
            public HandleCommRetrySyncEventHandler HandleCommRetrySyncEvent { get; set; }
        }

        // Starts the engine (the SDCDll stand-in, no device description loaded) as SDCManager does.
        static SDCModule.SDCModule Start() {
            SDCModule.SDCModule module = SDCModule.SDCModule.SDCInstance;
            CommSupport comm = new CommSupport();
            comm.SendCommandSyncEvent = delegate(byte cmd, IntPtr send, byte sendCount, IntPtr received, ref byte receivedCount, IntPtr status) { return 0; };
            comm.NotifyErrorResponseCodeSyncEvent = delegate(IntPtr text) { };
            comm.NotifyCommErrorResponseCodeSyncEvent = delegate(IntPtr text) { };
            comm.NotifyUIAbnormalDeviceStatusSyncEvent = delegate(IntPtr text, ref bool ignore, ref uint count) { };
            comm.NotifyHostNoResponseSyncEvent = delegate(int status) { };
            comm.HandleCommRetrySyncEvent = delegate(byte status) { return 0; };
            module.CommunicationSupport = comm;
            // Without this sleep handler the start fails, as the second test shows.
            module.SystemSleepEvent = delegate(int ms) { };
            module.NotifyUIUpdateAsyncEvent = delegate(uint id, uint item) { };
            module.StartSDCModule();
            return module;
        }

        [Fact]
        public void StartedModuleIsOnlineAndBuildsNoRootMenusWithoutDescription() {
            SDCModule.SDCModule module = Start();
            try {
                Assert.Equal(SDCModuleOperatingState.Online, module.SDCModuleState);
                // A non-zero current device handle shows the engine opened a device.
                Assert.NotEqual(IntPtr.Zero, module.CurrentSDCDLL.CurrentDevice);

                // With no description loaded, AddMenus finds no root menus to add.
                SDCDrawMainMenu mainMenu = new SDCDrawMainMenu(null);
                mainMenu.AddMenus();
                Assert.Empty(mainMenu.DrawList);
            } finally {
                module.CloseSDCModule();
            }
            // Checked after finally, so the state is the one CloseSDCModule leaves.
            Assert.Equal(SDCModuleOperatingState.Closed, module.SDCModuleState);
            Assert.False(module.IsAutoCommunicationEnable);
            // -1 is the standard communication status expected once closed.
            Assert.Equal(-1, module.GetStandardCommStatus());
        }

        // A start whose module support does not register (no sleep handler) fails and says why.
        [Fact]
        public void StartWithoutModuleSupportFailsWithTheModuleBit() {
            // Disposed first so the next SDCInstance has none of the handlers Start sets.
            SDCModule.SDCModule.SDCInstance.Dispose();
            SDCModule.SDCModule module = SDCModule.SDCModule.SDCInstance;
            uint reported = 0;
            // Captures the error code passed to the info callback during the start.
            module.SDCModuleOperatingInfo = delegate(uint error, uint warning, uint progress, ref bool cancel, SDCModuleOperatingState state) { reported = error; };
            module.StartSDCModule();
            // Cleared so the callback capturing this test's local is not called later.
            module.SDCModuleOperatingInfo = null;
            Assert.Equal(SDCModuleOperatingState.Started, module.SDCModuleState);
            // The module stays Started instead of reaching Online, with error 0x8000 reported.
            Assert.Equal(0x8000u, reported);
        }

        // An entry wider than the five layout columns is laid out across the five.
        [Fact]
        public void EntryWiderThanFiveColumnsTakesTheFive() {
            SDCDrawMenu menu = new SDCDrawMenu(null);
            SDCDrawImage wide = new SDCDrawImage(menu);
            LeafData location = wide.ObjectLocation;
            // Width 6 is one more than the five layout columns.
            location.DrawSize.xPoint = 6;
            location.DrawSize.yPoint = 2;
            wide.ObjectLocation = location;
            menu.DrawList.Add(wide);

            // MenuSize narrows the entry to 5 and sizes the menu from its entries: 5 wide and 2
            // high here.
            menu.MenuSize();
            Assert.Equal(5, wide.ObjectLocation.DrawSize.xPoint);
            Assert.Equal(5, menu.ObjectLocation.DrawSize.xPoint);
            Assert.Equal(2, menu.ObjectLocation.DrawSize.yPoint);
        }

        // A deleted entry leaves its menu; the entries after it stay.
        [Fact]
        public void DeletedEntryLeavesItsMenu() {
            SDCDrawMenu menu = new SDCDrawMenu(null);
            SDCDrawGrid deleted = new SDCDrawGrid(menu), kept = new SDCDrawGrid(menu);
            // FillSelf gives each grid its id, 17 and 18, which DeleteElement matches.
            deleted.FillSelf(17, new menuHist(menuItemDrawingStyles.mds_grid), IntPtr.Zero);
            kept.FillSelf(18, new menuHist(menuItemDrawingStyles.mds_grid), IntPtr.Zero);
            menu.DrawList.Add(deleted);
            menu.DrawList.Add(kept);

            menu.DeleteElement(17);
            // Compared element by element: only the second grid remains, in its place.
            Assert.Equal(new SDCDrawBase[] { kept }, menu.DrawList);
        }

        [Fact]
        public void NestedCommunicationDisablesAreUndoneInOrder() {
            SDCModule.SDCModule module = Start();
            try {
                Assert.True(module.IsAutoCommunicationEnable);
                // Two disables then one enable leave communication off; only the second enable
                // turns it back on.
                module.DisableAppCommunicationRequest();
                module.DisableAppCommunicationRequest();
                module.EnableAppCommunicationRequest();
                Assert.False(module.IsAutoCommunicationEnable);
                module.EnableAppCommunicationRequest();
                Assert.True(module.IsAutoCommunicationEnable);
            } finally {
                module.CloseSDCModule();
            }
        }
    }
}
