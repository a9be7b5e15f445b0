/*
 * A full-screen touch test canvas. Each press prints the touch coordinate as green text down the
 * left edge. Dragging draws black 2-pixel lines between successive move points. All drawing goes
 * straight to the form through CreateGraphics. Clear wipes the canvas, and Succeed and Failed
 * record the outcome in status slot 1 of MainForm.Entity, then bring the main form back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using VALDENOR.Windows.Helper;
using VALDENOR.Windows.Controls;

using Tools.Forms;

using SelreFen.OS;

namespace Tools.ScreenCheck
{
    public class DrawerForm : ucForm
    {
        /// <summary>
        /// Cached instance behind Entity. It is replaced with a new form whenever it is null or
        /// disposed, so callers get a live form.
        /// </summary>
        private static DrawerForm _entity = null;

        /// <summary>
        /// End of the previous line segment. Point.Empty, which is (0,0), means no stroke is in
        /// progress, so a move exactly at (0,0) is treated the same way.
        /// </summary>
        Point lastPoint = Point.Empty;
        /// <summary>
        /// Makes the first move event after the form is created skip recording a start point.
        /// </summary>
        bool firstEnter = true;

        /// <summary>
        /// lines counts the printed coordinates. width is the column width in pixels, used both to
        /// draw the text and to wipe it.
        /// </summary>
        int lines, width = 200;
        string text = string.Empty;

        private ucButton btnFailed;
        private ucButton btnClear;
        private ucButton btnPassed;
        private IContainer components = null;

        public static DrawerForm Entity
        {
            get
            {
                if (_entity == null || _entity.IsDisposed)
                {
                    _entity = new DrawerForm();
                }
                return _entity;
            }
        }

        public bool _testResult = false;

        public DrawerForm()
        {
            InitializeComponent();

            this.BackColor = Color.White;
        }

        private void DrawerForm_MouseDown(object sender, MouseEventArgs e)
        {
            // Example: after 19 presses the column holds 19 lines. The 20th press appends its
            // line, lines becomes 20 > 19, and the text and its column are wiped. That 20th
            // coordinate never shows, and the next press starts a new list.
            text += string.Format("Coordinate:({0},{1})\r\n", e.X, e.Y);
            lines++;

            if (lines > 19)
            {
                lines = 0;
                text = string.Empty;

                using (Graphics g = this.CreateGraphics())
                {
                    g.FillRectangle(new SolidBrush(this.BackColor), 10, 10, width, this.Height);
                }
            }
            using (Graphics g = this.CreateGraphics())
            {
                g.DrawString(text, this.Font, new SolidBrush(Color.Green), new RectangleF(10F, 10F, this.width, this.Height));
            }

            Program.TouchBeep();
        }

        private void DrawerForm_MouseMove(object sender, MouseEventArgs e)
        {
            Point now = new Point(e.X, e.Y);
            // A segment is drawn only once a start point exists, so a stroke begins with no line.
            if (lastPoint != Point.Empty)
            {
                using (Graphics g = this.CreateGraphics())
                {
                    g.DrawLine(new Pen(Color.Black, 2.0F), lastPoint.X, lastPoint.Y, now.X, now.Y);
                }
            }
            // The very first move after construction only primes the stroke. From then on, each
            // move point becomes the start of the next segment.
            if (firstEnter)
                firstEnter = false;
            else
                lastPoint = now;
        }

        private void DrawerForm_MouseUp(object sender, MouseEventArgs e)
        {
            // Ending the stroke here keeps the next press from being joined to this one by a line.
            this.lastPoint = Point.Empty;
        }

        private void btnPassed_Tapped(object sender, EventArgs e)
        {
            // Passing reports true for status slot 1. The Failed handler differs only in reporting
            // false.
            MainForm.Entity.WriterTestStatus(1, true);
            // Setting DialogResult closes a modally shown form, and the main form is then shown
            // again.
            this.DialogResult = DialogResult.OK;
            MainForm.Entity.Show();
        }

        private void btnFailed_Tapped(object sender, EventArgs e)
        {
            MainForm.Entity.WriterTestStatus(1, false);
            this.DialogResult = DialogResult.OK;
            MainForm.Entity.Show();
        }

        private void btnClear_Tapped(object sender, EventArgs e)
        {
            // Only the text is cleared. lines keeps its count, so the next automatic wipe comes
            // after fewer presses.
            this.text = string.Empty;
            using (Graphics g = this.CreateGraphics())
            {
                g.Clear(this.BackColor);
                g.DrawString(text, this.Font, new SolidBrush(this.ForeColor), new RectangleF(0F, 0F, this.width, this.Height));
            }
            // Resetting the stroke keeps the next drag from joining a line drawn before the wipe.
            this.lastPoint = Point.Empty;

            Program.TouchBeep();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnFailed = new ucButton();
            this.btnClear = new ucButton();
            this.btnPassed = new ucButton();
            this.SuspendLayout();

            this.btnFailed.Border = true;
            this.btnFailed.Location = new Point(341, 588);
            this.btnFailed.Name = "btnFailed";
            this.btnFailed.Size = new Size(100, 80);
            this.btnFailed.TabIndex = 0;
            this.btnFailed.Text = "Failed";
            this.btnFailed.TransParent = false;
            this.btnFailed.Tapped += new EventHandler(btnFailed_Tapped);

            this.btnClear.Border = true;
            this.btnClear.Location = new Point(198, 588);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new Size(100, 80);
            this.btnClear.TabIndex = 1;
            this.btnClear.Text = "Clear";
            this.btnClear.TransParent = false;
            this.btnClear.Tapped += new EventHandler(btnClear_Tapped);

            this.btnPassed.Border = true;
            this.btnPassed.Location = new Point(492, 588);
            this.btnPassed.Name = "btnPassed";
            this.btnPassed.Size = new Size(100, 80);
            this.btnPassed.TabIndex = 2;
            this.btnPassed.Text = "Succeed";
            this.btnPassed.TransParent = false;
            this.btnPassed.Tapped += new EventHandler(btnPassed_Tapped);

            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(800, 800);
            this.Controls.Add(this.btnFailed);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.btnPassed);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "DrawerForm";
            this.Text = "DrawerForm";
            this.MouseDown += new MouseEventHandler(DrawerForm_MouseDown);
            this.MouseUp += new MouseEventHandler(DrawerForm_MouseUp);
            this.MouseMove += new MouseEventHandler(DrawerForm_MouseMove);
            this.ResumeLayout(false);
        }
    }
}
