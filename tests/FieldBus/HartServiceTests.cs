using System.Threading;
using VALDENOR.Module.Electricity;
using VALDENOR.Module.Electricity.Hart;
using VALDENOR.Stubs.HART;
using Xunit;

namespace VALDENOR.Tests
{
    /// <summary>
    /// The HART channel reads its transmitter through the HART service over the AD5700 modem on
    /// COM2, whose other end is the HART field device stand-in.
    /// </summary>
    public class HartServiceTests : IClassFixture<HartModemPort>
    {
        [Fact]
        public void HartChannelReadsThePVOfTheDeviceOnTheLoop()
        {
            using (HartFieldDeviceStandIn device = new HartFieldDeviceStandIn("COM2.modem"))
            {
                device.PV = 123.5f;
                Assert.True(Electricity.Entity.LoadChannel(Electricity.Entity.HARTChannel));
                HartService service = HartService.Entity;
                for (int i = 0; i < 200 && service.HartPVValue != 123.5; i++) Thread.Sleep(50);

                Assert.Equal(123.5, service.HartPVValue);
                Assert.Equal(500, service.HartURV);
                Assert.Equal(1, device.LastCommand);
            }
        }
    }
}
