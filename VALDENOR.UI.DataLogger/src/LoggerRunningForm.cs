/*
 * Runs a timed logging session. It shows live readings from IPM.Entity and, when the electricity
 * setting is on, from the electricity measurement channel. A background thread samples both into a
 * CSV file and into DataCollectors, and a 500 ms timer replots the collected points on a
 * ucLogChart. Control moves through RunningState: each assignment calls OnRunningStateChange,
 * whose Running branch calls Start and creates the timer, and whose Finished branch stops the
 * thread and the timer. After that, the buttons lead to Save or Abandon, or Save runs at once when
 * the form came through the static Entity path. While logging, the chart PNG and a temporary JSON
 * header are rewritten at most every 10 s.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using System.ComponentModel;
using System.Threading;
using System.IO;
using Timer = System.Threading.Timer;

using SelreFen.Application.Core;
using SelreFen.OS;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;
using VALDENOR.UI.Components;
using VALDENOR.UI.Components.PopupForms;

using VALDENOR.Resources;
using VALDENOR.Core;
using Settings = VALDENOR.Core.Settings;
using VALDENOR.Module.Common;
using VALDENOR.Module.Base;
using VALDENOR.Module.Channels;
using VALDENOR.Module.Pressure;
using VALDENOR.Module.Electricity.Scopes;
using VALDENOR.Module.Electricity.Channels;
using VALDENOR.Module.Electricity;
using VALDENOR.Module.Electricity.Hart;

namespace VALDENOR.UI.DataLogger
{
    public class LoggerRunningForm : ucForm
    {
        /// <summary>
        /// Lock object for the double-checked creation in the Entity getter.
        /// </summary>
        private static object syncObject = new object();
        /// <summary>
        /// Holds the current instance. The Entity getter sets it, and so does Load when it is still
        /// null; OnClosing, the Closed handler and the Entity setter clear it.
        /// </summary>
        public static volatile LoggerRunningForm _Entity = null;

        /// <summary>
        /// True as soon as any instance is registered, even before the form is actually shown.
        /// </summary>
        public static bool IsShowed { get { return (_Entity != null); } }
        /// <summary>
        /// The getter lazily builds the form from the static name, person and config fields and
        /// marks it fromCMD, so Load starts logging at once and Finished saves automatically. The
        /// setter only acts on null: it disposes and clears the current instance; a non-null value
        /// is ignored.
        /// </summary>
        public static LoggerRunningForm Entity
        {
            get
            {
                if (_Entity == null)
                {
                    lock (syncObject)
                    {
                        if (_Entity == null)
                        {
                            _Entity = new LoggerRunningForm(name, person, config);
                            _Entity.fromCMD = true;
                        }
                    }
                }
                return _Entity;
            }
            set
            {
                if (value == null && _Entity != null)
                {
                    _Entity.Dispose();
                    _Entity = null;
                }
            }
        }

        /// <summary>
        /// Goes through the RunningState setter, so it runs the full Finished branch: the thread is
        /// stopped, the timer halted, and for fromCMD forms Save is called.
        /// </summary>
        public void Stop()
        {
            this.RunningState = RunningState.Finished;
        }

        /// <summary>
        /// Read only when the Entity getter creates a new instance, so they must be assigned before
        /// the first Entity access.
        /// </summary>
        public static string name = String.Empty;
        public static string person = String.Empty;

        /// <summary>
        /// Set only by the Entity getter. It makes Load go straight to Running and makes Finished
        /// call Save and close with OK.
        /// </summary>
        public bool fromCMD = false;

        private String _name;
        private String _operator;

        /// <summary>
        /// Static settings handed to the constructor on the Entity path; each instance keeps its
        /// own reference in _config.
        /// </summary>
        public static LoggerConfig config = new LoggerConfig();

        private Color P_COLOR = Color.FromArgb(0, 102, 255);
        private Color E_COLOR = Color.White;
        private Image _background = ImagesManager.MainScreen.BackGround;

        /// <summary>
        /// One ID shared by the confirmation popups and the Finished branch's
        /// CreateOrUpdateMessagePopup call, so they all address the same popup.
        /// </summary>
        private Guid _msgID = Guid.NewGuid();
        /// <summary>
        /// A thread-pool timer created in the Running branch; the Finished branch halts it with
        /// Change(-1, -1).
        /// </summary>
        private Timer _tickTimer = null;
        private bool _electricityEnable = false;

        private LoggerConfig _config = null;
        private LoggerHeader _header = null;
        private String _loggerName;
        private StreamWriter _streamWriter = null;
        private StreamWriter _tempHeaderStreamWriter = null;
        /// <summary>
        /// Stamped in Start when a run begins.
        /// </summary>
        public DateTime _startTime;
        private string tempHeaderPath = string.Empty;
        private string tempPngPath = string.Empty;
        private string tempCsvPath = string.Empty;
        /// <summary>
        /// Reset in Start and incremented only by the logging thread. The timer multiplies it by
        /// the interval to get elapsed seconds, and Save copies it into the header as ActualCount.
        /// </summary>
        public int _loggedCount = 0;
        /// <summary>
        /// Created once in Start and nulled by Save and Abandon. Start makes a new thread only when
        /// this is null.
        /// </summary>
        private Thread _runingThread = null;
        /// <summary>
        /// Checked at the top of each loop in OnDoRunning; set true by Finished and by Abandon.
        /// </summary>
        private bool _bExitRunningThread = false;
        /// <summary>
        /// The logging thread waits on this between samples; Set ends the wait early so the exit
        /// flag is seen without a full interval's delay.
        /// </summary>
        private AutoResetEvent _suspendRunningEvent = new AutoResetEvent(false);

        private ucLogChart _loggerChart = null;
        private DataCollector _pressureDCollector = null;
        private DataCollector _electricDCollector = null;

        private ucTitleBar titleBar;
        private ucIconButton btnMenu;
        private ucIconButton btnCountdown;
        private ucLabel lblPValue;
        private ucLabel lblEValue;
        private ucLabel lblPUnit;
        private ucLabel lblEUnit;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Guards reads of _RunningState.
        /// </summary>
        private object runninglock = new object();
        private RunningState _RunningState = RunningState.None;
        /// <summary>
        /// Every assignment, even one that repeats the current value, runs OnRunningStateChange and
        /// so the matching branch again.
        /// </summary>
        public RunningState RunningState
        {
            get
            {
                lock (runninglock)
                {
                    return _RunningState;
                }
            }
            set
            {
                _RunningState = value;
                OnRunningStateChange(value);
            }
        }

        /// <summary>
        /// Order matters here. InitializeComponent must create the controls before InitialForm
        /// styles them. The chart must exist before the state is set to Ready, because the Ready
        /// branch shows it. The electric collector stays null when electricity is off, so every
        /// later use of it is guarded by _electricityEnable.
        /// </summary>
        public LoggerRunningForm(string name, string person, LoggerConfig config)
        {
            InitializeComponent();
            _name = name;
            _operator = person;
            _config = config;
            _electricityEnable = Settings.VALDENORHost.ElectricEnable;
            SuspendLayout();
            InitialForm();
            RegisterEvents(true);
            InitialChart();
            _pressureDCollector = new DataCollector();
            if (_electricityEnable)
                _electricDCollector = new DataCollector();
            RunningState = RunningState.Ready;
            ResumeLayout(false);
        }


        /// <summary>
        /// Restyles the labels, disposes and rebuilds the chart, then returns to Ready with the
        /// start and back icons.
        /// </summary>
        public void RefreshUI()
        {
            InitialForm();
            InitialChart();
            this.RunningState = RunningState.Ready;
        }

        /// <summary>
        /// Two layouts. With electricity on, the pressure readout sits left and the electric
        /// readout right, each in its own colour. With it off, lblEValue takes the pressure colour
        /// and later shows the pressure unit text, and lblEUnit is hidden.
        /// </summary>
        private void InitialForm()
        {
            titleBar.Title = StringsManager.GetString("DataLogger");
            titleBar.Style = TitleBarStyle.Global;
            titleBar.Tapped += titleBar_Tapped;

            btnCountdown.BackgroundImage = ImagesManager.General.LeftButtonBackGround;
            btnCountdown.BackgroundImageActive = ImagesManager.General.LeftButtonBackGroundActive;
            btnCountdown.IsUseLocationDrawBackbmp = false;
            btnCountdown.Alignment = Alignment.RightCenter;
            btnCountdown.TextRect = new Rectangle(180, 10, 160, 40);
            btnCountdown.Image = ImagesManager.General.CountDown;
            btnCountdown.ImageRec = new Rectangle(290, 55, 40, 40);

            btnMenu.Image = ImagesManager.General.Stop;
            btnMenu.BackgroundImage = ImagesManager.General.RightButtonBackGround;
            btnMenu.BackgroundImageActive = ImagesManager.General.RightButtonBackGroundActive;
            btnMenu.IsUseLocationDrawBackbmp = false;
            btnMenu.ImageRec = new Rectangle(65, 35, 40, 40);

            if (_electricityEnable)
            {
                lblPValue.ForeColor = P_COLOR;
                lblPValue.BackColor = ThemesManager.Theme.MainScreenBackColor;
                lblPValue.Alignment = Alignment.LeftCenter;
                lblPValue.Font = new Font("Arial Narrow", 50, FontStyle.Bold);
                lblPUnit.ForeColor = P_COLOR;
                lblPUnit.BackColor = ThemesManager.Theme.MainScreenBackColor;
                lblPUnit.Alignment = Alignment.LeftCenter;

                lblEValue.ForeColor = E_COLOR;
                lblEValue.BackColor = ThemesManager.Theme.MainScreenBackColor;
                lblEValue.Alignment = Alignment.RightCenter;
                lblEValue.Font = new Font("Arial Narrow", 50, FontStyle.Bold);
                lblEUnit.ForeColor = E_COLOR;
                lblEUnit.BackColor = ThemesManager.Theme.MainScreenBackColor;
                lblEUnit.Alignment = Alignment.RightCenter;
            }
            else
            {
                lblPValue.ForeColor = P_COLOR;
                lblPValue.BackColor = ThemesManager.Theme.MainScreenBackColor;
                lblPValue.Alignment = Alignment.LeftCenter;
                lblPValue.Font = new Font("Arial Narrow", 50, FontStyle.Bold);
                lblPUnit.ForeColor = P_COLOR;
                lblPUnit.BackColor = ThemesManager.Theme.MainScreenBackColor;
                lblPUnit.Alignment = Alignment.LeftCenter;

                lblEValue.ForeColor = P_COLOR;
                lblEValue.BackColor = ThemesManager.Theme.MainScreenBackColor;
                lblEValue.Alignment = Alignment.RightCenter;
                lblEValue.Font = new Font("Arial Narrow", 50, FontStyle.Bold);
                lblEValue.Text = string.Empty;
                lblEUnit.Visible = false;
            }
        }


        /// <summary>
        /// Runs on a thread-pool thread every 500 ms and marshals all work to the UI thread.
        /// Elapsed time comes from the sample count, not the wall clock. For example, with a 500 ms
        /// interval and 4000 samples, nTickcount is 2000; since that exceeds 1800, the X axis
        /// widens to 0..((2000/1800)+1)*1800 = 3600.
        /// </summary>
        private void tickTimer_Tick(object state)
        {
            UIHelper.UIThread(this, () =>
            {
                int nTickcount = (_config.IntervalMilliSeconds * _loggedCount) / 1000;
                if (nTickcount > 1800)
                    _loggerChart.UpdateXAxis(0, ((nTickcount / 1800) + 1) * 1800);
                // The top of the axis is padded by 10% of |YMax|. YMax 50 gives 55, and YMax -10
                // gives -9, so the padding works for negative values as well.
                _loggerChart.UpdateYAxisLeft(_pressureDCollector.YMin, _pressureDCollector.YMax + Math.Abs(_pressureDCollector.YMax) * 0.1);
                _loggerChart.AddOrUpdateLine("P", P_COLOR, 2, true, _pressureDCollector.GetDisplayPoints());
                if (_electricityEnable)
                {
                    _loggerChart.UpdateYAxisRight(_electricDCollector.YMin, _electricDCollector.YMax + Math.Abs(_electricDCollector.YMax) * 0.1);
                    _loggerChart.AddOrUpdateLine("E", E_COLOR, 2, false, _electricDCollector.GetDisplayPoints());
                }
                _loggerChart.Refresh();

                if (this.RunningState != RunningState.Finished)
                {
                    // Toggles the icon on every tick, so it blinks at 1 Hz while the countdown
                    // text shows the seconds left.
                    btnCountdown.Image = btnCountdown.Image == null ? ImagesManager.General.CountDown : null;
                    btnCountdown.Text = Helper.GetTimeStr(_config.TotalSeconds - nTickcount);
                }
                // Finishes the run once elapsed sample time reaches TotalSeconds, independently of
                // the logging thread's own stop at _config.Samples.
                if (_config.TotalSeconds - nTickcount <= 0)
                {
                    this.RunningState = RunningState.Finished;
                }
            });
        }

        /// <summary>
        /// The left margin is sized to fit the widest left-axis label. With Digits = 4, the string
        /// "000000" is measured in 12 pt bold. The right margin grows to 60 for the electric axis,
        /// and the bottom margin to 60 when absolute time labels are shown.
        /// </summary>
        private void InitialChart()
        {
            ucLogChart.ShowGaugeTime = false;
            if (_loggerChart != null)
                _loggerChart.Dispose();
            _loggerChart = new ucLogChart();
            _loggerChart.Size = new Size(640, 360);
            _loggerChart.Location = new Point(80, 265);
            _loggerChart.SplitEnable = false;
            _loggerChart.Parent = this;

            Font font = new Font("Lucida Sans Unicode", 12, FontStyle.Bold);
            string str = new string('0', IPM.Entity.PRange.Digits + 2);
            Size size = this.CreateGraphics().MeasureString(str, font).ToSize();
            font.Dispose();
            if (_electricityEnable)
                _loggerChart.Margins = new Margin(size.Width, 5, 60, 30);
            else
                _loggerChart.Margins = new Margin(size.Width, 5, 30, 30);
            if (_config.IsRelativeTime)
            {
                _loggerChart.Margins.Bottom = 30;
            }
            else
            {
                _loggerChart.Margins.Bottom = 60;
            }
            // The initial X span is capped at 1800 s; tickTimer_Tick widens it in 1800 s steps as
            // the run goes past that.
            _loggerChart.XAxis = new DAxis("", _loggerChart.GridArea.Width, 5, 0, (_config.TotalSeconds > 1800 ? 1800 : _config.TotalSeconds), 1);
            _loggerChart.LeftAxisYForeColor = P_COLOR;
            _loggerChart.YAxisLeft = new DAxis("", _loggerChart.GridArea.Height, 4, IPM.Entity.PRange.LRV, IPM.Entity.PRange.URV, IPM.Entity.PRange.Decimals);
            if (_electricityEnable)
            {
                _loggerChart.YAxisRightVisiable = true;
                _loggerChart.RightAxisYForeColor = E_COLOR;
                _loggerChart.YAxisRight = new DAxis("", _loggerChart.GridArea.Height, 4, Electricity.Entity.MeasurementChannel.LRV, Electricity.Entity.MeasurementChannel.URV, 3);
            }
            else
                _loggerChart.YAxisRightVisiable = false;
        }

        /// <summary>
        /// Passing true subscribes and false unsubscribes. Removing each handler before adding it
        /// keeps repeated calls from attaching it twice. For a switch channel, the event is static,
        /// and the handler is invoked once straight away with the last action so the label shows
        /// the current state before any change arrives.
        /// </summary>
        private void RegisterEvents(bool initial)
        {
            if (initial)
            {
                IPM.Entity.OnTaredVarChanged -= Entity_OnTaredVarChanged;
                IPM.Entity.OnTaredVarChanged += Entity_OnTaredVarChanged;

                if (_electricityEnable)
                {
                    if (Electricity.Entity.MeasurementChannel is EMSwitchChannel)
                    {
                        EMSwitchChannel.OnSwitchStatusChanged -= EMSwitchChannel_OnSwitchStatusChanged;
                        EMSwitchChannel.OnSwitchStatusChanged += EMSwitchChannel_OnSwitchStatusChanged;
                        SwitchAction action = (Electricity.Entity.MeasurementChannel as EMSwitchChannel).GetSwitchActionLast();
                        EMSwitchChannel_OnSwitchStatusChanged(Electricity.Entity.MeasurementChannel, ref action);
                    }
                    else
                    {
                        Electricity.Entity.MeasurementChannel.OnTaredVarChanged -= MeasurementChannel_OnTaredVarChanged;
                        Electricity.Entity.MeasurementChannel.OnTaredVarChanged += MeasurementChannel_OnTaredVarChanged;
                    }
                }
            }
            else
            {
                IPM.Entity.OnTaredVarChanged -= Entity_OnTaredVarChanged;
                if (_electricityEnable)
                {
                    if (Electricity.Entity.MeasurementChannel is EMSwitchChannel)
                        EMSwitchChannel.OnSwitchStatusChanged -= EMSwitchChannel_OnSwitchStatusChanged;
                    else
                        Electricity.Entity.MeasurementChannel.OnTaredVarChanged -= MeasurementChannel_OnTaredVarChanged;
                }
            }
        }

        /// <summary>
        /// Refreshes the pressure readout on the UI thread whenever IPM.Entity reports a new value.
        /// In the single-readout layout, the unit is also written into lblEValue.
        /// </summary>
        private void Entity_OnTaredVarChanged(IChannel sender, VALDENOR.Module.Common.TVar value)
        {
            UIHelper.UIThread(this, () =>
            {
                lblPValue.Text = IPM.Entity.PVText;
                lblPUnit.Text = IPM.Entity.UnitName;
                if (!_electricityEnable)
                {
                    lblEValue.Text = IPM.Entity.UnitName;
                }
            });
        }

        /// <summary>
        /// For a HART channel in loop-current mode, shows the loop current in mA; otherwise it
        /// shows the channel PV text with the HART unit. Any other channel shows its PV text and PV
        /// unit.
        /// </summary>
        private void MeasurementChannel_OnTaredVarChanged(IChannel sender, VALDENOR.Module.Common.TVar value)
        {
            UIHelper.UIThread(this, () =>
            {
                ElectricChannel channel = Electricity.Entity.MeasurementChannel;
                if (channel is EMHartChannel)
                {
                    EMHartChannel hartChannel = channel as EMHartChannel;
                    if (HartService.Entity.ProccessItem == HartProcessItem.LoopCurrent)
                    {
                        lblEValue.Text = hartChannel.LoopCurrentText;
                        lblEUnit.Text = "mA";
                    }
                    else
                    {
                        lblEValue.Text = Electricity.Entity.MeasurementChannel.PVText;
                        lblEUnit.Text = Electricity.Entity.HARTChannel.Unit.Name;
                    }
                }
                else
                {
                    lblEValue.Text = channel.PVText;
                    lblEUnit.Text = channel.PV.UnitName;
                }
            });
        }

        /// <summary>
        /// The swAction argument is not used: the image is chosen from the channel's current
        /// SwitchStatus, closed or open.
        /// </summary>
        private void EMSwitchChannel_OnSwitchStatusChanged(object sender, ref SwitchAction swAction)
        {
            UIHelper.UIThread(this, () =>
            {
                if (Electricity.Entity.MeasurementChannel is EMSwitchChannel)
                {
                    EMSwitchChannel channel = Electricity.Entity.MeasurementChannel as EMSwitchChannel;
                    if (channel == null) return;
                    lblEValue.Image = channel.SwitchStatus == SwitchStatus.Close ? ImagesManager.MainScreen.SwitchClosed : ImagesManager.MainScreen.SwitchOpen;
                }
            });
        }

        /// <summary>
        /// The switch reads the RunningState property rather than the state argument. The second
        /// delegate passed to UIThread is empty.
        /// </summary>
        private void OnRunningStateChange(RunningState state)
        {
            UIHelper.UIThread(this, () =>
            {
                switch (RunningState)
                {
                    case RunningState.Ready:
                        btnCountdown.Enabled = true;
                        _loggerChart.Visible = true;
                        btnCountdown.Image = ImagesManager.General.Back;
                        btnMenu.Image = ImagesManager.General.Start;
                        break;

                    case RunningState.Running:
                        // Start runs first, so the CSV file, the header and the logging thread
                        // exist before the timer begins reading the collectors.
                        Start();
                        btnCountdown.Enabled = false;
                        // The axis minimum is pulled 1 below the collected minimum, and the
                        // maximum gets the same 10% padding as the tick.
                        double yMin = _pressureDCollector.YMin - 1;
                        _loggerChart.ForceUpdateYAxisLeft(yMin, _pressureDCollector.YMax * 1 + Math.Abs(_pressureDCollector.YMax) * 0.1);
                        if (_electricityEnable)
                        {
                            yMin = _electricDCollector.YMin - 1;
                            _loggerChart.ForceUpdateYAxisRight(yMin, _electricDCollector.YMax * 1 + Math.Abs(_pressureDCollector.YMax) * 0.1);
                        }
                        // First tick immediately, then every 500 ms.
                        _tickTimer = new Timer(tickTimer_Tick, null, 0, 500);
                        btnMenu.Image = ImagesManager.General.Stop;
                        break;

                    case RunningState.Finished:
                        btnCountdown.Enabled = true;
                        GlobalPopupManager.CreateOrUpdateMessagePopup(_msgID, false, "", "", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, 8000, false);
                        // The exit flag is set before the event is signalled, so the woken thread
                        // leaves its loop instead of taking another sample.
                        _bExitRunningThread = true;
                        _suspendRunningEvent.Set();
                        _tickTimer.Change(-1, -1);
                        // Blocks the UI thread for 200 ms before IPM.Entity.RunMode is reset to 0.
                        Thread.Sleep(200);
                        IPM.Entity.RunMode = 0;
                        btnCountdown.Image = ImagesManager.General.Cancel;
                        btnMenu.Image = ImagesManager.General.Save;
                        // On the Entity path, the result is saved and the form closed with OK,
                        // with no user choice.
                        if (fromCMD)
                        {
                            Save();
                            this.DialogResult = DialogResult.OK;
                        }
                        break;
                }
            }, () =>
            {
            });
        }

        /// <summary>
        /// Prepares one run. It picks the chart's time mode, resets the count, builds a new header
        /// with a fresh Guid, derives all file names from that Guid, writes the CSV title line and
        /// starts the logging thread if none exists.
        /// </summary>
        private void Start()
        {
            if (_config.IsRelativeTime)
            {
                ucLogChart.ShowGaugeTime = false;
                ucLogChart.StartTime = DateTime.MinValue;
            }
            else
            {
                ucLogChart.ShowGaugeTime = true;
                ucLogChart.StartTime = DateTime.Now;
            }

            _loggedCount = 0;
            _startTime = DateTime.Now;
            _header = new LoggerHeader(CsvFormatEx.DecimalSymbol.AsciiIndex,
                _name,
                _operator,
                _config.IntervalMilliSeconds,
                _config.Samples,
                _config.TotalSeconds,
                _config.EFuncType);
            _header.DateFormat = DateTimeEx.FinalDateFormat;
            _header.TimeFormat = DateTimeEx.FinalLongTimeFormat;

            _header.PType = (int)IPM.Entity.PType;
            SetHeaderChannelArray();
            _loggerName = _header.Guid.ToString();

            // The working header gets "temp" appended to its name, so it is kept separate from the
            // final header that Save writes under the plain Guid name.
            tempHeaderPath = string.Format("{0}\\{1}.header", LoggerResultsMgrForm.LoggerHeaderPath, _loggerName + "temp");
            tempPngPath = LoggerResultsMgrForm.LoggerImagePath + "\\" + _loggerName + ".png";
            tempCsvPath = string.Format("{0}\\{1}.csv", LoggerResultsMgrForm.LoggerDataPath, _loggerName);
            // A dot decimal symbol selects UTF-8, with the BOM controlled by a setting. Any other
            // symbol selects UTF-16 (UnicodeEncoding).
            if (CsvFormatEx.DecimalSymbol.AsciiIndex == iSymbolInfo.SIDot.AsciiIndex)
                _streamWriter = new StreamWriter(tempCsvPath, false, new UTF8Encoding(Settings.SystemSettings.CSVWithBOM));
            else
                _streamWriter = new StreamWriter(tempCsvPath, false, new UnicodeEncoding());
            // AutoFlush pushes each sample line to disk as it is written.
            _streamWriter.AutoFlush = true;
            _streamWriter.WriteLine(GetCSVTitle());
            _bExitRunningThread = false;
            if (_runingThread == null)
            {
                _runingThread = new Thread(new ThreadStart(OnDoRunning));
                _runingThread.IsBackground = true;
                _runingThread.Start();
            }
        }

        /// <summary>
        /// Loops until the exit flag is set or _config.Samples rows have been logged. Each pass
        /// adds one point to each collector and one CSV row, whose columns follow the order from
        /// GetCSVTitle.
        /// </summary>
        private void OnDoRunning()
        {
            while (!_bExitRunningThread && _loggedCount < _config.Samples)
            {
                int start = Native.GetTickCount();
                // The X value is the sample's scheduled time in seconds; for example, sample 7 at
                // 500 ms gives 3.5.
                double x = (_loggedCount * _config.IntervalMilliSeconds) / 1000.0d;
                _pressureDCollector.AddDataPoint(new DPoint(x, IPM.Entity.PV.Value));
                if (_electricityEnable)
                    _electricDCollector.AddDataPoint(new DPoint(x, Electricity.Entity.MeasurementChannel.PV.Value));
                String nextLine;
                if (_electricityEnable)
                {
                    // The extra final column holds BPM.Entity's PV text with its unit name
                    // appended.
                    if (_config.NeedRecordAtm)
                        nextLine = string.Format("{1}{0}{2}{0}{3}{0}{4}{0}{5}",
                            CsvFormatEx.ListSeparator.Symbol,
                            DateTimeEx.Now.ToLongDateTimeString(),
                            CsvFormatEx.FormatNumberText(IPM.Entity.PVText),
                            CsvFormatEx.FormatNumberText(IPM.Entity.TemperatureVar.ValueText),
                            CsvFormatEx.FormatNumberText(Electricity.Entity.MeasurementChannel.PVText),
                            CsvFormatEx.FormatNumberText(BPM.Entity.PVText) + BPM.Entity.UnitName);
                    else
                        nextLine = string.Format("{1}{0}{2}{0}{3}{0}{4}",
                            CsvFormatEx.ListSeparator.Symbol,
                            DateTimeEx.Now.ToLongDateTimeString(),
                            CsvFormatEx.FormatNumberText(IPM.Entity.PVText),
                            CsvFormatEx.FormatNumberText(IPM.Entity.TemperatureVar.ValueText),
                            CsvFormatEx.FormatNumberText(Electricity.Entity.MeasurementChannel.PVText));
                }
                else
                {
                    if (_config.NeedRecordAtm)
                        nextLine = string.Format("{1}{0}{2}{0}{3}{0}{4}",
                            CsvFormatEx.ListSeparator.Symbol,
                            DateTimeEx.Now.ToLongDateTimeString(),
                            CsvFormatEx.FormatNumberText(IPM.Entity.PVText),
                            CsvFormatEx.FormatNumberText(IPM.Entity.TemperatureVar.ValueText),
                            CsvFormatEx.FormatNumberText(BPM.Entity.PVText) + BPM.Entity.UnitName);
                    else
                        nextLine = string.Format("{1}{0}{2}{0}{3}",
                            CsvFormatEx.ListSeparator.Symbol,
                            DateTimeEx.Now.ToLongDateTimeString(),
                            CsvFormatEx.FormatNumberText(IPM.Entity.PVText),
                            CsvFormatEx.FormatNumberText(IPM.Entity.TemperatureVar.ValueText));
                }
                if (_streamWriter != null)
                    _streamWriter.WriteLine(nextLine);
                _loggedCount++;
                // Throttled internally, so calling it on every sample is cheap.
                UpdateHeaderAndImage();

                // Keeps a steady pace. With a 1000 ms interval and 120 ms of work, it waits 880
                // ms. If the work takes 1500 ms, elapse is clamped to 1000, so the wait is 0, not
                // negative.
                int elapse = Native.GetTickCount() - start;
                if (elapse >= _config.IntervalMilliSeconds)
                    elapse = _config.IntervalMilliSeconds;
                _suspendRunningEvent.WaitOne(_config.IntervalMilliSeconds - elapse, false);
            }
        }

        /// <summary>
        /// Tick count at the last snapshot, used to throttle snapshots to one per 10 s.
        /// </summary>
        private int refreshTick = 0;
        /// <summary>
        /// Called from the logging thread. The snapshot and file writes are marshalled to the UI
        /// thread because they read the chart. The existing PNG is deleted before being saved
        /// again. The header is serialized with the current ActualCount into the temp header file,
        /// so a partial result is on disk throughout the run.
        /// </summary>
        private void UpdateHeaderAndImage()
        {
            if (Native.GetTickCount() - refreshTick < 10000) return;
            refreshTick = Native.GetTickCount();
            UIHelper.UIThread(this, new UIThreadDelegate(() =>
            {
                Image image = _loggerChart.GetSnapshot();
                if (File.Exists(tempPngPath))
                {
                    File.Delete(tempPngPath);
                }
                image.Save(tempPngPath, System.Drawing.Imaging.ImageFormat.Png);
                image.Dispose();
                _header.ActualCount = _loggedCount;

                IsoDateTimeConverter timeConverter = new IsoDateTimeConverter();
                //这里使用自定义日期格式，如果不使用的话，默认是ISO8601格式  
                timeConverter.DateTimeFormat = "yyyy'-'MM'-'dd'T'HH':'mm':'ss";
                string data = JsonConvert.SerializeObject(_header, timeConverter);
                _tempHeaderStreamWriter = new StreamWriter(tempHeaderPath, false);
                _tempHeaderStreamWriter.Write(data);
                _tempHeaderStreamWriter.Flush();
                _tempHeaderStreamWriter.Close();
                _tempHeaderStreamWriter.Dispose();
            }));
        }

        /// <summary>
        /// Sets the header's column labels in the same order as the CSV data columns, minus the
        /// date column. Unlike the CSV title, it uses the literal "Temperature" and, for the
        /// electric column, the EFuncType name.
        /// </summary>
        private void SetHeaderChannelArray()
        {
            if (_electricityEnable)
                if (_config.NeedRecordAtm)
                    _header.ColumnArray = new string[] { IPM.Entity.PRange.RangeText, string.Format("{0} {1}", "Temperature", IPM.Entity.TemperatureVar.UnitName), _config.EFuncType.ToString(), "ATM" };
                else
                    _header.ColumnArray = new string[] { IPM.Entity.PRange.RangeText, string.Format("{0} {1}", "Temperature", IPM.Entity.TemperatureVar.UnitName), _config.EFuncType.ToString() };
            else
            {
                if (_config.NeedRecordAtm)
                    _header.ColumnArray = new string[] { IPM.Entity.PRange.RangeText, string.Format("{0} {1}", "Temperature", IPM.Entity.TemperatureVar.UnitName), "ATM" };
                else
                    _header.ColumnArray = new string[] { IPM.Entity.PRange.RangeText, string.Format("{0} {1}", "Temperature", IPM.Entity.TemperatureVar.UnitName) };
            }
        }

        /// <summary>
        /// Builds the CSV title row from localized labels, joined with the configured list
        /// separator, so its columns line up with the rows written in OnDoRunning.
        /// </summary>
        private string GetCSVTitle()
        {
            if (_electricityEnable)
                if (_config.NeedRecordAtm)
                    return string.Format("{1}{0}{2}{0}{3}{0}{4}{0}{5}", CsvFormatEx.ListSeparator.Symbol,
                    StringsManager.GetString("DateTime_Title"), IPM.Entity.PRange.RangeText, string.Format("{0} {1}", StringsManager.GetString("AmbientTemperature"), IPM.Entity.TemperatureVar.UnitName), Electricity.Entity.MeasurementChannel.RangeText, "ATM");
                else
                    return string.Format("{1}{0}{2}{0}{3}{0}{4}", CsvFormatEx.ListSeparator.Symbol,
                    StringsManager.GetString("DateTime_Title"), IPM.Entity.PRange.RangeText, string.Format("{0} {1}", StringsManager.GetString("AmbientTemperature"), IPM.Entity.TemperatureVar.UnitName), Electricity.Entity.MeasurementChannel.RangeText);
            else
            {
                if (_config.NeedRecordAtm)
                    return string.Format("{1}{0}{2}{0}{3}{0}{4}", CsvFormatEx.ListSeparator.Symbol,
                        StringsManager.GetString("DateTime_Title"), IPM.Entity.PRange.RangeText, string.Format("{0} {1}", StringsManager.GetString("AmbientTemperature"), IPM.Entity.TemperatureVar.UnitName), "ATM");
                else
                    return string.Format("{1}{0}{2}{0}{3}", CsvFormatEx.ListSeparator.Symbol,
                        StringsManager.GetString("DateTime_Title"), IPM.Entity.PRange.RangeText, string.Format("{0} {1}", StringsManager.GetString("AmbientTemperature"), IPM.Entity.TemperatureVar.UnitName));
            }
        }

        /// <summary>
        /// Finalizes a run. It writes the header under the plain Guid name, deletes the temp
        /// header, saves a fresh chart snapshot to the same PNG path, closes the CSV and aborts the
        /// logging thread, waiting up to 100 ms. Any exception is swallowed and skips the remaining
        /// steps, but _runingThread is cleared in every case.
        /// </summary>
        public void Save()
        {
            try
            {
                _header.ActualCount = _loggedCount;

                IsoDateTimeConverter timeConverter = new IsoDateTimeConverter();
                //这里使用自定义日期格式，如果不使用的话，默认是ISO8601格式  
                timeConverter.DateTimeFormat = "yyyy'-'MM'-'dd'T'HH':'mm':'ss";
                string data = JsonConvert.SerializeObject(_header, timeConverter);

                // The final header is written with StreamWriter's default UTF-8 encoding.
                StreamWriter writer = new StreamWriter(string.Format("{0}\\{1}.header", LoggerResultsMgrForm.LoggerHeaderPath, _loggerName));

                writer.Write(data);
                writer.Flush();
                writer.Close();
                CleanTempFile(false);
                string nameSaved = _loggerName + ".png";
                string fileNameSaved = LoggerResultsMgrForm.LoggerImagePath + "\\" + nameSaved;
                Image image = _loggerChart.GetSnapshot();

                image.Save(fileNameSaved, System.Drawing.Imaging.ImageFormat.Png);

                if (_streamWriter != null)
                {
                    _streamWriter.Close();
                    _streamWriter = null;
                }

                if (_runingThread != null)
                {
                    Thread.Sleep(10);
                    _runingThread.Abort();
                    _runingThread.Join(100);
                }
            }
            catch
            {
            }
            finally
            {
                _runingThread = null;
            }
        }
        /// <summary>
        /// With false, it removes only the temp header, keeping the CSV and PNG that make up the
        /// saved result. With true, it deletes all three. Errors are ignored.
        /// </summary>
        private void CleanTempFile(bool cleanAll)
        {
            try
            {
                if (_tempHeaderStreamWriter != null)
                {
                    _tempHeaderStreamWriter.Close();
                    _tempHeaderStreamWriter = null;
                }
                if (System.IO.File.Exists(tempHeaderPath))
                {
                    System.IO.File.Delete(tempHeaderPath);
                }
                if (cleanAll && System.IO.File.Exists(tempPngPath))
                {
                    System.IO.File.Delete(tempPngPath);
                }
                if (cleanAll && System.IO.File.Exists(tempCsvPath))
                {
                    System.IO.File.Delete(tempCsvPath);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Discards a run. The CSV writer is closed first so the file is no longer held open when
        /// CleanTempFile(true) deletes it; the thread is then stopped the same way as in Save.
        /// </summary>
        public void Abandon()
        {
            try
            {
                if (_streamWriter != null)
                {
                    _streamWriter.Close();
                    _streamWriter = null;
                }
                CleanTempFile(true);

                _bExitRunningThread = true;

                if (_runingThread != null)
                {
                    Thread.Sleep(10);
                    _runingThread.Abort();
                    _runingThread.Join(100);
                }
            }
            catch
            {
            }
            finally
            {
                _runingThread = null;
            }
        }

        /// <summary>
        /// The left button's action depends on the state. In Ready it closes with Cancel. In
        /// Running it asks for confirmation and then finishes. In Finished it asks whether to
        /// discard, then abandons and closes with Cancel.
        /// </summary>
        private void btnCountdown_Tapped(object sender, EventArgs e)
        {
            switch (RunningState)
            {
                case RunningState.Ready:
                    this.DialogResult = DialogResult.Cancel;
                    break;
                case RunningState.Running:
                    if (GlobalPopupManager.ShowMessagePopup(_msgID,
                        StringsManager.GetString("Msg_AskToExitTest"),
                        StringsManager.GetString("DataLogger"), MessageBoxButtons.OKCancel,
                        MessageBoxIcon.Question) == DialogResult.OK)
                    {
                        this.RunningState = RunningState.Finished;
                    }
                    break;
                case RunningState.Finished:
                    if (GlobalPopupManager.ShowMessagePopup(_msgID,
                        StringsManager.GetString("Msg_AskToAbandonResult"), StringsManager.GetString("DataLogger"),
                        MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                    {
                        Abandon();
                        this.DialogResult = DialogResult.Cancel;
                    }
                    break;
            }
        }

        /// <summary>
        /// The right button's action depends on the state. In Ready it starts logging. In Running
        /// it asks for confirmation before finishing. In Finished it saves and closes with OK.
        /// Pause does nothing.
        /// </summary>
        private void btnMenu_Tapped(object sender, EventArgs e)
        {
            switch (RunningState)
            {
                case RunningState.Ready:
                    this.RunningState = RunningState.Running;
                    break;
                case RunningState.Running:
                    if (GlobalPopupManager.ShowMessagePopup(_msgID,
                        StringsManager.GetString("Msg_AskToExitTest"), StringsManager.GetString("DataLogger"), MessageBoxButtons.OKCancel,
                        MessageBoxIcon.Question) == DialogResult.OK)
                    {
                        this.RunningState = RunningState.Finished;
                    }
                    break;
                case RunningState.Pause:

                    break;
                case RunningState.Finished:
                    Save();
                    this.DialogResult = DialogResult.OK;
                    break;
            }
        }

        /// <summary>
        /// Raises the static OnCallControlCenter hook only when something has subscribed to it.
        /// </summary>
        private void titleBar_Tapped(object sender, EventArgs e)
        {
            // Control Center
            if (VALDENOR.UI.Components.ucTitleBar.OnCallControlCenter != null)
                VALDENOR.UI.Components.ucTitleBar.OnCallControlCenter(this);
        }

        /// <summary>
        /// Paints the background image with black as the colour key, then calls
        /// ArcForm.Entity.DrawAllBmp; base.OnPaint is not called.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, this.ClientRectangle, this.ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }

        /// <summary>
        /// Detaches the device event handlers before closing, so later readings do not reach this
        /// form's labels, and releases the singleton.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            RegisterEvents(false);
            base.OnClosing(e);
            _Entity = null;
        }

        /// <summary>
        /// ShowGaugeTime and StartTime are static on ucLogChart, so they are reset here to keep
        /// this run's time mode from carrying over to other charts.
        /// </summary>
        private void LoggerRunningForm_Closed(object sender, EventArgs e)
        {
            ucLogChart.ShowGaugeTime = false;
            ucLogChart.StartTime = DateTime.MinValue;
            _Entity = null;
        }

        /// <summary>
        /// Registers a directly constructed form as the singleton when none is set. The Entity path
        /// starts logging as soon as the form loads.
        /// </summary>
        private void LoggerRunningForm_Load(object sender, EventArgs e)
        {
            if (_Entity == null)
            {
                _Entity = this;
            }
            if (fromCMD)
            {
                this.RunningState = RunningState.Running;
            }
        }

        /// <summary>
        /// Disposes the designer container, if any, then the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Fixed layout on an 800x800 borderless client area. Readouts sit near the top, the chart
        /// is added later by InitialChart, and the two 395x136 buttons split the bottom edge at y =
        /// 664.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new ucTitleBar();
            this.btnMenu = new ucIconButton();
            this.btnCountdown = new ucIconButton();
            this.lblPValue = new ucLabel();
            this.lblEValue = new ucLabel();
            this.lblPUnit = new ucLabel();
            this.lblEUnit = new ucLabel();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 0;
            this.titleBar.Title = "";
            // 
            // btnMenu
            // 
            this.btnMenu.IsMute = false;
            this.btnMenu.Location = new Point(405, 664);
            this.btnMenu.Name = "btnMenu";
            this.btnMenu.Size = new Size(395, 136);
            this.btnMenu.TabIndex = 9;
            this.btnMenu.TransParent = false;
            this.btnMenu.Tapped += new EventHandler(this.btnMenu_Tapped);
            // 
            // btnCountdown
            // 
            this.btnCountdown.IsMute = false;
            this.btnCountdown.Location = new Point(0, 664);
            this.btnCountdown.Name = "btnCountdown";
            this.btnCountdown.Size = new Size(395, 136);
            this.btnCountdown.TabIndex = 8;
            this.btnCountdown.TransParent = false;
            this.btnCountdown.Tapped += new EventHandler(this.btnCountdown_Tapped);
            // 
            // lblPValue
            // 
            this.lblPValue.DashBorder = false;
            this.lblPValue.Location = new Point(120, 140);
            this.lblPValue.Name = "lblPValue";
            this.lblPValue.Size = new Size(270, 80);
            this.lblPValue.TabIndex = 10;
            this.lblPValue.TextImageRelationStyle = TextImageRelationStyle.Overlay;
            this.lblPValue.Transparent = false;
            // 
            // lblEValue
            // 
            this.lblEValue.DashBorder = false;
            this.lblEValue.Location = new Point(390, 140);
            this.lblEValue.Name = "lblEValue";
            this.lblEValue.Size = new Size(270, 80);
            this.lblEValue.TabIndex = 11;
            this.lblEValue.TextImageRelationStyle = TextImageRelationStyle.Overlay;
            this.lblEValue.Transparent = false;
            // 
            // lblPUnit
            // 
            this.lblPUnit.DashBorder = false;
            this.lblPUnit.Location = new Point(80, 220);
            this.lblPUnit.Name = "lblPUnit";
            this.lblPUnit.Size = new Size(300, 45);
            this.lblPUnit.TabIndex = 12;
            this.lblPUnit.TextImageRelationStyle = TextImageRelationStyle.Overlay;
            this.lblPUnit.Transparent = false;
            // 
            // lblEUnit
            // 
            this.lblEUnit.DashBorder = false;
            this.lblEUnit.Location = new Point(420, 220);
            this.lblEUnit.Name = "lblEUnit";
            this.lblEUnit.Size = new Size(300, 45);
            this.lblEUnit.TabIndex = 13;
            this.lblEUnit.TextImageRelationStyle = TextImageRelationStyle.Overlay;
            this.lblEUnit.Transparent = false;
            // 
            // LoggerRunningForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(800, 800);
            this.Controls.Add(this.lblEUnit);
            this.Controls.Add(this.lblPUnit);
            this.Controls.Add(this.lblEValue);
            this.Controls.Add(this.lblPValue);
            this.Controls.Add(this.btnMenu);
            this.Controls.Add(this.btnCountdown);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "LoggerRunningForm";
            this.Text = "RunningForm";
            this.Closed += new EventHandler(this.LoggerRunningForm_Closed);
            this.Load += new EventHandler(this.LoggerRunningForm_Load);
            this.ResumeLayout(false);
        }
    }
}
