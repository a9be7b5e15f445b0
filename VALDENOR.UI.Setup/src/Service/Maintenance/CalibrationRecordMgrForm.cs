/*
 * A full-screen maintenance menu offers calibration record lists, each opened as a modal dialog
 * for one record folder with the role given at construction. The designer lays out three tappable
 * items. The constructor then sets the localized title, attaches a back menu bar and hides the
 * electric item unless the host setting enables it. Choosing back sets DialogResult to Abort,
 * which closes the form when it is shown modally.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Core;
using Settings = VALDENOR.Core.Settings;
using VALDENOR.Windows.Helper;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Controls;
using VALDENOR.UI.Setup.Service.Calibration;
using VALDENOR.UI.Components;

namespace VALDENOR.UI.Setup.Service.Maintenance
{
    public partial class CalibrationRecordMgrForm : ucForm
    {
        Image _background = Resources.ImagesManager.MainScreen.BackGround;
        VALDENOR.UI.Components.ucMainMenuBar _menuBar = null;
        /// <summary>
        /// Passed unchanged to every records dialog opened from this menu.
        /// </summary>
        SelreFen.Application.Core.CalibrationRole _role;

        public CalibrationRecordMgrForm(SelreFen.Application.Core.CalibrationRole role)
        {
            InitializeComponent();

            // Layout stays suspended while the title, menu bar and visibility change, and is
            // resumed without forcing an immediate layout pass.
            SuspendLayout();
            this.titleBar.Title = Resources.StringsManager.GetString("Maintenance_CalibrationRecord");
            this.titleBar.Style = VALDENOR.UI.Components.TitleBarStyle.CloudBlue;
            this.titleBar.Tapped += new System.EventHandler(this.titleBar_Tapped);

            _menuBar = new ucMainMenuBar(Resources.ImagesManager.General.Back);
            // The back button calls btnMenu, which ends the form with Abort.
            _menuBar.OnbtnMenuTapped = this.btnMenu;
            _menuBar.Parent = this;

            _role = role;

            // Only the electric item depends on a setting; the IPM and ATM items always show.
            liElectric.Visible = Settings.VALDENORHost.ElectricEnable;
            ResumeLayout(false);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Base OnPaint is not called, so drawing is limited to the background image and the
            // ArcForm bitmaps.
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, this.ClientRectangle, this.ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }

        private void liElectric_Tapped(object sender, EventArgs e)
        {
            // The dialog takes its title from the tapped item's head text, and using disposes it
            // once ShowDialog returns.
            using (CalibrationRecordsForm f = new CalibrationRecordsForm(liElectric.HeadText, Calibration.CalibrationRecordManager.ElectricCaliRecordFolder, _role))
            {
                f.ShowDialog();
            }
        }

        private void liIPM_Tapped(object sender, EventArgs e)
        {
            using (CalibrationRecordsForm f = new CalibrationRecordsForm(liIPM.HeadText, Calibration.CalibrationRecordManager.IPMCaliRecordFolder, _role))
            {
                f.ShowDialog();
            }
        }

        private void liBMP_Tapped(object sender, EventArgs e)
        {
            using (CalibrationRecordsForm f = new CalibrationRecordsForm(liBMP.HeadText, Calibration.CalibrationRecordManager.BMPCaliRecordFolder, _role))
            {
                f.ShowDialog();
            }
        }

        private void btnMenu()
        {
            this.DialogResult = DialogResult.Abort;
        }
        private void titleBar_Tapped(object sender, EventArgs e)
        {
            // When no control-center handler is registered, tapping the title bar does nothing.
            if (VALDENOR.UI.Components.ucTitleBar.OnCallControlCenter != null)
                VALDENOR.UI.Components.ucTitleBar.OnCallControlCenter(this);
        }
    }
}
