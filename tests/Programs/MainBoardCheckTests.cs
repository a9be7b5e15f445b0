/*
 * Exercises the main board check tool through its command handler and as a running process.
 * SCPICommand.CommandTest takes lines such as 255:W:TFRAM or 255:R:TM and answers OK, N/A for an
 * unknown check, ERROR for a line without that form, or a reading. The class fixture provides the
 * HART modem port the tool's electric module opens. Two tests drive the tool's buttons, one by
 * clicking its real window with xdotool and one by invoking the handler through reflection, and
 * both check the init key's Launch51 value that makes the tool start at boot.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Win32;
using Tool.MainBoardCheck.SCommandsCollection;
using Xunit;

namespace VALDENOR.Tests
{
    public class MainBoardCheckTests : IClassFixture<HartModemPort>
    {
        [Fact]
        public void FramCheckWritesAndReadsBackThroughTheBoard()
        {
            Assert.Equal("OK", SCPICommand.CommandTest("255:W:TFRAM"));
        }

        [Fact]
        public void AnUnknownCheckAnswersNotAvailableAndABadLineError()
        {
            Assert.Equal("N/A", SCPICommand.CommandTest("255:W:NOPE"));
            // A bare check name without the leading fields is answered as malformed.
            Assert.Equal("ERROR", SCPICommand.CommandTest("TFRAM"));
        }

        [Fact]
        public void VoltageMeasureReadsTheElectricModuleTheToolStarts()
        {
            // The electric module has to be started before the voltage check can be requested.
            Tool.MainBoardCheck.ITool.InitializeSystem();
            Assert.Equal("OK", SCPICommand.CommandTest("255:W:TVM"));
            string answer = null;
            // Polls up to 100 times 100 ms apart, about 10 s, while there is no answer or it still
            // contains OL.
            for (int i = 0; i < 100 && (answer == null || answer.Contains("OL")); i++, Thread.Sleep(100))
                answer = SCPICommand.CommandTest("255:R:TM");
            // The reading must look like "2: -1.25:V": a 2, a signed decimal and V.
            Assert.Matches(@"^2:\s*-?[0-9.]+:V$", answer);
        }

        [Fact]
        public void ReadTimeAnswersTheClockInTheFormTimeIsWritten()
        {
            // The answer must parse exactly as yyyy-MM-dd HH:mm:ss; the range of -1 to 5 s against
            // UtcNow expects the clock read in UTC.
            DateTime read = DateTime.ParseExact(SCPICommand.CommandTest("255:R:TIME"), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            Assert.InRange((DateTime.UtcNow - read).TotalSeconds, -1, 5);
        }

        [Fact]
        public void WinCEButtonStartsTheShellClearsTheLaunchEntryAndEndsTheTool()
        {
            // Registers the tool to launch at boot so the WinCE button has an entry to clear.
            using (RegistryKey init = Registry.LocalMachine.OpenSubKey("init", true))
                init.SetValue("Launch51", "Tool.MBoardCheck.exe");
            string dir = Path.Combine(Path.GetTempPath(), "mboard-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The tool's electric module opens the HART modem's port COM2 in its working folder.
            using (Process modem = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=COM2 pty,raw,echo=0,link=COM2.modem") { WorkingDirectory = dir, UseShellExecute = false }))
            {
                ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + typeof(Tool.MainBoardCheck.Main).Assembly.Location + "\"");
                psi.WorkingDirectory = dir;
                psi.UseShellExecute = false;
                // CE's shell, as start.sh puts it on the path.
                psi.EnvironmentVariables["PATH"] = Path.GetFullPath("../../stubs/shell") + ":" + psi.EnvironmentVariables["PATH"];
                // Waits up to 5 s for socat to create the COM2 link before the tool starts.
                for (int i = 0; i < 50 && !File.Exists(Path.Combine(dir, "COM2")); i++) Thread.Sleep(100);
                using (Process tool = Process.Start(psi))
                {
                    // A tap on the WinCE button (100,300 to 260,400) once the tool's screen is up.
                    for (int i = 0; i < 15 && !tool.WaitForExit(2000); i++)
                        using (Process xdotool = Process.Start(new ProcessStartInfo("xdotool", "mousemove 180 350 click 1") { UseShellExecute = false }))
                            xdotool.WaitForExit();
                    // The loop allows 15 waits of 2 s, about 30 s of taps, for the tool to exit.
                    Assert.True(tool.HasExited);
                }
                // socat does not end by itself, so it is killed before its process object is
                // disposed.
                modem.Kill();
            }
            // The button leaves Launch51 in place but empty.
            using (RegistryKey init = Registry.LocalMachine.OpenSubKey("init"))
                Assert.Equal("", init.GetValue("Launch51"));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ToolButtonSetsTheToolToStartAtBoot()
        {
            using (Tool.MainBoardCheck.Main form = new Tool.MainBoardCheck.Main())
            {
                // The handler is private, so reflection calls it with the form as sender.
                typeof(Tool.MainBoardCheck.Main).GetMethod("btnTool_Tapped", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(form, new object[] { form, EventArgs.Empty });
            }
            using (RegistryKey init = Registry.LocalMachine.OpenSubKey("init"))
                Assert.EndsWith("Tool.MBoardCheck.exe", (string)init.GetValue("Launch51"));
        }
    }
}
