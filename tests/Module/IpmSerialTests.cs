/*
 * Drives IPM's static client and entity over a real serial path. socat joins two pseudo-terminals:
 * COM3 in the working folder for the program and COM3.device, served by PressureModuleStandIn.
 * Connect, baud matching, initialization and a live read then run in that order, and the links are
 * killed and deleted in finally.
 */
using System.Diagnostics;
using System.IO;
using System.Threading;
using VALDENOR.Module.Pressure;
using VALDENOR.Stubs.Module;
using Xunit;

namespace VALDENOR.Tests
{
    public class IpmSerialTests
    {
        [Fact]
        public void IpmReadsTheModuleOnCom3()
        {
            // COM3 is opened by name in the working folder; the module answers on the other end.
            Process socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=COM3 pty,raw,echo=0,link=COM3.device") { UseShellExecute = false });
            try {
                // Waits up to 5 s (50 × 100 ms) for socat to create both links.
                for (int i = 0; i < 50 && !(File.Exists("COM3") && File.Exists("COM3.device")); i++) Thread.Sleep(100);
                PressureModuleStandIn device = new PressureModuleStandIn { Pressure_kPa = 123.4, Terminator = "\0" };
                using (device.Serve("COM3.device")) {
                    Assert.True(IPM.CommClient.Connect());
                    // The baud rate found must be 4800.
                    Assert.Equal(4800, IPM.Entity.MatchBaudRate());
                    Assert.True(IPM.Entity.Initialize());
                    IPMLiveData live;
                    Assert.True(IPM.Entity.GetLiveData(out live));
                    // The pressure is compared to three decimal places.
                    Assert.Equal(123.4, live.PressurekPa, 3);
                    IPM.CommClient.Close();
                }
            } finally {
                // WaitForExit lets socat go before its links are deleted.
                socat.Kill();
                socat.WaitForExit();
                File.Delete("COM3");
                File.Delete("COM3.device");
            }
        }
    }
}
