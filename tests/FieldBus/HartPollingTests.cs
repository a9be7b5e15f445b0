/*
 * Polls a HART field device over a socat pseudo-terminal pair in a new temp directory. Hart opens
 * the modem end through SerialPDUDataLink, and HartFieldDeviceStandIn answers on the device end at
 * polling address 3. Address 0 must find nothing, and address 3 must return the device's identity.
 * Its unique address is the two device-type bytes followed by the three device-ID bytes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.DataLink;
using VALDENOR.FieldBus.HART.Device;
using VALDENOR.Stubs.HART;
using Xunit;

namespace VALDENOR.Tests {
    public class HartPollingTests {
        [Fact]
        public void Command0IdentifiesTheDeviceOnTheLoop() {
            // A unique directory keeps the link names of concurrent runs apart; it is deleted with
            // its contents in finally.
            string dir = Path.Combine(Path.GetTempPath(), "hart-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string modemEnd = Path.Combine(dir, "modem"), deviceEnd = Path.Combine(dir, "device");
            Process socat = Process.Start(new ProcessStartInfo("socat",
                "pty,raw,echo=0,link=" + modemEnd + " pty,raw,echo=0,link=" + deviceEnd) { UseShellExecute = false });
            try {
                // Waits up to about 5 s for socat to create both links before either end is
                // opened.
                for (int i = 0; i < 50 && !(File.Exists(modemEnd) && File.Exists(deviceEnd)); i++) Thread.Sleep(100);
                using (HartFieldDeviceStandIn standIn = new HartFieldDeviceStandIn(deviceEnd))
                using (Hart hart = new Hart(new SerialPDUDataLink(modemEnd))) {
                    standIn.PollingAddress = 3;
                    Assert.True(hart.Initialize());
                    // No device answers at address 0, so StartPolling returns null rather than
                    // throwing.
                    Assert.Null(hart.StartPolling(0));

                    HartUniversalDevice device = hart.StartPolling(3);
                    Assert.NotNull(device);
                    Assert.Equal(3, device.IdentifierInfo.Polling_Address);
                    Assert.Equal(0x26, device.IdentifierInfo.Manufacture_ID);
                    Assert.Equal(0x261A, device.IdentifierInfo.Device_Type);
                    Assert.Equal(0x010203u, device.IdentifierInfo.Device_ID);
                    Assert.Equal(new byte[] { 0x26, 0x1A, 0x01, 0x02, 0x03 }, device.IdentifierInfo.UniqueAddress);
                }
            } finally {
                socat.Kill();
                socat.WaitForExit();
                Directory.Delete(dir, true);
            }
        }
    }
}
