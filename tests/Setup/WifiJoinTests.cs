using System.Threading;
using VALDENOR.Core.Settings.Configs;
using VALDENOR.Stubs.WGM110;
using VALDENOR.Wlan.WGM110;
using Xunit;

namespace VALDENOR.Tests
{
    /// <summary>
    /// The Wi-Fi screen's join (AccessPointsForm: Connect, then WlanConnectingForm waits up to 5.5 s
    /// for the Connected state) through the WGM110 stand-in on coredll's COM1.
    /// </summary>
    public class WifiJoinTests
    {
        [Fact]
        public void ScreenJoinWhileJoinedEndsConnectedEveryTime()
        {
            using (new WifiModuleOnCom1(new Wgm110StandIn.Network { Ssid = "Lab-AP" }))
            {
                WLANSettings.LastSSIDName = "Lab-AP";
                WLANSettings.LastPassword = "secret1";
                Assert.True(WifiModule.Entity.Open(WLANSettings.DefaultStaticIP, WLANSettings.DefaultStaticNetmask,
                    WLANSettings.DefaultStaticGateway, true, "Lab-AP", "secret1"));
                for (int i = 0; i < 50 && !WifiModule.Entity.Connected; i++) Thread.Sleep(100);
                // The screen's Connect while a join is up (e.g. the start's own join landed after the
                // screen's scan) drops it first; the module then reports the disconnection, which
                // starts the module's retry as well.
                for (int attempt = 0; attempt < 5; attempt++)
                {
                    Assert.True(WifiModule.Entity.Connect("Lab-AP", "secret1"));
                    for (int tick = 0; tick < 11 && WifiModule.Entity.ModuleState != WifiModuleState.Connected; tick++) Thread.Sleep(500);
                    Assert.Equal(WifiModuleState.Connected, WifiModule.Entity.ModuleState);
                    Thread.Sleep(1500);
                    Assert.True(WifiModule.Entity.Connected);
                    Assert.False(WifiModule.Entity.IsRetryOn);
                }
            }
        }

        [Fact]
        public void JoinAfterTheModuleIsTurnedOffAndOnEndsConnected()
        {
            // WLAN off and on again (CommClients.InitialWGM110) while joined to a network whose name
            // is not plain ASCII: each join ends connected.
            Wgm110StandIn.Network network = new Wgm110StandIn.Network { Ssid = "Caf\u00e9-Lab" };
            for (int round = 0; round < 2; round++)
                using (new WifiModuleOnCom1(network))
                {
                    Assert.True(WifiModule.Entity.Open(WLANSettings.DefaultStaticIP, WLANSettings.DefaultStaticNetmask,
                        WLANSettings.DefaultStaticGateway, true, network.Ssid, "secret1"));
                    for (int tick = 0; tick < 11 && WifiModule.Entity.ModuleState != WifiModuleState.Connected; tick++) Thread.Sleep(500);
                    Assert.Equal(WifiModuleState.Connected, WifiModule.Entity.ModuleState);
                }
        }
    }
}
