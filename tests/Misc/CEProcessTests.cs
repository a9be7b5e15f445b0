/*
 * Starts a real process from a copy of /bin/sleep and checks CEProcess against it. CEProcess must
 * find the process from a device-style path with backslashes and an .exe suffix, report its id,
 * kill it by file name and then report it gone.
 */
using System;
using System.Diagnostics;
using System.IO;
using SelreFen.Diagnostics;
using Xunit;

namespace VALDENOR.Tests
{
    public class CEProcessTests
    {
        [Fact]
        public void FindsAndKillsAProgramNamedByDevicePath()
        {
            // A copy of sleep under a name longer than Linux's 15-character process names.
            string exe = Path.Combine(Path.GetTempPath(), "ceprocess_test_sleeper");
            // The copy overwrites any file left from an earlier run, and chmod makes it
            // executable.
            File.Copy("/bin/sleep", exe, true);
            Process.Start("chmod", "+x " + exe).WaitForExit();
            Process child = Process.Start(exe, "30");
            try
            {
                IntPtr id;
                Assert.True(CEProcess.IsRunning(@"\FlashDisk\VALDENOR\ceprocess_test_sleeper.exe", out id));
                Assert.Equal(child.Id, id.ToInt32());
                Assert.True(CEProcess.Kill("ceprocess_test_sleeper.exe"));
                Assert.False(CEProcess.IsRunning("ceprocess_test_sleeper"));
                // A second Kill, once no such process runs, returns false.
                Assert.False(CEProcess.Kill("ceprocess_test_sleeper"));
            }
            finally
            {
                // Ends the child if an assertion failed before CEProcess killed it.
                if (!child.HasExited) child.Kill();
            }
        }
    }
}
