using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using SelreFen.OS;
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.DataLink;
using VALDENOR.FieldBus.HART.Device;
using VALDENOR.Stubs.HART;
using Xunit;

namespace VALDENOR.Tests {
    public class HartDDPluginTests {
        /// <summary>Lays the manufacturer 0x26 plug-in out beside the program, as the build does in out\.</summary>
        static void LayOutPlugin() {
            string from = Path.Combine(Utility.StartupPath, "..", "..", "out", "Devices", "HART", "000026");
            string to = Path.Combine(Utility.StartupPath, "Devices", "HART", "000026");
            Directory.CreateDirectory(Path.Combine(to, "263B"));
            File.Copy(Path.Combine(from, "000026.dll"), Path.Combine(to, "000026.dll"), true);
            File.Copy(Path.Combine(from, "263B", "0201.xml"), Path.Combine(to, "263B", "0201.xml"), true);
        }

        [Fact]
        public void IdentifiedDeviceGetsItsClassWhoseTrimRestoreSendsCommand83() {
            LayOutPlugin();
            string dir = Path.Combine(Path.GetTempPath(), "hartdd-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string modemEnd = Path.Combine(dir, "modem"), deviceEnd = Path.Combine(dir, "device");
            Process socat = Process.Start(new ProcessStartInfo("socat",
                "pty,raw,echo=0,link=" + modemEnd + " pty,raw,echo=0,link=" + deviceEnd) { UseShellExecute = false });
            try {
                for (int i = 0; i < 50 && !(File.Exists(modemEnd) && File.Exists(deviceEnd)); i++) Thread.Sleep(100);
                using (HartFieldDeviceStandIn standIn = new HartFieldDeviceStandIn(deviceEnd))
                using (Hart hart = new Hart(new SerialPDUDataLink(modemEnd))) {
                    standIn.PollingAddress = 1;
                    standIn.DeviceType = 0x3B;
                    standIn.DeviceRevision = 2;
                    Assert.True(hart.Initialize());
                    HartUniversalDevice device = hart.StartPolling(1);
                    Assert.NotNull(device);

                    Assert.True(hart.ConnectToDevice(device));
                    Assert.Equal("BradaTia.FieldBus.HART.Device.DD.VDD_0026_263B_02", hart.OnlineHartDDDevice.GetType().FullName);

                    // The stand-in answers "not implemented", so the class reports the error.
                    HartTemperatureTransmitterDevice tt = (HartTemperatureTransmitterDevice)hart.OnlineHartDDDevice;
                    Assert.ThrowsAny<Exception>(() => tt.SensorTrimRestore01 = 1);
                    Assert.Equal(83, standIn.LastCommand);
                    Assert.Equal(new byte[] { 0x02 }, standIn.LastData);
                }
            } finally {
                socat.Kill();
                socat.WaitForExit();
                Directory.Delete(dir, true);
            }
        }
    }
}
