/*
 * Drives the HART screens against the field device of the HartLoop fixture. The polling test moves
 * the device to address 2, clears the known devices, starts the worker and calls the private
 * SearchDevice, then waits for the form's _items. The re-range test connects and starts cyclic
 * reads, then opens the service menu and reaches the lower-range number box through private
 * handlers. It enters 100 there and checks the device's range. The last test copies the built apps
 * into the Apps folder, loads them and opens the HART Communicator, while an Idle handler closes
 * the polling screen that appears.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using VALDENOR.App.Base;
using VALDENOR.Core;
using VALDENOR.FieldBus.HARTDD.Parser.Common;
using VALDENOR.Module.Electricity;
using VALDENOR.Module.Electricity.Hart;
using VALDENOR.Stubs.HART;
using VALDENOR.UI.Components;
using VALDENOR.UI.HART;
using VALDENOR.UI.HART.Service;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;
using Xunit;

namespace VALDENOR.Tests
{
    /// <summary>
    /// The HART screens work through the HART service, whose modem port COM2 has the HART
    /// field-device stand-in on its other end.
    /// </summary>
    public class HartScreensTests : IClassFixture<HartLoop>
    {
        private readonly HartFieldDeviceStandIn device;

        public HartScreensTests(HartLoop loop)
        {
            device = loop.Device;
        }

        /// <summary>
        /// Invokes a private instance method by name; args must match its parameters, and any
        /// exception it throws comes back wrapped in a TargetInvocationException.
        /// </summary>
        static object Call(object owner, string name, params object[] args)
        {
            return owner.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(owner, args);
        }

        static T Field<T>(object owner, string name, Type type = null)
        {
            // Passing type lets a field declared on a base class be read, because GetField with
            // NonPublic does not return private fields of base types.
            return (T)(type ?? owner.GetType()).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        static T OpenForm<T>() where T : Form
        {
            // Returns the first open form of type T, or null; this is how the dialogs opened by
            // handlers are found.
            foreach (Form form in Application.OpenForms)
                if (form is T) return (T)form;
            return null;
        }

        [Fact]
        public void PollingScreenListsTheDeviceWithItsTag()
        {
            VALDENOR.Resources.StringsManager.SetCurrentLanguage("en-US");
            using (PollingForm form = new PollingForm())
            {
                // The device answers at address 2 now, as the only device on the loop.
                device.PollingAddress = 2;
                // Clearing the connected devices makes the search find the device afresh at its
                // new address.
                HartService.Entity.HART.ClearAllConnectedDevices();
                form.Show();
                HartService.Entity.AsyncWorker.Start();
                Call(form, "SearchDevice", false);
                IList items = Field<IList>(form, "_items");
                // Waits up to 200 × 50 ms = 10 s, pumping messages, for the search to add an item.
                for (int i = 0; i < 200 && items.Count == 0; i++) { Application.DoEvents(); Thread.Sleep(50); }

                Assert.Equal(1, items.Count);
                PollingItem item = (PollingItem)items[0];
                Assert.Equal(2, item.Device.PollingAddress);
                // TrimEnd drops the trailing padding of the fixed-length HART tag.
                Assert.Equal("PT-101", item.Tag.TrimEnd());
                Assert.Equal("3244 Temp", item.DeviceType);
                form.Close();
            }
        }

        [Fact]
        public void ReRangeWritesTheNewLowerRangeValueToTheDevice()
        {
            VALDENOR.Resources.StringsManager.SetCurrentLanguage("en-US");
            HartService service = HartService.Entity;
            // The device found by polling its address must connect before the worker and the
            // cyclic reads are started.
            Assert.True(service.ConnectToHartDevice(service.StartToPollDevice(device.PollingAddress), false));
            service.AsyncWorker.Start();
            service.StartToReadHart();
            // Waits up to 5 s for the cyclic reads to report an upper range of 500, which the
            // re-range must leave unchanged.
            for (int i = 0; i < 100 && service.HartURV != 500; i++) Thread.Sleep(50);

            using (HartServiceForm form = new HartServiceForm(HartMenu.FindChildMenu("ServiceMenu", service.HART.OnlineHartDDDevice.Menu)))
            {
                form.Show();
                Call(form, "item_Click", Field<IList>(form, "_items")[0]);
                ReRangeSelectForm select = OpenForm<ReRangeSelectForm>();
                Assert.NotNull(select);
                Call(select, "btnLRVReRange_Tapped", null, EventArgs.Empty);
                NumericBox box = OpenForm<NumericBox>();
                Assert.NotNull(box);
                // The number box opens with the device's current lower range, 0.
                Assert.Equal(0, box.Value);

                // The fields are looked up on NumericBox itself, so they are found even if the
                // open form's runtime type derives from it.
                Field<ucTextBox>(box, "textBox", typeof(NumericBox)).Text = "100";
                ucButton done = Field<ucButton>(box, "btnDone", typeof(NumericBox));
                // A tap at (20, 20) on Done submits the typed 100 as the new lower range.
                done.GetType().GetMethod("OnTap", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(done, new object[] { new GestureEventArgs(20, 20) });

                // Only command 35 sets the stand-in's range; the service's read that was under way when its
                // screen stopped the cyclic reads may still follow it, so the last command is not checked.
                Assert.Equal(100f, device.LRV);
                // The upper range stays 500, so only the lower end was written.
                Assert.Equal(500f, device.URV);
                select.Close();
            }
        }

        [Fact]
        public void CommunicatorAppOpensThePollingScreen()
        {
            VALDENOR.Resources.StringsManager.SetCurrentLanguage("en-US");
            // The HART Communicator as the program loads it from its Apps folder.
            string built = Path.Combine(Path.Combine(Path.Combine(SelreFen.OS.Utility.StartupPath, ".."), ".."), Path.Combine("out", "Apps"));
            // The Apps folder is created if needed and filled from out/Apps two levels above the
            // startup path, overwriting older copies.
            Directory.CreateDirectory(FilePath.Apps);
            foreach (string file in Directory.GetFiles(built))
                File.Copy(file, Path.Combine(FilePath.Apps, Path.GetFileName(file)), true);
            // The app is picked by its type name; Find returns null if it did not load.
            IApplication app = Applications.LoadApps().Find(a => a.GetType().Name == "HARTCommunicatorApp");
            Electricity.Entity.Initialize();

            PollingForm shown = null;
            // Idle fires while the app's screen pumps messages; the handler records the first
            // PollingForm it sees and closes it, so that Open can return.
            EventHandler idle = (sender, e) =>
            {
                PollingForm open = OpenForm<PollingForm>();
                if (open == null) return;
                shown = open;
                open.Close();
            };
            Application.Idle += idle;
            try
            {
                app.Open();
            }
            finally
            {
                // Removed in finally so the handler cannot run during later tests.
                Application.Idle -= idle;
            }
            Assert.NotNull(shown);
        }
    }
}
