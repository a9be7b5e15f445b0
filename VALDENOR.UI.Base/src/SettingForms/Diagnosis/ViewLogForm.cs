/*
 * Reads log.txt from FilePath.Log once, in the constructor, and shows its last lines in an
 * unwrapped label; later writes to the log are not picked up. ReadTail streams the file line by
 * line through a queue capped at the requested count, so memory grows with the count, not the file
 * size. The title bar sets DialogResult to Cancel, which ends a modal ShowDialog.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using VALDENOR.Core;
using VALDENOR.Resources;
using VALDENOR.UI.Components;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;

namespace VALDENOR.UI.Base.SettingForms.Diagnosis
{
    /// <summary>
    /// Shows the newest lines of the program's log (log.txt in FilePath.Log), opened from the
    /// diagnosis centre; tapping the title bar closes it.
    /// </summary>
    public class ViewLogForm : ucForm
    {
        /// <summary>
        /// Number of trailing lines ReadTail keeps; the label does not wrap, so each log line takes
        /// one row.
        /// </summary>
        private const int ShownLines = 18;

        private ucTitleBar titleBar;
        private ucLabel lblLog;
        private Image _background = ImagesManager.MainScreen.FullBackground;
        private System.ComponentModel.IContainer components = null;

        public ViewLogForm()
        {
            InitializeComponent();
            SuspendLayout();
            // Path.GetFileName gives back "log.txt" for the title.
            string file = Path.Combine(FilePath.Log, "log.txt");
            titleBar.Title = Path.GetFileName(file);
            titleBar.Style = TitleBarStyle.Back;
            titleBar.Tapped += new EventHandler(titleBar_Tapped);
            lblLog.BackColor = ThemesManager.Theme.FullScreenBackColor;
            lblLog.Font = new Font("Lucida Sans Unicode", 12F, FontStyle.Regular);
            lblLog.Text = ReadTail(file, ShownLines);
            ResumeLayout(false);
        }

        /// <summary>
        /// The last count lines of the file; empty when it can't be read. The log stays open for
        /// writing, so it is shared on reading.
        /// </summary>
        private static string ReadTail(string file, int count)
        {
            Queue<string> lines = new Queue<string>();
            try
            {
                // FileMode.Open throws FileNotFoundException, an IOException, when the log does
                // not exist; it is caught below and the label ends up empty.
                using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (StreamReader reader = new StreamReader(fs, Encoding.UTF8))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        lines.Enqueue(line);
                        if (lines.Count > count) lines.Dequeue();
                    }
                }
            }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
            // The catches sit outside the using blocks, so lines read before a failure are still
            // joined and shown. An empty file gives an empty string.
            return string.Join("\r\n", lines.ToArray());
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
        /// The 600x560 label sits at (100,150), below the title bar at the top.
        /// </summary>
        private void InitializeComponent()
        {
            titleBar = new ucTitleBar();
            lblLog = new ucLabel();
            SuspendLayout();
            titleBar.Location = new Point(0, 0);
            titleBar.Title = "";
            lblLog.Location = new Point(100, 150);
            lblLog.Size = new Size(600, 560);
            lblLog.Alignment = Alignment.TopLeft;
            lblLog.Wrapped = false;
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(800, 800);
            Controls.Add(lblLog);
            Controls.Add(titleBar);
            FormBorderStyle = FormBorderStyle.None;
            Name = "ViewLogForm";
            ResumeLayout(false);
        }
    }
}
