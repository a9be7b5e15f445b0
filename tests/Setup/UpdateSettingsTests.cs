using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using VALDENOR.RemoteUpdater;
using VALDENOR.Resources;
using VALDENOR.Stubs.WGM110;
using VALDENOR.UI.Setup.Service.Update;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;
using Xunit;

namespace VALDENOR.Tests
{
    /// <summary>
    /// The update screen with the Wi-Fi module: its check finds the version the update server stand-in offers, and
    /// the version row's button downloads it. Runs under Xvfb.
    /// </summary>
    public class UpdateSettingsTests
    {
        static void Tap(Control control)
        {
            typeof(ucBaseControl).GetMethod("OnTap", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { new GestureEventArgs(20, 20) });
        }

        [Fact]
        public void CheckOnTheUpdateScreenShowsTheOfferedVersionAndItsButtonDownloadsIt()
        {
            StringsManager.SetCurrentLanguage(VALDENOR.Core.Helper.GetCurrentLanguageName());
            using (WifiModuleOnCom1 wifi = new WifiModuleOnCom1(new Wgm110StandIn.Network { Ssid = "Lab-AP" }))
            {
                RemoteUpdateOverWifiTests.OfferOverWifi(wifi, "VALDENOR_99.2.0.pgcupdate", new byte[1500]);
                using (UpdateSettingsForm form = new UpdateSettingsForm())
                {
                    form.Show();
                    Tap(form.Controls["liCheckVersion"]);
                    ucListItem version = (ucListItem)form.Controls["liVersionInfo"];
                    Assert.True(version.Visible);
                    Assert.Equal("V 99.2.0", version.HeadText);

                    Tap(version.Controls.OfType<ucIconButton>().Single());
                    ucProgressBar progress = version.Controls.OfType<ucProgressBar>().Single();
                    // The bar turns to the finished download's colour when the row shows the package as downloaded.
                    for (int i = 0; i < 300 && progress.TextColor != Color.FromArgb(0xB4, 0xE6, 0x1E); i++)
                    {
                        Application.DoEvents();
                        Thread.Sleep(100);
                    }
                    Assert.Equal(RemoteDownloadState.Downloaded, Updater.Entity.DownloadState);
                    Assert.Equal(Color.FromArgb(0xB4, 0xE6, 0x1E), progress.TextColor);
                }
                // The downloaded package stays for the next start; the other tests' checks start without it.
                Directory.Delete(Updater.Entity.DownloadFileFolderPath, true);
            }
        }
    }
}
