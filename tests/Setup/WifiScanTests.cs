using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using VALDENOR.Stubs.WGM110;
using VALDENOR.UI.Setup.Communication;
using VALDENOR.Wlan.WGM110;
using Xunit;

namespace VALDENOR.Tests
{
    /// <summary>
    /// The setup's access point list scans through the WLAN module: a WGM110 stand-in on a socat
    /// pseudo-terminal that coredll's COM1 opens. Run under Xvfb.
    /// </summary>
    public class WifiScanTests
    {
        [Fact]
        public void AccessPointListShowsTheNetworksTheModuleFinds()
        {
            // The same network seen on a second access point is listed once.
            using (new WifiModuleOnCom1(new Wgm110StandIn.Network { Ssid = "Lab-AP", Rssi = -42 },
                new Wgm110StandIn.Network { Ssid = "Lab-AP", Rssi = -80, Bssid = new byte[] { 2, 0, 0, 0, 0, 2 } },
                new Wgm110StandIn.Network { Ssid = "Guest", Rssi = -71, Bssid = new byte[] { 2, 0, 0, 0, 0, 1 } }))
            using (AccessPointsForm form = new AccessPointsForm())
            {
                form.Show();
                List<wifi_msg_sme_scan_sort_result_evt_t> shown = (List<wifi_msg_sme_scan_sort_result_evt_t>)typeof(AccessPointsForm)
                    .GetField("_accessPoints", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                for (int i = 0; i < 100 && shown.Count < 2; i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(50);
                }
                Assert.Equal(new[] { "Lab-AP", "Guest" }, shown.Select(a => a.SSID).ToArray());
            }
        }
    }
}
