/*
 * Lets an operator step the display backlight up and down and record whether the brightness test
 * passed. The progress bar holds the level: the constructor seeds it from the current backlight,
 * the plus and minus buttons change it by Delta, and its value-changed handler writes each new
 * value back to the backlight. The Succeed and Failed buttons store the result under the LightTest
 * menu index and hand control back to MainForm. ReceiveSCPI maps text commands onto the same four
 * handlers, so remote control follows the same path as taps.
 */
using System;

using System.Windows.Forms;
using System.Drawing;

using VALDENOR.Core;
using VALDENOR.Windows;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;

using SelreFen.OS;

using Tools.Forms;

namespace Tools.ScreenCheck
{
    /// <summary>
    /// Backlight brightness screen. The white background lets the brightness change show across the
    /// whole panel.
    /// </summary>
    public class LightForm : ucForm
    {
        private System.ComponentModel.IContainer components = null;
        private MainMenu mainMenu1;
        private Timer mousePressTimer = null;
        private ucProgressBar progressBar;
        private ucIconButton btnUp;
        private ucIconButton btnDown;
        private ucLabel lblText;
        private ucButton btnPassed;
        private ucButton btnFailed;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // The timer is released whatever the disposing flag is. Nulling it makes a second
            // Dispose skip it.
            if (mousePressTimer != null)
            {
                mousePressTimer.Dispose();
                mousePressTimer = null;
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.progressBar = new ucProgressBar();
            this.btnUp = new ucIconButton();
            this.btnDown = new ucIconButton();
            this.btnPassed = new ucButton();
            this.btnFailed = new ucButton();
            this.lblText = new ucLabel();

            this.SuspendLayout();
            // 
            // progressBar
            // 
            this.progressBar.DisplayFormat = VALDENOR.Windows.Controls.DisplayFormat.Percent;
            this.progressBar.Location = new System.Drawing.Point(157, 388);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(485, 30);
            this.progressBar.TabIndex = 8;
            this.progressBar.ProgressBarValueChanged += new VALDENOR.Windows.Controls.ProgressBarValueChangedHandler(progressBar_ProgressBarValueChanged);
            // 
            // btnUp
            // 
            this.btnUp.Border = true;
            this.btnUp.IsMute = false; 
            this.btnUp.Location = new System.Drawing.Point(656, 346);
            this.btnUp.Name = "btnUp";
            this.btnUp.Size = new System.Drawing.Size(120, 120);
            this.btnUp.TabIndex = 10;
            this.btnUp.Text = "+";
            this.btnUp.TransParent = false;
            this.btnUp.Tapped += new System.EventHandler(btnUp_Tapped);
            // 
            // btnDown
            // 
            this.btnDown.Border = true;
            this.btnDown.IsMute = false; 
            this.btnDown.Location = new System.Drawing.Point(23, 346);
            this.btnDown.Name = "btnDown";
            this.btnDown.Size = new System.Drawing.Size(120, 120);
            this.btnDown.TabIndex = 9;
            this.btnDown.Text = "-";
            this.btnDown.TransParent = false;
            this.btnDown.Tapped += new System.EventHandler(btnDown_Tapped);
            // 
            // btnPassed
            // 
            this.btnPassed.Border = true;
            this.btnPassed.Location = new System.Drawing.Point(503, 557);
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
            this.btnFailed.Location = new System.Drawing.Point(209, 557);
            this.btnFailed.Name = "btnFailed";
            this.btnFailed.Size = new System.Drawing.Size(100, 80);
            this.btnFailed.TabIndex = 1;
            this.btnFailed.Text = "Failed"; 
            this.btnFailed.TransParent = false;
            this.btnFailed.Tapped += new System.EventHandler(btnFailed_Tapped);
            // 
            // lblText
            // 
            this.lblText.DashBorder = false;
            this.lblText.Location = new System.Drawing.Point(99, 190);
            this.lblText.Name = "lblText";
            this.lblText.Size = new System.Drawing.Size(600, 150);
            this.lblText.TabIndex = 8;
            this.lblText.Text = "屏幕亮度测试"; 
            this.lblText.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.ImageBeforeText;
            // 
            // LightForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(798, 775);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.btnUp);
            this.Controls.Add(this.btnDown);
            this.Controls.Add(this.btnPassed);
            this.Controls.Add(this.btnFailed);
            this.Controls.Add(this.lblText);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "LightForm";
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Creates a new form when none exists or the last one was disposed, so a reopened screen
        /// reads the backlight afresh in its constructor.
        /// </summary>
        public static LightForm Entity
        {
            get
            {
                if (_entity == null || _entity.IsDisposed)
                {
                    _entity = new LightForm();
                }
                return _entity;
            }
        }

        public bool _testResult = false;
        /// <summary>
        /// A step of 10 gives eleven levels, 0, 10, … 100.
        /// </summary>
        public readonly uint Delta = 10;

        /// <summary>
        /// InitializeComponent attaches the bar's value-changed handler, so that handler is already
        /// subscribed when the starting value is assigned below.
        /// </summary>
        public LightForm()
        {
            this.InitializeComponent();

            this.btnUp.Tag = "Up";
            // These run after InitializeComponent, so they override its IsMute = false. Audible
            // feedback comes only from Program.TouchBeep in the step handlers.
            this.btnUp.IsMute = true;
            this.btnUp.IsHoldingToTapped = true;
            this.btnDown.Tag = "Down";
            this.btnDown.IsMute = true;
            this.btnDown.IsHoldingToTapped = true;
            this.BackColor = Color.White;
            this.progressBar.Minimum = 0;
            this.progressBar.Maximum = 100;
            // Starting from the current backlight means opening the screen leaves brightness
            // unchanged.
            progressBar.Value = VALDENOR.Core.Platform.BackLight.GetBackLightPercent();
            this.progressBar.CanProgressBarClick = true;
        }
        
        /// <summary>
        /// Records a pass, ends the dialog with OK and brings the main menu back. The Failed
        /// handler does the same with false.
        /// </summary>
        void btnPassed_Tapped(object sender, EventArgs e)
        {
            MainForm.Entity.WriterTestStatus((int)MenuIndex.LightTest , true);
            DialogResult = DialogResult.OK;
            MainForm.Entity.Show();
        }

        void btnFailed_Tapped(object sender, EventArgs e)
        {
            MainForm.Entity.WriterTestStatus((int)MenuIndex.LightTest , false);
            DialogResult = DialogResult.OK;
            MainForm.Entity.Show();
        }

        void btnUp_Tapped(object sender, EventArgs e)
        {
            // The step needs no upper clamp of its own. From 40 a tap sets 50, and once the value
            // is 100 or more further taps return early.
            if (progressBar.Value >= 100)
            {
                return;
            }
            else
            {
                // The beep fires only when a step is taken. A tap at the limit is silent.
                progressBar.Value = progressBar.Value + this.Delta;
                Program.TouchBeep();
            }
        }

        void btnDown_Tapped(object sender, EventArgs e)
        {
            // From 10 one tap reaches 0, and after that taps return without changing the bar or
            // beeping.
            if (progressBar.Value <= 0)
            {
                return;
            }
            else
            {
                progressBar.Value = progressBar.Value - this.Delta;
                Program.TouchBeep();
            }
        }

        void progressBar_ProgressBarValueChanged(float value)
        {
            // Every path that moves the bar, whether buttons, bar clicks or remote commands, ends
            // here. The cast drops the fraction.
            VALDENOR.Core.Platform.BackLight.SetBackLightPercent((uint)value);
        }
        
        private static LightForm _entity = null;

        /// <summary>
        /// Each UP or DOWN command takes exactly one step. Command strings must match exactly.
        /// Anything else returns false.
        /// </summary>
        public override bool ReceiveSCPI(string str)
        {
            // Stays false for any string not in the cases below, including null, lowercase or
            // padded text.
            bool res = false;
            switch (str)
            {
                case "UP":
                    // The handlers never read their arguments, so null sender and event args are
                    // enough here.
                    btnUp_Tapped(null, null);
                    res = true;
                    break;
                case "DOWN":
                    btnDown_Tapped(null, null);
                    res = true;
                    break;
                // The two result commands close the form and record the outcome exactly as the
                // Failed and Succeed buttons do.
                case "FAILD":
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
