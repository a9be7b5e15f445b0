/*
 * Runs the InitialRegistry program's entry point in this process with a semicolon-separated
 * argument and inspects the registry it writes. Each run first deletes the USB serial class and
 * clock keys, so a test sees only what that run created. The tests cover a full run with USB
 * vendor and product ids, a board whose Ident key lacks BoardVersion, and an empty argument that
 * must write neither key.
 */
using Microsoft.Win32;
using SelreFen.OS.Platform;
using Xunit;

namespace VALDENOR.Tests
{
    public class InitialRegistryTests
    {
        const string SerialClassKey = @"Drivers\USB\FunctionDrivers\Serial_Class";
        const string ClockKey = @"Software\Microsoft\Clock";

        static void RunInitialRegistry(string arg)
        {
            // The false argument makes a missing key no error, so the first run on a fresh
            // registry works.
            Registry.LocalMachine.DeleteSubKeyTree(SerialClassKey, false);
            Registry.LocalMachine.DeleteSubKeyTree(ClockKey, false);
            // Main is reached through the assembly of a type it contains; the string array is
            // wrapped in an object[] because Invoke takes one element per parameter.
            typeof(global::App.InitialRegistry.RegistryHelper).Assembly.EntryPoint.Invoke(null, new object[] { new string[] { arg } });
        }

        [Fact]
        public void WritesTheSettingsAndTheUsbIds()
        {
            RunInitialRegistry("InitialRegistry=TRUE;VID=1234;PID=5678");
            ushort vid, pid;
            // USBFn reads back the ids the run stored from VID=1234 and PID=5678.
            USBFn.GetVIDPID(out vid, out pid);
            Assert.Equal(1234, vid);
            Assert.Equal(5678, pid);
            using (RegistryKey clock = Registry.LocalMachine.OpenSubKey(ClockKey))
                Assert.Equal(0, clock.GetValue("AutoDST"));
            // The FTP user comes after the connection credentials (ntlmssp.dll).
            using (RegistryKey ftp = Registry.LocalMachine.OpenSubKey(@"Comm\FTPD"))
                Assert.Equal("selveno", ftp.GetValue("UserList"));
        }

        [Fact]
        public void ABoardWithoutABoardVersionStillGetsItsSettings()
        {
            using (RegistryKey ident = Registry.LocalMachine.OpenSubKey("Ident", true))
            {
                // Kept so finally can write it back and later tests see the board unchanged.
                object boardVersion = ident.GetValue("BoardVersion");
                ident.DeleteValue("BoardVersion");
                try
                {
                    RunInitialRegistry("InitialRegistry=TRUE");
                    // The time zone step comes after the board's USB host step.
                    using (RegistryKey clock = Registry.LocalMachine.OpenSubKey(ClockKey))
                        Assert.Equal(0, clock == null ? null : clock.GetValue("AutoDST"));
                }
                finally
                {
                    ident.SetValue("BoardVersion", boardVersion);
                }
            }
        }

        [Fact]
        public void AnEmptyArgumentWritesNothing()
        {
            // Without InitialRegistry=TRUE the run must leave both deleted keys absent.
            RunInitialRegistry("");
            Assert.Null(Registry.LocalMachine.OpenSubKey(SerialClassKey));
            Assert.Null(Registry.LocalMachine.OpenSubKey(ClockKey));
        }
    }
}
