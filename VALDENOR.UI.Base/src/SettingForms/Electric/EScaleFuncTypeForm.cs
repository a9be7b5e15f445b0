/*
 * Modeless picker filling the bottom half of the screen: 800x400 at (0,400). The two radio buttons
 * are built in code, and the one matching the type passed in starts checked. Tapping the title bar
 * only closes the form and raises no result, so SelectedItem keeps the starting type.
 */
using System;
using System.Drawing;
using VALDENOR.Module.Common;
using VALDENOR.Resources;
using VALDENOR.UI.Components;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;

namespace VALDENOR.UI.Base.SettingForms.Electric
{
    /// <summary>
    /// Choice of the scaling function, linear or square, as EScaleFuncForm shows it. A tap on an
    /// option closes the form and reports true; SelectedItem then holds the choice.
    /// </summary>
    public class EScaleFuncTypeForm : ucModalessForm
    {
        /// <summary>
        /// Starts as the constructor's type and changes only when an option is tapped.
        /// </summary>
        private XferFunType _selectedItem;
        public XferFunType SelectedItem { get { return _selectedItem; } }

        private ucTitleBar titleBar;
        private Image _background = ImagesManager.MainScreen.HalfBottomBackground;
        private System.ComponentModel.IContainer components = null;

        public EScaleFuncTypeForm(XferFunType type)
        {
            InitializeComponent();
            SuspendLayout();
            _selectedItem = type;
            BackColor = ThemesManager.Theme.FullScreenBackColor;
            titleBar.Style = TitleBarStyle.LeftButton;
            titleBar.Title = StringsManager.GetString("Scale_Type");
            titleBar.Tapped += titleBar_Tapped;
            AddOption(XferFunType.Linear, "Scale_Linear", 50, type);
            AddOption(XferFunType.Square, "Scale_Square", 135, type);
            ResumeLayout(false);
        }

        /// <summary>
        /// Each option is 450x80 at x 175, centred (175+450=625, leaving 175 on the right). At y 50
        /// and 135 there is a 5-pixel gap between them, and both sit above the title bar at y 264.
        /// </summary>
        private void AddOption(XferFunType value, string textKey, int y, XferFunType current)
        {
            ucRadioButton button = new ucRadioButton();
            button.Size = new Size(450, 80);
            button.Location = new Point(175, y);
            // The enum value travels in Tag and is cast back in RadioButton_Tapped.
            button.Tag = value;
            button.Text = StringsManager.GetString(textKey);
            button.Parent = this;
            // Only an exact match starts checked; a current value that is neither Linear nor
            // Square leaves both unchecked.
            button.Checked = value == current;
            button.Tapped += RadioButton_Tapped;
        }

        private void RadioButton_Tapped(object sender, EventArgs e)
        {
            // The as-cast makes taps from any sender that is not a ucRadioButton do nothing.
            ucRadioButton button = sender as ucRadioButton;
            if (button != null)
            {
                _selectedItem = (XferFunType)button.Tag;
                // The form closes before ModalessFormResult is raised, so the handler runs after
                // Close and reads SelectedItem already set.
                Close();
                if (ModalessFormResult != null)
                    ModalessFormResult(this, true);
            }
        }

        private void titleBar_Tapped(object sender, EventArgs e)
        {
            // Cancel path: no ModalessFormResult is raised.
            Close();
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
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
            SuspendLayout();
            titleBar.Location = new Point(0, 264);
            titleBar.Title = "";
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            ClientSize = new Size(800, 400);
            Controls.Add(titleBar);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            Location = new Point(0, 400);
            Name = "EScaleFuncTypeForm";
            ResumeLayout(false);
        }
    }
}
