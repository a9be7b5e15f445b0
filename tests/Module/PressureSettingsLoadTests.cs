using SelreFen.Protocols.Ascii;
using VALDENOR.Module.Base;
using VALDENOR.Module.Channels;
using VALDENOR.Stubs.Module;
using Xunit;

namespace VALDENOR.Tests
{
    public class PressureSettingsLoadTests
    {
        /// <summary>
        /// At start-up the main form reads the alarm settings while the module's thread loads the
        /// channel settings; here they are read from the load's own callbacks, made before it
        /// applies the alarm settings.
        /// </summary>
        [Fact]
        public void AlarmSettingsCanBeReadWhileTheModuleLoadsItsSettings()
        {
            PressureModuleStandIn device = new PressureModuleStandIn { SerialNumber = "PM-LOAD" };
            PressureModule pm = new PressureModule("P", new AsciiDispatcher(device), ChannelType.Pressure, ChannelFunctionType.Pressure_IPM, 1, null, null);
            int reads = 0;
            pm.OnChFuncItemStateChanged += (sender, item, isRunning) => { Assert.False(pm.IsAlarmEnable); reads++; };

            Assert.True(pm.Initialize());
            Assert.True(reads > 0);
        }
    }
}
