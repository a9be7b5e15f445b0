/*
 * Modeless panel filling the bottom half of the screen, 800x400 at (0,400), working on the channel
 * reached through IPM.Entity. The switch writes a new DataStatisticsConfig into the channel
 * settings and starts or stops a one-second timer to match. Each tick reads average, maximum and
 * minimum from the channel's DataStatisticFunc and formats them with the channel's decimal count.
 * Reset blanks the three rows and resets the statistics, and the next tick fills them again. The
 * timer is stopped and disposed together with the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SelreFen.Conversion;
using VALDENOR.Module.Channels;
using VALDENOR.Module.Functions;
using VALDENOR.Module.Pressure;
using VALDENOR.Resources;
using VALDENOR.UI.Components;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;

namespace VALDENOR.UI.Base.SettingForms.Pressure
{
    /// <summary>
    /// Peak panel of the pressure channel, the counterpart of EPeakFuncForm: switches the channel's
    /// statistics on or off, resets them, and shows average, maximum and minimum once a second while
    /// they run.
    /// </summary>
    public class PPeakFuncForm : ucModalessForm
    {
        private Image _background = ImagesManager.MainScreen.HalfBottomBackground;
        /// <summary>
        /// Created in the constructor, ticking on the UI thread; Dispose stops and releases it.
        /// </summary>
        private Timer _refreshTimer = null;
        private System.ComponentModel.IContainer components = null;

        private ucListItem liAvg;
        private ucListItem liMin;
        private ucListItem liMax;
        private ucSwitchButton btnEnable;
        private ucIconButton btnReset;
        private ucTitleBar titleBar;

        private static PressureChannel Channel
        {
            // Reads IPM.Entity on each access rather than caching it; the cast throws if that
            // object is not a PressureChannel.
            get { return (PressureChannel)IPM.Entity; }
        }

        public PPeakFuncForm()
        {
            InitializeComponent();
            SuspendLayout();

            BackColor = ThemesManager.Theme.MainScreenBackColor;
            titleBar.Style = TitleBarStyle.F1_Title;
            titleBar.Title = StringsManager.GetString("Peak");
            titleBar.Tapped += new EventHandler(titleBar_Tapped);

            _refreshTimer = new Timer();
            _refreshTimer.Interval = 1000;
            _refreshTimer.Tick += new EventHandler(_refreshTimer_Tick);
            // The timer starts from whether statistics are running now, while the switch below
            // shows the configured Enable flag. The rows are first filled by the first tick, one
            // second after opening.
            _refreshTimer.Enabled = Channel.DataStatisticFunc.IsRunning;

            btnEnable.SwitchLocation = new Point(79, 88);
            btnEnable.SwitchOptionsState = Channel.DataStatisticFunc.DataStatisticConfig.Enable;
            btnEnable.BackgroundImage = _background;

            btnReset.Image = ImagesManager.General.Refresh;
            btnReset.BackgroundImage = _background;
            // Centres the image vertically in the button height less 36. For example, with height
            // 246 and a 50-pixel image, (246-36-50)/2 = 80.
            btnReset.ImageRec = new Rectangle(40, (btnReset.Size.Height - 36 - btnReset.Image.Height) / 2, btnReset.Image.Width, btnReset.Image.Height);

            InitialItem(liAvg, "Avg");
            InitialItem(liMax, "Max");
            InitialItem(liMin, "Min");
            liAvg.Border = false;

            ResumeLayout(false);
        }

        private static void InitialItem(ucListItem item, string headKey)
        {
            item.Font = new Font("Lucida Sans Unicode", 18F, FontStyle.Regular);
            item.BackColor = ThemesManager.Theme.FullScreenBackColor;
            item.BorderColor = ThemesManager.Theme.ListItemHalfFormBorderClr;
            item.HeadText = StringsManager.GetString(headKey);
        }

        private void titleBar_Tapped(object sender, EventArgs e)
        {
            Close();
        }

        private void btnEnable_Tapped(object sender, EventArgs e)
        {
            // A fresh config built from the switch state replaces the old one, and the timer
            // follows the same state, so rows refresh only while the switch is on.
            Channel.ChannelSettings.DataStatisticsConfig = new DataStatisticsConfig(btnEnable.SwitchOptionsState);
            _refreshTimer.Enabled = btnEnable.SwitchOptionsState;
        }

        private void btnReset_Tapped(object sender, EventArgs e)
        {
            // The dashes stay until the next tick; with the switch off no tick comes and they
            // remain.
            liAvg.TailText = "----";
            liMax.TailText = "----";
            liMin.TailText = "----";
            Channel.DataStatisticFunc.Reset();
        }

        private void _refreshTimer_Tick(object sender, EventArgs e)
        {
            // Decimals are read on every tick, so a change in the channel's precision shows within
            // a second.
            int decimals = Channel.Decimals;
            liAvg.TailText = TextConverter.Format(Channel.DataStatisticFunc.Average, decimals, false);
            liMax.TailText = TextConverter.Format(Channel.DataStatisticFunc.Max, decimals, false);
            liMin.TailText = TextConverter.Format(Channel.DataStatisticFunc.Min, decimals, false);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, ClientRectangle, ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The timer is disabled before it is disposed so no tick reaches controls that are
                // being torn down.
                _refreshTimer.Enabled = false;
                _refreshTimer.Dispose();
                if (components != null) components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The three 88-high rows stack at y 0, 88 and 176 (min, max, avg), ending at 264 where the
        /// title bar starts. The switch fills the left column from x 0 to 180, the reset button the
        /// right column from 620 to 800, and the rows span 180 to 620.
        /// </summary>
        private void InitializeComponent()
        {
            liAvg = new ucListItem();
            liMin = new ucListItem();
            liMax = new ucListItem();
            btnEnable = new ucSwitchButton();
            btnReset = new ucIconButton();
            titleBar = new ucTitleBar();
            SuspendLayout();
            liMin.ItemStyle = ListItemStyle.Normal;
            liMin.Location = new Point(180, 0);
            liMin.Size = new Size(440, 88);
            liMax.ItemStyle = ListItemStyle.Normal;
            liMax.Location = new Point(180, 88);
            liMax.Size = new Size(440, 88);
            liAvg.ItemStyle = ListItemStyle.Normal;
            liAvg.Location = new Point(180, 176);
            liAvg.Size = new Size(440, 88);
            btnEnable.Location = new Point(0, 18);
            btnEnable.Size = new Size(180, 236);
            btnEnable.TransParent = false;
            btnEnable.Tapped += new EventHandler(btnEnable_Tapped);
            btnReset.Location = new Point(620, 18);
            btnReset.Size = new Size(180, 246);
            btnReset.TransParent = false;
            btnReset.Tapped += new EventHandler(btnReset_Tapped);
            titleBar.Location = new Point(0, 264);
            titleBar.Title = "";
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(800, 400);
            Controls.Add(titleBar);
            Controls.Add(liAvg);
            Controls.Add(liMin);
            Controls.Add(liMax);
            Controls.Add(btnEnable);
            Controls.Add(btnReset);
            FormBorderStyle = FormBorderStyle.None;
            Location = new Point(0, 400);
            Name = "PPeakFuncForm";
            ResumeLayout(false);
        }
    }
}
