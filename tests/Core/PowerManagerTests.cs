/*
 * Drives PowerManager and the startup form through sleep, wake and a start by the charger. The
 * first test hooks MainForm's sleep and resume handlers onto PowerManager's static events without
 * constructing the form. It then forces one idle-timer tick through reflection and checks the
 * backlight goes dark. Finally it sets the system's user-activity event and waits for wake at the
 * configured brightness. The second test shows StartingUpForm in standby style on its own thread
 * and uses marker files to keep it open and then close it.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using SelreFen.OS;
using VALDENOR.Core.Platform;
using VALDENOR.Core.Power;
using VALDENOR.Core.Settings;
using VALDENOR.UI;
using Xunit;

namespace VALDENOR.Tests {
    public class PowerManagerTests {
        static PowerSleepHandler MainFormHandler(object mainForm, string name) {
            // Binds the named private instance method of the given object as a PowerSleepHandler;
            // CreateDelegate throws if the name or signature does not match.
            return (PowerSleepHandler)Delegate.CreateDelegate(typeof(PowerSleepHandler), mainForm, name);
        }

        [Fact]
        public void IdleDeviceSleepsWithADarkScreenAndATouchWakesItAtItsBrightness() {
            // The main form's handlers, as the program subscribes them (they use no form state).
            object main = FormatterServices.GetUninitializedObject(typeof(MainForm));
            PowerSleepHandler toSleep = MainFormHandler(main, "PowerManager_OnPowerToSleeped");
            PowerSleepHandler resumed = MainFormHandler(main, "PowerManager_OnPowerResumed");
            PowerManager.OnPowerToSleeped += toSleep;
            PowerManager.OnPowerResumed += resumed;
            // The auto-sleep option is shared setting state, so the current value is saved here
            // and restored in finally.
            int option = SystemSettings.AutoSleepOption;
            // The named event is set below to act as a touch and closed in finally.
            IntPtr active = Native.OpenEvent(Native.EVENT_ALL_ACCESS, false, "PowerManager/UserActivity_Active");
            try {
                SystemSettings.AutoSleepOption = 1;
                BackLight.SetBackLightPercent(SystemSettings.Brightness);
                // The 60th idle second of the power manager's clock.
                typeof(PowerManager).GetField("_idleSeconds", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 59);
                // Calling the private callback directly runs one idle tick synchronously with a
                // null state, so the device is asleep before the asserts.
                typeof(PowerManager).GetMethod("IdleTimerCallback", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { null });
                Assert.True(PowerManager.IsSleeped);
                Assert.Equal(0, BackLight.GetBackLightPercent());

                // A touch: the system marks the user active.
                Native.SetEvent(active);
                // Wake happens on another thread, so the loop polls IsSleeped for up to 5 s.
                for (int i = 0; i < 50 && PowerManager.IsSleeped; i++) Thread.Sleep(100);
                Assert.False(PowerManager.IsSleeped);
                // Resume must restore the configured brightness, not leave the backlight at 0.
                Assert.Equal((int)SystemSettings.Brightness, BackLight.GetBackLightPercent());
            } finally {
                SystemSettings.AutoSleepOption = option;
                PowerManager.OnPowerToSleeped -= toSleep;
                PowerManager.OnPowerResumed -= resumed;
                Native.CloseHandle(active);
            }
        }

        [Fact]
        public void AStartByTheChargerShowsTheChargeScreenUntilThePowerButtonIsPressed() {
            // The board stand-in reads the power manager's output off while StartedByCharger exists.
            File.WriteAllText("StartedByCharger", "");
            Thread ui = null;
            try {
                // Initialize runs after StartedByCharger is written, so the state it reads
                // reflects the charger start.
                Gpios.Initialize();
                // As Program chooses the charge screen.
                Assert.True(PowerManager.IsBatteryOnline && PowerManager.IsACOnline && !Gpios.IsPowerManagerOn);
                // ShowDialog blocks, so the form runs on its own thread while this one waits on
                // StartintUpClosedEvent.
                ui = new Thread(delegate () {
                    StartingUpForm.Entity.Style = StartupStyle.StandBy;
                    StartingUpForm.Entity.ShowDialog();
                });
                ui.Start();
                // Without the PowerButton file the form must stay open for 1.5 s. Once the file is
                // written, it must close within 5 s.
                Assert.False(StartingUpForm.StartintUpClosedEvent.WaitOne(1500));
                File.WriteAllText("PowerButton", "");
                Assert.True(StartingUpForm.StartintUpClosedEvent.WaitOne(5000));
            } finally {
                File.Delete("PowerButton");
                File.Delete("StartedByCharger");
                if (ui != null) {
                    // If the form is still open, the DialogResult is set on its UI thread to end
                    // ShowDialog, then the thread is joined for up to 5 s.
                    StartingUpForm.Entity.UIThread(delegate { StartingUpForm.Entity.DialogResult = DialogResult.Cancel; });
                    ui.Join(5000);
                }
            }
        }
    }
}
