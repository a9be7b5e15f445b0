/*
 * Checks that a MainScreenCustom built while the pressure module is offline follows it once the
 * module comes online. The fixture is created on another thread while this thread pumps messages.
 * The test then checks the private _isOnline flag and waits for IPM's PV to show 100 kPa in IPM's
 * unit.
 */
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SelreFen.Application.Core;
using VALDENOR.Module.Pressure;
using VALDENOR.UI.Base;
using Xunit;

namespace VALDENOR.Tests
{
    public class DialPageTests
    {
        [Fact]
        public void DialPageBuiltBeforeTheModuleComesOnlineShowsItsPressure()
        {
            using (MainScreenCustom dial = new MainScreenCustom())
            {
                FieldInfo online = typeof(MainScreenCustom).GetField("_isOnline", BindingFlags.Instance | BindingFlags.NonPublic);
                Assert.False((bool)online.GetValue(dial));
                // The module comes up on COM3 while this (the screen's) thread goes on.
                PressureModuleOnCom3 module = null;
                // Built on another thread so this UI thread keeps pumping the messages the dial
                // handles in the meantime.
                Thread start = new Thread(() => module = new PressureModuleOnCom3());
                start.Start();
                while (start.IsAlive) { Application.DoEvents(); Thread.Sleep(50); }
                using (module)
                {
                    Assert.True((bool)online.GetValue(dial));
                    double shown = PressureUnit.Convert(100, PressureUnit.kPa, IPM.Entity.PUnit);
                    // Waits up to 100 × 50 ms = 5 s for PV to come within 0.01 of the converted
                    // value; the assertion compares it to 2 decimal places.
                    for (int i = 0; i < 100 && System.Math.Abs(IPM.Entity.PV.Value - shown) > 0.01; i++) { Application.DoEvents(); Thread.Sleep(50); }
                    Assert.Equal(shown, IPM.Entity.PV.Value, 2);
                }
            }
        }
    }
}
