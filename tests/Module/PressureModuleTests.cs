/*
 * Tests PressureModule against PressureModuleStandIn through an AsciiDispatcher, with no serial
 * port in between. Connect gives the device a serial number, initializes the module and fixes the
 * unit as kPa and the type as gauge. Poll then performs one reading pass by hand: it sets the
 * device's pressure, reads it with ReadPV, converts the result to kPa and hands it to
 * SetProcessValues. The assertions then show the effect of unit, tare, zero, range and alarm
 * handling on the channel.
 */
using SelreFen.Application.Core;
using SelreFen.Protocols.Ascii;
using VALDENOR.Module.Base;
using VALDENOR.Module.Channels;
using VALDENOR.Module.Functions;
using VALDENOR.Module.Functions.CustomAlarm;
using VALDENOR.Stubs.Module;
using Xunit;

namespace VALDENOR.Tests
{
    public class PressureModuleTests
    {
        private static PressureModule Connect(PressureModuleStandIn device, string sn)
        {
            // Each test uses its own serial number, so the settings stored per module serial
            // number stay apart.
            device.SerialNumber = sn;
            PressureModule pm = new PressureModule("P", new AsciiDispatcher(device), ChannelType.Pressure, ChannelFunctionType.Pressure_IPM, 1, null, null);
            Assert.True(pm.Initialize());
            pm.PUnit = PressureUnit.kPa;
            pm.PType = PressureType.Gauge;
            return pm;
        }

        /// <summary>As IPM's reading loop: read the module and hand the value in kPa to the channel.</summary>
        private static void Poll(PressureModule pm, PressureModuleStandIn device, double kPa)
        {
            device.Pressure_kPa = kPa;
            float[] pv;
            string unit;
            Assert.True(pm.PMCommand.ReadPV(out pv, out unit));
            // ReadPV returns values and the unit name the device reports. The first value is
            // converted to kPa here because SetProcessValues is given kPa.
            double value = PressureUnit.ConverttoKPa(pv[0], Units.GetUnitByName(unit));
            pm.SetProcessValues(pm.PType, value, value, 100);
        }

        [Fact]
        public void ChannelReadsTheModuleAndConvertsToTheChosenUnit()
        {
            PressureModuleStandIn device = new PressureModuleStandIn();
            PressureModule pm = Connect(device, "PM-READ");
            Assert.True(pm.IsOnline);
            Assert.Equal(PressureModelCategory.CDP, pm.Model);
            // The device's default replies lead to model CDP and an inner upper range value of
            // 700.
            Assert.Equal(700, pm.InnerRange.URV, 3);

            Poll(pm, device, 123.4);
            Assert.Equal(123.4, pm.PV.Value, 3);

            pm.PUnit = PressureUnit.hPa;
            Poll(pm, device, 123.4);
            // The device still gives 123.4 kPa, which shows as 1234 in hPa, and the PV carries the
            // very hPa unit object.
            Assert.Equal(1234, pm.PV.Value, 2);
            Assert.Same(PressureUnit.hPa, pm.PV.Unit);
        }

        [Fact]
        public void ModuleThatDoesNotAnswerIsNotOnline()
        {
            PressureModuleStandIn device = new PressureModuleStandIn { Silent = true };
            PressureModule pm = new PressureModule("P", new AsciiDispatcher(device), ChannelType.Pressure, ChannelFunctionType.Pressure_IPM, 1, null, null);

            Assert.False(pm.Initialize());
            Assert.False(pm.IsOnline);
            // A module that never answers shows "---" as its unit name.
            Assert.Equal("---", pm.UnitName);
            // The firmware read is tried four times before giving up.
            Assert.Equal(4, device.Received.FindAll(c => c.StartsWith("R:OVER")).Count);
        }

        [Fact]
        public void TareAndModuleZeroShiftTheReading()
        {
            PressureModuleStandIn device = new PressureModuleStandIn();
            PressureModule pm = Connect(device, "PM-ZERO");

            // With tare on at 10 kPa, a reading of 50 kPa gives 40.
            pm.ChannelSettings.TareConfig = new TareConfig(true, 10, PressureUnit.kPa.Id);
            Poll(pm, device, 50);
            Assert.Equal(40, pm.PV.Value, 3);

            // With tare off, ZeroLimitedMatched fails for a reading of 300 kPa and holds for 0.5
            // kPa.
            pm.ChannelSettings.TareConfig = new TareConfig(false, 10, PressureUnit.kPa.Id);
            Poll(pm, device, 300);
            Assert.False(pm.ZeroLimitedMatched);
            Poll(pm, device, 0.5);
            Assert.True(pm.ZeroLimitedMatched);
            // After Zero, the same 0.5 kPa input reads as 0.
            Assert.True(pm.PMCommand.Zero());
            Poll(pm, device, 0.5);
            Assert.Equal(0, pm.PV.Value, 3);
        }

        [Fact]
        public void SmallAbsoluteModuleKeepsItsHighLimitAboveTheAtmosphere()
        {
            // The test name calls this device a small absolute module, with its range reported
            // from 0 to 50 kPa.
            PressureModuleStandIn device = new PressureModuleStandIn { Range = "0.000kPa:50.000kPa:A:2" };
            PressureModule pm = Connect(device, "PM-ABS");

            // 100 kPa is not over range but 111 is, so the high limit lies above 100 even though
            // the range tops out at 50.
            Poll(pm, device, 100);
            Assert.False(pm.IsOverRange);
            Poll(pm, device, 111);
            Assert.True(pm.IsOverRange);
        }

        [Fact]
        public void CustomAlarmTripsOutsideItsGaugeLimits()
        {
            PressureModuleStandIn device = new PressureModuleStandIn();
            PressureModule pm = Connect(device, "PM-ALARM");
            bool? raised = null;
            pm.OnOverAlarmStatusChanged += (sender, isOver) => raised = isOver;

            // Limits are kept as absolute kPa; a gauge channel compares against them less 100.
            pm.ChannelSettings.CustomAlarmConfig = new CustomAlarmConfig(true, 90, 150);
            // Limits of 90 and 150 become -10 and 50 on this gauge channel: 20 is inside, 60 is
            // above and -15 is below.
            Poll(pm, device, 20);
            Assert.False(pm.IsOverAlarmRange);
            Poll(pm, device, 60);
            Assert.True(pm.IsOverAlarmRange);
            // The event passed true as the reading went over the limit.
            Assert.True(raised);
            Poll(pm, device, -15);
            Assert.True(pm.IsOverAlarmRange);
        }

        [Fact]
        public void QuartzModuleIsAskedForItsWorkModeOnItsFirstStart()
        {
            // The test name calls this firmware quartz, and its first Initialize must send a
            // command starting "R:BMPAG".
            PressureModuleStandIn device = new PressureModuleStandIn { Firmware = "CDP V03.01", SerialNumber = "PM-QUARTZ" };
            PressureModule pm = new PressureModule("P", new AsciiDispatcher(device), ChannelType.Pressure, ChannelFunctionType.Pressure_IPM, 1, null, null);
            pm.Initialize();
            Assert.Contains(device.Received, c => c.StartsWith("R:BMPAG"));
        }
    }
}
