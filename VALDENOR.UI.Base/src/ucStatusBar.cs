using System;
using System.Drawing;
using System.Windows.Forms;
using SelreFen.Application.Core;
using VALDENOR.Core.Power;
using VALDENOR.Resources;
using VALDENOR.Windows.Controls;

namespace VALDENOR.UI.Base
{
    /// <summary>
    /// The one status bar of the program, a strip along the top of whichever form or screen holds
    /// it now (the program moves it by setting Parent): the time, and the battery with its charge.
    /// It refreshes every second. MainForm is the program's main window.
    /// </summary>
    public class ucStatusBar : ucUserControl
    {
        private static ucStatusBar _entity = null;
        private static readonly object locker = new object();

        public static ucStatusBar Entity
        {
            get
            {
                if (_entity == null)
                {
                    lock (locker)
                    {
                        if (_entity == null)
                            _entity = new ucStatusBar();
                    }
                }
                return _entity;
            }
        }

        /// <summary>
        /// The program's main window; work for the UI thread is handed to it.
        /// </summary>
        public Form MainForm { get; set; }

        private Timer _timer;

        private ucStatusBar()
        {
            SuspendLayout();
            Location = new Point(0, 0);
            Size = new Size(800, 40);
            BackColor = ThemesManager.Theme.MainScreenBackColor;
            ForeColor = Color.White;
            ResumeLayout(false);
            _timer = new Timer();
            _timer.Interval = 1000;
            _timer.Tick += delegate { Invalidate(); };
            _timer.Enabled = true;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // The bar paints its back colour first, so the time and charge of a second before are covered.
            g.Clear(BackColor);
            using (Font font = new Font("Arial", 16F, FontStyle.Bold))
            using (Brush brush = new SolidBrush(ForeColor))
            using (StringFormat format = new StringFormat())
            {
                format.LineAlignment = StringAlignment.Center;
                format.Alignment = StringAlignment.Center;
                g.DrawString(DateTimeEx.Now.ToTimeString(), font, brush, new Rectangle(300, 0, 200, Height), format);

                format.Alignment = StringAlignment.Near;
                Image battery = PowerManager.IsACOnline ? ImagesManager.Battery.Adapter : ImagesManager.Battery.Background_Horizontal;
                if (battery != null)
                    g.DrawImage(battery, 520, (Height - battery.Height) / 2);
                string charge = PowerManager.IsBatteryOnline ? string.Format("{0}%", PowerManager.BatteryInfo.LifePercent) : "---";
                g.DrawString(charge, font, brush, new Rectangle(600, 0, 100, Height), format);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
