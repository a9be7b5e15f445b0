using System;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Resources;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;

namespace VALDENOR.UI.Components
{
    /// <summary>
    /// Full-screen box showing a QR code with a line of tips under it. Shown with ShowDialog, it
    /// answers OK when the user taps the title bar to close it, and Cancel when the program closes
    /// it through CloseDialog.
    /// </summary>
    public class QrCodeBox : ucForm
    {
        /// <summary>
        /// The box of the cloud link screen; each new screen puts its own box here.
        /// </summary>
        public static QrCodeBox qrcodeBox = null;

        private ucTitleBar titleBar;
        private ucPictureBox picCode;
        private ucLabel lblTips;
        private Image _background = ImagesManager.MainScreen.FullBackground;
        private System.ComponentModel.IContainer components = null;

        public QrCodeBox(Image code, string tips)
        {
            InitializeComponent();
            SuspendLayout();
            titleBar.Style = TitleBarStyle.ControlCenter;
            titleBar.Title = string.Empty;
            titleBar.Tapped += new EventHandler(titleBar_Tapped);
            picCode.Image = code;
            if (code != null)
            {
                picCode.Size = code.Size;
                picCode.Location = new Point((ClientSize.Width - code.Width) / 2, 150);
            }
            lblTips.Text = tips;
            lblTips.BackColor = ThemesManager.Theme.FullScreenBackColor;
            ResumeLayout(false);
        }

        /// <summary>
        /// Closes the box if it is open; ShowDialog then returns Cancel.
        /// </summary>
        public void CloseDialog()
        {
            if (Visible)
                DialogResult = DialogResult.Cancel;
        }

        private void titleBar_Tapped(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, ClientRectangle, ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            titleBar = new ucTitleBar();
            picCode = new ucPictureBox();
            lblTips = new ucLabel();
            SuspendLayout();
            titleBar.Location = new Point(0, 0);
            titleBar.Title = "";
            picCode.Location = new Point(250, 150);
            picCode.Size = new Size(300, 300);
            lblTips.Location = new Point(100, 560);
            lblTips.Size = new Size(600, 110);
            lblTips.Alignment = Alignment.MiddleCenter;
            lblTips.Wrapped = true;
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(800, 800);
            Controls.Add(titleBar);
            Controls.Add(picCode);
            Controls.Add(lblTips);
            FormBorderStyle = FormBorderStyle.None;
            Name = "QrCodeBox";
            ResumeLayout(false);
        }
    }
}
