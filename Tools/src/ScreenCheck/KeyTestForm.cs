/*
 * Power-key test screen. A 200 ms timer polls the GPIO power-button state. A press followed by a
 * release counts one press, reports status slot 8 to MainForm.Entity and returns to the main form.
 * The Show and Hide overrides switch the timer on and off, so polling runs only between those
 * calls. The Close button reports the same slot, true only if a press was counted.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using VALDENOR.Windows.Controls;

using Tools.Forms;
using VALDENOR.Core;
using VALDENOR.Core.Platform;

namespace Tools.ScreenCheck
{
    public class KeyTestForm : ucForm
    {
        private static KeyTestForm _entity = null;
        private System.Windows.Forms.Label label2;
        private Button btnClose;
        private IContainer components = null;

        public static KeyTestForm Entity
        {
            get
            {
                if (_entity == null || _entity.IsDisposed)
                {
                    _entity = new KeyTestForm();
                }
                return _entity;
            }
        }

        /// <summary>
        /// Completed press-and-release cycles, shown in lblKeyPressCount.
        /// </summary>
        int _powerKeyPressCount = 0;

        Timer _checkTimer = null;
        ucLabel lblPowerButton;
        ucLabel lblKeyPressCount;

        /// <summary>
        /// Consecutive ticks on which the button read as pressed. It is reset on release.
        /// </summary>
        int pressCount = 0;

        public KeyTestForm()
        {
            InitializeComponent();

            this.lblPowerButton.Text = "POWER KEY";
            this.lblPowerButton.Font = new Font("Arial", 18, FontStyle.Bold);

            this.lblKeyPressCount.Text = _powerKeyPressCount.ToString();
            this.lblKeyPressCount.Font = new Font("Arial", 20, FontStyle.Bold);
            this.lblKeyPressCount.ForeColor = Color.Red;

            _checkTimer = new Timer();
            _checkTimer.Interval = 200;
            _checkTimer.Tick += new EventHandler(_checkTimer_Tick);

            base.Activate();
        }

        public override void Show()
        {
            _checkTimer.Enabled = true;
            base.Show();
        }

        public override void Hide()
        {
            _checkTimer.Enabled = false;
            base.Hide();
        }

        void _checkTimer_Tick(object sender, EventArgs e)
        {
            // GPIO access is set up on the first tick rather than in the constructor.
            if (!Gpios.IsInitialized)
            {
                Gpios.Initialize();
            }

            if (Gpios.IsPowerButtonPress)
            {
                pressCount++;
            }
            else
            {
                // Example: a key held for about 600 ms reads pressed on roughly three ticks, so
                // pressCount is 3, and the first tick that reads it released counts one press. A
                // press that starts and ends between two ticks is never seen.
                if (pressCount > 0)//NOTE:there we have tap it
                {
                    pressCount = 0;
                    _powerKeyPressCount++;
                    this.lblKeyPressCount.Text = _powerKeyPressCount.ToString();
                    // _powerKeyPressCount is at least 1 here, so this reports true.
                    MainForm.Entity.WriterTestStatus(8, _powerKeyPressCount > 0);
                    this.DialogResult = DialogResult.OK;
                    MainForm.Entity.Show();
                }
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // Closing reports false unless at least one press was counted.
            MainForm.Entity.WriterTestStatus(8, _powerKeyPressCount > 0);
            this.DialogResult = DialogResult.OK;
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label2 = new System.Windows.Forms.Label();
            this.btnClose = new System.Windows.Forms.Button();
            this.lblPowerButton = new ucLabel();
            this.lblKeyPressCount = new ucLabel();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Arial", 18F, System.Drawing.FontStyle.Regular);
            this.label2.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.label2.Location = new System.Drawing.Point(81, 172);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(639, 41);
            this.label2.Text = "Key Test";
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // btnClose
            // 
            this.btnClose.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.btnClose.Location = new System.Drawing.Point(323, 403);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(146, 62);
            this.btnClose.TabIndex = 2;
            this.btnClose.Text = "Close";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // lblPowerButton
            // 
            this.lblPowerButton.DashBorder = false;
            this.lblPowerButton.Location = new System.Drawing.Point(285, 253);
            this.lblPowerButton.Name = "lblPowerButton";
            this.lblPowerButton.Size = new System.Drawing.Size(99, 79);
            this.lblPowerButton.TabIndex = 4;
            this.lblPowerButton.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.Overlay;
            this.lblPowerButton.Transparent = false;
            // 
            // lblKeyPressCount
            // 
            this.lblKeyPressCount.DashBorder = false;
            this.lblKeyPressCount.Location = new System.Drawing.Point(400, 253);
            this.lblKeyPressCount.Name = "lblKeyPressCount";
            this.lblKeyPressCount.Size = new System.Drawing.Size(99, 79);
            this.lblKeyPressCount.TabIndex = 4;
            this.lblKeyPressCount.Text = "0";
            this.lblKeyPressCount.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.Overlay;
            this.lblKeyPressCount.Transparent = false;
            // 
            // KeyTestForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.Controls.Add(this.lblKeyPressCount);
            this.Controls.Add(this.lblPowerButton);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.label2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "KeyTestForm";
            this.Text = "KeyTest";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
