/*
 * Shows the running average, maximum and minimum kept by the electricity measurement channel's
 * data statistic function on a borderless half-screen panel. The constructor themes the controls
 * and turns on a one-second refresh timer only if the statistic is already running. The enable
 * switch writes a new statistics config to the channel settings and starts or stops that timer to
 * match. Each tick reads the three values and formats them with the channel's decimal count, while
 * Reset blanks the rows and clears the statistic. Tapping the title bar closes the panel.
 */
using System;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;
using VALDENOR.Windows.Forms;
using VALDENOR.Resources;
using VALDENOR.Windows.Helper;
using SelreFen.Conversion;
using VALDENOR.Module.Electricity;
using VALDENOR.Module.Functions;

namespace VALDENOR.UI.Base.SettingForms.Electric
{
    public partial class EPeakFuncForm : ucModalessForm
    {
        /// <summary>
        /// One image serves as the panel backdrop in OnPaint and as the background of both buttons,
        /// so they blend into it.
        /// </summary>
        private Image _background = VALDENOR.Resources.ImagesManager.MainScreen.HalfBottomBackground;

        Timer _refreshTimer = null;

		public EPeakFuncForm()
		{
               InitializeComponent();
               this.SuspendLayout();

               this.BackColor = ThemesManager.Theme.MainScreenBackColor;

               titleBar.Style = VALDENOR.UI.Components.TitleBarStyle.F1_Title;
               titleBar.Title = StringsManager.GetString("Peak");
               titleBar.Tapped += new EventHandler(titleBar_Tapped);

               // A Windows Forms timer, so Tick runs on the UI thread and can set the row texts
               // directly.
               _refreshTimer = new Timer();
               _refreshTimer.Interval = 1000;
               _refreshTimer.Tick += new EventHandler(_refreshTimer_Tick);
               // Every way the panel goes (title bar, or the modeless list clearing it) disposes it.
               this.Disposed += delegate { _refreshTimer.Dispose(); };
 
               // The timer follows whether the statistic is running, while the switch below shows
               // the config's Enable flag; the two are read from separate properties and can
               // differ.
               _refreshTimer.Enabled = Electricity.Entity.MeasurementChannel.DataStatisticFunc.IsRunning;

               btnEnable.SwitchLocation = new System.Drawing.Point(79, 88);
               btnEnable.SwitchOptionsState = Electricity.Entity.MeasurementChannel.DataStatisticFunc.DataStatisticConfig.Enable;
               btnEnable.BackgroundImage = _background;
               
               btnReset.Image = ImagesManager.General.Refresh;
               btnReset.BackgroundImage = _background;
               // The icon sits 40 pixels from the left and is centred in the height above a
               // 36-pixel strip; with the designer height of 246 and a 40-pixel icon, y is (246 -
               // 36 - 40) / 2 = 85.
               btnReset.ImageRec = new Rectangle(40, (btnReset.Size.Height - 36 - btnReset.Image.Height) / 2, btnReset.Image.Width, btnReset.Image.Height);

               liAvg.Font = new System.Drawing.Font("Lucida Sans Unicode", 18F, System.Drawing.FontStyle.Regular);
               liAvg.BackColor = ThemesManager.Theme.FullScreenBackColor;
               liAvg.BorderColor = ThemesManager.Theme.ListItemHalfFormBorderClr;
               liAvg.HeadText = StringsManager.GetString("Avg");
               liAvg.Border = false;
   
               liMax.Font = new System.Drawing.Font("Lucida Sans Unicode", 18F, System.Drawing.FontStyle.Regular);
               liMax.BackColor = ThemesManager.Theme.FullScreenBackColor;
               liMax.BorderColor = ThemesManager.Theme.ListItemHalfFormBorderClr;
               liMax.HeadText = StringsManager.GetString("Max");

               liMin.Font = new System.Drawing.Font("Lucida Sans Unicode", 18F, System.Drawing.FontStyle.Regular);
               liMin.BackColor = ThemesManager.Theme.FullScreenBackColor;
               liMin.BorderColor = ThemesManager.Theme.ListItemHalfFormBorderClr;
               liMin.HeadText = StringsManager.GetString("Min");

               this.ResumeLayout(false);
		}

        void titleBar_Tapped(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnEnable_Tapped(object sender, EventArgs e)
        {
            // A new config object replaces the old one instead of changing its flag in place.
            Electricity.Entity.MeasurementChannel.ChannelSettings.DataStatisticsConfig =
            new DataStatisticsConfig(btnEnable.SwitchOptionsState);
            _refreshTimer.Enabled = btnEnable.SwitchOptionsState;
        }

        private void btnReset_Tapped(object sender, EventArgs e)
        {
            // The dashes stay until the next tick overwrites them; with the timer stopped they
            // remain.
            liAvg.TailText = "----";
            liMax.TailText = "----";
            liMin.TailText = "----";
            Electricity.Entity.MeasurementChannel.DataStatisticFunc.Reset();
        }

        void _refreshTimer_Tick(object sender, EventArgs e)
        {
            double max = Electricity.Entity.MeasurementChannel.DataStatisticFunc.Max;
            double min = Electricity.Entity.MeasurementChannel.DataStatisticFunc.Min;
            double avg = Electricity.Entity.MeasurementChannel.DataStatisticFunc.Average;
            liAvg.TailText = TextConverter.Format(avg, Electricity.Entity.MeasurementChannel.Decimals, false);
            liMax.TailText = TextConverter.Format(max, Electricity.Entity.MeasurementChannel.Decimals, false);
            liMin.TailText = TextConverter.Format(min, Electricity.Entity.MeasurementChannel.Decimals, false);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Black pixels in the background act as the colour key when it is drawn.
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, this.ClientRectangle, this.ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }

    }
}
