/*
 * Builds a PressureModule on a PressureModuleStandIn through an AsciiDispatcher and checks what a
 * ucPressureChannel shows. Module sets the device's serial number, initializes the module and sets
 * its unit to kPa. Read sets the device's pressure, reads the value back over the protocol, stores
 * it in the module and raises the event the views listen to. The second test copies the label's
 * area from the screen and counts its pixels.
 */
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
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
        /// <summary>
        /// Reads the Text of a private ucLabel field of the view.
        /// </summary>
        static string Text(object owner, string label)
        {
            return ((ucLabel)owner.GetType().GetField(label, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner)).Text;
        }

        static void Read(PressureModuleStandIn device, PressureModule pm, double kPa)
        {
            // As IPM's reading loop: read the module and hand the value to the channel; then, as
            // its display loop, tell the views.
            device.Pressure_kPa = kPa;
            float[] pv;
            string unit;
            // Only pv[0] is used; the unit the device returns is ignored here.
            Assert.True(pm.PMCommand.ReadPV(out pv, out unit));
            pm.SetProcessValues(pm.PType, pv[0], pv[0], 100);
            pm.TriggerOnProcessValueChanged();
        }

        static PressureModule Module(PressureModuleStandIn device)
        {
            device.SerialNumber = "PM-VIEW";
            PressureModule pm = new PressureModule("P", new AsciiDispatcher(device), ChannelType.Pressure, ChannelFunctionType.Pressure_IPM, 1, null, null);
            Assert.True(pm.Initialize());
            pm.PUnit = PressureUnit.kPa;
            return pm;
        }

        [Fact]
        public void PressureChannelViewShowsTheModuleReading()
        {
            PressureModuleStandIn device = new PressureModuleStandIn();
            PressureModule pm = Module(device);

            using (ucPressureChannel view = new ucPressureChannel(pm))
            {
                Read(device, pm, 123.4);

                // Parsed with the invariant culture and compared to three decimal places.
                Assert.Equal(123.4, double.Parse(Text(view, "lblValue"), CultureInfo.InvariantCulture), 3);
                Assert.Equal("kPa", Text(view, "lblUnit"));
            }
        }

        [Fact]
        public void ANewReadingCoversTheOneBeforeOnTheScreen()
        {
            PressureModuleStandIn device = new PressureModuleStandIn();
            PressureModule pm = Module(device);
            using (Form form = new Form())
            {
                form.ClientSize = new Size(800, 800);
                ucPressureChannel view = new ucPressureChannel(pm);
                view.Parent = form;
                form.Show();
                // Lets the form paint once before any reading arrives.
                Application.DoEvents();
                Read(device, pm, 123.4);
                Read(device, pm, 1e9);
                // The second reading must be painted before the screen is copied.
                Application.DoEvents();

                // The reading stands at the right: where "123.40"'s "12" stood, "+OL" leaves no pixel
                // in the text's colour.
                ucLabel value = (ucLabel)view.GetType().GetField("lblValue", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view);
                Assert.Equal("+OL", value.Text);
                using (Bitmap shot = new Bitmap(300, value.Height))
                {
                    using (Graphics g = Graphics.FromImage(shot))
                        g.CopyFromScreen(value.PointToScreen(Point.Empty), Point.Empty, shot.Size);
                    int left = 0;
                    for (int x = 0; x < shot.Width; x++)
                        for (int y = 0; y < shot.Height; y++)
                            if (shot.GetPixel(x, y).ToArgb() == value.ForeColor.ToArgb()) left++;
                    // No pixel in the text's colour means the earlier digits were painted over.
                    Assert.Equal(0, left);
                }
            }
        }
    }
}
