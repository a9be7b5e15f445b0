/*
 * Builds a screen that lists every .bmp file in the Logo folder under the startup path as an image
 * radio button, and copies the tapped one over FlashDisk\Logo.bmp. The constructor renders each
 * file into a 100 x 100 bitmap and keeps it in _logoDics keyed by full path. Each button shows
 * that shared bitmap and carries the path in Tag. Tapping a button copies the file and reports OK,
 * and the back menu reports Cancel. On close, the buttons drop their images before the bitmaps are
 * disposed, so no control is left holding a disposed image.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.UI.Components;
using VALDENOR.Resources;
using VALDENOR.Windows.Controls;
using System.IO;
using System.Collections.Generic;
using SelreFen.OS;
using VALDENOR.Windows.Forms;

namespace VALDENOR.UI.Setup.Service.Maintenance
{
	#region UpdateStartLogoForm 类
	/// <summary>
	/// 修改开机标志窗口
	/// </summary>
    public class UpdateStartLogoForm : VALDENOR.Windows.Forms.ucForm
    {
        #region States
        #region Private State
        private System.ComponentModel.IContainer components= null;

        private Image _background = ImagesManager.MainScreen.BackGround;
        private string _logoPath;
        /// <summary>
        /// Keyed by full file path, so each file appears once; the capacity of 2 is only an initial
        /// size, not a limit.
        /// </summary>
        private Dictionary<string, Bitmap> _logoDics;
        private UI.Components.ucTitleBar titleBar;
        private UI.Components.ucMainMenuBar _menuBar;

        #endregion
        #endregion
		/// <summary>
		/// 初始化此修改开机标志窗口
		/// </summary>
        public UpdateStartLogoForm()
        {
            // Must run first because it creates titleBar, which the rest of the constructor
            // configures.
            InitializeComponent();
            this.SuspendLayout();
            //初始化开场标志
            _logoPath = string.Format(@"{0}\Logo", Utility.StartupPath);
            _logoDics = new Dictionary<string, Bitmap>(2);
            string[] files;
            try
            {
                // If the folder is missing or loading fails, the empty catch swallows the error,
                // and the dictionary keeps whatever was added before the failure, possibly
                // nothing, leaving no buttons.
                files = Directory.GetFiles(_logoPath, "*.bmp");
                foreach (string file in files)
                {
                    // Every logo is rendered at a fixed 100 x 100 whatever the file's real size,
                    // and the button layout below depends on those dimensions.
                    Bitmap bmp = new Bitmap(100, 100);
                    Graphics bmpg = Graphics.FromImage(bmp);
                    Native.LoadBitmapFromFile(bmpg, 0, 0, bmp.Width, bmp.Height, file);
                    _logoDics[file] = bmp;
                    // Only the Graphics is released here; the bitmap stays alive for its button
                    // until the form closes.
                    bmpg.Dispose();
                }
            }
            catch { }
            titleBar.Title = StringsManager.GetString("Maintenance_UpdateLogo");
            titleBar.Style = TitleBarStyle.First;
            titleBar.Tapped += titleBar_Tapped;
            this.Closed += UpdateLogoForm_Closed;
            // 菜单区域，显示返回按钮
            _menuBar = new UI.Components.ucMainMenuBar(ImagesManager.General.Back);
            _menuBar.OnbtnMenuTapped =btnMenu;
            _menuBar.Parent = this;
            //窗口上排放图片
            int Left = 0;
            int Top = 220;
            int logoNumber = 1;
            foreach (var item in _logoDics)
            {

                // Odd-numbered logos go to x = 400 and even ones to x = 80. Logo 1 lands at (400,
                // 300), logo 2 at (80, 300), and logo 3 at (400, 460), since 400 - 100 + 1 * 160 =
                // 460.
                if (logoNumber % 2 == 0)
                    Left = 80;
                else
                    Left = 400;
                VALDENOR.Windows.Controls.ucRadioButton btn = new VALDENOR.Windows.Controls.ucRadioButton();
                // First-row bottoms align at y = 400, and each later pair moves down one button height.
                // With 100 px bitmaps, the first row starts at y = 300 and each button is 120 x 160.
                btn.Location = new System.Drawing.Point(Left, 400 - item.Value.Height + ((logoNumber - 1) / 2) * (item.Value.Height + 60));
                btn.Size = new System.Drawing.Size(item.Value.Width + 20, item.Value.Height + 60);//高度动态自适应
                btn.Image = item.Value;
                btn.IsImageTransparent = false;
                btn.TextAlignment = VALDENOR.Windows.Helper.Alignment.BottomCenter;
                btn.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.TextAboveImage;
                btn.Tapped += btn_Tapped;
                // btn_Tapped later reads the full path from Tag.
                btn.Tag = item.Key;
                string fileName = Path.GetFileName(item.Key);
                // Strips only the last extension, so "Blue.bmp" becomes "Blue". With no dot, Text
                // is left unset.
                int index = fileName.LastIndexOf('.');
                if (index != -1)
                    btn.Text = fileName.Substring(0, index);
                btn.Parent = this;
                logoNumber++;
            }
            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region InitializeComponent  初始化设计窗口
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
            // UpdateStartLogoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "UpdateStartLogoForm";
            this.Text = "UpdateStartLogoForm";

            this.ResumeLayout(false);

        }
        #endregion
        #region Methods
        //选择图片更新
        private void btn_Tapped(object sender, EventArgs e)
        {
            VALDENOR.Windows.Controls.ucRadioButton rbtn = sender as ucRadioButton;
            if (rbtn != null )
            {
                string file = rbtn.Tag as string;
                // The copy happens only when the path contains ".bmp" in any case, and it
                // overwrites the existing boot logo.
                if (!string.IsNullOrEmpty(file)&&file.ToLower().LastIndexOf(".bmp")!=-1)
                {
                    // Any IO error here propagates out of the handler before DialogResult is set.
                    File.Copy(file, @"FlashDisk\Logo.bmp",true);
                }
            }
            // OK is reported even when the sender is not a radio button or the copy was skipped.
            this.DialogResult = DialogResult.OK;
        }
        //返回键事件
        private void btnMenu()
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void titleBar_Tapped(object sender, EventArgs e)
        {
            // The static hook is invoked only when something has assigned it.
            if (VALDENOR.UI.Components.ucTitleBar.OnCallControlCenter != null)
                UI.Components.ucTitleBar.OnCallControlCenter(this);
        }
        //清空占用的资源
        void UpdateLogoForm_Closed(object sender, EventArgs e)
        {
            // Images are cleared first so that no button still refers to a bitmap once it is
            // disposed below.
            foreach (Control item in this.Controls)
            {
                if (item is ucRadioButton)
                {
                    ucRadioButton rbtn = item as ucRadioButton;
                    rbtn.Image = null;
                }
            }
            foreach (Bitmap value in _logoDics.Values)
            {
                if (value != null)
                {
                    value.Dispose();
                }
            }
            // Emptying the dictionary leaves no disposed bitmaps reachable through it.
            _logoDics.Clear();
        }
        #endregion

        protected override void OnPaint(PaintEventArgs e)
        {
            // Paints the background with black as the colour key, then calls
            // ArcForm.Entity.DrawAllBmp.
            VALDENOR.Windows.Helper.GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, this.ClientRectangle, this.ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }
               
    }
    #endregion
}
