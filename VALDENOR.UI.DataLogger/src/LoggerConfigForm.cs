/*
 * Sets the logging interval and total time, then starts a logging run. The constructor loads the
 * saved LoggerConfig into _config. The two value buttons open modeless NumericBox editors whose
 * callbacks write back into _config and refresh the button texts. Start works out the sample count
 * and stamps the current pressure type and unit, plus the electrical function when that is
 * enabled, into the config. It then saves the config and runs LoggerRunningForm modally. An OK
 * from that run becomes this form's OK, and the title bar's back sets Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Core;
using VALDENOR.Module.Base;
using VALDENOR.Module.Electricity;
using VALDENOR.Module.Pressure;
using VALDENOR.Resources;
using VALDENOR.UI.Components;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;

namespace VALDENOR.UI.DataLogger
{
    /// <summary>
    /// 记录设置：间隔与总时间（保存在 LoggerConfig 的配置文件中），开始后显示 LoggerRunningForm；
    /// 记录保存后以 OK 关闭，结果列表随之刷新。
    /// </summary>
    public class LoggerConfigForm : ucForm
    {
        private LoggerConfig _config = null;
        private Image _background = ImagesManager.MainScreen.BackGround;
        private ucTitleBar titleBar;
        private ucButton btnInterval;
        private ucButton btnTotal;
        private ucButton btnStart;

        public LoggerConfigForm()
        {
            LoggerConfig.LoadProfile(out _config);
            titleBar = new ucTitleBar();
            titleBar.Location = new Point(0, 0);
            titleBar.Title = StringsManager.GetString("DataLogger");
            titleBar.Style = TitleBarStyle.Goback;
            titleBar.Tapped += (s, e) => { DialogResult = DialogResult.Cancel; };
            // The interval is kept in milliseconds but edited in seconds between 0.5 and 3600, so
            // entering 2.5 stores 2500.
            btnInterval = NewButton(180, (s, e) => EditValue("Interval", _config.IntervalMilliSeconds / 1000.0, 0.5, 3600, v => _config.IntervalMilliSeconds = (int)(v * 1000)));
            // Total time is edited in seconds from 1 to 360000, and a fractional entry such as
            // 90.7 is truncated to 90.
            btnTotal = NewButton(280, (s, e) => EditValue("TotalTime", _config.TotalSeconds, 1, 360000, v => _config.TotalSeconds = (int)v));
            btnStart = NewButton(600, btnStart_Tapped);
            btnStart.Text = StringsManager.GetString("Start");
            ClientSize = new Size(800, 800);
            FormBorderStyle = FormBorderStyle.None;
            Controls.Add(titleBar);
            // Must come after the buttons are created, since it writes into btnInterval and
            // btnTotal.
            RefreshTexts();
        }

        /// <summary>
        /// 电测量功能在导出文件中的名称，与结果信息界面所示相同；其他功能为空。
        /// </summary>
        public static string GetFuncTypeName(ChannelFunctionType type)
        {
            switch (type)
            {
                case ChannelFunctionType.Current:
                    return "(-30~30)mA";
                case ChannelFunctionType.Voltage:
                    return "(-30~30)V";
                case ChannelFunctionType.Relay:
                    return StringsManager.GetString("RunningInfo_EMSwitch");
                case ChannelFunctionType.HART:
                    return "HART";
            }
            return string.Empty;
        }

        /// <summary>
        /// Each button is 500 wide at x 150, centred on the 800-wide form, and 80 high at the given
        /// top. It is added to Controls here, so callers only keep the reference.
        /// </summary>
        private ucButton NewButton(int top, EventHandler tapped)
        {
            ucButton button = new ucButton();
            button.Location = new Point(150, top);
            button.Size = new Size(500, 80);
            button.Font = new Font("Arial", 22.0f, FontStyle.Bold);
            button.Tapped += tapped;
            Controls.Add(button);
            return button;
        }

        private void RefreshTexts()
        {
            btnInterval.Text = string.Format("{0}(s): {1}", StringsManager.GetString("Interval"), _config.IntervalMilliSeconds / 1000.0);
            btnTotal.Text = string.Format("{0}: {1}", StringsManager.GetString("TotalTime"), Helper.GetTimeStr(_config.TotalSeconds));
        }

        private void EditValue(string key, double value, double low, double high, Action<double> apply)
        {
            NumericBox box = new NumericBox();
            box.Title = StringsManager.GetString(key);
            box.Style = TextStyle.Flowing;
            box.LowLimit = low;
            box.HighLimit = high;
            box.Value = value;
            // Only an OK result applies the new value. The callback runs later, when the box
            // reports, so the texts are refreshed from here and not after Show.
            box.ModalessFormResult = (entity, result) =>
            {
                if (result)
                {
                    apply(box.Value);
                    RefreshTexts();
                }
            };
            box.Show();
        }

        private void btnStart_Tapped(object sender, EventArgs e)
        {
            // 采样数由总时间和间隔得出；记录的是当前的压力和电测量通道。
            _config.Samples = (int)(_config.TotalSeconds / (_config.IntervalMilliSeconds / 1000.0));
            _config.PType = IPM.Entity.PType;
            _config.UnitID = IPM.Entity.PUnit.Id;
            if (VALDENOR.Core.Settings.VALDENORHost.ElectricEnable)
                _config.EFuncType = Electricity.Entity.MeasurementChannel.FunctionType;
            LoggerConfig.SaveProfile(_config);
            // The run is named by the local date and time down to the second, in
            // year-month-day_hour-minute-second order.
            string name = DateTime.Now.ToString("yyyyMMdd_HHmmss");
            using (LoggerRunningForm form = new LoggerRunningForm(name, string.Empty, _config))
            {
                if (form.ShowDialog() == DialogResult.OK)
                    DialogResult = DialogResult.OK;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, ClientRectangle, ClientRectangle, Color.Black);
        }
    }
}
