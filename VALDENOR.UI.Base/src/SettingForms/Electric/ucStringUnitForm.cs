/*
 * Builds a full-screen unit picker around a ucStringUnit that is filled from
 * Core.StringUnits.Entity.Units and preselects the unit passed to the constructor. The constructor
 * finishes the layout in code after InitializeComponent, including the picker itself, the theme
 * colors and the arrow images. The arrow buttons page the picker, and the page indicator copies
 * the picker's index rather than keeping its own. The caller learns of a choice through the
 * ModalessFormResult callback and then reads SelectUnit, which forwards to the picker.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Windows.Helper;
using VALDENOR.Core;
using VALDENOR.UI.Components;
using VALDENOR.Windows.Forms;
using VALDENOR.Resources;
using System.Windows.Forms.VisualStyles;
using VALDENOR.UI.Setup;
using VALDENOR.Module.Channels;
using VALDENOR.UI.QuickTest;
using VALDENOR.Windows;
using VALDENOR.Windows.Controls;

namespace VALDENOR.UI.Base.SettingForms.Electric
{
    /// <summary>
    /// Paged picker for a string unit. Tapping a unit closes the form and reports true, and
    /// SelectUnit then gives the choice.
    /// </summary>
    public class ucStringUnitForm : ucModalessForm
    {
        private Container components = null;
        private ucIconButton btnPageDown;
        private ucIconButton btnPageUp;
        private ucPageIndicator ucPageIndicator;
        private ucTitleBar titleBar;
        /// <summary>
        /// Built in the constructor instead of InitializeComponent. SelectUnit and both page
        /// handlers read it.
        /// </summary>
        private ucStringUnit Unit;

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
            this.btnPageDown = new VALDENOR.Windows.Controls.ucIconButton();
            this.btnPageUp = new VALDENOR.Windows.Controls.ucIconButton();
            this.ucPageIndicator = new VALDENOR.Windows.Controls.ucPageIndicator();
            this.titleBar = new VALDENOR.UI.Components.ucTitleBar();
            this.SuspendLayout();
            // 
            // btnPageDown
            // 
            this.btnPageDown.Location = new System.Drawing.Point(0, 150);
            this.btnPageDown.Name = "btnPageDown";
            this.btnPageDown.Size = new System.Drawing.Size(150, 500);
            this.btnPageDown.TabIndex = 4;
            this.btnPageDown.TransParent = false;
            this.btnPageDown.Tapped += new System.EventHandler(this.btnPageDown_Tapped);
            // 
            // btnPageUp
            // 
            this.btnPageUp.Location = new System.Drawing.Point(650, 150);
            this.btnPageUp.Name = "btnPageUp";
            this.btnPageUp.Size = new System.Drawing.Size(150, 500);
            this.btnPageUp.TabIndex = 5;
            this.btnPageUp.TransParent = false;
            this.btnPageUp.Tapped += new System.EventHandler(this.btnPageUp_Tapped);
            // 
            // ucPageIndicator
            // 
            this.ucPageIndicator.Location = new System.Drawing.Point(329, 674);
            this.ucPageIndicator.Name = "ucPageIndicator";
            this.ucPageIndicator.ParentBackGround = null;
            this.ucPageIndicator.SelectedPageIndex = 0;
            this.ucPageIndicator.Size = new System.Drawing.Size(80, 20);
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
            // ucStringUnitForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.btnPageDown);
            this.Controls.Add(this.btnPageUp);
            this.Controls.Add(this.ucPageIndicator);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ucStringUnitForm";
            this.Text = "ucStringUnitForm";
            this.ResumeLayout(false);

        }
        /// <summary>
        /// Only meaningful after ModalessFormResult has reported true.
        /// </summary>
        public string SelectUnit { get { return Unit.SelectedUnit; } }
        /// <summary>
        /// This is a field initializer, so it is set before the constructor body gives it to both
        /// arrow buttons as their background. OnPaint draws the same image across the form.
        /// </summary>
        protected System.Drawing.Image BackgroundBmp = ImagesManager.MainScreen.FullBackground;
        public ucStringUnitForm(string unit)
        {
            InitializeComponent();
            titleBar.Style = TitleBarStyle.Style1;
            titleBar.Title = StringsManager.GetString("Unit");
            // Wired here after InitializeComponent, unlike the arrow buttons, whose handlers are
            // attached in InitializeComponent.
            titleBar.Tapped += new EventHandler(titleBar_Tapped);
           
            // The picker is created here and added by setting Parent, rather than in
            // InitializeComponent.
            this.Unit = new ucStringUnit();
            Unit.Parent = this;
            Unit.Location = new Point(151, 150);
            Unit.Size = new Size(498, 520);
            // The list is filled and the preselection set before CalculateBtnSize runs and before
            // MaxPageCount is read below, so both come after the full unit list is in place.
            Unit.Items.AddRange(Core.StringUnits.Entity.Units);
            Unit.SelectedUnit = unit;
            Unit.CalculateBtnSize();
            Unit.BackColor = ThemesManager.Theme.FullScreenBackColor;
            Unit.Tapped += new EventHandler(Unit_Tapped);
            Unit.Refresh();

            // The total is set only once, here. The selected index stays at the 0 set in
            // InitializeComponent until an arrow is tapped.
            ucPageIndicator.TotalPageNo = this.Unit.MaxPageCount;
            ucPageIndicator.Transparent = false;
            ucPageIndicator.BackColor = ThemesManager.Theme.FullScreenBackColor;

            this.btnPageDown.IsVacateArc = true;
            this.btnPageDown.BackgroundImage = this.BackgroundBmp;
            this.btnPageDown.Image = ImagesManager.General.LeftArrow;

            this.btnPageUp.IsVacateArc = true;
            this.btnPageUp.BackgroundImage = this.BackgroundBmp;
            this.btnPageUp.Image = ImagesManager.General.RightArrow;
        }

        /// <summary>
        /// Closes without raising ModalessFormResult, so the caller's callback never runs and its
        /// unit stays unchanged.
        /// </summary>
        private void titleBar_Tapped(object sender, EventArgs e)
        {
            this.Close();

        }

        private void Unit_Tapped(object sender, EventArgs e)
        {
            this.SelectAndExit();
        }
        /// <summary>
        /// The result is raised only from here, after Close, with true.
        /// </summary>
        private void SelectAndExit()
        {
            Close();
            // The null check lets the form be shown without a handler. In that case a tap on a
            // unit only closes the form.
            if (ModalessFormResult != null) ModalessFormResult.Invoke(this, true);

        }

        /// <summary>
        /// Wired to the left-arrow button (btnPageDown) in InitializeComponent. It moves the picker
        /// back a page.
        /// </summary>
        private void btnPageDown_Tapped(object sender, EventArgs e)
        {
            Unit.OnCurrentPageIndexDecrease();
            // The indicator follows the picker's own index, so it stays correct even when the
            // picker does not move.
            ucPageIndicator.SelectedPageIndex = Unit.CurrentPageIndex;
        }

        /// <summary>
        /// Wired to the right-arrow button (btnPageUp) in InitializeComponent. It moves the picker
        /// forward a page.
        /// </summary>
        private void btnPageUp_Tapped(object sender, EventArgs e)
        {
            Unit.OnCurrentPageIndexAdd();
            ucPageIndicator.SelectedPageIndex = Unit.CurrentPageIndex;
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            // The background is drawn first, across the whole client area with black as the color
            // key, and DrawAllBmp is called after it.
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, this.BackgroundBmp, this.ClientRectangle,
                                     ClientRectangle, System.Drawing.Color.Black);
            VALDENOR.Windows.Forms.ArcForm.Entity.DrawAllBmp();
        }
    }
}
