using SelreFen.Protocols.Ascii;
using VALDENOR.Module.Base;
using VALDENOR.Module.Channels;
using VALDENOR.Stubs.Module;
using System.IO;
using VALDENOR.Core;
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

        /// <summary>
        /// A settings file from before the alarm settings: the alarm limits come from the range
        /// limits, in kPa as the alarm settings keep them.
        /// </summary>
        [Fact]
        public void OlderSettingsWithoutAlarmLimitsTakeTheRangeLimitsInKPa()
        {
            string file = string.Format("{0}\\ChannelSettings\\Internal\\PM-OLD.config", FilePath.Profiles_Config);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "{ \"Digits\": 5, \"PType\": 0 }");
            PressureModuleStandIn device = new PressureModuleStandIn { SerialNumber = "PM-OLD", Range = "-1.000bar:7.000bar:G:2" };
            PressureModule pm = new PressureModule("P", new AsciiDispatcher(device), ChannelType.Pressure, ChannelFunctionType.Pressure_IPM, 1, null, null);

            Assert.True(pm.Initialize());
            Assert.Equal(-105, pm.ChannelSettings.CustomAlarmConfig.AlarmLow_kPa_Abs, 3);
            Assert.Equal(735, pm.ChannelSettings.CustomAlarmConfig.AlarmHigh_kPa_Abs, 3);
        }
    }
}
