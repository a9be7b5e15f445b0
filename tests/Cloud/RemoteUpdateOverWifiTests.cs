/*
 * Runs the remote updater end to end against a local HTTP server reached through the WGM110 module
 * on COM1. Each Fact builds a WifiModuleOnCom1 for Lab-AP, then OfferOverWifi writes a package
 * file, starts a server on a free loopback port, points UpdateProfile at it and joins the network.
 * The Facts drive the shared Updater.Entity by assigning DownloadState and polling it, then
 * compare the file under DownloadFileFolderPath with the offered bytes.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using VALDENOR.Core.Settings;
using VALDENOR.Core.Settings.Configs;
using VALDENOR.RemoteUpdater;
using VALDENOR.Stubs.UpdateServer;
using VALDENOR.Stubs.WGM110;
using VALDENOR.Wlan.WGM110;
using Xunit;

namespace VALDENOR.Tests
{
    /// <summary>
    /// The remote updater checks and downloads through the Wi-Fi module: the WGM110 stand-in on a
    /// socat pseudo-terminal (coredll's COM1), whose TCP calls reach the update server stand-in on 127.0.0.1.
    /// </summary>
    public class RemoteUpdateOverWifiTests
    {
        /// <summary>Each case starts as a device that keeps no package: its last check found the version it runs.</summary>
        public RemoteUpdateOverWifiTests()
        {
            // xUnit builds a new instance for every Fact, so this runs before each one and resets
            // the DownloadState the previous Fact left on the shared Updater.Entity.
            Updater.Entity.DownloadState = Updater.Entity.CheckVersion(new UpdateInfo { VersionCode = VALDENORHost.AppVersion.ToString() });
        }

        /// <summary>Serves the package from an update server stand-in the profile points at, and joins Lab-AP.</summary>
        internal static void OfferOverWifi(WifiModuleOnCom1 wifi, string fileName, byte[] package)
        {
            // The server built below is given wifi.Folder, and the VALDENOR_<version>.pgcupdate
            // name carries the offered version: the first Fact reads 99.1.0 back from such a file.
            File.WriteAllBytes(Path.Combine(wifi.Folder, fileName), package);
            // Binding to port 0 lets the OS pick a free loopback port; the listener is stopped at
            // once so the server can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            new UpdateServerStandIn(wifi.Folder, port);
            // UpdateProfile is static, so these settings send every later request of
            // Updater.Entity to the local server; host and port must match the server's.
            UpdateProfile.RemoteURL = "http://127.0.0.1";
            UpdateProfile.RemotePort = port;
            // The SSID must match the network the Fact gave WifiModuleOnCom1.
            Assert.True(WifiModule.Entity.Open(WLANSettings.DefaultStaticIP, WLANSettings.DefaultStaticNetmask,
                WLANSettings.DefaultStaticGateway, true, "Lab-AP", "secret1"));
            // Polls Connected every 100 ms, at most 50 times (5 s).
            for (int i = 0; i < 50 && !WifiModule.Entity.Connected; i++) Thread.Sleep(100);
        }

        [Fact]
        public void UpdateCheckFindsTheOfferedVersionAndDownloadsItsPackage()
        {
            using (WifiModuleOnCom1 wifi = new WifiModuleOnCom1(new Wgm110StandIn.Network { Ssid = "Lab-AP" }))
            {
                byte[] package = new byte[2500];
                new Random(7).NextBytes(package);
                OfferOverWifi(wifi, "VALDENOR_99.1.0.pgcupdate", package);

                UpdateInfo offer = Updater.Entity.RequestRemotePackInfo();
                Assert.Equal("99.1.0", offer.VersionCode);
                // 99.1.0 differs from the running version, so CheckVersion yields WaitingToStart;
                // like every Fact here, the result is assigned to DownloadState.
                Updater.Entity.DownloadState = Updater.Entity.CheckVersion(offer);
                Assert.Equal(RemoteDownloadState.WaitingToStart, Updater.Entity.DownloadState);
                // Assigning Downloading is the only step between the check and the poll, so this
                // state change starts the fetch.
                Updater.Entity.DownloadState = RemoteDownloadState.Downloading;
                for (int i = 0; i < 300 && Updater.Entity.DownloadState != RemoteDownloadState.Downloaded; i++) Thread.Sleep(100);
                Assert.Equal(RemoteDownloadState.Downloaded, Updater.Entity.DownloadState);
                // The download lands under the fixed name VALDENOR.VALDENORUpdate, whatever the
                // served file was called; a byte-for-byte match shows every part arrived in order.
                Assert.Equal(package, File.ReadAllBytes(Updater.Entity.DownloadFileFolderPath + "\\VALDENOR.VALDENORUpdate"));
            }
        }

        [Fact]
        public void APackageOneByteShortOfWholePartsIsDownloaded()
        {
            using (WifiModuleOnCom1 wifi = new WifiModuleOnCom1(new Wgm110StandIn.Network { Ssid = "Lab-AP" }))
            {
                // Its last part is 1023 bytes.
                byte[] package = new byte[2047];
                // 2047 = 1024 + 1023: one whole kilobyte and a tail one byte short of another.
                new Random(17).NextBytes(package);
                OfferOverWifi(wifi, "VALDENOR_99.1.0.pgcupdate", package);
                Updater.Entity.DownloadState = Updater.Entity.CheckVersion(Updater.Entity.RequestRemotePackInfo());
                Updater.Entity.DownloadState = RemoteDownloadState.Downloading;
                for (int i = 0; i < 300 && Updater.Entity.DownloadState != RemoteDownloadState.Downloaded; i++) Thread.Sleep(100);
                Assert.Equal(RemoteDownloadState.Downloaded, Updater.Entity.DownloadState);
                Assert.Equal(package, File.ReadAllBytes(Updater.Entity.DownloadFileFolderPath + "\\VALDENOR.VALDENORUpdate"));
            }
        }

        [Fact]
        public void ADownloadWhoseHashDoesNotMatchIsFetchedAgainFromTheStart()
        {
            using (WifiModuleOnCom1 wifi = new WifiModuleOnCom1(new Wgm110StandIn.Network { Ssid = "Lab-AP" }))
            {
                byte[] package = new byte[2500];
                new Random(9).NextBytes(package);
                OfferOverWifi(wifi, "VALDENOR_99.1.0.pgcupdate", package);
                Updater.Entity.DownloadState = Updater.Entity.CheckVersion(Updater.Entity.RequestRemotePackInfo());
                // The first kilobyte was received damaged before the download was paused.
                string packPath = Updater.Entity.DownloadFileFolderPath + "\\VALDENOR.VALDENORUpdate";
                // Writes 1024 zero bytes to the target before the download starts, so the updater
                // finds a partial file whose content cannot match the package.
                File.WriteAllBytes(packPath, new byte[1024]);
                Updater.Entity.DownloadState = RemoteDownloadState.Downloading;
                for (int i = 0; i < 300 && Updater.Entity.DownloadState != RemoteDownloadState.Downloaded; i++) Thread.Sleep(100);
                Assert.Equal(RemoteDownloadState.Downloaded, Updater.Entity.DownloadState);
                // Equality with the served package shows the zero bytes were not kept: the file
                // was rebuilt from byte 0 rather than appended to.
                Assert.Equal(package, File.ReadAllBytes(packPath));
            }
        }

        [Fact]
        public void ACheckDuringADownloadLetsItFinish()
        {
            using (WifiModuleOnCom1 wifi = new WifiModuleOnCom1(new Wgm110StandIn.Network { Ssid = "Lab-AP" }))
            {
                // 400000 bytes make the download long enough that the check below runs while it is
                // still in progress.
                byte[] package = new byte[400000];
                new Random(11).NextBytes(package);
                OfferOverWifi(wifi, "VALDENOR_99.1.0.pgcupdate", package);
                UpdateInfo offer = Updater.Entity.RequestRemotePackInfo();
                Updater.Entity.DownloadState = Updater.Entity.CheckVersion(offer);
                Updater.Entity.DownloadState = RemoteDownloadState.Downloading;
                // Waits up to 10 s for DownloadedPercent to leave 0, that is, for the first data
                // to arrive.
                for (int i = 0; i < 100 && Updater.Entity.DownloadedPercent == 0f; i++) Thread.Sleep(100);
                // The hourly check of the same offer finds the package still being fetched.
                Assert.Equal(RemoteDownloadState.WaitingToStart, Updater.Entity.CheckVersion(offer));
                // The check's result was only asserted, not assigned, so DownloadState stays
                // Downloading and this waits up to 60 s for Downloaded.
                for (int i = 0; i < 600 && Updater.Entity.DownloadState != RemoteDownloadState.Downloaded; i++) Thread.Sleep(100);
                Assert.Equal(RemoteDownloadState.Downloaded, Updater.Entity.DownloadState);
                Assert.Equal(package, File.ReadAllBytes(Updater.Entity.DownloadFileFolderPath + "\\VALDENOR.VALDENORUpdate"));
            }
        }

        [Fact]
        public void APauseWhileAPartIsAwaitedLetsTheDownloadResume()
        {
            using (WifiModuleOnCom1 wifi = new WifiModuleOnCom1(new Wgm110StandIn.Network { Ssid = "Lab-AP" }))
            {
                byte[] package = new byte[400000];
                new Random(13).NextBytes(package);
                OfferOverWifi(wifi, "VALDENOR_99.1.0.pgcupdate", package);
                Updater.Entity.DownloadState = Updater.Entity.CheckVersion(Updater.Entity.RequestRemotePackInfo());
                Updater.Entity.DownloadState = RemoteDownloadState.Downloading;
                for (int i = 0; i < 100 && Updater.Entity.DownloadedPercent == 0f; i++) Thread.Sleep(100);
                // The server stops answering for a while, so the user pauses while the next part is awaited.
                string served = Path.Combine(wifi.Folder, "VALDENOR_99.1.0.pgcupdate");
                // Moving the served file away leaves the server nothing to send; the one-second
                // sleep keeps the updater's request for the next part pending.
                File.Move(served, served + ".away");
                Thread.Sleep(1000);
                Updater.Entity.DownloadState = RemoteDownloadState.Downloading_Pause;
                File.Move(served + ".away", served);
                // The resumed download opens the package for append again, as here.
                string packPath = Updater.Entity.DownloadFileFolderPath + "\\VALDENOR.VALDENORUpdate";
                File.Open(packPath, FileMode.Append, FileAccess.Write, FileShare.Read).Close();
                // Resuming must continue from what is already in the pack file; the final
                // comparison shows nothing was lost or duplicated across the pause.
                Updater.Entity.DownloadState = RemoteDownloadState.Downloading;
                for (int i = 0; i < 600 && Updater.Entity.DownloadState != RemoteDownloadState.Downloaded; i++) Thread.Sleep(100);
                Assert.Equal(RemoteDownloadState.Downloaded, Updater.Entity.DownloadState);
                Assert.Equal(package, File.ReadAllBytes(packPath));
            }
        }

        [Fact]
        public void AutoCheckThatFindsTheRunningVersionStartsNoDownload()
        {
            using (WifiModuleOnCom1 wifi = new WifiModuleOnCom1(new Wgm110StandIn.Network { Ssid = "Lab-AP" }))
            {
                // An earlier check left a newer version waiting; the server now offers the version the device runs.
                Updater.Entity.DownloadState = Updater.Entity.CheckVersion(new UpdateInfo { VersionCode = "99.0.0", HashCode = "", Size = 100 });
                // The 99.0.0 check above left WaitingToStart, the state the poll waits to leave;
                // now a 100-byte package is offered under the running version's own name.
                OfferOverWifi(wifi, "VALDENOR_" + VALDENORHost.AppVersion + ".pgcupdate", new byte[100]);
                // The automatic check is stopped after the poll so it does not carry on into later
                // Facts that share Updater.Entity.
                Updater.Entity.StartAutoCheck();
                for (int i = 0; i < 300 && Updater.Entity.DownloadState == RemoteDownloadState.WaitingToStart; i++) Thread.Sleep(100);
                Updater.Entity.StopAutoCheck();
                // Once the server offers the running version, the waiting 99.0.0 gives way to
                // IsTheLatestVersion.
                Assert.Equal(RemoteDownloadState.IsTheLatestVersion, Updater.Entity.DownloadState);
            }
        }
    }
}
