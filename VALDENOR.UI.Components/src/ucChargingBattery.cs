/*
 * Shows an animated charging indicator. A 50 ms timer forces a repaint, and each paint draws the
 * next frame of an image sequence plus the battery percentage centered on top. The whole image is
 * built in an off-screen bitmap and copied once to the screen, with background erasing switched
 * off. Setting Visible starts or stops the timer, and Dispose stops and releases it.
 */
using System;
using System.Drawing;
using VALDENOR.Resources;
using System.Windows.Forms;
using VALDENOR.Core.Power;
using VALDENOR.Windows.Controls;

namespace VALDENOR.UI.Components
{
    public class ucChargingBattery : ucUserControl
    {
        /// <summary>
        /// Hides the base Visible, so the timer is only toggled when the property is set through a
        /// ucChargingBattery reference. Setting it through a base-class reference skips the timer
        /// change.
        /// </summary>
        public new bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = value;
                if (value)
                {
                    if (_ChargingTimer != null) _ChargingTimer.Enabled = true;
                }
                else
                {
                    if (_ChargingTimer != null) _ChargingTimer.Enabled = false;
                }
            }
        }

        private System.Windows.Forms.Timer _ChargingTimer = null;
        /// <summary>
        /// The animation frames, each drawn at the top-left corner of the control.
        /// </summary>
        private Image[] _images = ImagesManager.Control.ChargingImages_1;
        /// <summary>
        /// The index of the next frame to draw. It moves forward by one on each paint and wraps to
        /// 0.
        /// </summary>
        private int _index = 0;

        public ucChargingBattery()
        {
            InitializeComponent();

            _ChargingTimer = new System.Windows.Forms.Timer();
            _ChargingTimer.Tick += new EventHandler(_ChargingTimer_Tick);
            // A 50 ms interval asks for about 20 frames per second, and the timer starts enabled
            // even before the control is shown.
            _ChargingTimer.Interval = 50;
            _ChargingTimer.Enabled = true;
        }

        void _ChargingTimer_Tick(object sender, EventArgs e)
        {
            // Refresh repaints at once, so each tick advances exactly one frame.
            Refresh();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Bitmap bitMap = new Bitmap(Width, Height);
            Graphics g = Graphics.FromImage(bitMap);
            g.Clear(BackColor);

            // Wraps before drawing. For example, with 10 frames an index of 10 goes back to 0.
            if (_index >= _images.Length) _index = 0;
            g.DrawImage(_images[_index], 0, 0);
            _index++;

            int value = 0;
            // Shows 0% whenever no battery is online.
            if (PowerManager.IsBatteryOnline) value = PowerManager.BatteryInfo.LifePercent;
            string showText = string.Format("{0}%", value);
            Font showFont = new Font("Arial", 40);
            SizeF size = g.MeasureString(showText, showFont);
            // Centers the text: with a 320-pixel-wide control and a 120-pixel-wide text, x is (320
            // − 120) / 2 = 100.
            g.DrawString(showText, showFont, new SolidBrush(Color.White), (Width - size.Width) / 2, (Height - size.Height) / 2);
            showFont.Dispose();

            e.Graphics.DrawImage(bitMap, 0, 0);
            g.Dispose();
            bitMap.Dispose();
        }

        /// <summary>
        /// Left empty so the background is never erased separately. OnPaint clears to BackColor
        /// inside its own bitmap instead.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            if (disposing)
            {
                if (_ChargingTimer != null)
                {
                    _ChargingTimer.Enabled = false;
                    _ChargingTimer.Dispose();
                    _ChargingTimer = null;
                }
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ucChargingBattery
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Name = "ucChargingBattery";
            this.Size = new System.Drawing.Size(320, 320);
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components = null;
    }
}
