/*
 * Shows a single bitmap full-width under a title bar, with a menu bar whose back button closes the
 * form. The constructor sets up the title bar, menu bar and picture box inside one `SuspendLayout`
 * block, and the image is only displayed, never copied or changed. Painting reuses the same
 * background-and-overlay step as the other data-logger forms.
 */
using System;
using System.Drawing;
using System.Data;
using System.ComponentModel;
using System.Windows.Forms;
using VALDENOR.Windows.Forms;
using VALDENOR.Resources;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;

namespace VALDENOR.UI.DataLogger
{
    public class ResultImageForm : ucForm
    {
        Image _background = ImagesManager.MainScreen.BackGround;

        private ucPictureBox picturebox;
        private VALDENOR.UI.Components.ucTitleBar titleBar;
        VALDENOR.UI.Components.ucMainMenuBar _menuBar;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.picturebox = new VALDENOR.Windows.Controls.ucPictureBox();
            this.titleBar = new VALDENOR.UI.Components.ucTitleBar();
            this.SuspendLayout();
            // 
            // picturebox
            // 
            this.picturebox.Location = new System.Drawing.Point(80, 250);
            this.picturebox.Name = "picturebox";
            this.picturebox.Size = new System.Drawing.Size(640, 360);
            this.picturebox.TabIndex = 0;
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 1;
            this.titleBar.Title = "";
            // 
            // ResultImageForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.ControlBox = false;
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.picturebox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ResultImageForm";
            this.Text = "ResultImageForm";
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// `InitializeComponent` must run first, because the constructor then configures the
        /// `titleBar` and `picturebox` controls it creates.
        /// </summary>
        public ResultImageForm(Bitmap image)
        {
            InitializeComponent();
            SuspendLayout();
            titleBar.Title = StringsManager.GetString("DataLogger");
            titleBar.Style = VALDENOR.UI.Components.TitleBarStyle.TimeAndInfomationIcon;
            titleBar.Tapped += new EventHandler(titleBar_Tapped);

            _menuBar = new VALDENOR.UI.Components.ucMainMenuBar(ImagesManager.General.Back);
            _menuBar.OnbtnMenuTapped = new VALDENOR.UI.Components.ucMainMenuBar.OnbtnMenuTappedHandler(btnMenu);
            _menuBar.Parent = this;

            // The image is zoomed into the 640×360 box at (80, 250).
            picturebox.ImageDrawingMode = ImageDrawingMode.ZoomXY;
            picturebox.Image = image;

            ResumeLayout(false);
        }

        /// <summary>
        /// Setting `DialogResult` to `Cancel` is how the form is closed.
        /// </summary>
        void btnMenu()
        {
            this.DialogResult = DialogResult.Cancel;
        }

       /// <summary>
       /// The static hook is optional, so it is invoked only when something has assigned it.
       /// </summary>
       void titleBar_Tapped(object sender, EventArgs e)
        {
            if (VALDENOR.UI.Components.ucTitleBar.OnCallControlCenter != null)
                VALDENOR.UI.Components.ucTitleBar. OnCallControlCenter(this);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Paints the shared background with black as the colour key, then calls
            // `ArcForm.Entity.DrawAllBmp`.
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, ClientRectangle, ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }
    }
}
