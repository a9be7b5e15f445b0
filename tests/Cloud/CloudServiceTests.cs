/*
 * Starts a mosquitto broker, the CloudService process and the program itself on one free local
 * port. It then checks that the program reaches the service with nothing but its profile files. A
 * background thread reads the service's output line by line into a blocking queue, which awaitLine
 * drains. The finally block stops the program with SIGTERM, then kills the service and broker and
 * deletes the temporary tree.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace VALDENOR.Tests
{
    /// <summary>
    /// The running program linked to the cloud through the Wi-Fi module, a mosquitto broker on
    /// 127.0.0.1 and the cloud service stand-in started as the README starts it
    /// (DeviceStandIns.exe CloudService), its lines typed on its input and its output read.
    /// </summary>
    public class CloudServiceTests
    {
        [Fact]
        public void ProgramGoesOnlineOnItsOwnPublishesItsPressureAndAnswersScpi()
        {
            // Binding to port 0 lets the system pick a free port, which is released at once for
            // the broker to take.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string dir = Path.Combine(Path.GetTempPath(), "valdenor-cloud-" + Guid.NewGuid().ToString("N"));
            string profiles = Path.Combine(dir, "FlashDisk/VALDENOR/userdata/Profiles");
            Directory.CreateDirectory(Path.Combine(profiles, "Config"));
            // The serial number CLOUD01 is what the awaited service lines begin with.
            File.WriteAllText(Path.Combine(profiles, "VALDENOR.Host"), "[Host]\r\nExternalModule=1\r\nSerialNumber=CLOUD01\r\n");
            File.WriteAllText(Path.Combine(profiles, "Config/WLANSettings.Config"), "[WLAN]\r\nIsOpened=True\r\nLastSSIDName=Lab-AP\r\nLastPassword=secret1\r\n");
            // Marks the cloud link as linked and points it at the broker's port on 127.0.0.1.
            File.WriteAllText(Path.Combine(profiles, "Config/LinkSettings.config"), "[CloudServer]\r\nLinkedToServer=True\r\nServerIP=127.0.0.1\r\nServerPort=" + port + "\r\n");
            string root = Path.Combine(Path.GetDirectoryName(GetType().Assembly.Location), "../..");
            Process broker = Process.Start(new ProcessStartInfo("/usr/sbin/mosquitto", "-p " + port) { UseShellExecute = false, RedirectStandardError = true });
            Process service = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(root, "out/DeviceStandIns.exe") + "\" CloudService 127.0.0.1 " + port)
                { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
            var lines = new BlockingCollection<string>();
            // The reader ends when the service closes its output; IsBackground keeps it from
            // holding the test process open.
            new Thread(() => { for (string line; (line = service.StandardOutput.ReadLine()) != null; ) lines.Add(line); }) { IsBackground = true }.Start();
            Func<string, string> awaitLine = start => {
                string line;
                while (lines.TryTake(out line, 90000)) if (line.StartsWith(start)) return line;
                return null;
            };
            ProcessStartInfo psi = new ProcessStartInfo("bash", "\"" + Path.Combine(root, "stubs/start.sh") + "\" VALDENOR.exe") { UseShellExecute = false, WorkingDirectory = dir };
            psi.EnvironmentVariables.Remove("LD_PRELOAD");
            // The pressure variable makes the program read 250 kPa, which the service prints as
            // 250.00 kPa.
            psi.EnvironmentVariables["VALDENOR_PRESSURE_KPA"] = "250";
            Process program = Process.Start(psi);
            try
            {
                // Nothing but the profile starts it: the program joins Lab-AP, registers and goes online.
                Assert.NotNull(awaitLine("CLOUD01: Online"));
                Assert.Equal("CLOUD01 live: 250.00 kPa", awaitLine("CLOUD01 live: "));
                // The SCPI query typed into the service's input comes back answered with the
                // device's identity.
                service.StandardInput.WriteLine("*IDN?");
                Assert.StartsWith("CLOUD01: 'CLOUD01',VALDENOR-HOST", awaitLine("CLOUD01: '"));
            }
            finally
            {
                // SIGTERM gives the program up to 20 s to shut down before the other processes are
                // killed.
                Process.Start("kill", "-TERM " + program.Id).WaitForExit();
                program.WaitForExit(20000);
                foreach (Process process in new[] { service, broker }) { process.Kill(); process.WaitForExit(); }
                Directory.Delete(dir, true);
            }
        }
    }
}
