/*
 * Test fixture that connects a Wgm110StandIn device to the program's COM1 through a pair of
 * pseudo-terminals from socat, then brings the WLAN module up through WifiModule.Entity.Initial.
 * The order of steps matters: both links must exist before COM1 is pointed at one, and the
 * networks must be added before start-up. Dispose undoes the steps in reverse.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using VALDENOR.Core.Settings;
using VALDENOR.Stubs.WGM110;
using VALDENOR.Wlan.WGM110;
using Xunit;

namespace VALDENOR.Tests
{
    /// <summary>
    /// The WLAN module as the external module: a WGM110 stand-in on a socat pseudo-terminal that
    /// coredll's COM1 opens, with the networks given, brought up by WifiModule's own start-up.
    /// </summary>
    public class WifiModuleOnCom1 : IDisposable
    {
        /// <summary>
        /// A new folder for each fixture, so each fixture's terminal links get their own paths.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "wlan-" + Guid.NewGuid().ToString("N"));
        public readonly Wgm110StandIn Device;
        private readonly Process socat;
        /// <summary>
        /// Read when the fixture is built, before the constructor sets WLAN, so Dispose can put the
        /// old value back.
        /// </summary>
        private readonly ExternalModuleType oldModule = VALDENORHost.ExternalModule;

        public WifiModuleOnCom1(params Wgm110StandIn.Network[] networks)
        {
            Directory.CreateDirectory(Folder);
            string hostEnd = Path.Combine(Folder, "com1"), moduleEnd = Path.Combine(Folder, "module");
            socat = Process.Start(new ProcessStartInfo("socat",
                "pty,raw,echo=0,link=" + hostEnd + " pty,raw,echo=0,link=" + moduleEnd) { UseShellExecute = false });
            // Waits up to 50 × 100 ms = 5 s for socat to create both links, and carries on even if
            // they have not appeared.
            for (int i = 0; i < 50 && !(File.Exists(hostEnd) && File.Exists(moduleEnd)); i++) Thread.Sleep(100);
            Environment.SetEnvironmentVariable("VALDENOR_COM1", hostEnd);
            VALDENORHost.ExternalModule = ExternalModuleType.WLAN;
            Device = new Wgm110StandIn(moduleEnd);
            Device.Networks.AddRange(networks);
            Assert.True(WifiModule.Entity.Initial(true));
        }

        public void Dispose()
        {
            WifiModule.Entity.UnInitialize();
            Device.Dispose();
            VALDENORHost.ExternalModule = oldModule;
            socat.Kill();
            socat.WaitForExit();
            Directory.Delete(Folder, true);
        }
    }
}
