/*
 * Presents a modeless half-screen picker of pressure units, laid out in a paged 3×3 grid (the
 * ucUnit field named Unit). The constructor fills the grid and sets the starting selection, then
 * copies the grid's page count into the page indicator. The arrow buttons move the grid's page,
 * and the indicator is re-synced from it after each move. Tapping a unit closes the form and
 * raises ModalessFormResult with true; tapping the title bar closes it without raising any result.
 * SelectUnit is read live from the grid.
 */
using System;
using SelreFen.Application.Core;
using VALDENOR.Resources;
using VALDENOR.Windows.Controls;
using SelreFen.OS;
using VALDENOR.Windows.Helper;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Windows.Forms;


namespace VALDENOR.UI.Components
{
    /// <summary>
    /// Represents the Half-Screen Unit form.
    /// </summary>
    public class ucUnitHalfForm : ucModalessForm
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ucUnitHalfForm"/> class.
        /// </summary>
        /// <param name="unit">The selcet unit.</param>
        public ucUnitHalfForm(Unit unit)
            : this(unit, true)
        {

        }

        #endregion Constructors

        private System.ComponentModel.IContainer components = null;
        private ucIconButton btnPageDown;
        private ucIconButton btnPageUp;
        private ucPageIndicator ucPageIndicator;
        private ucTitleBar titleBar;
        /// <summary>
        /// Created in the constructor rather than in InitializeComponent, so it is null until that
        /// constructor body has run.
        /// </summary>
        private ucUnit Unit;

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
            this.btnPageDown = new VALDENOR.Windows.Controls.ucIconButton();
            this.btnPageUp = new VALDENOR.Windows.Controls.ucIconButton();
            this.ucPageIndicator = new VALDENOR.Windows.Controls.ucPageIndicator();
            this.titleBar = new VALDENOR.UI.Components.ucTitleBar();
            this.SuspendLayout();
            // 
            // btnPageDown
            // 
            this.btnPageDown.Location = new System.Drawing.Point(0, 145);
            this.btnPageDown.Name = "btnPageDown";
            this.btnPageDown.Size = new System.Drawing.Size(150, 237);
            this.btnPageDown.TabIndex = 4;
            this.btnPageDown.TransParent = false;
            this.btnPageDown.Tapped += new System.EventHandler(this.btnPageDown_Tapped);
            // 
            // btnPageUp
            // 
            this.btnPageUp.Location = new System.Drawing.Point(650, 145);
            this.btnPageUp.Name = "btnPageUp";
            this.btnPageUp.Size = new System.Drawing.Size(150, 237);
            this.btnPageUp.TabIndex = 5;
            this.btnPageUp.TransParent = false;
            this.btnPageUp.Tapped += new System.EventHandler(this.btnPageUp_Tapped);
            // 
            // ucPageIndicator
            // 
            this.ucPageIndicator.Location = new System.Drawing.Point(360, 370);
            this.ucPageIndicator.Name = "ucPageIndicator";
            this.ucPageIndicator.ParentBackGround = null;
            this.ucPageIndicator.SelectedPageIndex = 0;
            this.ucPageIndicator.Size = new System.Drawing.Size(80, 10);
            this.ucPageIndicator.TabIndex = 6;
            this.ucPageIndicator.TotalPageNo = 1;
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 7;
            this.titleBar.Title = "";
            // 
            // ucUnitHalfForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 400);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.ucPageIndicator);
            this.Controls.Add(this.btnPageDown);
            this.Controls.Add(this.btnPageUp);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ucUnitHalfForm";
            this.Text = "ucUnitHalfForm";
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Gets the selected unit.
        /// </summary>
        public Unit SelectUnit
        {
            // There is no cached copy here; the value is whatever the grid currently holds as
            // selected.
            get
            {
                return Unit.SelectedUnit;
            }
        }

        /// <summary>
        /// The background bitmap.
        /// </summary>
        protected Image BackgroundBmp = ImagesManager.MainScreen.HalfTopBackground;
        
        /// <summary>
        /// When custom is true, the whole PressureUnit.Collection is added; when false, entries
        /// whose IsCustomized is set are skipped. The one-argument constructor passes true.
        /// </summary>
        public ucUnitHalfForm(Unit unit, bool custom)
        {
            InitializeComponent();

            titleBar.Style = TitleBarStyle.UP;
            titleBar.Title = StringsManager.GetString("Unit");
            titleBar.Tapped += new EventHandler(titleBar_Tapped);

            Unit = new ucUnit(
            ImagesManager.General.UnitBtn,
            ImagesManager.General.UnitBtn_Active);

            Unit.Columns = 3;
            Unit.Rows = 3;
            Unit.Size = new System.Drawing.Size(498, 192);
            Unit.Location = new Point(151, 160);

            Unit.Parent = this;

            if(custom)
                Unit.Items.AddRange(PressureUnit.Collection);
            else
            {
                foreach (PressureUnit i in PressureUnit.Collection)
                {
                    if (!i.IsCustomized)
                        Unit.Items.Add(i);
                }
            }
            
            // The starting selection is applied only after the items are in the grid.
            Unit.SelectedUnit = unit;

            Unit.CalculateButtonSize();

            Unit.Refresh();

            // The page count is read only after the items are added and the button size is
            // calculated, so the indicator's total comes from the filled grid.
            this.ucPageIndicator.TotalPageNo = Unit.PageCount;

            this.ucPageIndicator.Transparent = false;
            this.ucPageIndicator.BackColor = VALDENOR.Resources.ThemesManager.Theme.FullScreenBackColor;

            btnPageDown.Image = ImagesManager.General.LeftArrow;
            btnPageUp.Image = ImagesManager.General.RightArrow;
            // Both arrow buttons share the form's background bitmap, so they blend into the
            // half-screen backdrop.
            btnPageDown.BackgroundImage = btnPageUp.BackgroundImage = BackgroundBmp;
            btnPageDown.IsVacateArc = btnPageUp.IsVacateArc = true;
            //set the key color to bitmap key color,so that the modeless form can work when caves the bitmap which Alpha value is not 255
            btnPageUp.KeyColor = btnPageDown.KeyColor = Color.Black;

            this.Unit.Tapped += new EventHandler(Unit_Tapped);
        }

        private void titleBar_Tapped(object sender, EventArgs e)
        {
            Close();
        }

        void Unit_Tapped(object sender, EventArgs e)
        {
            // Closes first, then reports true. The caller reads SelectUnit from the grid
            // afterwards.
            this.Close();
            if (this.ModalessFormResult != null)
                this.ModalessFormResult(this, true);
        }

        private void btnPageDown_Tapped(object sender, EventArgs e)
        {
            Unit.DecreasePageIndex();
            // The indicator copies the grid's CurrentPageIndex instead of keeping its own count,
            // so the two stay in step whatever index the grid settles on.
            ucPageIndicator.SelectedPageIndex = Unit.CurrentPageIndex;
        }

        private void btnPageUp_Tapped(object sender, EventArgs e)
        {
            Unit.AddPageIndex();
            ucPageIndicator.SelectedPageIndex = Unit.CurrentPageIndex;
        }


        /// <summary>
        /// Draws the background with black as the colour key, then has ArcForm.Entity redraw its
        /// bitmaps over it.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            //Draw Background
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, BackgroundBmp, this.ClientRectangle, this.ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }
    }
}
