/*
 * Shows three full-width picture buttons on a full-screen background, one for each switch wiring
 * diagram image with its localized label, and closes when the title bar is tapped. The constructor
 * creates the buttons with identical sizes and text areas; they differ only in vertical position,
 * image and label.
 */
using System;
using System.Text;
using System.Windows.Forms;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Controls;
using System.Drawing;
using VALDENOR.UI.Components;
using VALDENOR.Resources;

namespace VALDENOR.UI.Base
{
    public class SwitchWiringForm : ucModalessForm
    {
        private ucTitleBar titleBar;
        private Image _background = ImagesManager.MainScreen.FullBackground;
        private ucButton btnNormal = null;
        private ucButton btnElectronicIP = null;
        private ucButton btnElectronicEP = null;
        private System.ComponentModel.IContainer components = null;

        public SwitchWiringForm()
        {
            InitializeComponent();
            SuspendLayout();

            BackColor = ThemesManager.Theme.FullScreenBackColor;

            titleBar.Title = StringsManager.GetString("SwitchWiringDiagram");
            titleBar.Style = TitleBarStyle.FormBackArrow;
            titleBar.Tapped += new EventHandler(titleBar_Tapped);

            btnNormal = new ucButton();
            // A width of 564 pixels at x 118 leaves 118 pixels on each side of the 800-pixel form,
            // which centers the button.
            btnNormal.Size = new Size(564, 150);
            btnNormal.Location = new Point(118, 150);
            // The label occupies a 160-pixel strip starting 17 pixels in from the button's left
            // edge, over the full 150-pixel height.
            btnNormal.TextRect = new Rectangle(17, 0, 160, 150);
            btnNormal.DrawImageWithDefaultClrKey = true;
            // The chained assignment gives BackColor and ActivedBackColor the same theme color as
            // the form background.
            btnNormal.ActivedBackColor = btnNormal.BackColor = ThemesManager.Theme.FullScreenBackColor;
            btnNormal.Image = ImagesManager.MainScreen.SwitchWiringNormal;
            btnNormal.Text = StringsManager.GetString("Switch_Mechanical");
            btnNormal.Parent = this;

            btnElectronicIP = new ucButton();
            btnElectronicIP.Size = new Size(564, 150);
            // Each button sits 175 pixels below the one before it: its 150-pixel height plus a
            // 25-pixel gap, so the third button ends at y 650.
            btnElectronicIP.Location = new Point(118, 325);
            btnElectronicIP.TextRect = new Rectangle(17, 0, 160, 150);
            btnElectronicIP.DrawImageWithDefaultClrKey = true;
            btnElectronicIP.ActivedBackColor = btnElectronicIP.BackColor = ThemesManager.Theme.FullScreenBackColor;
            btnElectronicIP.Image = ImagesManager.MainScreen.SwitchWiringIP;
            btnElectronicIP.Text = StringsManager.GetString("Switch_ElectronicIP");
            btnElectronicIP.Parent = this;

            btnElectronicEP = new ucButton();
            btnElectronicEP.Size = new Size(564, 150);
            btnElectronicEP.Location = new Point(118, 500);
            btnElectronicEP.TextRect = new Rectangle(17, 0, 160, 150);
            btnElectronicEP.DrawImageWithDefaultClrKey = true;
            btnElectronicEP.ActivedBackColor = btnElectronicEP.BackColor = ThemesManager.Theme.FullScreenBackColor;
            btnElectronicEP.Image = ImagesManager.MainScreen.SwitchWiringEP;
            btnElectronicEP.Text = StringsManager.GetString("Switch_ElectronicEP");
            btnElectronicEP.Parent = this;

            ResumeLayout(false);
        }

        /// <summary>
        /// Handles the Tapped event of the titleBar control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void titleBar_Tapped(object sender, EventArgs e)
        {
            // The title bar is the only control whose events this form subscribes to, and tapping
            // it closes the form.
            Close();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Paints the full background with black as the color key across the client area, then
            // calls ArcForm.Entity.DrawAllBmp.
            VALDENOR.Windows.Helper.GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, ClientRectangle, ClientRectangle, Color.Black);

            ArcForm.Entity.DrawAllBmp();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            titleBar = new ucTitleBar();
            SuspendLayout();
            titleBar.Location = new Point(0, 0);
            titleBar.Name = "titleBar";
            titleBar.TabIndex = 0;
            titleBar.Title = "";
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(800, 800);
            Controls.Add(titleBar);
            FormBorderStyle = FormBorderStyle.None;
            Name = "SwitchWiringForm";
            Text = "SwitchWiringForm";
            ResumeLayout(false);
        }
    }
}
