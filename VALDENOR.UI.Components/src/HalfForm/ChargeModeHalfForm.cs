/*
 * Half-height picker for the charging mode that shows one radio button per string in selectedList,
 * stacked down the form. Tapping a button stores its list index in SelectedItem, closes the form
 * and raises ModalessFormResult with true. Tapping the title bar only closes the form:
 * SelectedItem keeps its previous value (0 for a fresh form) and no result is raised.
 */
namespace VALDENOR.UI.Components.HalfForm
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using VALDENOR.Resources;
    using VALDENOR.Windows;
    using VALDENOR.Windows.Forms;
    using VALDENOR.Windows.Helper;
    using VALDENOR.Windows.Controls;

    public class ChargeModeHalfForm : ucModalessForm
    {
        private MainMenu mainMenu1;
        private ucTitleBar titleBar;
        /// <summary>
        /// Index into the list passed to the constructor, not the string itself; it is set only by
        /// a radio-button tap.
        /// </summary>
        private int _selectedItem;
        private System.ComponentModel.IContainer components = null;

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        private void InitializeComponent()
        {
            this.titleBar = new ucTitleBar();
            this.SuspendLayout();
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
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ucUnitHalfForm";
            this.Text = "ucUnitHalfForm";
            this.ResumeLayout(false);
        }

        private Image _background = ImagesManager.MainScreen.HalfTopBackground;

        public int SelectedItem
        {
            get { return _selectedItem; }
        }

        public ChargeModeHalfForm(List<string> selectedList, string selected)
            : base()
        {
            InitializeComponent();
            this.SuspendLayout();
            this.BackColor = ThemesManager.Theme.FullScreenBackColor;

            titleBar.Style = TitleBarStyle.UP;
            titleBar.Title = StringsManager.GetString("ChargingMode");
            titleBar.Tapped += new EventHandler(titleBar_Tapped);

            int index = 0;
            foreach (var item in selectedList)
            {
                ucRadioButton ur = new ucRadioButton();
                ur.Size = new Size(450, 80);
                // Rows are 80 px high on an 85 px pitch, so index 0 sits at y 165, index 1 at y
                // 250 and index 2 at y 335.
                ur.Location = new Point(175, 165 + index * 85);
                // The index travels in Tag and is unboxed in RadioButton_Tapped, so Tag must stay
                // an int.
                ur.Tag = index;
                ur.Text = item;
                ur.Parent = this;
                // Checked by string equality with selected. If nothing matches, every button is
                // left unchecked; duplicate entries equal to selected are all checked.
                ur.Checked = item == selected;
                ur.Tapped += new EventHandler(RadioButton_Tapped);
                index++;
            }
            this.ResumeLayout(false);
        }

        private void RadioButton_Tapped(object sender, EventArgs e)
        {
            ucRadioButton ur = sender as ucRadioButton;
            if (ur != null)
            {
                this._selectedItem = (int)ur.Tag;
                Close();
                // Raised after Close, and only when a handler is subscribed; handlers can read
                // SelectedItem, which is already set.
                if (ModalessFormResult != null) this.ModalessFormResult(this, true);
            }
        }

        private void titleBar_Tapped(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// override OnPaint event
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, this.ClientRectangle, this.ClientRectangle, Color.Black);
            VALDENOR.Windows.Forms.ArcForm.Entity.DrawAllBmp();
        }
    }
}
