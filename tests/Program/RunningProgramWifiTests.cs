/*
 * Starts the whole program as its own process through start.sh in a fresh temporary folder whose
 * profiles select the Wi-Fi external module and a remembered network, then talks to it as a
 * network client would. Environment variables tell the scripted environment which networks are
 * visible and what pressure to report. The test polls port 8000 until the program has joined and
 * opened its server, sends an identity query and a pressure query, and checks the serial number
 * and the 250 kPa reading. The finally block closes the socket, sends SIGTERM, waits and deletes
 * the folder.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace VALDENOR.Tests
{
    public class RunningProgramWifiTests
    {
        [Fact]
        public void ClientOnThisMachineIsAnsweredOverTheWifiModule()
        {
            // A unique folder per run, so no two runs share profiles; it becomes the program's
            // working directory.
            string dir = Path.Combine(Path.GetTempPath(), "valdenor-wifi-" + Guid.NewGuid().ToString("N"));
            string profiles = Path.Combine(dir, "FlashDisk/VALDENOR/userdata/Profiles");
            Directory.CreateDirectory(Path.Combine(profiles, "Config"));
            // The external module is the Wi-Fi module (ExternalModuleType.WLAN), switched on at start
            // and joining the network it last joined; start.sh's stand-ins put it and the pressure module behind the ports.
            File.WriteAllText(Path.Combine(profiles, "VALDENOR.Host"), "[Host]\r\nExternalModule=1\r\nSerialNumber=RUN02\r\n");
            File.WriteAllText(Path.Combine(profiles, "Config/WLANSettings.Config"), "[WLAN]\r\nIsOpened=True\r\nLastSSIDName=Lab-AP\r\nLastPassword=secret1\r\n");
            // bash runs start.sh, found relative to the test assembly's folder, with the program's
            // executable as its argument; UseShellExecute must be false for the environment
            // changes below to apply.
            ProcessStartInfo psi = new ProcessStartInfo("bash", "\"" + Path.Combine(Path.GetDirectoryName(GetType().Assembly.Location), "../../stubs/start.sh") + "\" VALDENOR.exe") { UseShellExecute = false, WorkingDirectory = dir };
            // The child starts without the LD_PRELOAD the test host may carry.
            psi.EnvironmentVariables.Remove("LD_PRELOAD");
            // One visible network, named as LastSSIDName in the settings, so the program can
            // rejoin it.
            psi.EnvironmentVariables["VALDENOR_WIFI_NETWORKS"] = "Lab-AP:-40";
            psi.EnvironmentVariables["VALDENOR_PRESSURE_KPA"] = "250";
            Process program = Process.Start(psi);
            TcpClient client = null;
            try
            {
                // The module's TCP server (port 8000) listens on 127.0.0.1 once the program has joined the network.
                for (int i = 0; i < 120 && client == null; i++)
                {
                    try { client = new TcpClient("127.0.0.1", 8000); }
                    catch (SocketException) { Thread.Sleep(500); }
                }
                Assert.NotNull(client);
                // A 10 s receive timeout keeps ReadLine from blocking forever if the program never
                // answers.
                client.ReceiveTimeout = 10000;
                StreamReader reader = new StreamReader(client.GetStream());
                // AutoFlush sends each command at once, ended by CRLF.
                StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" };
                writer.WriteLine("*IDN?");
                // The identity answer starts with the quoted SerialNumber written to VALDENOR.Host
                // above.
                Assert.StartsWith("'RUN02',VALDENOR-HOST", reader.ReadLine());
                writer.WriteLine("PRES?");
                // The reply is value,unit; for example "250.0,kPa" splits into "250.0" and "kPa".
                string[] pressure = reader.ReadLine().Split(',');
                // The last argument compares to one decimal place.
                Assert.Equal(250, double.Parse(pressure[0], CultureInfo.InvariantCulture), 1);
                Assert.Equal("kPa", pressure[1]);
            }
            finally
            {
                if (client != null) client.Close();
                // SIGTERM lets the program shut down by itself; the wait of up to 20 s gives it
                // time to release the folder before deletion.
                Process.Start("kill", "-TERM " + program.Id).WaitForExit();
                program.WaitForExit(20000);
                Directory.Delete(dir, true);
            }
        }
    }
}
