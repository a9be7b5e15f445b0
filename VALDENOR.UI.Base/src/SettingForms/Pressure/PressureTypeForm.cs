/*
 * Shows a full-screen settings page where the user picks gauge or absolute pressure. The
 * constructor adds two radio buttons, tags each with its PressureType and checks the one that
 * matches the type passed in. Tapping a button stores its tag, closes the form and raises
 * ModalessFormResult with true. Tapping the title bar closes the form without raising that event.
 * Callers read SelectedItem once the event fires.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using VALDENOR.Resources;
using VALDENOR.UI.Components;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;
using SelreFen.Application.Core;

namespace VALDENOR.UI.Base.SettingForms.Pressure
{
    public class PressureTypeForm : ucModalessForm
    {
        private Image _background = ImagesManager.MainScreen.FullBackground;

        /// <summary>
        /// Holds the enum's default value until a radio button is tapped, so SelectedItem only
        /// reflects the user's choice after a result event.
        /// </summary>
        private PressureType _selectedItem;

        public PressureType SelectedItem { get { return _selectedItem; } }

        #region Constructor

        private System.ComponentModel.IContainer components = null;

        public PressureTypeForm(PressureType type)
        {
            InitializeComponent();

            SuspendLayout();
            BackColor = ThemesManager.Theme.FullScreenBackColor;

            titleBar.Style = TitleBarStyle.ArrowBack;
            titleBar.Title = StringsManager.GetString("Settings_PressureType");
            titleBar.Tapped += titleBar_Tapped;

            ucRadioButton rb = new ucRadioButton();
            rb.Size = new Size(450, 80);
            rb.Location = new Point(175, 165);
            // RadioButton_Tapped casts the Tag back to PressureType, so the Tag must stay an enum
            // value for that cast to work.
            rb.Tag = PressureType.Gauge;
            rb.Text = VALDENOR.Resources.StringsManager.GetString("PressureType_Gauge");
            rb.Parent = this;
            // If the passed type matches neither option, neither button starts checked.
            rb.Checked = (type == PressureType.Gauge);
            rb.Tapped += RadioButton_Tapped;

            ucRadioButton rb2 = new ucRadioButton();
            rb2.Size = new Size(450, 80);
            rb2.Location = new Point(175, 250);
            rb2.Tag = PressureType.Absolute;
            rb2.Text = VALDENOR.Resources.StringsManager.GetString("PressureType_Absolute");
            rb2.Parent = this;
            rb2.Checked = (type == PressureType.Absolute);
            rb2.Tapped += RadioButton_Tapped;

            ResumeLayout(false);
        }

        #endregion

        void RadioButton_Tapped(object sender, EventArgs e)
        {
            ucRadioButton rb = sender as ucRadioButton;
            if (rb != null)
            {
                _selectedItem = (PressureType)rb.Tag;
                // The form is closed before subscribers are notified, but SelectedItem is already
                // set when they run.
                Close();

                if (ModalessFormResult != null)
                    ModalessFormResult(this, true);
            }
        }

        void titleBar_Tapped(object sender, EventArgs e)
        {
            // Going back leaves _selectedItem unchanged and raises no result event, so callers see
            // no selection.
            Close();
        }

        #region Event handlers

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, this.ClientRectangle, this.ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }

        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Designer generated code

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
            // PressureTypeForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "PressureTypeForm";
            this.Text = "PressureTypeForm";
            this.ResumeLayout(false);

        }

        private VALDENOR.UI.Components.ucTitleBar titleBar;


        #endregion

    }
}
