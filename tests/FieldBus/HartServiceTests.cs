using System;
using System.Threading;
using VALDENOR.Module.Electricity;
using VALDENOR.Module.Electricity.Hart;
using VALDENOR.Stubs.HART;
using Xunit;

namespace VALDENOR.Tests
{
    /// <summary>
    /// The modem port COM2 with the HART field device stand-in on its other end, for the tests of
    /// one class (the pseudo-terminal goes when one end is closed).
    /// </summary>
    public class HartLoop : IDisposable
    {
        private readonly HartModemPort _port = new HartModemPort();
        public readonly HartFieldDeviceStandIn Device = new HartFieldDeviceStandIn("COM2.modem");

        public void Dispose()
        {
            Device.Dispose();
            _port.Dispose();
        }
    }

    /// <summary>
    /// The HART channel reads its transmitter through the HART service over the AD5700 modem on
    /// COM2, whose other end is the HART field device stand-in.
    /// </summary>
    public class HartServiceTests : IClassFixture<HartLoop>
    {
        private readonly HartFieldDeviceStandIn device;

        public HartServiceTests(HartLoop loop)
        {
            device = loop.Device;
        }

        [Fact]
        public void HartChannelReadsThePVOfTheDeviceOnTheLoop()
        {
            device.PV = 123.5f;
            Assert.True(Electricity.Entity.LoadChannel(Electricity.Entity.HARTChannel));
            HartService service = HartService.Entity;
            for (int i = 0; i < 200 && service.HartPVValue != 123.5; i++) Thread.Sleep(50);

            Assert.Equal(123.5, service.HartPVValue);
            // Shown with the electric decimals (4 unless set otherwise), not as "124".
            Assert.Equal("123.5000", Electricity.Entity.HARTChannel.PVText);
            Assert.Equal(500, service.HartURV);
            Assert.Equal(1, device.LastCommand);
        }

        [Fact]
        public void DeviceThatStopsAnsweringIsReportedOffline()
        {
            HartService service = HartService.Entity;
            Assert.True(service.ConnectToHartDevice(service.StartToPollDevice(device.PollingAddress), false));
            string offline = null;
            service.OnNotifyDeviceOffline += deviceType => offline = deviceType;
            service.AsyncWorker.Start();
            service.StartToReadHart();
            for (int i = 0; i < 100 && service.HartURV != 500; i++) Thread.Sleep(50);

            device.Silent = true;
            try
            {
                for (int i = 0; i < 300 && offline == null; i++) Thread.Sleep(50);
                Assert.Equal("3244 Temp", offline);
                Assert.True(double.IsNaN(service.HartPVValue));
            }
            finally
            {
                device.Silent = false;
            }
        }
    }
}
