using System.Globalization;
using System.Reflection;
using SelreFen.Application.Core;
using SelreFen.Protocols.Ascii;
using VALDENOR.Module.Base;
using VALDENOR.Module.Channels;
using VALDENOR.Stubs.Module;
using VALDENOR.UI.Base;
using VALDENOR.Windows.Controls;
using Xunit;

namespace VALDENOR.Tests
{
    /// <summary>
    /// The channel views of the main screens, fed by the pressure module stand-in (run under Xvfb).
    /// </summary>
    public class UIBaseTests
    {
        static string Text(object owner, string label)
        {
            return ((ucLabel)owner.GetType().GetField(label, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner)).Text;
        }

        [Fact]
        public void PressureChannelViewShowsTheModuleReading()
        {
            PressureModuleStandIn device = new PressureModuleStandIn();
            device.SerialNumber = "PM-VIEW";
            PressureModule pm = new PressureModule("P", new AsciiDispatcher(device), ChannelType.Pressure, ChannelFunctionType.Pressure_IPM, 1, null, null);
            Assert.True(pm.Initialize());
            pm.PUnit = PressureUnit.kPa;

            using (ucPressureChannel view = new ucPressureChannel(pm))
            {
                // As IPM's reading loop: read the module and hand the value to the channel; then,
                // as its display loop, tell the views.
                device.Pressure_kPa = 123.4;
                float[] pv;
                string unit;
                Assert.True(pm.PMCommand.ReadPV(out pv, out unit));
                pm.SetProcessValues(pm.PType, pv[0], pv[0], 100);
                pm.TriggerOnProcessValueChanged();

                Assert.Equal(123.4, double.Parse(Text(view, "lblValue"), CultureInfo.InvariantCulture), 3);
                Assert.Equal("kPa", Text(view, "lblUnit"));
            }
        }
    }
}
