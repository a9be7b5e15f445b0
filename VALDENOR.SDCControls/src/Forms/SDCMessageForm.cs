/*
 * Builds a modal message screen on an 800-pixel-wide layout, with a title strip at the top, a
 * centred text area in the middle and two half-width buttons along the bottom. Title and Message
 * pass straight through to the label and the text box, so callers set them after construction and
 * before showing the form. Either button ends the dialog by setting DialogResult, and tapping the
 * title hands the form to the base TitleBarTapped. Disposal releases the text box before the base
 * dispose runs.
 */
namespace VALDENOR.SDCControls.Forms
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using VALDENOR.Resources;
    using VALDENOR.Windows.Forms;
    using VALDENOR.Windows.Helper;
    using ConstantsHelper = VALDENOR.Windows.Helper;
    using VALDENOR.Windows.Controls;
    using VALDENOR.Module.Common;

    /// <summary>
    /// Modal message screen with a title, a read-only centred text area, and Back/OK buttons that
    /// return Cancel/OK.
    /// </summary>
    public class SDCMessageForm : SDCBaseForm
    {
        /// <summary>
        /// The title text lives only in lblTitle, so this property is a pass-through to that label
        /// and holds no value of its own.
        /// </summary>
        public override string Title
        {
            get { return this.lblTitle.Text; }
            set { this.lblTitle.Text = value; }
        }
        private VALDENOR.Windows.Controls.ucLabel lblTitle = null;
        /// <summary>
        /// Message reads and writes the text box directly, so it is only usable after the
        /// constructor has run.
        /// </summary>
        public string Message
        {
            get { return this.textBox.Text; }
            set { this.textBox.Text = value; }
        }
        private System.Windows.Forms.TextBox textBox = null;
        private VALDENOR.Windows.Controls.ucIconButton btnBack = null;
        private VALDENOR.Windows.Controls.ucIconButton btnMenu = null;
        /// <summary>
        /// Only stored here; nothing in this class reads it.
        /// </summary>
        public bool DisableStatusButton
        {
            get { return this.disableStatusButton; }
            set { this.disableStatusButton = value; }
        }
        private bool disableStatusButton = false;

        public SDCMessageForm() : base()
        {
            // Layout is held off while the controls are created and parented. It resumes with
            // ResumeLayout(false) at the end, which does not force an immediate layout pass.
            this.SuspendLayout();

            this.lblTitle = new VALDENOR.Windows.Controls.ucLabel();
            this.lblTitle.Location = new System.Drawing.Point(0, 0);
            this.lblTitle.Size = new System.Drawing.Size(800, 136);
            this.lblTitle.Transparent = false;
            this.lblTitle.Font = new System.Drawing.Font("Arial", 24, FontStyle.Bold);
            this.lblTitle.IsDrawParentBackGround = true;
            this.lblTitle.ParentImage = ImagesManager.MainScreen.Top;
            this.lblTitle.TextRect = new Rectangle(0, 30, 800, 106);
            this.lblTitle.Parent = this;
            this.lblTitle.Tapped += new EventHandler(this.lblTitle_Tapped);

            this.textBox = new System.Windows.Forms.TextBox();
            // The box spans x 150 to 650, leaving a 150-pixel margin on each side of the 800
            // width, so it is centred. It runs from y 250 to 550, which keeps it clear of the
            // title above and the buttons below.
            this.textBox.Location = new System.Drawing.Point(150, 250);
            this.textBox.Size = new System.Drawing.Size(500, 300);
            this.textBox.BackColor = ThemesManager.Theme.MainScreenBackColor;
            this.textBox.ForeColor = ThemesManager.Theme.LabelForeClr;
            this.textBox.Multiline = true;
            this.textBox.Font = new System.Drawing.Font("Lucida Sans Unicode", 16, FontStyle.Regular);
            // Disabling the text box keeps it from taking focus or editing input, so it behaves as
            // a display-only area.
            this.textBox.Enabled = false;
            this.textBox.TextAlign = HorizontalAlignment.Center;
            this.textBox.Parent = this;

            this.btnBack = new VALDENOR.Windows.Controls.ucIconButton();
            // Both buttons are 136 high and start at y 664, so they end at 800. Back covers x 0 to
            // 395 and OK covers x 405 to 800.
            this.btnBack.Location = new System.Drawing.Point(0, 664);
            this.btnBack.Size = new System.Drawing.Size(395, 136);
            this.btnBack.TransParent = false;
            this.btnBack.Image = ImagesManager.General.Back;
            this.btnBack.BackgroundImage = ImagesManager.General.LeftButtonBackGround;
            this.btnBack.BackgroundImageActive = ImagesManager.General.LeftButtonBackGroundActive;
            this.btnBack.IsUseLocationDrawBackbmp = false;
            this.btnBack.ImageRec = new Rectangle(290, 35, 40, 40);
            this.btnBack.Parent = this;
            this.btnBack.Tapped += new System.EventHandler(this.btnBack_Tapped);

            this.btnMenu = new VALDENOR.Windows.Controls.ucIconButton();
            this.btnMenu.Location = new System.Drawing.Point(405, 664);
            this.btnMenu.Size = new System.Drawing.Size(395, 136);
            this.btnMenu.TransParent = false;
            this.btnMenu.Image = ImagesManager.General.Ok;
            this.btnMenu.BackgroundImage = ImagesManager.General.RightButtonBackGround;
            this.btnMenu.BackgroundImageActive = ImagesManager.General.RightButtonBackGroundActive;
            this.btnMenu.IsUseLocationDrawBackbmp = false;
            this.btnMenu.ImageRec = new Rectangle(65, 35, 40, 40);
            this.btnMenu.Parent = this;
            this.btnMenu.Tapped += new System.EventHandler(this.btnMenu_Tapped);

            this.ResumeLayout(false);
        }

        void lblTitle_Tapped(object sender, EventArgs e)
        {
            // The form passes itself to the base handler, so any title-bar behaviour comes from
            // SDCBaseForm.
            this.TitleBarTapped(this);
        }

        private void btnBack_Tapped(object sender, EventArgs e)
        {
            // On a form shown with ShowDialog, setting DialogResult to anything other than None
            // closes the dialog, and ShowDialog returns Cancel to the caller.
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }
        private void btnMenu_Tapped(object sender, EventArgs e)
        {
            // This closes the dialog in the same way as Back, but ShowDialog returns OK.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        /// <summary>
        /// The text box is disposed explicitly before the base dispose runs. This happens only
        /// when disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The null check covers the case where construction failed before the text box was
            // created.
            if (disposing && this.textBox != null) this.textBox.Dispose();
            base.Dispose(disposing);
        }
    }
}
