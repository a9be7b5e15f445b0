/*
 * Runs a timed pressure test on one form: it shows live pressure, the running maximum and a
 * countdown, and plots the readings on a chart. The menu button moves the form from Ready to
 * Running to Finished. Start opens an optional CSV file and launches a background thread,
 * OnDoRunning, which pulls batches of samples about once a second and writes each sample to the
 * file and to the chart's collector. It also sends refreshes to the UI thread. The back and menu
 * buttons stop the thread, discard the results, or save a JSON header and a chart PNG that share
 * one GUID with the CSV file.
 */
using System;
using System.IO;
using System.Drawing;
using System.Threading;
using System.Collections.Generic;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using VALDENOR.Core.Settings;
using VALDENOR.Module.Common;
using VALDENOR.Module.Pressure;
using VALDENOR.Module.Channels;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;
using VALDENOR.Windows.Forms;
using VALDENOR.UI.Components;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.Resources;
using System.Text;
using VALDENOR.Core;
using VALDENOR.Module.Base;
using SelreFen.Application.Core;
using SelreFen.OS;
using SelreFen.Conversion;


namespace VALDENOR.App.PSVTest {
    public class RunningForm : ucForm {
        #region Fields
        private System.ComponentModel.IContainer components = null;
        private ucTitleBar titleBar;
        private ucIconButton btnMenu;
        private ucIconButton btnBack;
        private ucLabel lblPUnit;
        private ucLabel lblPValue;
        private ucLabel lblMaxValue;
        private ucLabel lblTime;
        private Image _background = ImagesManager.MainScreen.BackGround;
        /// <summary>
        /// Colour shared by the live value, its unit label, the left Y axis and the plotted
        /// pressure line.
        /// </summary>
        private Color P_COLOR = Color.FromArgb(0, 102, 255);
        private Color MAX_COLOR = Color.White;

        /// <summary>
        /// One popup identifier reused for every confirmation popup this form shows.
        /// </summary>
        private Guid _msgID = Guid.NewGuid();
        //运行的线程
        private Thread _runingThread = null;

        //退出线程标志
        private bool _bExitRunningThread = false;

        //信号量
        private AutoResetEvent _suspendRunningEvent = new AutoResetEvent(false);

        //数据文件处理字符流
        private StreamWriter _streamWriter = null;
        private string _name;
        private string _operator;
        private int _testTimeSeconds;

        //检查开始的压力单位
        private PressureUnit _unit;
        private PressureType _pType;
        private int _decimals;

        /// <summary>
        /// Names the CSV, header and PNG files of one run, so all three can be matched by this
        /// GUID.
        /// </summary>
        private Guid _headerID = Guid.NewGuid();
        //开始运行时间
        private DateTime _startTime;

        //最大压力发生时间
        private DateTime _maxPTime;

        //最大压力值
        private double _maxP;

        private string _dataFilePath;

        //剩余测试时间
        private int _remainTestTime;

        /// <summary>
        /// Backing field for RunningState; assign through the property so the buttons and run mode
        /// follow the change.
        /// </summary>
        private RunningState _RunningState = RunningState.None;
        #endregion

        #region Designer
        /// <summary>
        /// Releases designer components before the base form is disposed.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: an 800x800 borderless form, a title bar, two 395-wide buttons along the
        /// bottom edge, and four labels above the chart area.
        /// </summary>
        private void InitializeComponent() {
            this.titleBar = new ucTitleBar();
            this.btnMenu = new ucIconButton();
            this.btnBack = new ucIconButton();
            this.lblPUnit = new ucLabel();
            this.lblPValue = new ucLabel();
            this.lblMaxValue = new ucLabel();
            this.lblTime = new ucLabel();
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
            this.btnMenu.Location = new Point(405, 664);
            this.btnMenu.Name = "btnMenu";
            this.btnMenu.Size = new Size(395, 136);
            this.btnMenu.TabIndex = 14;
            this.btnMenu.TransParent = false;
            this.btnMenu.Tapped += new EventHandler(this.btnMenu_Tapped);
            //
            // btnBack
            //
            this.btnBack.Location = new Point(0, 664);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new Size(395, 136);
            this.btnBack.TabIndex = 13;
            this.btnBack.TransParent = false;
            this.btnBack.Tapped += new EventHandler(this.btnBack_Tapped);
            //
            // lblPUnit
            //
            this.lblPUnit.DashBorder = false;
            this.lblPUnit.Location = new Point(120, 148);
            this.lblPUnit.Name = "lblPUnit";
            this.lblPUnit.Size = new Size(300, 45);
            this.lblPUnit.TabIndex = 16;
            this.lblPUnit.TextImageRelationStyle = TextImageRelationStyle.Overlay;
            this.lblPUnit.Transparent = false;
            //
            // lblPValue
            //
            this.lblPValue.DashBorder = false;
            this.lblPValue.Location = new Point(120, 185);
            this.lblPValue.Name = "lblPValue";
            this.lblPValue.Size = new Size(280, 80);
            this.lblPValue.TabIndex = 15;
            this.lblPValue.TextImageRelationStyle = TextImageRelationStyle.Overlay;
            this.lblPValue.Transparent = false;
            //
            // lblMaxValue
            //
            this.lblMaxValue.DashBorder = false;
            this.lblMaxValue.Location = new Point(400, 185);
            this.lblMaxValue.Name = "lblMaxValue";
            this.lblMaxValue.Size = new Size(280, 80);
            this.lblMaxValue.TabIndex = 17;
            this.lblMaxValue.TextImageRelationStyle = TextImageRelationStyle.Overlay;
            this.lblMaxValue.Transparent = false;
            //
            // lblTime
            //
            this.lblTime.DashBorder = false;
            this.lblTime.Location = new Point(400, 148);
            this.lblTime.Name = "lblTime";
            this.lblTime.Size = new Size(280, 45);
            this.lblTime.TabIndex = 18;
            this.lblTime.TextImageRelationStyle = TextImageRelationStyle.Overlay;
            this.lblTime.Transparent = false;
            //
            // RunningForm
            //
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(800, 800);
            this.ControlBox = false;
            this.Controls.Add(this.lblTime);
            this.Controls.Add(this.lblMaxValue);
            this.Controls.Add(this.lblPUnit);
            this.Controls.Add(this.lblPValue);
            this.Controls.Add(this.btnMenu);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "RunningForm";
            this.Text = "RunningForm";
            this.ResumeLayout(false);
        }
        #endregion

        #region Method
        /// <summary>
        /// Reads unit, pressure type and decimals from IPM.Entity once here. The Y-axis floor and
        /// the saved header use these copies, while the live labels read the entity on each event.
        /// </summary>
        public RunningForm(string name, string person, int testTime) {
            InitializeComponent();
            _name = name;
            _operator = person;
            _testTimeSeconds = testTime;
            _unit = IPM.Entity.PUnit;
            _pType = IPM.Entity.PType;
            _decimals = IPM.Entity.Decimals;

            // Layout stays suspended while the styling, event wiring and chart creation below run,
            // and resumes once the state is Ready.
            SuspendLayout();
            //titleBar
            titleBar.Title = StringsManager.GetString("PSVTest");
            titleBar.Style = TitleBarStyle.ByPage;
            titleBar.Tapped += titleBar_Tapped;

            //btnBack
            btnBack.Image = ImagesManager.General.Back;
            btnBack.BackgroundImage = ImagesManager.General.LeftButtonBackGround;
            btnBack.BackgroundImageActive = ImagesManager.General.LeftButtonBackGroundActive;
            btnBack.IsUseLocationDrawBackbmp = false;
            btnBack.ImageRec = new Rectangle(290, 35, 40, 40);

            //btnMemu
            btnMenu.Image = ImagesManager.General.Stop;
            btnMenu.BackgroundImage = ImagesManager.General.RightButtonBackGround;
            btnMenu.BackgroundImageActive = ImagesManager.General.RightButtonBackGroundActive;
            btnMenu.IsUseLocationDrawBackbmp = false;
            btnMenu.ImageRec = new Rectangle(65, 35, 40, 40);

            //Pluse value
            lblPValue.ForeColor = P_COLOR;
            lblPValue.BackColor = ThemesManager.Theme.MainScreenBackColor;
            lblPValue.Alignment = Alignment.RightCenter;
            lblPValue.Font = new Font("Arial Narrow", 50, FontStyle.Bold);

            //Max value
            lblMaxValue.ForeColor = MAX_COLOR;
            lblMaxValue.BackColor = ThemesManager.Theme.MainScreenBackColor;
            lblMaxValue.Alignment = Alignment.LeftCenter;
            lblMaxValue.Font = new Font("Arial Narrow", 50, FontStyle.Bold);

            //Pluse unit
            lblPUnit.ForeColor = P_COLOR;
            lblPUnit.BackColor = ThemesManager.Theme.MainScreenBackColor;
            lblPUnit.Alignment = Alignment.RightCenter;

            //Time label
            lblTime.ForeColor = ThemesManager.Theme.StabledTextClr;
            lblTime.BackColor = ThemesManager.Theme.MainScreenBackColor;
            lblTime.Alignment = Alignment.LeftCenter;

            //Events
            RegisterEvents(true);

            // Chart
            InitialChart();
            // Setting Ready loads the countdown from the test time and shows Start on the menu
            // button.
            RunningState = RunningState.Ready;
            ResumeLayout();
        }

        /// <summary>
        /// Pass true to subscribe and false to unsubscribe. Removing the handler before adding it
        /// keeps a repeated call from subscribing twice.
        /// </summary>
        private void RegisterEvents(bool initial) {
            //Events
            if (initial) {
                IPM.Entity.OnTaredVarChanged -= Entity_OnTaredVarChanged;
                IPM.Entity.OnTaredVarChanged += Entity_OnTaredVarChanged;
            } else {
                IPM.Entity.OnTaredVarChanged -= Entity_OnTaredVarChanged;
            }
        }

        /// <summary>
        /// Writes the entity's current value text and unit name into the labels through
        /// UIHelper.UIThread, so the controls are touched from the form's thread.
        /// </summary>
        private void Entity_OnTaredVarChanged(IChannel sender, TVar value) {
            UIHelper.UIThread(this, ()=>{
                    lblPValue.Text = IPM.Entity.PVText;
                    lblPUnit.Text = IPM.Entity.UnitName;
            });
        }

        /// <summary>
        /// Every assignment, even of the same value, re-runs OnRunningStateChange.
        /// </summary>
        public RunningState RunningState {
            get { return _RunningState; }
            set {
                _RunningState = value;
                OnRunningStateChange(value);
            }
        }

        /// <summary>
        /// Applies each state's side effects on the UI thread. Ready resets the countdown, Running
        /// sets the entity's run mode to 1 and creates a new point collector, and Finished sets run
        /// mode 0 and shows Save or Restart depending on data storage.
        /// </summary>
        private void OnRunningStateChange(RunningState state) {

            UIHelper.UIThread(this, delegate {
                switch (state) {
                    case RunningState.Ready:
                        _remainTestTime = _testTimeSeconds;
                        _loggerChart.Visible = true;

                        btnBack.Image = ImagesManager.General.Back;
                        btnMenu.Image = ImagesManager.General.Start;
                        lblTime.Text = Helper.GetTimeStr(_remainTestTime);
                        break;
                    case RunningState.Running:
                        IPM.Entity.RunMode = 1;
                        //chart
                        _pressureDCollector = new DataCollector();

                        btnBack.Image = ImagesManager.General.Back;
                        btnMenu.Image = ImagesManager.General.Stop;
                        break;
                    case RunningState.Finished:
                        IPM.Entity.RunMode = 0;

                        btnBack.Image = ImagesManager.General.Back;
                        btnMenu.Image = PressureSafetyValveTestApp.IsDataStorageEnable ? ImagesManager.General.Save : ImagesManager.General.Restart;
                        break;
                    default:
                        break;
                }
            }, delegate { });
        }
        #endregion

        #region Chart
        //图形绘制区域
        private ucLogChart _loggerChart = null;

        //压力点集合
        private DataCollector _pressureDCollector = null;

        //实际的运行点数
        private Int32 _actualCount = 0;

        /// <summary>
        /// Counts the one-second UI ticks and drives the X-axis widening past 1800 s.
        /// </summary>
        private int _runningSeconds = 0;//运行时间总计
        /// <summary>
        /// X position of the latest sample in seconds, advanced 0.1 for each sample.
        /// </summary>
        private double _runningPointX = 0;//运行时间累计
        #endregion

        #region 图形相关
        /// <summary>
        /// 初始化量程变量
        /// </summary>
        private void InitialChart() {
            //ChartControls
            _loggerChart = new ucLogChart();
            // The chart is created in code rather than in the designer and is parented to this
            // form directly.
            _loggerChart.Size = new Size(640, 360);
            _loggerChart.Location = new Point(80, 265);
            _loggerChart.SplitEnable = false;
            _loggerChart.Parent = this;

            Font font = new Font("Lucida Sans Unicode", 12, FontStyle.Bold);

            // Measures a run of zeros two characters longer than the range's digit count to size
            // the left margin for Y labels. For example, 4 digits measures "000000".
            string measureTxt = new string('0', IPM.Entity.PRange.Digits + 2);
            Size size = this.CreateGraphics().MeasureString(measureTxt, font).ToSize();
            font.Dispose();

            _loggerChart.Margins = new Margin(size.Width, 5, 30, 30);
            // The X axis spans 0 to the test time, capped at 1800 s. Longer runs are widened later
            // by the refresh code.
            _loggerChart.XAxis = new DAxis("", _loggerChart.GridArea.Width, 5, 0, (_testTimeSeconds > 1800 ? 1800 : _testTimeSeconds), 1);
            _loggerChart.LeftAxisYForeColor = P_COLOR;
            // The Y axis starts at the full pressure range and is re-fitted to the data on each
            // refresh.
            _loggerChart.YAxisLeft = new DAxis("", _loggerChart.GridArea.Height, 4, IPM.Entity.PRange.LRV, IPM.Entity.PRange.URV, IPM.Entity.PRange.Decimals);
            _loggerChart.YAxisRightVisiable = false;

            //改变testValue位置,与testUnit位置
            lblPValue.Location = new Point(80 + size.Width, 185);
            // Moves the value and unit labels right by the measured margin so they line up with
            // the chart's grid area.
            lblPUnit.Location = new Point(80 + size.Width, 148);
        }

        /// <summary>
        /// Call only from Ready. It records the start time, prepares the CSV file when storage is
        /// enabled, switches to Running and starts the sampling thread.
        /// </summary>
        private void Start() {
            //记录数据准备补救文件
            _startTime = DateTime.Now;
            if (PressureSafetyValveTestApp.IsDataStorageEnable) {
                // The CSV file sits in the data folder and is named by the run's GUID.
                _dataFilePath = String.Format("{0}\\{1}.csv", ResultMgrForm.DataPath, _headerID);
                // Uses UTF-8 (BOM per settings) when the decimal symbol is a dot, and UTF-16
                // otherwise.
                if (CsvFormatEx.DecimalSymbol.AsciiIndex == iSymbolInfo.SIDot.AsciiIndex)
                    _streamWriter = new StreamWriter(_dataFilePath, false, new UTF8Encoding(SystemSettings.CSVWithBOM));
                else
                    _streamWriter = new StreamWriter(_dataFilePath, false, new UnicodeEncoding());
                // Each row is flushed at once, so the file holds every sample written so far.
                _streamWriter.AutoFlush = true;
                // Header row: the date-time title and the range text, joined by the configured
                // list separator.
                _streamWriter.WriteLine(String.Format("{1}{0}{2}", CsvFormatEx.ListSeparator.Symbol, StringsManager.GetString("DateTime_Title"), IPM.Entity.PRange.RangeText));
            } else {
                _dataFilePath = String.Empty;
                _streamWriter = null;
            }

            // The state is set before the thread starts, because the Running branch creates the
            // collector that the thread fills.
            RunningState = RunningState.Running;
            //启动线程
            if (_runingThread == null) {
                // A background thread at highest priority, so it does not keep the process alive;
                // it is created only when no thread reference is held.
                _runingThread = new System.Threading.Thread(this.OnDoRunning);
                _runingThread.IsBackground = true;
                _runingThread.Priority = System.Threading.ThreadPriority.Highest;
                _runingThread.Start();
            }
            // With multi-CPU settings, sets the sampling thread's CPU affinity through the native
            // calls.
            if (SystemSettings.MultiCPU) {
                uint dwTid = (uint)_runingThread.ManagedThreadId;
                IntPtr hThread = Native.OpenThread(Native.THREAD_ALL_ACCESS, false, dwTid);
                Native.CeSetThreadAffinity(hThread, 0x1);
            }

        }

        /// <summary>
        /// Sampling loop, one pass per budget: 500 ms for the first four passes, 1000 ms
        /// afterwards. Each pass reads samples while the countdown is 0 or more, refreshes the UI
        /// once per second, decrements the countdown and then waits out what is left of the budget.
        /// When the countdown drops below 0, it closes the file, sets Finished and returns.
        /// </summary>
        private void OnDoRunning() {
            int count = 0, dwTotalCorrect = 0, skipCount = 0;
            int dwTickCur, dwCorrected, dwTickConsumed;
            UIThreadDelegate uiAct=null;
            while (!_bExitRunningThread) {
                dwTickCur = Native.GetTickCount();
                // dwCorrected first holds this pass's time budget and, after the timing math
                // below, the time left to wait.
                dwCorrected = 1000; //不考虑第一次500ms,修正必为0
                count++;
                // Passes 1 to 4 use half-second budgets. Only even passes count as a second, so
                // the countdown and the UI tick at passes 2 and 4.
                if (count < 5) {
                    dwCorrected = 500;
                }
                //取得本次运行数据
                if (_remainTestTime >= 0) {
                    // Reused buffer; the out argument replaces its contents with the latest batch.
                    tempDatas.Clear();
                    bool gotData = IPM.Entity.GetContinuousLiveData(out tempDatas);
                    if (gotData) {
                        if (tempDatas.Count > 0) {
                            // While the countdown still equals the test time, the maximum and its
                            // time are reset from the first sample of the batch.
                            if (_remainTestTime == _testTimeSeconds) {
                                if (IPM.Entity.PType == IPM.Entity.InnerRange.PType)
                                    _maxP = tempDatas[0];
                                else {
                                    if (IPM.Entity.InnerRange.PType == PressureType.Absolute)
                                        _maxP = tempDatas[0] - IPM.Entity.GetPressureTypeDelta();
                                    else
                                        _maxP = tempDatas[0] + IPM.Entity.GetPressureTypeDelta();
                                }
                                _maxPTime = DateTime.Now;
                            }
                            for (int i = 0; i < tempDatas.Count; i++) {
                                double pluseValue;
                                // Converts between gauge and absolute when the displayed type
                                // differs from the sensor's inner type. For example, with a delta
                                // of 100, an absolute reading of 150 shows as 50 gauge.
                                if (IPM.Entity.PType == IPM.Entity.InnerRange.PType)
                                    pluseValue = tempDatas[i];
                                else {
                                    if (IPM.Entity.InnerRange.PType == PressureType.Absolute)
                                        pluseValue = tempDatas[i] - IPM.Entity.GetPressureTypeDelta();
                                    else
                                        pluseValue = tempDatas[i] + IPM.Entity.GetPressureTypeDelta();
                                }

                                //最大值
                                if (_maxP < pluseValue) {
                                    _maxP = pluseValue;
                                    // The time of the maximum is estimated from the samples
                                    // counted before this batch, at 0.1 s each.
                                    _maxPTime = _startTime.AddSeconds(_actualCount * 0.1);
                                }

                                // Samples are assumed to be 0.1 s apart, so ten samples move the X
                                // position by one second.
                                _runningPointX += 0.1;
                                // Each row has a leading space, the sample time, the separator and
                                // the value formatted to the configured decimals.
                                if (_streamWriter != null)
                                    _streamWriter.WriteLine(String.Format(" {1}{0}{2}", CsvFormatEx.ListSeparator.Symbol, ((DateTimeEx)(_startTime.AddSeconds(_runningPointX))).ToLongDateTimeString(), CsvFormatEx.FormatNumberText(TextConverter.Format(pluseValue, _decimals))));

                                _pressureDCollector.AddDataPoint(new DPoint(_runningPointX, pluseValue));
                            }
                            // The total sample count is stored in the header as ActualCount.
                            _actualCount += tempDatas.Count;
                        }
                    }
                } else {//完成运行
                    // The countdown has passed 0, so the test ends: the file is closed and the
                    // loop leaves.
                    if (_streamWriter != null)
                        _streamWriter.Close();

                    RunningState = RunningState.Finished;
                    //退出线程
                    _bExitRunningThread = true;
                    // Signalling the event ends any pending wait at once.
                    _suspendRunningEvent.Set();
                    return;
                }

                // Runs once per counted second: every 1000 ms pass, or every second 500 ms pass.
                if (dwCorrected == 1000 || (dwCorrected == 500 && count % 2 == 0)) {
                    _runningSeconds++;
                    // The refresh delegate is built once and reused. It reads the shared fields
                    // when it runs, not when it is created.
                    if(uiAct==null) uiAct=delegate {
                        int t2 = Native.GetTickCount();
                        if (_remainTestTime >= 0)
                            lblTime.Text = Helper.GetTimeStr(_remainTestTime);
                        lblMaxValue.Text = TextConverter.Format(_maxP, _decimals);
                        // After 1800 s the X axis grows to the next multiple of 1800. For example,
                        // at 2000 s it becomes (1 + 1) * 1800 = 3600.
                        if (_runningSeconds > 1800)
                            _loggerChart.UpdateXAxis(0, (_runningSeconds / 1800 + 1) * 1800);
                        // The Y floor is one unit below the data minimum, but never below 0 for
                        // absolute pressure or below -100 kPa in the current unit for gauge
                        // pressure.
                        var min = _pressureDCollector.YMin - 1;
                        var unitMin = _pType == PressureType.Absolute ? 0f : Unit.Convert(-100f, PressureUnit.kPa, _unit);
                        if (min < unitMin) min = unitMin;
                        // The Y ceiling adds 10% of the maximum's magnitude. For example, a
                        // maximum of 200 gives a ceiling of 220.
                        _loggerChart.ForceUpdateYAxisLeft(min, _pressureDCollector.YMax * 1.0 + Math.Abs(_pressureDCollector.YMax) * 0.1);
                        _loggerChart.AddOrUpdateLine("P", P_COLOR, 2, true, _pressureDCollector.GetDisplayPoints());
                        _loggerChart.Refresh();
                    };
                    UIHelper.UIThread(this, uiAct);
                }

                //更新倒计时
                if (dwCorrected == 1000) {
                    // The countdown moves once per counted second, matching the UI tick condition
                    // above.
                    _remainTestTime--;
                } else if (count % 2 == 0) {
                    _remainTestTime--;
                }
                //计算矫正值
                dwTickConsumed = Native.GetTickCount();
                // Time spent in this pass. If it used the whole budget, the overrun is added to
                // the carried debt and the wait becomes 0.
                int tick = dwTickConsumed - dwTickCur;
                if (dwCorrected <= tick) {
                    dwTotalCorrect = dwTotalCorrect + tick - dwCorrected; ;
                    dwCorrected = 0;
                } else {
                    // Otherwise the wait is what is left of the budget, reduced by any debt. For
                    // example, with 1000 ms, 120 ms used and 30 ms of debt, the wait is 850 and
                    // the debt becomes 0.
                    dwCorrected = (dwCorrected - tick);
                    if (dwTotalCorrect > 0) {
                        if (dwTotalCorrect <= dwCorrected) {
                            dwCorrected = dwCorrected - dwTotalCorrect;
                            dwTotalCorrect = 0;
                        } else {
                            dwTotalCorrect = dwTotalCorrect - dwCorrected;
                            dwCorrected = 0;
                        }
                    }
                }

                // Every 60 passes, the bookkeeping time gathered in skipCount is folded into the
                // debt, so small per-pass costs are repaid too.
                if (count % 60 == 0) {
                    dwTotalCorrect = dwTotalCorrect + skipCount;
                    skipCount = 0;
                }
                // Time from the measurement above to the wait, which the tick count of this pass
                // does not include.
                skipCount += Native.GetTickCount() - dwTickConsumed;  //本次耗时
                // Waits for the corrected time, or less if a stop request signals the event.
                _suspendRunningEvent.WaitOne(dwCorrected, false);
            }
        }
        #endregion

        #region 事件
        /// <summary>
        /// Ready closes with Cancel. Running asks to stop the test. Finished, when storage is
        /// enabled, asks before closing the CSV, deleting it and returning Cancel.
        /// </summary>
        private void btnBack_Tapped(object sender, EventArgs e) {
            switch (RunningState) {
                case RunningState.Ready:
                    this.DialogResult = DialogResult.Cancel;
                    break;
                case RunningState.Running:
                    if (GlobalPopupManager.ShowMessagePopup
                    (_msgID, StringsManager.GetString("Msg_AskToExitTest"), StringsManager.GetString("PSVTest"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK) {
                        // Stop sequence: mark Finished, set the exit flag, wake the wait, then
                        // abort and join the thread briefly. Exceptions are ignored, and the
                        // reference is cleared in every case.
                        try {
                            RunningState = RunningState.Finished;
                            _bExitRunningThread = true;
                            _suspendRunningEvent.Set();
                            if (_runingThread != null) {
                                Thread.Sleep(10);
                                _runingThread.Abort();
                                _runingThread.Join(100);
                            }
                        } catch { } finally { _runingThread = null; }
                    }
                    break;
                case RunningState.Finished:
                    if (PressureSafetyValveTestApp.IsDataStorageEnable) {
                        if (GlobalPopupManager.ShowMessagePopup
                            (_msgID, StringsManager.GetString("Msg_AskToAbandonResult"), StringsManager.GetString("PSVTest"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK) {
                            if (_streamWriter != null)
                                _streamWriter.Close();                      
                            // The CSV file is deleted only if it exists.
                            if (File.Exists(_dataFilePath))
                                File.Delete(_dataFilePath);
                            //放弃测试
                            DialogResult = DialogResult.Cancel;
                        }
                    } else {
                        DialogResult = DialogResult.Cancel;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Ready starts the test, Running asks to stop it with the same sequence as the back
        /// button, and Finished saves the results when storage is enabled.
        /// </summary>
        private void btnMenu_Tapped(object sender, EventArgs e) {
            switch (RunningState) {
                case RunningState.Ready:
                    Start();
                    break;
                case RunningState.Running:
                    if (GlobalPopupManager.ShowMessagePopup
                    (_msgID, StringsManager.GetString("Msg_AskToExitTest"), StringsManager.GetString("PSVTest"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK) {
                        try {
                            RunningState = RunningState.Finished;
                            _bExitRunningThread = true;
                            _suspendRunningEvent.Set();
                            if (_runingThread != null) {
                                Thread.Sleep(10);
                                _runingThread.Abort();
                                _runingThread.Join(100);
                            }
                        } catch { } finally { _runingThread = null; }
                    }
                    break;
                case RunningState.Finished:
                    //保存数据
                    if (PressureSafetyValveTestApp.IsDataStorageEnable) {
                        if (_streamWriter != null)
                            _streamWriter.Close();
                        //启动最终文件的编写
                        var header = new PSVTestHeader();
                        //头信息
                        header.Guid = _headerID;
                        header.Name = _name;
                        header.Operator = _operator;
                        // Elapsed seconds taken from the countdown. For example, a 60 s test
                        // stopped with 45 s left records 15.
                        header.TestTimeSeconds = _testTimeSeconds - _remainTestTime;//倒计时剩余秒数
                        header.UnitID = _unit.Id;
                        header.PType = (int)_pType;
                        header.Decimals = _decimals;
                        header.ActualCount = _actualCount;
                        header.StartPTime = _startTime;
                        header.MaxP = _maxP;
                        header.MaxPTime = _maxPTime;
                        //打包当时的格式
                        header.DecimalSymbolIndex = CsvFormatEx.DecimalSymbol.AsciiIndex;
                        header.DateFormat = DateTimeEx.FinalDateFormat;
                        header.TimeFormat = DateTimeEx.FinalLongTimeFormat;  //存储的是更精确的时间格式


                        IsoDateTimeConverter isoDateTimeConverter=new IsoDateTimeConverter();
                        // Dates are written as ISO text to whole seconds, with no fraction or
                        // offset.
                        isoDateTimeConverter.DateTimeFormat="yyyy'-'MM'-'dd'T'HH':'mm':'ss";
                        string content = JsonConvert.SerializeObject(header,isoDateTimeConverter);

                        // The header file sits in the header folder and is named by the same GUID
                        // as the CSV.
                        StreamWriter sw = new StreamWriter(String.Format("{0}\\{1}.header", ResultMgrForm.HeaderPath, _headerID));
                        sw.Write(content);
                        sw.Flush();
                        sw.Close();

                        //截图生成图片
                        string imageName = String.Format("{0}.png", _headerID);
                        string filePath = ResultMgrForm.ImagePath + "\\" + imageName;
                        // The chart snapshot is saved as a PNG named by the same GUID in the image
                        // folder.
                        Image image = _loggerChart.GetSnapshot();
                        image.Save(filePath, System.Drawing.Imaging.ImageFormat.Png);


                        DialogResult = DialogResult.OK;
                    } else {
                        DialogResult = DialogResult.OK;
                    }
                    break;
                default:
                    break;
            }
        }

        #region titleBar的控制中心显示
        /// <summary>
        /// Passes this form to the control-center callback only when one is set.
        /// </summary>
        private void titleBar_Tapped(object sender, EventArgs e) {
            if (ucTitleBar.OnCallControlCenter != null)
                ucTitleBar.OnCallControlCenter(this);
        }
        #endregion

        #region 覆盖绘制
        protected override void OnPaint(PaintEventArgs e) {

            // Fills the client area with the background image, using black as the colour key.
            GraphicsHelper.DrawImageWithDefaultColorKey(
               e.Graphics, _background, ClientRectangle, ClientRectangle, Color.Black); /* AliceBlue 会产生抖动不好 */

            ArcForm.Entity.DrawAllBmp();
        }
        /// <summary>
        /// 覆盖此方法,使窗口在释放的同时释放模块事件的接收处理函数
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e) {
            //Release Events
            RegisterEvents(false);

            base.OnClosing(e);
        }

        private List<float> tempDatas = new List<float>();
        /// <summary>
        /// Performs the same per-second refresh as the delegate built in OnDoRunning: countdown
        /// text, maximum, X-axis widening, fitted Y axis and the redrawn pressure line.
        /// </summary>
        private void Print_Proc() {
            int t1 = Native.GetTickCount();
            if (_remainTestTime >= 0)
                lblTime.Text = Helper.GetTimeStr(_remainTestTime);
            lblMaxValue.Text = TextConverter.Format(_maxP, _decimals);
            if (_runningSeconds > 1800)
                _loggerChart.UpdateXAxis(0, (_runningSeconds / 1800 + 1) * 1800);
            var min = _pressureDCollector.YMin - 1;
            var unitMin = _pType == PressureType.Absolute ? 0f : Unit.Convert(-100f, PressureUnit.kPa, _unit);
            if (min < unitMin) min = unitMin;
            _loggerChart.ForceUpdateYAxisLeft(min, _pressureDCollector.YMax * 1.0 + Math.Abs(_pressureDCollector.YMax) * 0.1);
            _loggerChart.AddOrUpdateLine("P", P_COLOR, 2, true, _pressureDCollector.GetDisplayPoints());
            _loggerChart.Refresh();
        }
        #endregion

        #endregion
    }
}
