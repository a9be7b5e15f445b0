/*
 * Shows a two-row table of application and CDP module versions with Back and OK buttons, in one of
 * two modes chosen by the constructor. The ServiceVersionInfo constructor is the pre-update view:
 * it puts the instrument's version beside the package's version. The UpdateInfo constructor is the
 * post-update view: it puts the instrument's version beside a result mark from GetResult. Both
 * read the instrument's local versions from static ServiceVersionInfo fields that UpdateInfo
 * fills, so an UpdateInfo must be built first. OK and Back only set DialogResult for the caller.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR;
using VALDENOR.Resources.Themes;
using VALDENOR.UI.Components;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using SelreFen.JSON;
using SelreFen.IO.Profile;
namespace App.Updater
{
    public partial class UpdateInfomationNew : ucForm
    {
        private Image _background = VALDENOR.Resources.ImagesManager.MainScreen.BackGround_Circle;
        /// <summary>
        /// Built in code rather than by the designer. Both constructors give it the same first two
        /// columns, but the third column differs: package version in one, update result in the
        /// other.
        /// </summary>
        ucTable table = null;
        ucIconButton btnBack = null;
        ucIconButton btnOK = null;
        public UpdateInfomationNew(ServiceVersionInfo serviceInfo)
        {
            InitializeComponent();
            this.SuspendLayout();
            this.Image = _background;
            titleBar.Title = App.Updater.Resources.GetString("AppUpdate_UpdateInformation");
            //反推按钮
            btnBack = new ucIconButton();
            btnBack.Location = new System.Drawing.Point(0, 664);
            btnBack.Size = new System.Drawing.Size(395, 136);
            btnBack.TransParent = false;
            btnBack.Image = VALDENOR.Resources.ImagesManager.General.Back;
            btnBack.BackgroundImage = VALDENOR.Resources.ImagesManager.General.LeftButtonBackGround;
            btnBack.BackgroundImageActive = VALDENOR.Resources.ImagesManager.General.LeftButtonBackGroundActive;
            btnBack.IsUseLocationDrawBackbmp = false;
            btnBack.ImageRec = new System.Drawing.Rectangle(290, 35, 40, 40);
            btnBack.Parent = this;
            btnBack.Tapped += new System.EventHandler(this.btnBack_Tapped);
            //确定按钮
            btnOK = new ucIconButton();
            // Both modes use the same bottom layout: 395-wide buttons at x 0 and x 405 with a
            // 10-pixel gap, and y 664 plus height 136 meets the 800-pixel client height.
            btnOK.Location = new System.Drawing.Point(405, 664);
            btnOK.Size = new System.Drawing.Size(395, 136);
            btnOK.TransParent = false;
            btnOK.Image = VALDENOR.Resources.ImagesManager.General.Ok;
            btnOK.BackgroundImage = VALDENOR.Resources.ImagesManager.General.RightButtonBackGround;
            btnOK.BackgroundImageActive = VALDENOR.Resources.ImagesManager.General.RightButtonBackGroundActive;
            btnOK.IsUseLocationDrawBackbmp = false;
            btnOK.ImageRec = new System.Drawing.Rectangle(65, 35, 40, 40);
            btnOK.Parent = this;
            btnOK.Tapped += new System.EventHandler(this.btnOK_Tapped);

            table = new ucTable();
            table.BackColor = VALDENOR.Resources.ThemesManager.Theme.MainScreenBackColor;
            table.Location = new System.Drawing.Point(100, 200);
            table.Size = new System.Drawing.Size(600, 400);
            table.Parent = this;
            table.ColumnHeadHeight = 60;
            table.ColumnHeadAlwaysVisible = false;
            // Column widths 140 + 230 + 230 total 600, the table's full width, and placing it at x
            // 100 centers it in the 800-wide form.
            table.AddColumn("", 140 );
            table.AddColumn(string.Format("{0}", App.Updater.Resources.GetString("UpateVersion_Instrument")), 230);
            table.AddColumn(string.Format("{0}", App.Updater.Resources.GetString("Upate_Pacakge")), 230);
            // A package cell reads N/A unless the package carries an update for that part. In the
            // CDP row the instrument cell also reads N/A when no local CDP version was passed in.
            table.AddRow(80,App.Updater.Resources.GetString("AppUpdate_App"), ServiceVersionInfo.LocalAppVersion, serviceInfo.IsAppUpdate ? serviceInfo.AppVersion : "N/A");
            table.AddRow(130, App.Updater.Resources.GetString("AppUpdate_CDPModule"), string.IsNullOrEmpty(ServiceVersionInfo.LocalCDPModuleVersion) ? "N/A" : ServiceVersionInfo.LocalCDPModuleVersion, serviceInfo.IsCDPModuleUpdate ? serviceInfo.CDPModuleFWVersion : "N/A");
            this.ResumeLayout(false);
        }
        void btnOK_Tapped(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }
        void btnBack_Tapped(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }
        public UpdateInfomationNew(UpdateInfo updateInfo)
        {
            InitializeComponent();
            this.SuspendLayout();
            this.Image = _background;
            // Copies VersionInfo out of the struct; the copy supplies the update flags and package
            // versions for both rows.
            ServiceVersionInfo info = updateInfo.VersionInfo;
            titleBar.Title = App.Updater.Resources.GetString("AppUpdate_UpdateInformation");
            //反推按钮
            btnBack = new ucIconButton();
            btnBack.Location = new System.Drawing.Point(0, 664);
            btnBack.Size = new System.Drawing.Size(395, 136);
            btnBack.TransParent = false;
            btnBack.Image = VALDENOR.Resources.ImagesManager.General.Back;
            btnBack.BackgroundImage = VALDENOR.Resources.ImagesManager.General.LeftButtonBackGround;
            btnBack.BackgroundImageActive = VALDENOR.Resources.ImagesManager.General.LeftButtonBackGroundActive;
            btnBack.IsUseLocationDrawBackbmp = false;
            btnBack.ImageRec = new System.Drawing.Rectangle(290, 35, 40, 40);
            btnBack.Parent = this;
            btnBack.Tapped += new System.EventHandler(this.btnBack_Tapped);
            //确定按钮
            btnOK = new ucIconButton();
            btnOK.Location = new System.Drawing.Point(405, 664);
            btnOK.Size = new System.Drawing.Size(395, 136);
            btnOK.TransParent = false;
            btnOK.Image = VALDENOR.Resources.ImagesManager.General.Ok;
            btnOK.BackgroundImage = VALDENOR.Resources.ImagesManager.General.RightButtonBackGround;
            btnOK.BackgroundImageActive = VALDENOR.Resources.ImagesManager.General.RightButtonBackGroundActive;
            btnOK.IsUseLocationDrawBackbmp = false;
            btnOK.ImageRec = new System.Drawing.Rectangle(65, 35, 40, 40);
            btnOK.Parent = this;
            btnOK.Tapped += new System.EventHandler(this.btnOK_Tapped);

            table = new ucTable();
            table.BackColor = VALDENOR.Resources.ThemesManager.Theme.MainScreenBackColor;
            table.Location = new System.Drawing.Point(100, 200);
            table.Size = new System.Drawing.Size(600, 400);
            table.Parent = this;
            table.ColumnHeadHeight = 60;
            table.ColumnHeadAlwaysVisible = false;
            table.AddColumn("", 140 );
            table.AddColumn(string.Format("{0}", App.Updater.Resources.GetString("UpateVersion_Instrument")), 230);
            table.AddColumn(string.Format("{0}", App.Updater.Resources.GetString("Upate_Result")), 230);
            // After an update, the version cell shows the package version when that part was
            // marked for update, and the local version otherwise.
            table.AddRow(80, App.Updater.Resources.GetString("AppUpdate_App"), info.IsAppUpdate ? info.AppVersion : ServiceVersionInfo.LocalAppVersion, GetResult(updateInfo.AppUpdateResult,new ErrorMessage()));
            // The CDP result takes its error code from CDP_CSTLoader.Entity.Message, while the
            // application result is given a freshly created ErrorMessage.
            table.AddRow(130, App.Updater.Resources.GetString("AppUpdate_CDPModule"), info.IsCDPModuleUpdate ? string.Format("{0}", info.CDPModuleFWVersion) : (string.IsNullOrEmpty(ServiceVersionInfo.LocalCDPModuleVersion) ? "N/A" : ServiceVersionInfo.LocalCDPModuleVersion), GetResult(updateInfo.CDPModuleUpdateResult, CDP_CSTLoader.Entity.Message));
            this.ResumeLayout(false);
        }
        /// <summary>
        /// Maps a result to a table cell. Success gives √. Fail gives ×, or, when the message
        /// carries a non-zero code, ERROR followed by that code: code 12 gives ERROR12. Any other
        /// result, including None, gives N/A.
        /// </summary>
        private string GetResult(UpdateResult result, ErrorMessage message)
        {
            string res = "N/A";
            if (result == UpdateResult.Success)
            {
               res = "√";
            }
            else if (result == UpdateResult.Fail)
            {
                res = "×";
                if (message.ErrorCode != 0)
                    res = string.Format("ERROR{0}", message.ErrorCode);
            }
            return res;
        }
    }
}
