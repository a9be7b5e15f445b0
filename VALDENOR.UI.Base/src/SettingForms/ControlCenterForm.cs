/*
 * Full-screen, borderless 800x800 panel with a title bar and four buttons. The date and time
 * buttons open their edit forms without blocking. The snapshot button hides this panel and
 * captures the screen beneath it. The diagnose button opens the diagnosis centre as a modal
 * dialog. The title bar sets DialogResult to Cancel and a finished snapshot sets it to OK, which
 * ends a ShowDialog call and lets the caller tell the two apart. The parent control is kept only
 * so it can be repainted before the capture.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SelreFen.Application.Core;
using VALDENOR.Resources;
using VALDENOR.UI.Base.SettingForms.Diagnosis;
using VALDENOR.UI.Components;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;

namespace VALDENOR.UI.Base.SettingForms
{
    /// <summary>
    /// The control centre a title bar opens over the screen it belongs to: date, time, a snapshot of
    /// that screen and the diagnosis centre. Tapping the title bar closes it.
    /// </summary>
    public class ControlCenterForm : ucForm
    {
        /// <summary>
        /// May be null; btnSnapshot_Tapped checks for null and for disposal before repainting it.
        /// </summary>
        private readonly Control _parent;
        private ucTitleBar titleBar;
        private ucButton btnDate;
        private ucButton btnTime;
        private ucButton btnSnapshot;
        private ucButton btnDiagnose;
        private Image _background = ImagesManager.MainScreen.FullBackground;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// parent: the control on the screen whose title bar was tapped.
        /// </summary>
        public ControlCenterForm(Control parent)
        {
            _parent = parent;
            InitializeComponent();
            // InitializeComponent has already resumed layout, so layout is suspended again to
            // batch the property changes below until ResumeLayout(false).
            SuspendLayout();
            titleBar.Style = TitleBarStyle.UP;
            titleBar.Title = string.Empty;
            titleBar.Tapped += new EventHandler(titleBar_Tapped);
            InitialButton(btnDate, "DateTime_Date", ImagesManager.ControlCenter.Date, null);
            InitialButton(btnTime, "DateTime_Time", ImagesManager.ControlCenter.Date, null);
            InitialButton(btnSnapshot, "Snapshot", ImagesManager.ControlCenter.Snapshot, ImagesManager.ControlCenter.SnapshotActive);
            InitialButton(btnDiagnose, "DiagnosisCenter", ImagesManager.ControlCenter.Diagnose, null);
            ResumeLayout(false);
        }

        /// <summary>
        /// Shared setup for the four 200x170 buttons: the caption goes in the band from y 120 to
        /// 160, below the image.
        /// </summary>
        private static void InitialButton(ucButton button, string textKey, Image image, Image activeImage)
        {
            button.Text = StringsManager.GetString(textKey);
            button.TextRect = new Rectangle(0, 120, 200, 40);
            button.Image = image;
            // A null activeImage falls back to the normal image, so only the snapshot button gets
            // a different pressed image.
            button.ActiveImage = activeImage ?? image;
            button.TransParent = false;
        }

        private void btnDate_Tapped(object sender, EventArgs e)
        {
            // Show, not ShowDialog, so the control centre stays open underneath.
            new EditDateForm(DateTimeEx.Now, true).Show();
        }

        private void btnTime_Tapped(object sender, EventArgs e)
        {
            new EditTimeForm(DateTimeEx.Now).Show();
        }

        /// <summary>
        /// Takes the picture of the screen under the control centre, so the centre goes first.
        /// </summary>
        private void btnSnapshot_Tapped(object sender, EventArgs e)
        {
            // The order matters. Hiding first keeps the panel out of the picture. Refresh makes
            // the parent repaint the area the panel covered. DoEvents lets pending paint messages
            // run before CopyScreen reads the screen. Setting OK then closes the form.
            Hide();
            if (_parent != null && !_parent.IsDisposed)
                _parent.Refresh();
            Application.DoEvents();
            VALDENOR.Core.Snapshot.Entity.CopyScreen();
            DialogResult = DialogResult.OK;
        }

        private void btnDiagnose_Tapped(object sender, EventArgs e)
        {
            // ShowDialog does not dispose a form when it closes, so the using block disposes it
            // once the dialog returns.
            using (DiagnosisCenterForm form = new DiagnosisCenterForm())
            {
                form.ShowDialog();
            }
        }

        private void titleBar_Tapped(object sender, EventArgs e)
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

        /// <summary>
        /// The buttons form a 2x2 grid with 20-pixel gaps. Horizontally, 190+200=390 and the next
        /// column starts at 410. Vertically, 220+170=390 and the next row starts at 410. The grid
        /// spans x 190 to 610, leaving 190 pixels on each side of the 800-wide client area.
        /// </summary>
        private void InitializeComponent()
        {
            titleBar = new ucTitleBar();
            btnDate = new ucButton();
            btnTime = new ucButton();
            btnSnapshot = new ucButton();
            btnDiagnose = new ucButton();
            SuspendLayout();
            titleBar.Location = new Point(0, 0);
            titleBar.Title = "";
            btnDate.Location = new Point(190, 220);
            btnDate.Size = new Size(200, 170);
            btnDate.Tapped += new EventHandler(btnDate_Tapped);
            btnTime.Location = new Point(410, 220);
            btnTime.Size = new Size(200, 170);
            btnTime.Tapped += new EventHandler(btnTime_Tapped);
            btnSnapshot.Location = new Point(190, 410);
            btnSnapshot.Size = new Size(200, 170);
            btnSnapshot.Tapped += new EventHandler(btnSnapshot_Tapped);
            btnDiagnose.Location = new Point(410, 410);
            btnDiagnose.Size = new Size(200, 170);
            btnDiagnose.Tapped += new EventHandler(btnDiagnose_Tapped);
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(800, 800);
            Controls.Add(titleBar);
            Controls.Add(btnDate);
            Controls.Add(btnTime);
            Controls.Add(btnSnapshot);
            Controls.Add(btnDiagnose);
            FormBorderStyle = FormBorderStyle.None;
            Name = "ControlCenterForm";
            ResumeLayout(false);
        }
    }
}
