/*
 * Shows a touch-screen picker of preset accuracy values plus a Custom entry, and reports the
 * choice through Accuracy and DialogResult. The constructor lays out one radio button per entry of
 * the supplied list in two columns, with the Custom button placed after them. Tapping a preset
 * reads the float stored in that button's Tag. Tapping Custom opens a NumericBox whose callback
 * either sets the value or clears the Custom button on cancel. The back button on the menu bar
 * sets DialogResult to Cancel and leaves Accuracy unchanged.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Resources;
using VALDENOR.UI.Components;
using VALDENOR.Windows.Helper;

namespace VALDENOR.UI.QuickTest.Creation
{
    public class AccuracyEditForm : ucForm
    {
        private ucMainMenuBar _menuBar;

        private Image _background = ImagesManager.MainScreen.BackGround;
        private System.ComponentModel.IContainer components = null;

        private ucRadioButton btnCustom;
        /// <summary>
        /// Holds the caller's list as given, and each preset button's Tag is filled from it.
        /// </summary>
        private float[] options;
        /// <summary>
        /// Stays 0 until a preset button or the Custom box supplies a value, which both paths round
        /// to three decimals.
        /// </summary>
        private float _accuracy;
        private ucTitleBar titleBar;
        public float Accuracy
        {
            get { return _accuracy; }
            set { _accuracy = value; }
        }
        public AccuracyEditForm(string title,string unitName, float[] AccuracyList)
        {
            InitializeComponent();
            SuspendLayout();
            titleBar.Title = title;
            titleBar.Style = TitleBarStyle.Center;
            titleBar.Tapped += new EventHandler(titleBar_Tapped);
            _menuBar = new ucMainMenuBar(ImagesManager.General.Back);
            _menuBar.OnbtnMenuTapped = btnMenu;
            _menuBar.Parent = this;
            options = AccuracyList;
           
            // Rows per column is the ceiling of half the button count, so the list plus Custom
            // fills two columns and the first column is never the shorter one; e.g. 4 options give
            // 5 buttons and 3 rows, and an empty list gives 1 row holding only Custom.
            int height = (options.Length + 1) / 2 + (options.Length + 1) % 2;

            for (int i = 0; i < options.Length + 1; i++)
            {
                if (i == options.Length)
                {
                    btnCustom = new ucRadioButton();
                    btnCustom.Image = null;
                    btnCustom.Size = new Size(230, 70);
                    // Custom takes the last index, so with 4 options i is 4, which is column 1 and
                    // row 1, placing it at (400, 230).
                    btnCustom.Location = new Point(150 + i / height * 250, i % height * 80 + 150);
                    btnCustom.Parent = this;
                    btnCustom.Tapped += new EventHandler(BtnCustom_Tapped);
                    btnCustom.Text = StringsManager.GetString("StepMode_Custom");
                }
                else 
                {
                    ucRadioButton btnRB = new ucRadioButton();
                    btnRB.Image = null;
                    btnRB.Size = new Size(230, 70);
                    btnRB.Location = new Point(150 + i / height * 250, i % height * 80 + 150);
                    btnRB.Parent = this;
                    // Btn_Tapped reads this boxed float back from Tag, while the text built below
                    // is only for display, with the unit name appended.
                    btnRB.Tag = options[i];
                    btnRB.Text = string.Format("{0}{1}", SelreFen.Conversion.TextConverter.Format(options[i], 3, false),unitName);
                    btnRB.Tapped += new EventHandler(Btn_Tapped);
                }
            }

            this.ResumeLayout(false);
        }
        void Btn_Tapped(object sender, EventArgs e)
        {
            // Unboxes the Tag as a float, so Tag must hold a float and not a double.
            _accuracy = (float)Math.Round((float)((ucRadioButton)sender).Tag, 3);
            DialogResult = DialogResult.OK;
        }
        void BtnCustom_Tapped(object sender, EventArgs e)
        {
            var rangebox =new  VALDENOR.UI.Components.NumericBox();
            rangebox.LowLimit = 0.001;
            rangebox.HighLimit = 100;
            rangebox.Decimals = 3;
            rangebox.Value = 0.001;
            rangebox.Title = StringsManager.GetString("StepMode_Custom");
            rangebox.Message = String.Format("({0}~{1})", rangebox.LowLimit, rangebox.HighLimit);
            // Runs when the modeless box closes; on cancel it unchecks Custom so that no entry
            // stays marked as chosen.
            rangebox.ModalessFormResult = (entity, result) =>
            {
                if (result)
                {
                    _accuracy = (float)Math.Round(rangebox.Value, 3);
                    DialogResult = DialogResult.OK;
                }
                else
                    btnCustom.Checked = false;
            };

            rangebox.Show();
        }
        void titleBar_Tapped(object sender, EventArgs e)
        {
            if (ucTitleBar.OnCallControlCenter != null) ucTitleBar.OnCallControlCenter(this);
        }
        private void btnMenu()
        {
            DialogResult = DialogResult.Cancel;
        }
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
