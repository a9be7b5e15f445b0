/*
 * Shows a full-screen list of files as radio buttons and lets the user pick one, reporting the
 * choice through SelectedItem and the form's DialogResult. The constructor builds Back and OK
 * buttons along the bottom, then one radio button per path inside the panel, with the first
 * checked and preselected. Tapping a row stores that row's full path. OK and Back only set
 * DialogResult, so the caller reads SelectedItem after an OK result.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using SelreFen.IO.Profile;
using System.IO;
using VALDENOR;
using App.Updater;
using VALDENOR.UI.Components;
using VALDENOR.Resources.Themes;
namespace App.Updater
{
	public partial class FirmwareSelect : ucForm
	{
		/// <summary>
		/// Full path of the chosen file, taken from a radio button's Tag; it starts as Files[0].
		/// </summary>
		string selectedItem;
        public string SelectedItem
        {
            get { return selectedItem; }
            set { selectedItem = value; }
        }
        Image _background = VALDENOR.Resources.ImagesManager.MainScreen.BackGround_Circle;
        ucIconButton btnBack = null;
        ucIconButton btnOK = null;
		public FirmwareSelect(string[] Files)
		{
			InitializeComponent();
            this.SuspendLayout();
            this.Image = _background;

            titleBar.Title = App.Updater.Resources.GetString("Update_FirmwareSelect");

            //反推按钮
            btnBack = new ucIconButton();
            // The two buttons split the 800-pixel-wide bottom strip: Back at x 0 and OK at x 405,
            // each 395 wide with a 10-pixel gap between them, and y 664 plus height 136 reaches
            // the 800-pixel client bottom.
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

            pnl.BackColor = VALDENOR.Resources.ThemesManager.Theme.MainScreenBackColor;
            // Rows are 75 high and placed every 80 pixels, leaving a 5-pixel gap. Row i=6 starts
            // at y 480 and ends at 555, past the bottom of the 500-high panel, which the designer
            // sets to AutoScroll.
            for (int i = 0; i < Files.Length; i++)
            {
                FileInfo file = new FileInfo(Files[i]);
                ucRadioButton rbtn = new ucRadioButton();
                rbtn.Size = new System.Drawing.Size(500, 75);
                rbtn.Location = new Point(0, 80 * i);
                // Tag keeps the full path while Text shows only the file name without its
                // extension, so a path ending in fw.bin is listed as fw but selects the whole
                // path.
                rbtn.Tag = Files[i];
                rbtn.Text = Path.GetFileNameWithoutExtension(Files[i]);
                rbtn.Parent = pnl;
                rbtn.Tapped += new System.EventHandler(this.rbtn_Tapped);
               
                    rbtn.Checked = (i == 0);
                
            }
            // Files must hold at least one path: an empty array throws here when Files[0] is
            // indexed.
            selectedItem = Files[0];

            this.ResumeLayout(false);
		}
        void rbtn_Tapped(object sender, System.EventArgs e)
        {
            ucRadioButton rbtn = (ucRadioButton)sender;
            rbtn.Checked = true;
            selectedItem = (string)rbtn.Tag;
        }
        void btnOK_Tapped(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }
        void btnBack_Tapped(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }
	}
}
