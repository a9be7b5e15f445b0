/*
 * Shows a borderless 800 by 136 form filled by one unlock button. Showup starts a 350 ms timer
 * that swaps the button image and a 2000 ms timer that closes the form if nothing happens.
 * Pressing the button stops both timers, clears ScreenLocker.Entity.Locked, steps through every
 * unlock image and closes the form. On any close, the Closed handler disables both timers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

using VALDENOR.Windows.Forms;
using VALDENOR.Windows;
using VALDENOR.Windows.Controls;

using VALDENOR.Resources;


using SelreFen.OS;


namespace VALDENOR.UI.Components
{
    public class LockedForm : ucThreadForm
    {        
        public LockedForm()
        {
            InitializeComponent();
            if(_hideTimer == null)
            {
                _hideTimer = new System.Windows.Forms.Timer();
                // One-shot: its tick handler disables it before closing, so the form stays up
                // about two seconds after Showup.
                _hideTimer.Interval = 2000;
                _hideTimer.Tick += new EventHandler(_hideTimer_Tick);
            }
            // _images[0] is the resting frame, so the static array must hold at least one image.
            btnUnlock.BackgroundImage = _images[0];

            Closed += new EventHandler(LockedForm_Closed);

            _flickerTimer = new System.Windows.Forms.Timer();
            _flickerTimer.Interval = 350;
            _flickerTimer.Tick += new EventHandler(_flickerTimer_Tick);
        }

        void _flickerTimer_Tick(object sender, EventArgs e)
        {
            UIHelper.UIThread(this, new UIThreadDelegate(() =>
                {
                    // Even counts show ImagesManager.MainScreen.Top and odd counts the resting
                    // frame. Counts 0 to 3 give Top, rest, Top, rest, and the fifth tick, at about
                    // 1.75 s, stops the timer before the 2 s hide timer fires.
                    if (_flickerCount >= 4)
                    {
                        _flickerTimer.Enabled = false;
                        btnUnlock.BackgroundImage = _images[0];
                        btnUnlock.Refresh();
                    }
                    else
                    {
                        btnUnlock.BackgroundImage = (_flickerCount % 2) == 0 ? ImagesManager.MainScreen.Top : _images[0];
                        btnUnlock.Refresh();

                        _flickerCount++;
                    }
                }));
        }

        void LockedForm_Closed(object sender, EventArgs e)
        {
            _flickerTimer.Enabled = false;

            _hideTimer.Enabled = false;
            // Removing a freshly built delegate works because delegate equality compares target
            // and method.
            _hideTimer.Tick -= new EventHandler(_hideTimer_Tick);
        }
        void _hideTimer_Tick(object sender, EventArgs e)
        {
            _hideTimer.Enabled = false;

            Close();

        }
        public void Showup()
        {
            // Resetting the count first lets a repeated call replay the full flicker.
            _flickerCount = 0;
            _flickerTimer.Enabled = true;

            _hideTimer.Enabled = true;

            Show();
        }

        /// <summary>
        /// Static, so it is loaded once and shared by every LockedForm.
        /// </summary>
        static Image[] _images = ImagesManager.Control.UnLockImages;

        private System.ComponentModel.IContainer components = null;

        private VALDENOR.Windows.Controls.ucIconButton btnUnlock;

        System.Windows.Forms.Timer _hideTimer = null;
        System.Windows.Forms.Timer _flickerTimer = null;

        int _flickerCount = 0;

        object locker = new object();

        private void btnUnlock_MouseDown(object sender, MouseEventArgs e)
        {
            lock (locker)
            {
                _flickerTimer.Enabled = false;
                btnUnlock.BackgroundImage = _images[0];
                btnUnlock.Refresh();


                // The timeout path only closes the form and leaves this flag unchanged.
                ScreenLocker.Entity.Locked = false;
                _hideTimer.Enabled = false;

                // This loop runs on the UI thread and blocks it. Refresh repaints each frame at
                // once and the 10 ms sleep spaces the frames, so n images take at least n times 10
                // ms.
                for (int i = 0; i < _images.Length; i++)
                {
                    btnUnlock.BackgroundImage = _images[i];
                    btnUnlock.Refresh();
                    System.Threading.Thread.Sleep(10);
                }



                Close();
            }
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
            this.btnUnlock = new VALDENOR.Windows.Controls.ucIconButton();
            this.SuspendLayout();
            // 
            // btnUnlock
            // 
            this.btnUnlock.Location = new System.Drawing.Point(0, 0);
            this.btnUnlock.Name = "btnUnlock";
            this.btnUnlock.Size = new System.Drawing.Size(800, 136);
            this.btnUnlock.TabIndex = 11;
            this.btnUnlock.TransParent = false;
            this.btnUnlock.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnUnlock_MouseDown);
            // 
            // LockedForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 136);
            this.Controls.Add(this.btnUnlock);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "LockedForm";
            this.Text = "LockedForm";
            this.ResumeLayout(false);

        }
    }
}
