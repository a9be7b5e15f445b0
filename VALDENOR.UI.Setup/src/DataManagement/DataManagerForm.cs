/*
 * Builds, once at construction, a grid of buttons for the data views known at that moment, and
 * hands each tap to the view stored in the button's Tag. The layout depends on the client size set
 * by InitializeComponent, so that call has to come first. A title bar tap goes to the
 * control-center callback when one is registered.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Core.DataManager;
using VALDENOR.Resources;
using VALDENOR.UI.Components;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;

namespace VALDENOR.UI.Setup
{
    /// <summary>
    /// The data manager (the main menu's files button): one button per data view in
    /// DataManagers.Views, three to a row, with the view's DMImage and DMName; a tap opens the view
    /// with DMShow. The bottom bar goes back.
    /// </summary>
    public class DataManagerForm : ucForm
    {
        private const int Columns = 3;
        private const int ButtonWidth = 200;
        private const int ButtonHeight = 160;

        private ucTitleBar titleBar;
        private ucButton[] btnViews;
        private ucMainMenuBar _menuBar;
        private Image _background = ImagesManager.MainScreen.BackGround;
        private System.ComponentModel.IContainer components = null;

        public DataManagerForm()
        {
            InitializeComponent();
            SuspendLayout();
            titleBar.Title = StringsManager.GetString("DataManagement");
            titleBar.Style = TitleBarStyle.Text;
            titleBar.Tapped += new EventHandler(titleBar_Tapped);

            // The view list is copied to an array right after StartInitializer, so views that
            // appear in DataManagers.Views later get no button until a new form is built.
            DataManagers.StartInitializer();
            IDataView[] views = DataManagers.Views.ToArray();
            btnViews = new ucButton[views.Length];
            // Centres the three columns: (800 - 3 × 200) / 2 gives 100 pixels of left margin.
            int left = (ClientSize.Width - Columns * ButtonWidth) / 2;
            for (int i = 0; i < views.Length; i++)
            {
                ucButton button = new ucButton();
                button.Size = new Size(ButtonWidth, ButtonHeight);
                // Row-major placement: for i = 4, column 4 % 3 = 1 and row 4 / 3 = 1 give (100 +
                // 200, 150 + 160) = (300, 310).
                button.Location = new Point(left + (i % Columns) * ButtonWidth, 150 + (i / Columns) * ButtonHeight);
                button.Text = views[i].DMName;
                // The name sits in the bottom 40 pixels of the 160-pixel button, leaving the upper
                // part to the image.
                button.TextRect = new Rectangle(0, ButtonHeight - 40, ButtonWidth, 40);
                button.AutoAdjustmentFont = true;
                button.Image = views[i].DMImage;
                button.ActiveImage = views[i].DMActiveImage;
                // The view is kept in Tag so the one shared handler can tell which view was
                // tapped.
                button.Tag = views[i];
                button.TransParent = false;
                button.Tapped += new EventHandler(btnView_Tapped);
                button.Parent = this;
                btnViews[i] = button;
            }

            _menuBar = new ucMainMenuBar(ImagesManager.General.Back);
            _menuBar.OnbtnMenuTapped = btnMenu;
            _menuBar.Parent = this;
            ResumeLayout(false);
        }

        private void btnView_Tapped(object sender, EventArgs e)
        {
            ((IDataView)((ucButton)sender).Tag).DMShow();
        }

        private void btnMenu()
        {
            DialogResult = DialogResult.Cancel;
        }

        private void titleBar_Tapped(object sender, EventArgs e)
        {
            if (ucTitleBar.OnCallControlCenter != null)
                ucTitleBar.OnCallControlCenter(this);
        }

        protected override void OnPaint(PaintEventArgs e)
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
            titleBar.Location = new Point(0, 0);
            titleBar.Title = "";
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(800, 800);
            Controls.Add(titleBar);
            FormBorderStyle = FormBorderStyle.None;
            Name = "DataManagerForm";
            ResumeLayout(false);
        }
    }
}
