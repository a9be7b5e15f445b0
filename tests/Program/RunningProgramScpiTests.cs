using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Threading;
using VALDENOR.CloudClient.MqttR.Serialization;
using VALDENOR.UI.DataLogger;
using Xunit;

namespace VALDENOR.Tests {
    public class RunningProgramScpiTests {
        /// <summary>
        /// Sends the command every second until a line starting with expected comes back. Commands sent
        /// before the program opens the port wait there and are answered together; the program
        /// ends each answer with the line ending it last read, "\r" or "\r\n".
        /// </summary>
        static string Ask(SerialPort remote, string command, string expected) {
            for (int i = 0; i < 60; i++) {
                remote.Write(command + "\r\n");
                try {
                    while (true) {
                        string line = remote.ReadLine().Trim();
                        if (line.StartsWith(expected)) return line;
                    }
                } catch (TimeoutException) { }
            }
            return null;
        }

        static readonly string Bin = Path.GetDirectoryName(typeof(RunningProgramScpiTests).Assembly.Location);

        /// <summary>
        /// Starts the program in the working folder dir. The external module is the RS232 port
        /// (ExternalModuleType.SerialPort); start.sh gives COM1: a pseudo-terminal whose other end is COM1.device.
        /// </summary>
        static Process Start(string dir) {
            string profiles = Path.Combine(dir, "FlashDisk/VALDENOR/userdata/Profiles");
            Directory.CreateDirectory(profiles);
            File.WriteAllText(Path.Combine(profiles, "VALDENOR.Host"), "[Host]\r\nExternalModule=2\r\nSerialNumber=RUN01\r\n");
            ProcessStartInfo psi = new ProcessStartInfo("bash", "\"" + Path.Combine(Bin, "../../stubs/start.sh") + "\" VALDENOR.exe") { UseShellExecute = false, WorkingDirectory = dir };
            psi.EnvironmentVariables.Remove("LD_PRELOAD");
            Process program = Process.Start(psi);
            for (int i = 0; i < 50 && !File.Exists(Path.Combine(dir, "COM1.device")); i++) Thread.Sleep(100);
            return program;
        }

        [Fact]
        public void RemoteClientOnTheRs232PortIsAnsweredByTheRunningProgram() {
            string dir = Path.Combine(Path.GetTempPath(), "valdenor-run-" + Guid.NewGuid().ToString("N"));
            Process program = Start(dir);
            try {
                using (SerialPort remote = new SerialPort(Path.Combine(dir, "COM1.device")) { ReadTimeout = 1000, NewLine = "\r" }) {
                    remote.Open();
                    Assert.Equal("'RUN01',VALDENOR-HOST " + typeof(VALDENOR.SCPI.SCPICommand).Assembly.GetName().Version, Ask(remote, "*IDN?", "'RUN01'"));
                    // The voltage channel (function 2) as read from the idle electric board: 0 V.
                    string[] measured = Ask(remote, "ELEC:MEAS?", "2,").Split(',');
                    Assert.Equal("V", measured[2]);
                    Assert.Equal(0, double.Parse(measured[1], System.Globalization.CultureInfo.InvariantCulture), 2);
                    // A remote recording: the start answers at once, so the instrument answers while
                    // the recording window is up; once saved, the list gives its header. The window
                    // is made on the UI thread: the state (which makes one if none is there) waits.
                    LoggerConfigPB config = new LoggerConfigPB { Name = "Remote", IntervalMilliseconds = 1000, TestTimeSeconds = 600, Operator = "Tester" };
                    Assert.Equal("0,\"No error\"", Ask(remote, "DAT:STAR:ASYN G1," + Convert.ToBase64String(new ProtobufSerializer().Serialize(config)) + ";:SYST:ERR?", "0,"));
                    Thread.Sleep(2000);
                    Assert.NotNull(Ask(remote, "Application:DataLoggerState?", "Running"));
                    remote.Write("DAT:STOP:ASYN G1,1\r\n");
                    string listed = Ask(remote, "DAT:LIST? 0,1", "Ci");
                    Assert.NotNull(listed);
                    LoggerHeaderPB header = new ProtobufSerializer().Deserialize<LoggerHeaderPB>(Convert.FromBase64String(listed));
                    Assert.Equal("Remote", header.Name);
                    Assert.True(Math.Abs((DateTime.Now - header.StartTime).TotalMinutes) < 5);
                }
                // Neither a remote command nor the main form ends the program: SIGTERM to the start
                // script, which hands it on to the program.
                Process.Start("kill", "-TERM " + program.Id).WaitForExit();
                Assert.True(program.WaitForExit(20000));
                Assert.Equal(128 + 15, program.ExitCode);
            } finally {
                if (!program.HasExited) {
                    Process.Start("kill", "-TERM " + program.Id).WaitForExit();
                    program.WaitForExit(20000);
                }
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void AnUpdaterThatEndsTheProgramAppliesItsPackageBeforeTheDeviceGoesOff() {
            string dir = Path.Combine(Path.GetTempPath(), "valdenor-run-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "pkg/Application"));
            File.WriteAllText(Path.Combine(dir, "pkg/Application/VALDENOR.exe"), "new");
            Process program = Start(dir);
            try {
                using (SerialPort remote = new SerialPort(Path.Combine(dir, "COM1.device")) { ReadTimeout = 1000, NewLine = "\r" }) {
                    remote.Open();
                    Assert.NotNull(Ask(remote, "*IDN?", "'"));
                    // Started as the update screens start it, the updater ends the program, then copies
                    // the package to the backup slot and makes it the one the device boots.
                    remote.Write("PROG:RUN \"" + Path.GetFullPath(Path.Combine(Bin, "../../out/App.Updater.exe")) +
                        "\",\"ServicePath=pkg;RootPath=FlashDisk/VALDENOR;ShowResult=False;NeedComfirm=False\"\r\n");
                }
                Assert.True(program.WaitForExit(120000));
                Assert.Equal("new", File.ReadAllText(Path.Combine(dir, "FlashDisk/VALDENOR/boot_b/VALDENOR.exe")));
                Assert.Contains("\"slots\":[{\"active\":\"False\"", File.ReadAllText(Path.Combine(dir, "FlashDisk/VALDENOR/boot.data")));
            } finally {
                if (!program.HasExited) Process.Start("kill", "-TERM " + program.Id).WaitForExit();
                program.WaitForExit(20000);
                Directory.Delete(dir, true);
            }
        }
    }
}
