/*
 * A touch-screen audio check: the plus and minus buttons and a clickable progress bar set the
 * wave-out volume percent, and every change plays a touch beep at the new level so the operator
 * can hear it. Succeed or Failed records the result for the audio test entry on the main form,
 * ends the dialog and shows the main form again. Entity reuses one instance until it is disposed.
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
    public class AudioTestForm : ucForm
    {
        private ucProgressBar progressBar;
        private ucIconButton btnUp;
        private ucIconButton btnDown;
        private ucButton btnPassed;
        private ucButton btnFailed;

        /// <summary>
        /// Hands out the shared form, creating a new one when none exists yet or the last one was
        /// disposed, so a closed form is never shown again.
        /// </summary>
        public static AudioTestForm Entity
        {
            get
            {
                if (_entity == null || _entity.IsDisposed)
                {
                    _entity = new AudioTestForm();
                }
                return _entity;
            }
        }

        private IAudio testSound = null;
        /// <summary>
        /// Step, in percent points, applied on each plus or minus tap.
        /// </summary>
        public readonly uint Delta = 5;
        public bool _testResult = false;
        private System.ComponentModel.IContainer components = null;

        public AudioTestForm()
        {
            this.InitializeComponent();

            this.SuspendLayout();
            this.btnUp.Tag = "Up";
            this.btnUp.IsHoldingToTapped = true;
            this.btnDown.Tag = "Down";
            this.btnDown.IsHoldingToTapped = true;
            this.progressBar.Minimum = 0;
            this.progressBar.Maximum = 100;
            // Starts the bar at the current system volume so the first tap moves from the real
            // level.
            progressBar.Value = VALDENOR.Core.Platform.Multimedia.GetWaveOutVolumePercent();
            this.progressBar.CanProgressBarClick = true;
            this.ResumeLayout(false); 
        }        

        void btnDown_Tapped(object sender, EventArgs e)
        {
            // Only a value at or below 0 is refused; a value such as 3 is still reduced by the
            // full step.
            if (progressBar.Value <= 0)
            {
                return;
            }
            progressBar.Value = progressBar.Value - this.Delta;
        }

        void btnUp_Tapped(object sender, EventArgs e)
        {
            if (progressBar.Value >= 100)
            {
                return;
            }
            progressBar.Value = progressBar.Value + this.Delta;
        }

        /// <summary>
        /// Raised for button steps and direct bar clicks alike; the cast to uint drops any
        /// fraction, so 42.7 sets 42, and the beep then plays at that volume.
        /// </summary>
        void progressBar_ProgressBarValueChanged(float value)
        {
            VALDENOR.Core.Platform.Multimedia.SetWaveOutVolumePercentWithoutSaveRegistry((uint)value);
            Program.TouchBeep();
        }

        void btnFailed_Tapped(object sender, EventArgs e)
        {
            // Setting DialogResult ends a ShowDialog call on this form, after which the main form
            // is brought back.
            MainForm.Entity.WriterTestStatus((int)MenuIndex.AudioTest, false);
            DialogResult = DialogResult.OK;
            MainForm.Entity.Show();
        }

        void btnPassed_Tapped(object sender, EventArgs e)
        {
            MainForm.Entity.WriterTestStatus((int)MenuIndex.AudioTest, true);
            DialogResult = DialogResult.OK;
            MainForm.Entity.Show();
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
            this.progressBar = new ucProgressBar();
            this.btnUp = new ucIconButton();
            this.btnDown = new ucIconButton();
            this.btnPassed = new ucButton();
            this.btnFailed = new ucButton();
            this.SuspendLayout();
            // 
            // progressBar
            // 
            this.progressBar.DisplayFormat = VALDENOR.Windows.Controls.DisplayFormat.Percent;
            this.progressBar.Location = new System.Drawing.Point(188, 345);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(437, 30);
            this.progressBar.TabIndex = 8;
            this.progressBar.ProgressBarValueChanged += new VALDENOR.Windows.Controls.ProgressBarValueChangedHandler(progressBar_ProgressBarValueChanged);
            // 
            // btnUp
            // 
            this.btnUp.Border = true;
            this.btnUp.IsMute = true;
            this.btnUp.Location = new System.Drawing.Point(646, 291);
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
            this.btnDown.IsMute = true;
            this.btnDown.Location = new System.Drawing.Point(47, 291);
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
            this.btnPassed.Location = new System.Drawing.Point(437, 564);
            this.btnPassed.Name = "btnPassed";
            this.btnPassed.Size = new System.Drawing.Size(100, 80);
            this.btnPassed.TabIndex = 11;
            this.btnPassed.Text = "Succeed";
            this.btnPassed.TransParent = false;
            this.btnPassed.Tapped += new System.EventHandler(btnPassed_Tapped);
            // 
            // btnFailed
            // 
            this.btnFailed.Border = true;
            this.btnFailed.Location = new System.Drawing.Point(262, 564);
            this.btnFailed.Name = "btnFailed";
            this.btnFailed.Size = new System.Drawing.Size(100, 80);
            this.btnFailed.TabIndex = 12;
            this.btnFailed.Text = "Failed";
            this.btnFailed.TransParent = false;
            this.btnFailed.Tapped += new System.EventHandler(btnFailed_Tapped);
            // 
            // AudioTestForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.btnUp);
            this.Controls.Add(this.btnDown);
            this.Controls.Add(this.btnPassed);
            this.Controls.Add(this.btnFailed);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "AudioTestForm";
            this.Text = "SoundTestForm";
            this.ResumeLayout(false);
        }

        private static AudioTestForm _entity = null;
    }
}
