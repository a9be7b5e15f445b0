/*
 * Shows a full-screen "connecting" message and polls the Wi-Fi module until it connects, fails or
 * runs out of time. The constructor enables a 500 ms timer. Each tick counts up timeout and,
 * inside UIHelper.UIThreadSafe, reads WifiModule.Entity.ModuleState. Connected ends the form with
 * DialogResult.Yes, and ConnectFailed or too many ticks end it with Retry. In both cases the timer
 * is stopped and disposed before Close, so no later tick runs against a closed form.
 */
namespace VALDENOR.UI.Components.FullForm
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using VALDENOR.Resources;
    using VALDENOR.Wlan.WGM110;
    using VALDENOR.Windows.Helper;
    using VALDENOR.Windows.Controls;
    using SelreFen.OS;

    /// <summary>
    /// 等待无线网络连接的窗体。
    /// </summary>
    public class WlanConnectingForm : VALDENOR.Windows.Forms.ucThreadForm
    {
        private ucTitleBar titleBar;
        private ucLabel lblMSG;
        private Timer pollTimer;
        private Image _background = ImagesManager.MainScreen.BackGround;
        /// <summary>
        /// Count of timer ticks so far. It is compared against 10, so with the 500 ms interval the
        /// form gives up on the 11th tick, about 5.5 seconds after it starts.
        /// </summary>
        private int timeout = 0;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 构造函数。
        /// </summary>
        public WlanConnectingForm()
            : base()
        {
            InitializeComponent();
            this.SuspendLayout();

            titleBar.Title = StringsManager.GetString("WLAN");
            titleBar.Style = TitleBarStyle.ControlCenter;
            lblMSG.BackColor = ThemesManager.Theme.MainScreenBackColor;
            lblMSG.Text = StringsManager.GetString("WLAN_Msg_Connecting");
            pollTimer.Enabled = true;

            this.ResumeLayout(false);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Paints the shared background over the whole client area, then asks ArcForm.Entity to
            // draw its bitmaps over it.
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, this.ClientRectangle, this.ClientRectangle, Color.Black);
            VALDENOR.Windows.Forms.ArcForm.Entity.DrawAllBmp();
        }

        private void pollTimer_Tick(object sender, EventArgs e)
        {
            // Incremented before the state check, so the count already includes the current tick.
            timeout += 1;
            UIHelper.UIThreadSafe(this, delegate()
                {
                    if (WifiModule.Entity.ModuleState == WifiModuleState.Connected)
                    {
                        // DialogResult is set before Close so the value is in place when the form
                        // closes.
                        this.DialogResult = DialogResult.Yes;
                        pollTimer.Enabled = false;
                        pollTimer.Dispose();
                        this.Close();
                    }
                    else if (WifiModule.Entity.ModuleState == WifiModuleState.ConnectFailed
                        || timeout > 10)
                    {
                        // Retry covers both a failed connection and the timeout; callers cannot tell
                        // the two apart from the result.
                        this.DialogResult = DialogResult.Retry;
                        pollTimer.Enabled = false;
                        pollTimer.Dispose();
                        this.Close();
                    }
                });
        }

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        private void InitializeComponent()
        {
            this.titleBar = new ucTitleBar();
            this.lblMSG = new VALDENOR.Windows.Controls.ucLabel();
            this.pollTimer = new System.Windows.Forms.Timer();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 0;
            this.titleBar.Title = "";
            // 
            // lblMSG
            // 
            this.lblMSG.DashBorder = false;
            this.lblMSG.Location = new System.Drawing.Point(150, 327);
            this.lblMSG.Name = "lblMSG";
            this.lblMSG.Size = new System.Drawing.Size(500, 150);
            this.lblMSG.TabIndex = 1;
            this.lblMSG.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.ImageAtLeftTextAtRight;
            this.lblMSG.Transparent = false;
            // 
            // pollTimer
            // 
            this.pollTimer.Interval = 500;
            this.pollTimer.Tick += new System.EventHandler(this.pollTimer_Tick);
            // 
            // WlanConnectingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.Controls.Add(this.lblMSG);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "WlanConnectingForm";
            this.Text = "ExportToUSBForm";
            this.ResumeLayout(false);

        }
    }
}
