using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.App.Base;
using VALDENOR.Resources;
using VALDENOR.UI.Components;
using VALDENOR.UI.Setup;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;

namespace VALDENOR.UI.Base
{
    /// <summary>
    /// The main menu: one button per loaded application (Applications.Apps, enabled ones, by
    /// Index), three to a row; a tap opens the application. The settings button after them opens the
    /// setup menu. The bottom bar goes back.
    /// </summary>
    public class MainMenuForm : ucForm
    {
        private const int Columns = 3;
        private const int ButtonWidth = 200;
        private const int ButtonHeight = 160;

        private ucPanel pnlApps;
        private ucButton btnSetup;
        private ucMainMenuBar _menuBar;
        private Image _background = ImagesManager.MainScreen.BackGround;
        private System.ComponentModel.IContainer components = null;

        public MainMenuForm()
        {
            InitializeComponent();
            SuspendLayout();
            pnlApps.BackColor = ThemesManager.Theme.MainScreenBackColor;

            List<IApplication> apps = new List<IApplication>(Applications.Apps);
            apps.RemoveAll(app => app == null || !app.Enable);
            apps.Sort((a, b) => a.Index.CompareTo(b.Index));
            int left = (pnlApps.Width - Columns * ButtonWidth) / 2;
            for (int i = 0; i < apps.Count; i++)
            {
                ucButton button = new ucButton();
                button.Size = new Size(ButtonWidth, ButtonHeight);
                button.Location = new Point(left + (i % Columns) * ButtonWidth, (i / Columns) * ButtonHeight);
                button.Text = apps[i].AppName;
                button.TextRect = new Rectangle(0, ButtonHeight - 40, ButtonWidth, 40);
                button.Image = apps[i].AppImage;
                button.ActiveImage = apps[i].AppActiveImage;
                button.Tag = apps[i];
                button.TransParent = false;
                button.Tapped += new EventHandler(appButton_Tapped);
                button.Parent = pnlApps;
            }
            btnSetup = new ucButton();
            btnSetup.Size = new Size(ButtonWidth, ButtonHeight);
            btnSetup.Location = new Point(left + (apps.Count % Columns) * ButtonWidth, (apps.Count / Columns) * ButtonHeight);
            btnSetup.Image = ImagesManager.Menu.Settings;
            btnSetup.ActiveImage = ImagesManager.Menu.SettingsActive;
            btnSetup.TransParent = false;
            btnSetup.Tapped += new EventHandler(btnSetup_Tapped);
            btnSetup.Parent = pnlApps;

            _menuBar = new ucMainMenuBar(ImagesManager.General.Back);
            _menuBar.OnbtnMenuTapped = btnMenu;
            _menuBar.Parent = this;
            ResumeLayout(false);
        }

        private void appButton_Tapped(object sender, EventArgs e)
        {
            IApplication app = ((ucButton)sender).Tag as IApplication;
            if (app != null)
                app.Open();
        }

        private void btnSetup_Tapped(object sender, EventArgs e)
        {
            using (SetupForm form = new SetupForm())
            {
                form.ShowDialog();
            }
        }

        private void btnMenu()
        {
            DialogResult = DialogResult.Cancel;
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
            pnlApps = new ucPanel();
            SuspendLayout();
            pnlApps.Location = new Point(0, 136);
            pnlApps.Size = new Size(800, 543);
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(800, 800);
            Controls.Add(pnlApps);
            FormBorderStyle = FormBorderStyle.None;
            Name = "MainMenuForm";
            ResumeLayout(false);
        }
    }
}
