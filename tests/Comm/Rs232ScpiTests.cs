using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Threading;
using VALDENOR.Communication.Comm;
using VALDENOR.Communication.Comm.Clients;
using Xunit;

namespace VALDENOR.Tests {
    public class Rs232ScpiTests {
        [Fact]
        public void IdnSentOnTheExternalSerialPortIsAnswered() {
            // COM1: is opened by name in the working folder; the remote side writes on the other end.
            Process socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=COM1: pty,raw,echo=0,link=COM1.remote") { UseShellExecute = false });
            try {
                for (int i = 0; i < 50 && !(File.Exists("COM1:") && File.Exists("COM1.remote")); i++) Thread.Sleep(100);
                VALDENOR.Communication.SCPI.SCPICommand.InitialSystemCommands();
                CommClients.InitializeRS232Client(true);
                Assert.True(iRS232Client.Entity.IsOpen);
                using (SerialPort remote = new SerialPort("COM1.remote")) {
                    remote.Open();
                    remote.ReadTimeout = 5000;
                    remote.Write("*IDN?\r\n");
                    Assert.Contains("VALDENOR-HOST", remote.ReadLine());
                }
            } finally {
                CommClients.InitializeRS232Client(false);
                socat.Kill();
                socat.WaitForExit();
                File.Delete("COM1:");
                File.Delete("COM1.remote");
            }
        }
    }
}
