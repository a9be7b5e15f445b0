using System.Diagnostics;
using System.Threading;
using Microsoft.Win32;
using VALDENOR.Core.Power;
using Xunit;

namespace VALDENOR.Tests {
    public class UserIdleTests {
        [Fact]
        public void TheScreenSaverComesUpOnceTheUserIsIdleAndATouchClosesIt() {
            // CE's power manager (the stand-in) reads the user-idle time from its registry when the
            // program first calls the system: a short one for this test, the seeded one after it.
            RegistryKey timeouts = Registry.LocalMachine.CreateSubKey(@"System\CurrentControlSet\Control\Power\Timeouts");
            object seeded = timeouts.GetValue("ACUserIdle");
            timeouts.SetValue("ACUserIdle", 5);
            try {
                VALDENOR.ApplicationInitializer.InitializePowerManager();
                for (int i = 0; i < 200 && !PowerManager.ScreenSaverRunning_Charge(); i++) Thread.Sleep(100);
                // It runs (and shows) until the user is active again.
                Thread.Sleep(3000);
                Assert.True(PowerManager.ScreenSaverRunning_Charge());

                // A tap on the screen saver (the test run's X display) marks the user active.
                for (int i = 0; i < 20 && PowerManager.ScreenSaverRunning_Charge(); i++) {
                    using (Process xdotool = Process.Start(new ProcessStartInfo("xdotool", "mousemove 400 400 click 1") { UseShellExecute = false }))
                        xdotool.WaitForExit();
                    Thread.Sleep(1000);
                }
                Assert.False(PowerManager.ScreenSaverRunning_Charge());
                // It stays closed until the user is idle again.
                Thread.Sleep(1000);
                Assert.False(PowerManager.ScreenSaverRunning_Charge());
            } finally {
                PowerManager.StopScreenSaver_Charge();
                if (seeded != null) timeouts.SetValue("ACUserIdle", seeded); else timeouts.DeleteValue("ACUserIdle");
                timeouts.Close();
            }
        }
    }
}
