using System;
using System.Drawing;
using VALDENOR.UI.Base;
using Xunit;

namespace VALDENOR.Tests
{
    /// <summary>
    /// Main screen 1's channel views make their window at their size. Under Mono a window
    /// made at the default 150x150 and resized at once could keep a 150x150 client (reading out of
    /// sight, taps lost) when another thread's message loop took the first size's event in last.
    /// </summary>
    public class ChannelViewWindowTests : IClassFixture<HartModemPort>
    {
        class PressureView : ucPressureChannel
        {
            public Size Made;
            protected override void OnHandleCreated(EventArgs e) { Made = Size; base.OnHandleCreated(e); }
        }

        class ElectricView : ucElectricChannel
        {
            public Size Made;
            protected override void OnHandleCreated(EventArgs e) { Made = Size; base.OnHandleCreated(e); }
        }

        [Fact]
        public void ChannelViewsMakeTheirWindowAtTheirSize()
        {
            using (PressureView pressure = new PressureView())
            using (ElectricView electric = new ElectricView())
            {
                Assert.Equal(new Size(800, 230), pressure.Made);
                Assert.Equal(new Size(800, 230), electric.Made);
            }
        }
    }
}
