/*
 * Shows the given package files as a list of radio buttons inside a panel and reports which one
 * the user taps. Each button keeps its package's full path in Tag. A tap copies that path into
 * SelectedItem and reports OK, while the back menu reports Cancel. SelectedItem starts as the
 * first package, matching the first button, which is pre-checked. The array must hold at least one
 * element, because packages[0] is read unconditionally.
 */
using System;
using System.IO;

using System.Drawing;
using System.Windows.Forms;
using VALDENOR.UI.Components;
using VALDENOR.Resources;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;

namespace VALDENOR.UI.Setup.Service.Update
{
	#region PackageSelectForm 类
	public class PackageSelectForm : VALDENOR.Windows.Forms.ucForm
	{

		#region States

		#region Private State

		private System.ComponentModel.IContainer components = null;

		private Image _background = ImagesManager.MainScreen.BackGround;

		private String selectedItem;
		private VALDENOR.Windows.Controls.ucPanel pnlItems = null;
		private UI.Components.ucTitleBar titleBar;
		private UI.Components.ucMainMenuBar _menuBar;

		#endregion

		#region Public State

		/// <summary>
		/// Holds a full path. Read it after the dialog returns OK; if nothing was tapped it still
		/// names the first package.
		/// </summary>
		public String SelectedItem
		{
			get { return selectedItem; }
			set { selectedItem = value; }
		}

		#endregion

		#endregion

		#region Constructors

		public PackageSelectForm(FileSystemInfo[] packages)
		{
			InitializeComponent();
			this.SuspendLayout();

			titleBar.Title = StringsManager.GetString("Update_Package");
			titleBar.Style = TitleBarStyle.First;
			titleBar.Tapped += titleBar_Tapped;
			// 菜单区域，显示返回按钮
			_menuBar = new UI.Components.ucMainMenuBar(ImagesManager.General.Back);
			_menuBar.OnbtnMenuTapped = btnMenu;
			_menuBar.Parent = this;

			pnlItems = new VALDENOR.Windows.Controls.ucPanel();
			this.pnlItems.Location = new System.Drawing.Point(150, 150);
			this.pnlItems.Size = new System.Drawing.Size(650, 500);
			this.pnlItems.BackColor = ThemesManager.Theme.MainScreenBackColor;
			this.pnlItems.Image = ImagesManager.MainScreen.MainFromPanelBack;
			pnlItems.IsArcScrollBar = true;
			for (int i = 0; i < packages.Length; i++)
			{
				VALDENOR.Windows.Controls.ucRadioButton rbtn = new VALDENOR.Windows.Controls.ucRadioButton();

				rbtn.Size                      = new Size(500, 75);
				// Rows are 80 px apart with 75 px buttons, leaving a 5 px gap. The third row
				// starts at y = 160, and six rows fit within the 500 px panel.
				rbtn.Location                  = new Point(0, 80 * i);
				rbtn.Tag                       = packages[i].FullName;
				rbtn.Text                      = Path.GetFileNameWithoutExtension(packages[i].FullName);
				rbtn.Parent                    = this.pnlItems;
				// Only the first button starts checked, in line with the initial selectedItem set
				// below.
				rbtn.Checked                   = i == 0;

				rbtn.Tapped += rbtn_Tapped;

				// The extension is compared case-insensitively. Files with any other extension get
				// no icon and keep the default text/image arrangement.
				if (String.Compare(Path.GetExtension(packages[i].FullName), ".PGCDDLib", true) == 0)
				{
					rbtn.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.ImageBeforeText;
					rbtn.Image = ImagesManager.Setup.DDPackage;
				}
				else if (String.Compare(Path.GetExtension(packages[i].FullName), ".VALDENORLangPack", true) == 0)
				{
					rbtn.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.ImageBeforeText;
					rbtn.Image = ImagesManager.Setup.LanguagePackage;
				}
			}

			this.pnlItems.Parent = this;

			#region Set State

			// Throws IndexOutOfRangeException for an empty array, after the buttons loop has done
			// nothing.
			this.selectedItem = packages[0].FullName;

			#endregion

			this.ResumeLayout(false);
		}

		#endregion

		#region Dispose

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region InitializeComponent

		private void InitializeComponent()
		{
			this.titleBar = new VALDENOR.UI.Components.ucTitleBar();
			this.SuspendLayout();
			// 
			// titleBar
			// 
			this.titleBar.Location = new System.Drawing.Point(0, 0);
			this.titleBar.Name = "titleBar";
			this.titleBar.TabIndex = 0;
			this.titleBar.Title = "";
			// 
			// PackageSelectForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(800, 800);
			this.ControlBox = false;
			this.Controls.Add(this.titleBar);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "PackageSelectForm";
			this.Text = "PackageSelectForm";
			this.ResumeLayout(false);
		}
		#endregion

		#region Methods

		private void rbtn_Tapped(object sender, EventArgs e)
		{
			// A direct cast is used because only the radio buttons created in the constructor
			// subscribe to this handler.
			VALDENOR.Windows.Controls.ucRadioButton rbtn = (VALDENOR.Windows.Controls.ucRadioButton)sender;

			rbtn.Checked = true;
			this.selectedItem = (string)rbtn.Tag;
			// The selection is committed on the first tap, with no separate confirm step.
			this.DialogResult = DialogResult.OK;
		}

		private void btnMenu()
		{
			this.DialogResult = DialogResult.Cancel;
		}

		private void titleBar_Tapped(object sender, EventArgs e)
		{
			if (VALDENOR.UI.Components.ucTitleBar.OnCallControlCenter != null)
				UI.Components.ucTitleBar.OnCallControlCenter(this);
		}
		#endregion

		protected override void OnPaint(PaintEventArgs e)
		{
			// Paints the background with black as the colour key, then calls
			// ArcForm.Entity.DrawAllBmp, the same as the logo screen.
			VALDENOR.Windows.Helper.GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, this._background, this.ClientRectangle, this.ClientRectangle, Color.Black);
			ArcForm.Entity.DrawAllBmp();
		}
	}
	#endregion
}
