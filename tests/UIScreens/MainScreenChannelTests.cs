/*
 * Checks three screens by reaching into their private fields and invoking the protected OnTap
 * handler by reflection, pumping the message loop with Application.DoEvents after each action so
 * updates land before the assertions run. The switch test changes ElectricBoard.IsSWClosed and
 * pushes process values so the view's label follows. The resolution test taps two rows and reads
 * IPM.Entity.Digits. The overlay test starts the window manager through FormActivationTests and
 * runs its steps from the modal screen's Shown handler, polling with Until.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using VALDENOR.Core.Platform.Electric;
using VALDENOR.Module.Base;
using VALDENOR.Module.Channels;
using VALDENOR.Module.Electricity;
using VALDENOR.Module.Pressure;
using VALDENOR.UI.Base;
using VALDENOR.UI.Base.SettingForms.Pressure;
using VALDENOR.UI.Components;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;
using Xunit;

namespace VALDENOR.Tests
{
    /// <summary>
    /// Main screen 1's channels: the switch state in the electric view, the pressure resolution
    /// chosen by a tap, and the snapshot overlay over a modal screen.
    /// </summary>
    public class MainScreenChannelTests : IClassFixture<HartModemPort>, IClassFixture<PressureModuleOnCom3>
    {
        public MainScreenChannelTests()
        {
            // xUnit builds a new instance for each test, so every test compares labels such as
            // "Open" and "Closed" against the English strings.
            VALDENOR.Resources.StringsManager.SetCurrentLanguage("en-US");
        }

        static T Field<T>(object owner, string name)
        {
            // Only fields declared on the runtime type are found; a wrong name or a base-class
            // field gives null from GetField, and the GetValue call then throws.
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        static void Tap(ucBaseControl control)
        {
            // The method is looked up on ucBaseControl, so any derived control, such as
            // ucListItem, can be tapped.
            typeof(ucBaseControl).GetMethod("OnTap", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(control, new object[] { new GestureEventArgs(20, 20) });
            Application.DoEvents();
        }

        [Fact]
        public void SwitchViewShowsTheContactStateAndFollowsIt()
        {
            ElectricChannel channel = Electricity.MeasurementChannelDic[ChannelFunctionType.Switch];
            // The channel is loaded before the view is built, and the first assertion expects the
            // view to start with the switch open.
            Assert.True(Electricity.Entity.LoadChannel(channel));
            using (ucElectricChannel view = new ucElectricChannel())
            {
                Assert.Equal("Open", Field<ucLabel>(view, "lblValue").Text);
                ElectricBoard.IsSWClosed = true;
                try
                {
                    // All the process values are zero; only the flag set above differs from the
                    // first read, so the new label comes from the switch state.
                    channel.SetProcessValues(0, 0, 0, 0);
                    Application.DoEvents();
                    Assert.Equal("Closed", Field<ucLabel>(view, "lblValue").Text);
                }
                finally
                {
                    // The flag is reset even if the assertion fails, so later tests see an open
                    // switch.
                    ElectricBoard.IsSWClosed = false;
                }
            }
        }

        [Fact]
        public void TappedResolutionRowSetsThePressureDigits()
        {
            foreach (string row in new[] { "liDigits4", "liDigits6" })
            {
                using (PResolutionForm form = new PResolutionForm())
                {
                    form.Show();
                    int[] options = Field<int[]>(form, "options");
                    Tap(Field<ucListItem>(form, row));
                    // "liDigits4" expects options[0] and "liDigits6" expects options[2];
                    // options[1] is not tapped.
                    Assert.Equal(options[row == "liDigits4" ? 0 : 2], IPM.Entity.Digits);
                    Assert.False(form.Visible);
                }
            }
        }

        /// <summary>
        /// As after a control-centre snapshot: the overlay is up, then the modal screen under the
        /// centre is active again (the window manager's stand-in activates the forms, as on the device).
        /// </summary>
        [Fact]
        public void SnapshotOverlayClosesWhileAModalScreenIsActive()
        {
            bool closed = false;
            using (Process windowManager = FormActivationTests.StartWindowManager())
            using (Form screen = new Form())
            {
                // The steps run from Shown, so they execute inside the modal loop that ShowDialog
                // starts.
                screen.Shown += delegate
                {
                    ShottingForm overlay = ShottingForm.Entity;
                    overlay.Show();
                    Until(() => Form.ActiveForm == overlay);
                    screen.Activate();
                    Until(() => Form.ActiveForm == screen);
                    overlay.Close();
                    Application.DoEvents();
                    // A hidden overlay counts as closed, just as a disposed one does.
                    closed = overlay.IsDisposed || !overlay.Visible;
                    // Closing the screen ends ShowDialog, which lets the finally block kill the
                    // process.
                    screen.Close();
                };
                try { screen.ShowDialog(); }
                finally { windowManager.Kill(); }
            }
            // The result is asserted after ShowDialog returns rather than inside the event
            // handler.
            Assert.True(closed);
        }

        static void Until(Func<bool> condition)
        {
            // Polls at most 100 times, each poll pumping messages and then sleeping 20 ms, which
            // is about 2 s in all, and stops early once the condition holds.
            for (int i = 0; i < 100 && !condition(); i++) { Application.DoEvents(); Thread.Sleep(20); }
            // The condition is checked once more, so a timeout fails the test.
            Assert.True(condition());
        }
    }
}
