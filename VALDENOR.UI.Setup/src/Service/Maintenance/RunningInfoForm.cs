/*
 * A borderless 800x800 maintenance form that shows four supply voltages, refreshed once a second.
 * The constructor lays out the list items, gives the title bar a back style and adds a menu bar
 * whose button cancels the dialog. It then starts a 1000 ms timer. Each tick reads the ADC
 * voltages, lets the charger chip supply the USB value and hands the text updates to
 * UIHelper.UIThread. Dispose stops the timer.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.UI.Components;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;
using VALDENOR.Core;
using VALDENOR.Resources;
using VALDENOR.Core.Platform;
using SelreFen.OS;

namespace VALDENOR.UI.Setup.Service.Maintenance
{
    public class RunningInfoForm : ucForm
    {
        private System.ComponentModel.IContainer components = null;
        private ucTitleBar titleBar;
        private ucListItem liItem1;
        private ucListItem liItem2;
        private ucListItem liItem3;
        private ucListItem liItem4;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disabling before dropping the reference means no further Tick fires against
                // disposed list items.
                if (_refreshTimer != null)
                {
                    _refreshTimer.Enabled = false;
                    _refreshTimer = null;
                }
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.titleBar = new VALDENOR.UI.Components.ucTitleBar();
            this.liItem1 = new VALDENOR.Windows.Controls.ucListItem();
            this.liItem2 = new VALDENOR.Windows.Controls.ucListItem();
            this.liItem3 = new VALDENOR.Windows.Controls.ucListItem();
            this.liItem4 = new VALDENOR.Windows.Controls.ucListItem();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 0;
            this.titleBar.Title = "";
            // 
            // liItem1
            // 
            this.liItem1.HeadText = "2.55V";
            this.liItem1.LocalizableHeadTextKeyword = "";
            this.liItem1.Location = new System.Drawing.Point(150, 150);
            this.liItem1.Name = "liItem1";
            this.liItem1.Size = new System.Drawing.Size(500, 60);
            this.liItem1.TabIndex = 2;
            // 
            // liItem2
            // 
            this.liItem2.HeadText = "24V";
            this.liItem2.LocalizableHeadTextKeyword = "";
            this.liItem2.Location = new System.Drawing.Point(150, 210);
            this.liItem2.Name = "liItem2";
            this.liItem2.Size = new System.Drawing.Size(500, 60);
            this.liItem2.TabIndex = 3;
            // 
            // liItem3
            // 
            this.liItem3.HeadText = "USB3.3V";
            this.liItem3.LocalizableHeadTextKeyword = "";
            this.liItem3.Location = new System.Drawing.Point(150, 270);
            this.liItem3.Name = "liItem3";
            this.liItem3.Size = new System.Drawing.Size(500, 60);
            this.liItem3.TabIndex = 4;
            // 
            // liItem4
            // 
            this.liItem4.HeadText = "-2.55V";
            this.liItem4.LocalizableHeadTextKeyword = "";
            this.liItem4.Location = new System.Drawing.Point(150, 330);
            this.liItem4.Name = "liItem4";
            this.liItem4.Size = new System.Drawing.Size(500, 60);
            this.liItem4.TabIndex = 5;
            // 
            // RunningInfoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.ControlBox = false;
            this.Controls.Add(this.liItem4);
            this.Controls.Add(this.liItem3);
            this.Controls.Add(this.liItem2);
            this.Controls.Add(this.liItem1);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "RunningInfoForm";
            this.Text = "RunningInfoForm";
            this.ResumeLayout(false);

        }

        ucMainMenuBar _menuBar;
        Image _background = ImagesManager.MainScreen.BackGround;
        Timer _refreshTimer = null;

        public RunningInfoForm()
        {
            this.InitializeComponent();
            this.SuspendLayout();

            titleBar.Title = "Running Info";
            titleBar.Style = TitleBarStyle.WithBack;
            titleBar.Tapped += titleBar_Tapped;

            _menuBar = new ucMainMenuBar(ImagesManager.General.Back);
            _menuBar.OnbtnMenuTapped = btnMenu;
            _menuBar.Parent = this;

            _refreshTimer = new Timer();
            _refreshTimer.Tick += _refreshTimer_Tick;
            _refreshTimer.Interval = 1000;
            _refreshTimer.Enabled = true;

            // Calling the handler directly fills the readings immediately instead of leaving them
            // blank until the first tick; sender and e are unused.
            _refreshTimer_Tick(null, null);

            this.ResumeLayout(false);
        }

        void _refreshTimer_Tick(object sender, EventArgs e)
        {
            float _vol2_55, _vol24, _volUSB, _volN2_55;
            PlatformHelper.GetADCVoltage(out _vol2_55, out _vol24, out _volUSB, out _volN2_55);
            // Passed by ref, so GetSYSVoltage may replace the ADC reading for the USB rail, and
            // whatever it leaves is what liItem3 shows.
            ChargerChipManager.GetSYSVoltage(ref _volUSB);

            UIHelper.UIThread(this, () =>
            {
                // Rounded to three places, e.g. 2.54871 shows as "2.549V".
                liItem1.TailText = string.Format("{0}V", Math.Round(_vol2_55, 3));
                liItem2.TailText = string.Format("{0}V", Math.Round(_vol24, 3));
                liItem3.TailText = string.Format("{0}V", Math.Round(_volUSB, 3));
                liItem4.TailText = string.Format("{0}V", Math.Round(_volN2_55, 3));
            });
        }

        private void btnMenu()
        {
            // Setting DialogResult on a modally shown form closes it and returns Cancel to the
            // caller.
            DialogResult = DialogResult.Cancel;
        }

        private void titleBar_Tapped(object sender, EventArgs e)
        {
            // The callback is static and may be unset, so a tap does nothing until a handler is
            // registered.
            if (ucTitleBar.OnCallControlCenter != null)
                ucTitleBar.OnCallControlCenter(this);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The background covers the whole client area, with black passed to the helper as the
            // color key.
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, ClientRectangle, ClientRectangle, Color.Black);

            ArcForm.Entity.DrawAllBmp();
        }
    }
}
