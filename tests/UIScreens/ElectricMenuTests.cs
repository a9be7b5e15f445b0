/*
 * Drives the electric menu and the screens it opens by calling their private tap handlers through
 * reflection. Each result is checked in up to three ways: the SCPI reply to a query written into
 * the command listener, the channel view's unit label, and the saved channel settings reread after
 * their cached instance is dropped. All tests share one HART field device from the HartLoop
 * fixture and set its polling address, type, revision or tag before they start. The tests that
 * move the channel to HART go back to the voltage function in a finally block.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using SelreFen.Comm.Core;
using SelreFen.OS;
using SelreFen.Protocols.SCPI;
using VALDENOR.Module.Base;
using VALDENOR.Module.ChannelSettings;
using VALDENOR.Module.Functions;
using VALDENOR.Module.Electricity;
using VALDENOR.Module.Electricity.Hart;
using VALDENOR.SCPI;
using VALDENOR.Stubs.HART;
using VALDENOR.UI.Base;
using VALDENOR.UI.Base.SettingForms.Electric;
using VALDENOR.UI.Components;
using VALDENOR.UI.HART;
using VALDENOR.UI.HART.Service;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;
using Xunit;

namespace VALDENOR.Tests
{
    /// <summary>
    /// The main screen's electric menu selects the channel's function, which main screen 1 follows
    /// and the next start loads; with HART, its items open the HART screens on the HART stand-in.
    /// </summary>
    public class ElectricMenuTests : IClassFixture<HartLoop>
    {
        /// <summary>
        /// The fixture's device. xUnit builds one HartLoop for the class, so a type, revision or
        /// tag set here carries into the tests that follow.
        /// </summary>
        private readonly HartFieldDeviceStandIn device;

        /// <summary>
        /// xUnit creates a new instance for each test, so the language and the Electricity
        /// initialization run again before every test.
        /// </summary>
        public ElectricMenuTests(HartLoop loop)
        {
            device = loop.Device;
            VALDENOR.Resources.StringsManager.SetCurrentLanguage("en-US");
            Electricity.Entity.Initialize();
        }

        /// <summary>
        /// Receives the listener's reply. The string overload encodes to UTF-8 and goes through the
        /// byte overload, so either path stores Reply before it sets Replied.
        /// </summary>
        class ReplyClient : IClient
        {
            public string Reply;
            public readonly AutoResetEvent Replied = new AutoResetEvent(false);
            public void Send(string message) { Send(Encoding.UTF8.GetBytes(message)); }
            public void Send(byte[] bytes) { Reply = Encoding.UTF8.GetString(bytes); Replied.Set(); }
        }

        /// <summary>
        /// Static, so the SCPI command table is registered once for the run however many tests call
        /// Ask.
        /// </summary>
        static bool commandsInitialized;

        /// <summary>
        /// Appends the newline the listener needs to end a command and names the client as the
        /// reply target. It then waits up to 5000 ms and fails with the command in the message if
        /// nothing comes back. For example, ELEC:FUNC? returns "1" after current is chosen.
        /// </summary>
        static string Ask(string command)
        {
            if (!commandsInitialized) { SCPICommand.InitialApplicationCommands(); commandsInitialized = true; }
            ReplyClient client = new ReplyClient();
            ScpiListener.Entity.WriteToCommandBuffer(Encoding.UTF8.GetBytes(command + "\n"), client);
            Assert.True(client.Replied.WaitOne(5000), "no reply to " + command);
            return client.Reply;
        }

        /// <summary>
        /// GetField with NonPublic does not return private fields declared on a base class, so a
        /// caller can pass the declaring type, as the NumericBox steps do.
        /// </summary>
        static T Field<T>(object owner, string name, Type type = null)
        {
            return (T)(type ?? owner.GetType()).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        /// <summary>
        /// Calls ucBaseControl's protected OnTap with a gesture at (20, 20), then pumps messages
        /// once so that forms shown or work posted by the handler are handled before the test
        /// asserts.
        /// </summary>
        static void Tap(ucBaseControl control)
        {
            typeof(ucBaseControl).GetMethod("OnTap", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(control, new object[] { new GestureEventArgs(20, 20) });
            Application.DoEvents();
        }

        /// <summary>
        /// Returns the first open form of type T, or null, which the tests check with NotNull.
        /// </summary>
        static T OpenForm<T>() where T : Form
        {
            foreach (Form form in Application.OpenForms)
                if (form is T) return (T)form;
            return null;
        }

        /// <summary>The function the next start loads, from the saved settings.</summary>
        static int SavedFunction()
        {
            // Clearing the static cache makes Entity build a new instance, so EMeasureType comes
            // from what was stored rather than from the copy already in memory.
            typeof(ChannelGeneralSettings).GetField("_Entity", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            return ChannelGeneralSettings.Entity.EMeasureType;
        }

        [Fact]
        public void FunctionChosenInTheMenuIsMeasuredShownAndLoadedAtTheNextStart()
        {
            // The view exists before the tap, so it sees the function change and updates lblUnit.
            using (ucElectricChannel view = new ucElectricChannel())
            using (ElectricMenuForm menu = new ElectricMenuForm())
            {
                // The menu is shown so that its controls are created before they are tapped.
                menu.Show();
                Tap(Field<ucButton>(menu, "btnCurrent"));
                Assert.Equal("1", Ask("ELEC:FUNC?"));
                Assert.Equal("mA", Field<ucLabel>(view, "lblUnit").Text);
                Assert.Equal((int)ChannelFunctionType.Current, SavedFunction());

                Tap(Field<ucButton>(menu, "btnVoltage"));
                Assert.Equal("2", Ask("ELEC:FUNC?"));
                Assert.Equal("V", Field<ucLabel>(view, "lblUnit").Text);
                Assert.Equal((int)ChannelFunctionType.Voltage, SavedFunction());
                // After voltage, the menu shows its measurement items and hides the HART items.
                Assert.True(Field<ucButton[]>(menu, "btnMeasureItems")[0].Visible);
                Assert.False(Field<ucButton[]>(menu, "btnHartItems")[0].Visible);
            }
        }

        [Fact]
        public void PeakPanelClosedFromItsTitleBarStopsItsRefresh()
        {
            // Kept so the finally block can put back the statistics setting that this test
            // switches on; otherwise later tests would inherit it through the shared
            // Electricity.Entity.
            DataStatisticsConfig saved = Electricity.Entity.MeasurementChannel.ChannelSettings.DataStatisticsConfig;
            using (ElectricMenuForm menu = new ElectricMenuForm())
            {
                menu.Show();
                // The fourth measurement item opens the peak panel.
                Tap(Field<ucButton[]>(menu, "btnMeasureItems")[3]);
                EPeakFuncForm peak = OpenForm<EPeakFuncForm>();
                Assert.NotNull(peak);
                try
                {
                    // Statistics on: the panel refreshes its readings once a second.
                    Tap(Field<ucSwitchButton>(peak, "btnEnable"));
                    System.Windows.Forms.Timer refresh = Field<System.Windows.Forms.Timer>(peak, "_refreshTimer");
                    Assert.True(refresh.Enabled);
                    peak.GetType().GetMethod("titleBar_Tapped", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(peak, new object[] { null, EventArgs.Empty });
                    Assert.False(refresh.Enabled);
                }
                finally
                {
                    Electricity.Entity.MeasurementChannel.ChannelSettings.DataStatisticsConfig = saved;
                }
            }
        }

        [Fact]
        public void StringUnitPickerPagesForwardWithItsRightArrowAndBackWithItsLeft()
        {
            using (ucStringUnitForm form = new ucStringUnitForm("mV"))
            {
                // Two pages of units (24 a page).
                ucStringUnit picker = Field<ucStringUnit>(form, "Unit");
                // Thirty units at 24 a page make pages 0 and 1. CalculateBtnSize lays the picker
                // out again after items are added straight to its list.
                for (int i = 0; i < 30; i++) picker.Items.Add("U" + i);
                picker.CalculateBtnSize();
                Tap(Field<ucIconButton>(form, "btnPageUp"));    // the right arrow, on the right
                Assert.Equal(1, picker.CurrentPageIndex);
                Tap(Field<ucIconButton>(form, "btnPageDown"));  // the left arrow, on the left
                Assert.Equal(0, picker.CurrentPageIndex);
            }
        }

        [Fact]
        public void HartItemsOpenTheHartScreensAndTheServiceScreenReRangesTheDevice()
        {
            // LRV starts at 0, so reading 100 at the end can only come from the re-range.
            device.PollingAddress = 0;
            device.LRV = 0;
            using (ElectricMenuForm menu = new ElectricMenuForm())
            {
                menu.Show();
                try
                {
                    // Choosing HART changes both the live channel function and the saved one.
                    Tap(Field<ucButton>(menu, "btnHart"));
                    Assert.Equal(ChannelFunctionType.HART, Electricity.Entity.MeasurementChannel.FunctionType);
                    Assert.Equal((int)ChannelFunctionType.HART, SavedFunction());
                    ucButton[] items = Field<ucButton[]>(menu, "btnHartItems");
                    Assert.True(items[0].Visible);
                    // Waits at most 200 × 50 ms, about 10 s, for the service to have an online
                    // device and report a URV of 500. It stops early once both hold and asserts
                    // nothing itself.
                    for (int i = 0; i < 200 && (HartService.Entity.HART.OnlineHartDDDevice == null || HartService.Entity.HartURV != 500); i++) Thread.Sleep(50);

                    // The first item opens the search form, which is closed again; the second and
                    // third each open a HartSettingForm, hence the count of two.
                    Tap(items[0]);
                    Assert.NotNull(OpenForm<SearchingForm>());
                    OpenForm<SearchingForm>().Close();
                    Tap(items[1]);
                    Tap(items[2]);
                    Assert.Equal(2, Count<HartSettingForm>());
                    Tap(items[3]);
                    HartServiceForm service = OpenForm<HartServiceForm>();
                    Assert.NotNull(service);

                    // Clicking the first service entry opens the re-range choice; its LRV button
                    // opens a number entry, and Done sends the value typed.
                    service.GetType().GetMethod("item_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(service, new object[] { Field<IList>(service, "_items")[0] });
                    ReRangeSelectForm select = OpenForm<ReRangeSelectForm>();
                    select.GetType().GetMethod("btnLRVReRange_Tapped", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(select, new object[] { null, EventArgs.Empty });
                    NumericBox box = OpenForm<NumericBox>();
                    Field<ucTextBox>(box, "textBox", typeof(NumericBox)).Text = "100";
                    Tap(Field<ucButton>(box, "btnDone", typeof(NumericBox)));
                    // Only command 35 sets the stand-in's range; the service's read that was under way when its
                    // screen stopped the cyclic reads may still follow it, so the last command is not checked.
                    Assert.Equal(100f, device.LRV);
                }
                finally
                {
                    // OpenForms is copied first because closing a form removes it from the
                    // collection being enumerated. Tapping voltage then leaves HART.
                    foreach (Form form in new ArrayList(Application.OpenForms))
                        if (form != menu) form.Close();
                    Tap(Field<ucButton>(menu, "btnVoltage"));
                }
            }
        }

        /// <summary>
        /// Counts the open forms of type T.
        /// </summary>
        static int Count<T>()
        {
            int count = 0;
            foreach (Form form in Application.OpenForms)
                if (form is T) count++;
            return count;
        }

        /// <summary>
        /// Pumps messages for at most 300 × 50 ms, about 15 s. It returns without failing, so each
        /// caller asserts afterwards.
        /// </summary>
        static void PumpUntil(Func<bool> done)
        {
            for (int i = 0; i < 300 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
        }

        [Fact]
        public void DeviceChosenInTheSearchIsReadAsItsDescriptionsClass()
        {
            // A device that a shipped description covers (000026\2618, revision 4), its plug-in
            // laid out beside the program as the build lays it out; choosing it asks nothing.
            string from = Path.Combine(Utility.StartupPath, "..", "..", "out", "Devices", "HART", "000026");
            string to = Path.Combine(Utility.StartupPath, "Devices", "HART", "000026");
            // Creates Devices/HART/000026/2618 together with any missing parent folders.
            Directory.CreateDirectory(Path.Combine(to, "2618"));
            File.Copy(Path.Combine(from, "000026.dll"), Path.Combine(to, "000026.dll"), true);
            File.Copy(Path.Combine(from, "2618", "0401.xml"), Path.Combine(to, "2618", "0401.xml"), true);
            device.PollingAddress = 0;
            // The device type and revision are set to match the copied description; the finally
            // block sets them back to 0x1A and 1.
            device.DeviceType = 0x18;
            device.DeviceRevision = 4;
            using (ElectricMenuForm menu = new ElectricMenuForm())
            {
                menu.Show();
                try
                {
                    Tap(Field<ucButton>(menu, "btnHart"));
                    // Waits for a connection first, so the later assert shows that the search
                    // drops it.
                    PumpUntil(() => HartService.Entity.IsHartConnected);
                    Tap(Field<ucButton[]>(menu, "btnHartItems")[0]);
                    SearchingForm search = OpenForm<SearchingForm>();
                    search.GetType().GetMethod("btnHARTType_Tapped", BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(search, new object[] { Field<ucButton>(search, "btnIPIR"), EventArgs.Empty });
                    // The search drops the device that was connected.
                    Assert.False(HartService.Entity.IsHartConnected);
                    // The list is read live, so PumpUntil sees rows as the search adds them.
                    IList found = Field<IList>(search, "_items");
                    PumpUntil(() => found.Count > 0);

                    // Builds a list row through LBItem's first non-public constructor, with the
                    // found device as its fourth argument and null, zero or empty for the rest.
                    // OnItemClicked then receives it as a tapped row.
                    object row = typeof(LBItem).GetConstructors(BindingFlags.Instance | BindingFlags.NonPublic)[0]
                        .Invoke(new object[] { null, 0, Rectangle.Empty, found[0], null, null, null });
                    search.GetType().GetMethod("OnItemClicked", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(search, new object[] { row });
                    PumpUntil(() => HartService.Entity.IsHartConnected);

                    // Connected and read, as the HART communicator asks before it opens.
                    Assert.True(HartService.Entity.IsHartConnected);
                    // The device object's full type name shows it was built from the copied
                    // plug-in's description.
                    Assert.Equal("BradaTia.FieldBus.HART.Device.DD.VDD_0026_2618_3And4", HartService.Entity.HART.OnlineHartDDDevice.GetType().FullName);
                    // The service's tag is trimmed before it is compared, so padding round it does
                    // not matter.
                    Assert.Equal(device.Tag, HartService.Entity.Tag.Trim());
                }
                finally
                {
                    foreach (Form form in new ArrayList(Application.OpenForms))
                        if (form != menu) form.Close();
                    Tap(Field<ucButton>(menu, "btnVoltage"));
                    device.DeviceType = 0x1A;
                    device.DeviceRevision = 1;
                }
            }
        }

        [Fact]
        public void OnlineDeviceInfoIsReadFromTheDevice()
        {
            device.PollingAddress = 0;
            // Loads the HART channel directly, without the menu.
            Assert.True(Electricity.Entity.LoadChannel(Electricity.Entity.HARTChannel));
            try
            {
                PumpUntil(() => HartService.Entity.IsHartConnected);
                // The tag changes only after the connection is made, so finding it in the reply
                // shows the query reads the device at the time it is asked.
                device.Tag = "TT-204";
                // Only the leading fields are compared; the rest of the reply is not checked.
                Assert.StartsWith("TT-204,PRESSURE,,2020-01-15,38,", Ask("HART:ONLDEV:INFO?"));
                Assert.Equal("43981,-100,1000,10,kPa", Ask("HART:ONLDEV:SENS?"));
            }
            finally
            {
                // Returns the channel to voltage for the tests that follow.
                Electricity.Entity.LoadChannel(Electricity.MeasurementChannelDic[ChannelFunctionType.Voltage]);
            }
        }
    }
}
