/*
 * Shows a single column of radio buttons, one per string in the supplied list, and reports the
 * tapped string through Resolution with DialogResult OK. The menu bar's back button sets
 * DialogResult to Cancel instead and leaves Resolution null. The buttons are added between
 * SuspendLayout and ResumeLayout, so the form does not redo its layout for each one.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Resources;
using VALDENOR.UI.Components;
using VALDENOR.Windows.Helper;
using SelreFen.Conversion;

namespace VALDENOR.UI.QuickTest.Creation
{
    public class ResolutionEditForm : ucForm
    {
        private ucMainMenuBar _menuBar;

        private Image _background = ImagesManager.MainScreen.BackGround;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Null until a button is tapped; afterwards it holds that button's text exactly as it was
        /// passed in.
        /// </summary>
        private string _resolution;
        private ucTitleBar titleBar;
        public string Resolution
        {
            get { return _resolution; }
            set { _resolution = value; }
        }
        public ResolutionEditForm(string title, string[] ResolutionList)
        {
            InitializeComponent();
            SuspendLayout();
            titleBar.Title = title;
            titleBar.Style = TitleBarStyle.Center;
            titleBar.Tapped += new EventHandler(titleBar_Tapped);
            _menuBar = new ucMainMenuBar(ImagesManager.General.Back);
            _menuBar.OnbtnMenuTapped = btnMenu;
            _menuBar.Parent = this;
           
            for (int i = 0; i < ResolutionList.Length; i++)
            {
                ucRadioButton btnRB = new ucRadioButton();
                btnRB.Image = null;
                btnRB.Size = new Size(480, 70);
                // Buttons stack 80 pixels apart starting at y=150, so the third entry (i = 2) sits
                // at y = 310.
                btnRB.Location = new Point(150,  i  * 80 + 150);
                btnRB.Parent = this;
                btnRB.Text = ResolutionList[i];
                btnRB.Tapped += new EventHandler(Btn_Tapped);
            }
            this.ResumeLayout(false);
        }

        void Btn_Tapped(object sender, EventArgs e)
        {
            // The displayed text is the result, so the list strings are the values returned to the
            // caller.
            _resolution = ((ucRadioButton)sender).Text;
            DialogResult = DialogResult.OK;
        }

        void titleBar_Tapped(object sender, EventArgs e)
        {
            // Hands this form to the static control-center hook only when one has been set.
            if (ucTitleBar.OnCallControlCenter != null) ucTitleBar.OnCallControlCenter(this);
        }
        private void btnMenu()
        {
            DialogResult = DialogResult.Cancel;
        }
        /// <summary>
        /// Paints the shared background with black as its colour key, then asks ArcForm.Entity to
        /// redraw its bitmaps over it.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, ClientRectangle, ClientRectangle, Color.Black);
            VALDENOR.Windows.Forms.ArcForm.Entity.DrawAllBmp();
        }
        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if resources managed should be released otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Require method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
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
            // AccuracyEditForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "AccuracyEditForm";
            this.Text = "AccuracyEditForm";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
