/*
 * A full-screen color cycle for spotting bad pixels: each paint fills the 800x800 area with the
 * next entry of colors, and each touch repaints and beeps. After the last color the Succeed and
 * Failed buttons appear so the operator can record the result for the dead-pixel entry on the main
 * form. ReceiveSCPI drives the same touch and result steps by command string. The index field is
 * shared: OnPaint advances it, and the click handler resets it at the end of a cycle.
 */
using System;

using System.Windows.Forms;
using System.Drawing;

using VALDENOR.Core;
using VALDENOR.Windows;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;

using SelreFen.OS;
using SelreFen.Media.Audios;

using Tools.Forms;

namespace Tools.ScreenCheck
{    
    public class DeadPixelsForm : ucForm
    {
        private System.ComponentModel.IContainer components = null;
        private ucButton btnPassed;
        private ucButton btnFailed;

        /// <summary>
        /// Shown in this order; index wraps back to White after Blue.
        /// </summary>
        private Color[] colors = { Color.White, Color.Red, Color.Green, Color.Black, Color.Blue };
        private int index;
        private Color enableColor;

        public bool _testResult = false;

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
            this.btnPassed = new ucButton();
            this.btnFailed = new ucButton();
            this.SuspendLayout();
            // 
            // btnPassed
            // 
            this.btnPassed.Border = true;
            this.btnPassed.Location = new System.Drawing.Point(443, 580);
            this.btnPassed.Name = "btnPassed";
            this.btnPassed.Size = new System.Drawing.Size(100, 80);
            this.btnPassed.TabIndex = 0;
            this.btnPassed.Text = "Succeed"; 
            this.btnPassed.TransParent = false;
            this.btnPassed.Tapped += new System.EventHandler(btnPassed_Tapped);
            // 
            // btnFailed
            // 
            this.btnFailed.Border = true;
            this.btnFailed.Location = new System.Drawing.Point(243, 580);
            this.btnFailed.Name = "btnFailed";
            this.btnFailed.Size = new System.Drawing.Size(100, 80);
            this.btnFailed.TabIndex = 1;
            this.btnFailed.Text = "Failed"; 
            this.btnFailed.TransParent = false;
            this.btnFailed.Tapped += new System.EventHandler(btnFailed_Tapped);
            // 
            // DeadPixelsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.Controls.Add(this.btnPassed);
            this.Controls.Add(this.btnFailed);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "DeadPixelsForm";
            this.ResumeLayout(false);
        }
        
        /// <summary>
        /// Hands out the shared form, creating a new one when none exists or the last one was
        /// disposed.
        /// </summary>
        public static DeadPixelsForm Entity
        {
            get
            {
                if (_entity == null || _entity.IsDisposed)
                {
                    _entity = new DeadPixelsForm();
                }
                return _entity;
            }
        }

        public DeadPixelsForm()
        {
            this.InitializeComponent();

            this.SuspendLayout();

            // The result buttons stay hidden until one full pass of colors has been shown.
            btnFailed.Visible =
            btnPassed.Visible = false;

            this.BackColor = Color.White;
            // Starts at -1 so the first paint increments it to 0 and shows White.
            index = -1;
            this.Click += new EventHandler(DeadPixelsForm_Click);
            this.ResumeLayout(false);
        }

        void DeadPixelsForm_Click(object sender, EventArgs e)
        {
            // At Blue (index 4 of 5 entries), index goes back to -1 and the buttons appear, so the
            // following Refresh paints index 0, White, again.
            if (index >= colors.Length - 1)
            {
                index = -1;
                btnPassed.Visible =
                btnFailed.Visible = true;
            }
            this.Refresh();
            Program.TouchBeep();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // The frame is drawn into an off-screen bitmap and copied to the screen in one
            // DrawImage call.
            Bitmap buffer = new Bitmap(Width,Height);
            Graphics bufferG = Graphics.FromImage(buffer);
            bufferG.Clear(BackColor);
            // Advancing inside the paint means any repaint, not only a touch, moves to the next
            // color.
            index++;
            if (index > colors.Length - 1)
                index = 0;
            enableColor = colors[index];
            // The fixed rectangle matches the 800x800 client size set in InitializeComponent.
            bufferG.FillRectangle(new SolidBrush(enableColor), new Rectangle(0, 0, 800, 800));
            g.DrawImage(buffer, 0, 0);
            bufferG.Dispose();
            buffer.Dispose();
        }

        void btnFailed_Tapped(object sender, EventArgs e)
        {
            MainForm.Entity.WriterTestStatus((int)MenuIndex.DeadPixelTest, false);
            DialogResult = DialogResult.OK;
            MainForm.Entity.Show();
        }

        void btnPassed_Tapped(object sender, EventArgs e)
        {
            MainForm.Entity.WriterTestStatus((int)MenuIndex.DeadPixelTest, true);
            DialogResult = DialogResult.OK;
            MainForm.Entity.Show();
        }

        private static DeadPixelsForm _entity = null;

        /// <summary>
        /// Only these three exact, case-sensitive strings are handled; any other string leaves the
        /// form unchanged and returns false.
        /// </summary>
        public override bool ReceiveSCPI(string str)
        {
            bool res = false;
            switch (str)
            {
                case "TOUCH":
                    DeadPixelsForm_Click(null, null);
                    res = true;
                    break;
                case "FAILED":                    
                    btnFailed_Tapped(null, null);
                    res = true;
                    break;
                case "SUCCUSS":                    
                    btnPassed_Tapped(null, null);
                    res = true;
                    break;
            }
            return res;
        }
    }
}
