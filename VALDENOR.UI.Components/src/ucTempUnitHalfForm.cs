using System;
using VALDENOR.Resources;
using VALDENOR.Windows.Controls;
using SelreFen.Application.Core;
using VALDENOR.Windows.Helper;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Windows.Forms;


namespace VALDENOR.UI.Components
{
    /// <summary>
    /// ucTempUnitHalfForm is form of UnitChoose 
    /// </summary>
    public class ucTempUnitHalfForm : ucModalessForm
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ucTempUnitHalfForm"/> class.
        /// </summary>
        /// <param name="unit">The selected unit.</param>
        public ucTempUnitHalfForm(TemperatureUnit unit)
        {
            InitializeComponent();

            this.SuspendLayout();
            this.BackColor = ThemesManager.Theme.FullScreenBackColor;
            titleBar.Style = TitleBarStyle.UP;
            titleBar.Title = StringsManager.GetString("Unit");
            titleBar.Tapped += new EventHandler(titleBar_Tapped);
            // Buttons are 75 high and placed 80 apart, which leaves a 5-pixel gap. The third
            // button sits at y 310 and ends at 385, inside the 400-high client area.
            for (int i = 0; i < _units.Length; ++i)
            {
                ucRadioButton btn = new ucRadioButton();
                btn.Image = null;
                btn.Size = new Size(500, 75);
                btn.Location = new Point(150, 150 + 80 * i);
                // Tag holds the index into _units, and btnItem_Tapped uses it to look the unit up.
                // Changing the order of _units changes both the display order and this mapping.
                btn.Tag = i;
                btn.Text = _units[i].Name;
                btn.Tapped += new EventHandler(btnItem_Tapped);
                btn.Parent = this;
                // Units are matched by Id. If none matches, no button starts checked. The passed
                // unit only sets which button is checked; SelectUnit stays C until an item is
                // tapped.
                if (unit.Id == _units[i].Id)
                    btn.Checked = true;
                else
                    btn.Checked = false;
            }
            this.ResumeLayout(false);

        }

        #endregion Constructors

        /// <summary>
        /// Handles the Tapped event of the titleBar control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void titleBar_Tapped(object sender, EventArgs e)
        {
            // Closing from the title bar raises no ModalessFormResult and leaves SelectUnit
            // unchanged.
            this.Close();
        }

        /// <summary>
        /// Handles the Tapped event of the btnItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnItem_Tapped(object sender, EventArgs e)
        {
            // Only ucRadioButton instances built in the constructor are wired to this handler, so
            // the cast and Tag lookup always find an index.
            SelectUnit = _units[(int)(sender as ucRadioButton).Tag];
            this.Close();
            if (this.ModalessFormResult != null)
                this.ModalessFormResult(this, true);
        }

        /// <summary>
        /// Gets the selected unit.
        /// </summary>
        public TemperatureUnit SelectUnit
        {
            get
            {
                return _selected;
            }
            private set
            {
                _selected = value;
            }
        }

        /// <summary>
        /// The background bitmap.
        /// </summary>
        protected System.Drawing.Image BackgroundBmp = ImagesManager.MainScreen.HalfTopBackground;

        /// <summary>
        /// The units list.
        /// </summary>
        private TemperatureUnit[] _units = new TemperatureUnit[] { TemperatureUnit.C, TemperatureUnit.F, TemperatureUnit.K };

        /// <summary>
        /// The selected unit.
        /// </summary>
        private TemperatureUnit _selected = TemperatureUnit.C;


        /// <summary>
        /// Raises the paint event.
        /// </summary>
        /// <param name="e">The <see cref="PaintEventArgs"/> instance containing the event data.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            //Draw Background
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, BackgroundBmp, this.ClientRectangle, this.ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }
        private System.ComponentModel.IContainer components = null;
        private ucTitleBar titleBar;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// true if managed resources should be disposed; otherwise, false.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes the components.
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
            this.titleBar.Size = new System.Drawing.Size(800, 136);
            this.titleBar.TabIndex = 0;
            this.titleBar.Title = "";
            // 
            // ucTempUnitHalfForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 400);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ucTempUnitHalfForm";
            this.Text = "ucTempUnitHalfForm";
            this.ResumeLayout(false);

        }

    }
}
