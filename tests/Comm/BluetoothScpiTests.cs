/*
 * Runs the program's Bluetooth remote path end to end over pseudo-terminals. Two socat processes
 * pair COM4 with COM4.device and BLE with BLE.device. A Bgm111StandIn serves between COM4.device
 * and BLE, and a SerialPort on BLE.device plays the phone. BLESettings.IsOpened is set before the
 * SCPI command sets are registered and CommClients.Initialize runs, so the service is already
 * broadcasting. An *IDN? from the phone must then be answered and move the status to
 * PeerConnected.
 */
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Threading;
using VALDENOR.BGM111;
using VALDENOR.Communication.Comm;
using VALDENOR.Core.Settings.Configs;
using VALDENOR.Stubs.BGM111;
using Xunit;

namespace VALDENOR.Tests
{
    public class BluetoothScpiTests
    {
        static Process Pty(string name)
        {
            // Each socat pairs two raw, non-echoing pseudo-terminals and exposes them as the
            // symlinks name and name.device in the working directory.
            Process socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + name + " pty,raw,echo=0,link=" + name + ".device") { UseShellExecute = false });
            // Waits up to about 5 s (50 × 100 ms) for both links to appear. If they never do, the
            // caller goes on and the later port opens fail instead.
            for (int i = 0; i < 50 && !(File.Exists(name) && File.Exists(name + ".device")); i++) Thread.Sleep(100);
            return socat;
        }

        [Fact]
        public void PhoneOnTheBluetoothModuleIsAnsweredBySCPI()
        {
            Process com4 = Pty("COM4"), ble = Pty("BLE");
            // The module takes the device end of the COM4 pair, leaving COM4 itself for the
            // program's side, and uses the BLE link for the phone side.
            Bgm111StandIn module = new Bgm111StandIn().Serve("COM4.device", "BLE");
            try
            {
                // As the program starts its remote links, with Bluetooth reading turned on.
                BLESettings.IsOpened = true;
                VALDENOR.SCPI.SCPICommand.InitialApplicationCommands();
                VALDENOR.Communication.SCPI.SCPICommand.InitialSystemCommands();
                CommClients.Initialize();
                Assert.Equal(BLEServiceStatus.Broadcasting, BLEService.Instance.Status);

                using (SerialPort phone = new SerialPort("BLE.device") { ReadTimeout = 5000, NewLine = "\r\n" })
                {
                    phone.Open();
                    // ReadLine splits on the same \r\n as the command. With the 5000 ms
                    // ReadTimeout, a missing answer throws a TimeoutException and fails the test
                    // rather than hanging it.
                    phone.Write("*IDN?\r\n");
                    Assert.Contains("VALDENOR-HOST", phone.ReadLine());
                    Assert.Equal(BLEServiceStatus.PeerConnected, BLEService.Instance.Status);
                }
            }
            finally
            {
                CommClients.ExitThread();
                BLESettings.IsOpened = false;
                module.Dispose();
                // The socat processes are killed before their link files are deleted; File.Delete
                // does not throw for a link that is already gone.
                foreach (Process socat in new[] { com4, ble }) { socat.Kill(); socat.WaitForExit(); }
                foreach (string name in new[] { "COM4", "COM4.device", "BLE", "BLE.device" }) File.Delete(name);
            }
        }
    }
}
