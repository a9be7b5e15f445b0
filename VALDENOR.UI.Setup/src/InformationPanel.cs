/*
 * Builds a read-only product information page listing the host's serial number and software
 * version, the pressure module's serial number, range and firmware version, and, when enabled, the
 * Bluetooth and WLAN firmware versions. Every value is read once while the constructor builds the
 * controls. Each title and row is placed directly below the control before it, so the order in
 * which they are created fixes the layout. A communication section is added only when Bluetooth or
 * the external WLAN module is enabled.
 */
using System.Drawing;
using System.Windows.Forms;


using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;

using VALDENOR.Core.Settings;

using VALDENOR.BGM111;

using VALDENOR.Wlan.WGM110;

using VALDENOR.Resources;

using PM = VALDENOR.Module.Pressure;

namespace VALDENOR.UI.Setup
{
    public class InformationPanel : ucSetupPanel
    {
        /// <summary>
        /// Child controls are kept as fields. The communication title and rows stay null unless
        /// their settings flags are set when InitListitem runs.
        /// </summary>
        private ucLabel lblSystemInfoTitle = null;
        private ucListItem liSN = null;
        private ucListItem liAppVersion = null;

        private ucLabel lblPModuleTitle = null;
        private ucListItem liPModuleSN = null;
        private ucListItem liPModuleRange = null;
        private ucListItem liPModuleAccuracy = null;
        private ucListItem liPModuleVersion = null;

        private ucLabel lblCommModuleTitle = null;
        private ucListItem liBTVersion = null;
        private ucListItem liWLANVersion = null;

        public InformationPanel()
        {
            // Layout is suspended while the children are added. Passing false to ResumeLayout
            // resumes layout without forcing an immediate layout pass.
            this.SuspendLayout();
            InitListitem();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Every control is 500 wide, with titles 60 tall and rows 80 tall. Stacked by Bottom, the
        /// system title spans 0–60, the serial number row 60–140 and the app version row 140–220.
        /// The pressure title starts at 240 after a 20-pixel gap, its three rows span 300–540, and
        /// the wireless title then starts at 560.
        /// </summary>
        private void InitListitem()
        {
            //System info title
            lblSystemInfoTitle = new ucLabel();
            lblSystemInfoTitle.Location = new Point(0, 0);
            lblSystemInfoTitle.Size = new Size(500, 60);
            lblSystemInfoTitle.Transparent = false;
            lblSystemInfoTitle.BackColor = VALDENOR.Resources.ThemesManager.Theme.LableTitleBackColor;
            lblSystemInfoTitle.Text = StringsManager.GetString("Information_SystemInfo");
            // Setting Parent adds the label to this panel's controls, which is what makes it
            // visible here.
            lblSystemInfoTitle.Parent = this;

            //liSN
            liSN = new ucListItem() { ItemStyle = ListItemStyle.LiquidSimple };
            liSN.Size = new Size(500, 80);
            // The Y position comes from the previous control's Bottom, so that control must
            // already be sized and placed.
            liSN.Location = new Point(0, lblSystemInfoTitle.Bottom);
            liSN.HeadText = StringsManager.GetString("SN");
            liSN.TailText = Core.Settings.VALDENORHost.SerialNumber;
            liSN.Parent = this;
            //liAppVersion
            liAppVersion = new ucListItem() { ItemStyle = ListItemStyle.LiquidSimple };
            liAppVersion.Size = new Size(500, 80);
            liAppVersion.Location = new Point(0, liSN.Bottom);
            liAppVersion.HeadText = StringsManager.GetString("Information_System_Software_Version");
            liAppVersion.TailText = Core.Settings.VALDENORHost.AppVersion.ToString();
            liAppVersion.Parent = this;
            //Pressure Module title
            lblPModuleTitle = new ucLabel();
            // The extra 20 pixels separate the pressure module section from the system section
            // above it.
            lblPModuleTitle.Location = new Point(0, liAppVersion.Bottom + 20);
            lblPModuleTitle.Size = new Size(500, 60);
            lblPModuleTitle.Transparent = false;
            lblPModuleTitle.BackColor = VALDENOR.Resources.ThemesManager.Theme.LableTitleBackColor;
            lblPModuleTitle.Text = StringsManager.GetString("Information_ModuleInfo");
            lblPModuleTitle.Parent = this;
            //liPModuleSN
            liPModuleSN = new ucListItem() { ItemStyle = ListItemStyle.LiquidSimple };
            liPModuleSN.Size = new Size(500, 80);
            liPModuleSN.Location = new Point(0, lblPModuleTitle.Bottom);
            liPModuleSN.HeadText = StringsManager.GetString("Model_SerialNumber");
            // The pressure module's serial number, range and firmware text are taken from
            // IPM.Entity at construction and are not updated later in this class.
            liPModuleSN.TailText = VALDENOR.Module.Pressure.IPM.Entity.SN;
            liPModuleSN.Parent = this;
            //liPModuleRange
            liPModuleRange = new ucListItem() { ItemStyle = ListItemStyle.LiquidSimple };
            liPModuleRange.Size = new Size(500, 80);
            liPModuleRange.Location = new Point(0, liPModuleSN.Bottom);
            liPModuleRange.HeadText = StringsManager.GetString("Model_Range");
            liPModuleRange.TailText = VALDENOR.Module.Pressure.IPM.Entity.PRange.RangeText;
            liPModuleRange.Parent = this;
            //liPModuleVersion
            liPModuleVersion = new ucListItem() { ItemStyle = ListItemStyle.LiquidSimple };
            liPModuleVersion.Size = new Size(500, 80);
            liPModuleVersion.Location = new Point(0, liPModuleRange.Bottom);
            liPModuleVersion.HeadText = StringsManager.GetString("Model_FirmwareVersion");
            liPModuleVersion.TailText = VALDENOR.Module.Pressure.IPM.Entity.SWVersion.Text;
            liPModuleVersion.Parent = this;


            // The wireless section is created when either flag is true. If both are false, its
            // title and both rows remain null.
            if (Core.Settings.VALDENORHost.BTEnable || Core.Settings.VALDENORHost.IsExternalModuleWLAN)
            {
                //Comm Module title
                lblCommModuleTitle = new ucLabel();
                lblCommModuleTitle.Location = new Point(0, liPModuleVersion.Bottom + 20);
                lblCommModuleTitle.Size = new Size(500, 60);
                lblCommModuleTitle.Transparent = false;
                lblCommModuleTitle.BackColor = VALDENOR.Resources.ThemesManager.Theme.LableTitleBackColor;
                lblCommModuleTitle.Text = StringsManager.GetString("Information_WirelessModule");
                lblCommModuleTitle.Parent = this;

                // nListItemTop holds the next free Y position, so the WLAN row moves up when
                // Bluetooth is disabled. With the title ending at 620 and Bluetooth on, the
                // Bluetooth row spans 620–700 and WLAN starts at 700. With Bluetooth off, WLAN
                // starts at 620.
                int nListItemTop = lblCommModuleTitle.Bottom;
                if (Core.Settings.VALDENORHost.BTEnable)
                {
                    //liBTVersion
                    liBTVersion = new ucListItem() { ItemStyle = ListItemStyle.LiquidSimple };
                    liBTVersion.Size = new Size(500, 80);
                    liBTVersion.Location = new Point(0, nListItemTop);
                    liBTVersion.HeadText = StringsManager.GetString("Information_Bluetooth");
                    // The Bluetooth firmware version comes from the BLEService singleton.
                    liBTVersion.TailText = BLEService.Instance.FirmwareVersion;
                    liBTVersion.Parent = this;

                    nListItemTop = liBTVersion.Bottom;
                }

                if (Core.Settings.VALDENORHost.IsExternalModuleWLAN)
                {
                    //liWlanVersion
                    liWLANVersion = new ucListItem() { ItemStyle = ListItemStyle.LiquidSimple };
                    liWLANVersion.Size = new Size(500, 80);
                    liWLANVersion.Location = new Point(0, nListItemTop);
                    liWLANVersion.HeadText = StringsManager.GetString("Information_WIFI");
                    liWLANVersion.TailText = WifiModule.Entity.SWVersion;
                    liWLANVersion.Parent = this;
                }
            }
        }

        /// <summary>
        /// The title comes from the localized string key, so it follows the current language.
        /// </summary>
        public override string GetTitle()
        {
            return StringsManager.GetString("Setup_ProductInfo");
        }

        /// <summary>
        /// This override always returns false.
        /// </summary>
        public override bool Back()
        {
            return false;
        }

        /// <summary>
        /// Nothing is released here. The child controls are all parented to this panel.
        /// </summary>
        public override void DisposeOnClose()
        {
        }

    }
}
