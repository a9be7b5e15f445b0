/*
 * Builds the main menu as a grid of tap buttons inside pnlApps. Each button takes the next free
 * slot index, so the grid closes up when the data logger is disabled or fewer applications are
 * enabled. Built-in buttons open their form modally and dispose it when it closes. Application
 * buttons carry their IApplication in Tag for one shared handler. The bottom bar's button sets
 * DialogResult, which closes this form when it was opened with ShowDialog.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.App.Base;
using VALDENOR.Core.Settings;
using VALDENOR.Documenting;
using VALDENOR.Resources;
using VALDENOR.UI.Components;
using VALDENOR.UI.DataLogger;
using VALDENOR.UI.Documenting;
using VALDENOR.UI.QuickTest;
using VALDENOR.UI.Setup;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;

namespace VALDENOR.UI.Base
{
    /// <summary>
    /// The main menu, three buttons to a row: the task (the documenting task manager with the TASK
    /// function enabled, else the quick test), the data logger (with the DATALOGGER function
    /// enabled), one button per loaded application (Applications.Apps, enabled ones, by Index; a
    /// tap opens the application), the data manager and the setup menu. The bottom bar goes back.
    /// </summary>
    public class MainMenuForm : ucForm
    {
        /// <summary>
        /// Three columns of 200 pixels take 600 of the panel's 800-pixel width; NewButton centres
        /// that block.
        /// </summary>
        private const int Columns = 3;
        private const int ButtonWidth = 200;
        private const int ButtonHeight = 160;

        private ucPanel pnlApps;
        private ucButton btnTask;
        private ucButton btnDatalog;
        private ucButton btnFiles;
        private ucButton btnSetup;
        private ucMainMenuBar _menuBar;
        private Image _background = ImagesManager.MainScreen.BackGround;
        private System.ComponentModel.IContainer components = null;

        public MainMenuForm()
        {
            InitializeComponent();
            SuspendLayout();
            pnlApps.BackColor = ThemesManager.Theme.MainScreenBackColor;

            // The list is a copy, so removing and sorting never touches Applications.Apps.
            // List.Sort is not stable, so applications with equal Index may appear in any order.
            List<IApplication> apps = new List<IApplication>(Applications.Apps);
            apps.RemoveAll(app => app == null || !app.Enable);
            apps.Sort((a, b) => a.Index.CompareTo(b.Index));
            // count is the next free slot. The task button always takes slot 0, so applications
            // start at slot 2 with the data logger and at slot 1 without it.
            int count = 0;
            btnTask = NewButton(count++, null, ImagesManager.Menu.Task, ImagesManager.Menu.TaskActive, btnTask_Tapped);
            if (VALDENORHost.DLEnable)
                btnDatalog = NewButton(count++, null, ImagesManager.Menu.Datalog, ImagesManager.Menu.DatalogActive, btnDatalog_Tapped);
            foreach (IApplication app in apps)
                NewButton(count++, app.AppName, app.AppImage, app.AppActiveImage, appButton_Tapped).Tag = app;
            // Files and setup always take the last two slots. For example, with the data logger
            // and two applications, files gets slot 4 and setup gets slot 5.
            btnFiles = NewButton(count++, null, ImagesManager.Menu.Files, ImagesManager.Menu.FilesActive, btnFiles_Tapped);
            btnSetup = NewButton(count++, null, ImagesManager.Menu.Settings, ImagesManager.Menu.SettingsActive, btnSetup_Tapped);

            _menuBar = new ucMainMenuBar(ImagesManager.General.Back);
            _menuBar.OnbtnMenuTapped = btnMenu;
            _menuBar.Parent = this;
            ResumeLayout(false);
        }

        private ucButton NewButton(int index, string text, Image image, Image activeImage, EventHandler tapped)
        {
            ucButton button = new ucButton();
            button.Size = new Size(ButtonWidth, ButtonHeight);
            // Slot to position: the x offset is (800 − 600) / 2 = 100. Slot 4 lands at column 1,
            // row 1, which is (300, 160). Rows 0 to 2 fit the 543-high panel; a fourth row would
            // start at y = 480 and run past it.
            button.Location = new Point((pnlApps.Width - Columns * ButtonWidth) / 2 + (index % Columns) * ButtonWidth, (index / Columns) * ButtonHeight);
            // Only application buttons get a caption, a 40-pixel strip at the bottom. Built-in
            // buttons show their image alone.
            if (text != null)
            {
                button.Text = text;
                button.TextRect = new Rectangle(0, ButtonHeight - 40, ButtonWidth, 40);
            }
            button.Image = image;
            button.ActiveImage = activeImage;
            button.TransParent = false;
            button.Tapped += tapped;
            button.Parent = pnlApps;
            return button;
        }

        private void btnTask_Tapped(object sender, EventArgs e)
        {
            // The cast to Form gives both branches of the conditional a common type. The using
            // block disposes the dialog once ShowDialog returns.
            using (Form form = VALDENORHost.TASKEnable ? (Form)new TaskMgrForm(TGroup.RootGroup, string.Empty) : new CategoryForm())
            {
                form.ShowDialog();
            }
        }

        private void btnDatalog_Tapped(object sender, EventArgs e)
        {
            using (LoggerResultsMgrForm form = new LoggerResultsMgrForm(false))
            {
                form.ShowDialog();
            }
        }

        private void btnFiles_Tapped(object sender, EventArgs e)
        {
            using (DataManagerForm form = new DataManagerForm())
            {
                form.ShowDialog();
            }
        }

        private void appButton_Tapped(object sender, EventArgs e)
        {
            // The as-cast leaves app null for any button without an IApplication in its Tag, so
            // the tap is ignored.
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
            // Setting DialogResult on a form shown with ShowDialog closes it and returns Cancel to
            // the caller.
            DialogResult = DialogResult.Cancel;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The background is drawn keyed on black, and then the ring is redrawn through
            // ArcForm.Entity.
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
