/*
 * Runs a timed leak test on the current pressure channel in a full-screen form. After a wait
 * period it samples pressure and temperature once a second for the test period, tracks the start,
 * end, minimum and maximum readings, and derives leakage and leak rates from them. RunningState
 * drives the flow Ready, Running, Finished: the menu button starts the test, toggles between chart
 * and table while running, and saves at the end, while the back button cancels, stops or abandons.
 * A System.Threading.Timer callback does the counting and sampling off the UI thread and sends
 * label, chart and table updates through UIThread. With data storage enabled, samples stream to a
 * CSV file, and saving adds a JSON header and a chart PNG under the same GUID name.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using VALDENOR.Core;
using VALDENOR.Core.Settings;
using VALDENOR.Module.Base;
using VALDENOR.Module.Common;
using VALDENOR.Module.Pressure;
using VALDENOR.Module.Channels;
using VALDENOR.UI.Components;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;
using VALDENOR.Windows.Controls;
using VALDENOR.Resources;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using SelreFen.OS;

namespace VALDENOR.App.LeakTest
{
    public partial class LeakTestRunningForm : ucForm
    {
        #region field

        private Image _background = ImagesManager.MainScreen.BackGround;
        /// <summary>
        /// Shared by the pressure value, its unit label, the left Y axis and the plotted pressure
        /// line.
        /// </summary>
        private Color P_COLOR = Color.FromArgb(0, 102, 255);

        private string _name;
        private string _operator;
        private int _waitTimeSeconds;
        private int _testTimeSeconds;
        private PressureUnit _unit;
        private PressureType _pType;
        /// <summary>
        /// Number of samples taken in the test phase. Start resets it, it is the divisor for the
        /// leak rate, and it is saved as ActualCount.
        /// </summary>
        private int _realCount = 0;
        
        /// <summary>
        /// Start sets this first, then the first test-phase sample overwrites it, so the saved
        /// start time is the time of that sample.
        /// </summary>
        private DateTime _startTime;
        private double _startP;
        private double _startT;
        
        private DateTime _endTime;
        private double _endP;
        private double _endT;

        /// <summary>
        /// Min and max keep the first time an extreme was reached, because later equal readings
        /// fail the strict comparisons in tickTimer_Tick.
        /// </summary>
        private DateTime _minPTime;
        private double _minP;
        private double _minT;
        
        private DateTime _maxPTime;
        private double _maxP;
        private double _maxT;
        
        /// <summary>
        /// One ID shared by every confirmation popup this form shows.
        /// </summary>
        private Guid _msgID = Guid.NewGuid();
        /// <summary>
        /// Base name of the CSV, the .header JSON and the PNG snapshot, which ties the three files
        /// of one test together.
        /// </summary>
        private Guid _headerID = Guid.NewGuid();

        private string _dataFilePath;

        private double _leakage;
        private double _leakratePerSecond;
        private double _leakratePerMinite;

        System.Threading.Timer _tickTimer = null;
        /// <summary>
        /// The timer thread counts these down and the UI thread reads them to refresh the countdown
        /// labels; entering Ready resets both from the configured seconds.
        /// </summary>
        private int _remainWaitTime;
        private int _remainTestTime;
        StreamWriter _streamWriter = null;
        private RunningState _RunningState = RunningState.None;

        private int _decimals;
        private Unit _TemperatureUnit;
        private int _TDecimals;


        #endregion field

        #region Property

        public RunningState RunningState
        {
            get { return _RunningState; }
            // The setter runs OnRunningStateChange on every assignment, even when the value does
            // not change.
            set
            {
                _RunningState = value;
                OnRunningStateChange(value);
            }
        }

        #endregion Property

        public LeakTestRunningForm(string name, string person, int waitTime, int testTime)
        {
            InitializeComponent();
            
            _name = name;
            _operator = person;
            _waitTimeSeconds = waitTime;
            _testTimeSeconds = testTime;
            // These reads require the current entity to be a PressureChannel; otherwise the as
            // cast yields null and the property access throws.
            _unit = (IPM.Entity as PressureChannel ).PUnit;
            _pType = (IPM.Entity as PressureChannel ).PType;
            _decimals = (IPM.Entity as PressureChannel).Decimals;
            _TemperatureUnit = IPM.Entity.TemperatureVar.Unit;
            _TDecimals = IPM.Entity.TemperatureVar.Decimals;

            SuspendLayout();
            titleBar.Title = StringsManager.GetString("LeakTest");
            titleBar.Style = TitleBarStyle.WithoutBackButton;
            titleBar.Tapped += titleBar_Tapped;

            btnBack.Image = ImagesManager.General.Stop;
            btnBack.BackgroundImage = ImagesManager.General.LeftButtonBackGround;
            btnBack.BackgroundImageActive = ImagesManager.General.LeftButtonBackGroundActive;
            btnBack.IsUseLocationDrawBackbmp = false;
            btnBack.ImageRec = new Rectangle(290, 35, 40, 40);

            btnMenu.Image = ImagesManager.General.TableView;
            btnMenu.BackgroundImage = ImagesManager.General.RightButtonBackGround;
            btnMenu.BackgroundImageActive = ImagesManager.General.RightButtonBackGroundActive;
            btnMenu.IsUseLocationDrawBackbmp = false;
            btnMenu.ImageRec = new Rectangle(65, 35, 40, 40);

            lblPValue.ForeColor = P_COLOR;
            lblPValue.BackColor = ThemesManager.Theme.MainScreenBackColor;
            lblPValue.Alignment = Alignment.MiddleLeft;
            lblPValue.Font = new Font("Arial Narrow", 50f, FontStyle.Bold);
            lblPUnit.ForeColor = P_COLOR;
            lblPUnit.BackColor = ThemesManager.Theme.MainScreenBackColor;
            lblPUnit.Alignment = Alignment.MiddleLeft;
            

            // Created in code at the same position and size as the chart from InitialChart; the
            // two controls take turns being visible.
            _detailDataTable = new ucTable();
            _detailDataTable.Location = new System.Drawing.Point(80,265);
            _detailDataTable.Size = new System.Drawing.Size(640,360);
            _detailDataTable.Parent = this;

            _detailDataTable.PaddingTop =0;
            _detailDataTable.ColumnHeadHeight = 0;
            _detailDataTable.ColumnHeadAlwaysVisible = false;
            _detailDataTable.AddColumn(string.Empty,200);
            _detailDataTable.AddColumn(string.Empty,200);
            _detailDataTable.AddColumn(string.Empty,160);
            _detailDataTable.AddColumn(string.Empty, 200);

            // Row order 0 to 6 matches the row indices written in tickTimer_Tick. Column 1 gets
            // the value, column 2 the temperature and column 3 the time, so the three leak rows
            // keep their placeholder in column 2.
            _detailDataTable.AddRow(StringsManager.GetString("LeakTest_StartPressure"), "", "");
            _detailDataTable.AddRow(StringsManager.GetString("LeakTest_MinPressure"), "", "");
            _detailDataTable.AddRow(StringsManager.GetString("LeakTest_MaxPressure"), "", "");
            _detailDataTable.AddRow(StringsManager.GetString("LeakTest_EndPressure"), "", "");
            _detailDataTable.AddRow(StringsManager.GetString("LeakTest_Leakage"), "", "----");
            _detailDataTable.AddRow(string.Format("{0}/s", StringsManager.GetString("LeakTest_LeakRate")), "", "----");
            _detailDataTable.AddRow(string.Format("{0}/min", StringsManager.GetString("LeakTest_LeakRate")), "", "----");

            RegisterEvents(true);
            InitialChart();

            _pressureDCollector = new DataCollector();
            
            // Must follow InitialChart and the table creation, because OnRunningStateChange shows
            // the chart, hides the table, resets the remaining times and fills the countdown
            // labels.
            RunningState = RunningState.Ready;
          
            ResumeLayout(false);
        }

        #region Event handler

        private void OnRunningStateChange(RunningState state)
        {
            // Every branch touches controls, and the timer thread also sets the state, so all of
            // the work is marshalled to the UI thread.
            this.UIThread(() =>
            {
                switch (state)
                {
                    case RunningState.None:
                    case RunningState.Ready:
                        this._remainWaitTime = _waitTimeSeconds;
                        this._remainTestTime = _testTimeSeconds;

                        _loggerChart.Visible = true;
                        _detailDataTable.Visible = false;

                        btnBack.Image = ImagesManager.General.Back;
                        btnMenu.Image = ImagesManager.General.Start;

                        this.lblWaitTime.Text = Helper.GetTimeStr(_remainWaitTime);
                        this.lblTestTime.Text = Helper.GetTimeStr(_remainTestTime);
                        break;

                    case RunningState.Running:
                        btnBack.Image = ImagesManager.General.Stop;
                        btnMenu.Image = ImagesManager.General.TableView;

                        _loggerChart.Visible = true;
                        _loggerChart.TimeStart = DateTime.Now.TimeOfDay.TotalSeconds;
                        _detailDataTable.Visible = false;

                        // dueTime 0 fires the first tick at once, then once every 1000 ms. With a
                        // 3 s wait and a 5 s test, ticks 1 to 3 count the wait down, ticks 4 to 8
                        // take five samples, and tick 9 finishes the test.
                        this._tickTimer = new System.Threading.Timer(tickTimer_Tick, null, 0, 1000);
                        break;

                    case RunningState.Finished:
                        // Infinite due time and period stop further callbacks. This is the only
                        // place the timer is halted, whether the test runs out or the user stops
                        // it.
                        _tickTimer.Change(-1, -1);

                        _loggerChart.Visible = false;
                        _detailDataTable.Visible = true;

                        btnBack.Image = ImagesManager.General.Back;
                        // When storage is on, the menu button now saves the result; either way,
                        // tapping it closes the form with OK.
                        btnMenu.Image = LeakTestApp.IsDataStorageEnable ? ImagesManager.General.Save : ImagesManager.General.Restart;

                        break;
                }
            }, () =>
            {

            });
        }

        private void RegisterEvents(bool initial)
        {
            // Removing before adding keeps exactly one subscription even if this runs twice; false
            // only detaches, as done in OnClosing.
            if (initial)
            {
                (IPM.Entity as PressureChannel).OnTaredVarChanged -= Entity_OnTaredVarChanged;
                (IPM.Entity as PressureChannel).OnTaredVarChanged += Entity_OnTaredVarChanged;
            }
            else
            {
                (IPM.Entity as PressureChannel).OnTaredVarChanged -= Entity_OnTaredVarChanged;
            }
        }

        private void Entity_OnTaredVarChanged(IChannel sender, TVar value)
        {
            // Refreshes the large pressure readout each time the channel's tared value changes,
            // independent of the test timer.
            this.UIThread(() =>
            {
                lblPValue.Text = (IPM.Entity as PressureChannel).PVText;
                lblPUnit.Text = (IPM.Entity as PressureChannel).UnitName;
            });
        }

        VALDENOR.Windows.Controls.ucTable _detailDataTable = null;

        private DataCollector _pressureDCollector = null;
        /// <summary>
        /// Shares its location and size with _detailDataTable.
        /// </summary>
        VALDENOR.Windows.Controls.ucLogChart _loggerChart = null;

        /// <summary>
        /// Counts every tick, the wait phase included, and serves as the X coordinate of each
        /// plotted point.
        /// </summary>
        private int _runningSeconds = 0;

        #endregion LoggerStop event

        #region Other methods

        private void InitialChart()
        {
            _loggerChart = new ucLogChart();
            _loggerChart.Size = new Size(640,360);
            _loggerChart.Location = new Point(80, 265);
            _loggerChart.SplitEnable = true;
            _loggerChart.Parent = this;
            //计算数值轴长度，并更新Margins

            var font = new System.Drawing.Font("Lucida Sans Unicode", 12f, FontStyle.Bold);

            // The widest axis label is taken as Digits + 2 zeros, so a range with 4 digits
            // measures "000000". That width becomes the left margin.
            string maxString = new string('0', ((IPM.Entity as PressureChannel).PRange).Digits + 2);
            Size size = this.CreateGraphics().MeasureString(maxString, font).ToSize();
            font.Dispose();

            _loggerChart.Margins = new Margin(size.Width, 5, 30, 30);

            var totalDisplayTimeSeconds = (_waitTimeSeconds + _testTimeSeconds);
            // The axis shows at most 1800 s at first. Wait 60 + test 600 gives 0 to 660; wait 600
            // + test 3000 gives 0 to 1800, and tickTimer_Tick widens it later.
            _loggerChart.XAxis = new DAxis("", _loggerChart.GridArea.Width, 5, 0, totalDisplayTimeSeconds > 1800 ? 1800 : totalDisplayTimeSeconds, 1);

            _loggerChart.LeftAxisYForeColor = P_COLOR;

            _loggerChart.YAxisLeft = new DAxis("", _loggerChart.GridArea.Height, 4, (IPM.Entity as PressureChannel).PRange.LRV, (IPM.Entity as PressureChannel).PRange.URV, (IPM.Entity as PressureChannel).PRange.Decimals);

            _loggerChart.YAxisRightVisiable = false;

            // Vertical marker at the end of the wait, so test-phase points lie to its right.
            _loggerChart.AddOrUpdateSplitLine("wait", _waitTimeSeconds);

            // Shifts the pressure readout by the same margin so it lines up with the chart's grid
            // rather than its left edge.
            lblPValue.Location = new Point(80 + size.Width, 185);
            lblPUnit.Location = new Point(80 + size.Width, 148);
        }

        private void Start()
        {
            this._startTime = DateTime.Now;

            this._realCount = 0;

            if (LeakTestApp.IsDataStorageEnable)
            {
                // The CSV is UTF-8 (with a BOM per SystemSettings.CSVWithBOM) when the decimal
                // symbol is a dot, and UTF-16 otherwise.
                this._dataFilePath = String.Format(@"{0}\{1}.csv", ResultsMgrForm.DataPath, this._headerID);
                //解决小数分隔符为,时点号的问题 
                if (CsvFormatEx.DecimalSymbol.AsciiIndex == iSymbolInfo.SIDot.AsciiIndex) _streamWriter = new StreamWriter(this._dataFilePath, false, new UTF8Encoding(SystemSettings.CSVWithBOM));
                else _streamWriter = new StreamWriter(this._dataFilePath, false, new UnicodeEncoding());
                // Each row reaches the disk as soon as it is written, so the file stays complete
                // up to the last sample even if the test is stopped.
                _streamWriter.AutoFlush = true;
                // Header row with three columns, date/time, pressure range and ambient temperature
                // with its unit, joined by the locale list separator to match the data rows.
                _streamWriter.WriteLine(string.Format("{1}{0}{2}{0}{3}", CsvFormatEx.ListSeparator.Symbol, StringsManager.GetString("DateTime_Title"),(IPM.Entity as PressureChannel).PRange.RangeText,string.Format("{0} {1}",StringsManager.GetString("AmbientTemperature"),IPM.Entity.TemperatureVar.UnitName)));
            }
            else
            {
                // With storage off, no file is created, and the Finished handlers check
                // IsDataStorageEnable before touching the path.
                this._dataFilePath = String.Empty;
                _streamWriter = null;
            }

            // Setting Running starts the tick timer, after _realCount is reset and the file is ready.
            RunningState = RunningState.Running;
        }

        /// <summary>
        /// Runs on a thread-pool thread once a second. While wait time remains it only counts down;
        /// then each tick takes one sample until the test time is used up, and the tick after that
        /// closes the CSV and sets Finished.
        /// </summary>
        private void tickTimer_Tick(object state)
        {
            if (_remainWaitTime > 0)
            {
                _remainWaitTime--;
            }
            else
            {
                if (_remainTestTime > 0)
                {
                    // PV.Value feeds the statistics, while the CSV row below takes PVText read
                    // separately.
                    double pv = (IPM.Entity as PressureChannel).PV.Value;
                    var temperatureaVlue = IPM.Entity.TemperatureVar.Value;
                    DateTime recordTime = DateTime.Now;
                    
                    // The first sample seeds start, end, min and max alike, so later comparisons
                    // always have a baseline.
                    if (this._realCount == 0)
                    {
                        _startP = pv;
                        _startTime = recordTime;
                        _startT = temperatureaVlue;

                        _endP = pv;
                        _endT = temperatureaVlue;
                        _endTime = recordTime;

                        _minP = pv;
                        _minT = temperatureaVlue;
                        _minPTime = recordTime;

                        _maxP = pv;
                        _maxT = temperatureaVlue;
                        _maxPTime = recordTime;
                    }
                    else
                    {
                        _endP = pv;
                        _endT = temperatureaVlue;
                        _endTime = recordTime;

                        if (_minP > pv)
                        {
                            _minP = pv;
                            _minT = temperatureaVlue;
                            _minPTime = recordTime;
                        }
                        if (_maxP < pv)
                        {
                            _maxP = pv;
                            _maxT = temperatureaVlue;
                            _maxPTime = recordTime;
                        }
                    }
                    
                    _remainTestTime--;
                    _realCount++;

                    // Leakage is the end reading minus the start reading, divided by the sample
                    // count. Start 100 and a 10th sample of 99 give leakage -1, -0.1 per second
                    // and -6 per minute; with one sample all three are 0.
                    _leakage = _endP - _startP;
                    _leakratePerSecond = _leakage / _realCount;
                    _leakratePerMinite = _leakratePerSecond * 60;

                    // Row format: timestamp, pressure text, temperature text, each passed through
                    // CsvFormatEx.FormatNumberText for the locale's decimal symbol.
                    if (_streamWriter != null) _streamWriter.WriteLine(string.Format(" {1}{0}{2}{0}{3}", CsvFormatEx.ListSeparator.Symbol, DateTimeEx.Now.ToLongDateTimeString(), CsvFormatEx.FormatNumberText((IPM.Entity as PressureChannel).PVText), CsvFormatEx.FormatNumberText(IPM.Entity.TemperatureVar.ValueText)));
                }
                else
                {
                    // Reached only when the test time runs out. A stop from the back button skips
                    // this and leaves closing the writer to the Finished handlers.
                    if (_streamWriter != null) _streamWriter.Close();

                    RunningState = RunningState.Finished;
                }
            }
            
            // Every tick adds a point, the wait phase included, so the chart shows the whole run.
            _pressureDCollector.AddDataPoint(new DPoint(_runningSeconds, (IPM.Entity as PressureChannel).PV.Value));
            _runningSeconds++;

            this.UIThread(() =>
            {
                lblWaitTime.Text = Helper.GetTimeStr(_remainWaitTime);
                lblTestTime.Text = Helper.GetTimeStr(_remainTestTime);

                // Past 1800 s the axis grows in whole 1800 s steps through integer division: 1801
                // gives 3600 and 3601 gives 5400.
                if (_runningSeconds > 1800) _loggerChart.UpdateXAxis(0, (_runningSeconds / 1800 + 1) * 1800);

                // The lower bound is the lowest reading minus 1, but never below 0 for absolute
                // pressure or below -100 kPa (in the channel unit) otherwise. The upper bound adds
                // 10% of the magnitude of the highest reading, so 200 gives 220 and -50 gives -45.
                double dMin = _pressureDCollector.YMin - 1;
                double dFloor =( _pType == PressureType.Absolute ? 0: Unit.Convert(-100f, PressureUnit.kPa, _unit)) ;
                if (dMin < dFloor) dMin = dFloor ;
                _loggerChart.ForceUpdateYAxisLeft(dMin, _pressureDCollector.YMax * 1 + Math.Abs(_pressureDCollector.YMax) * 0.1);

                _loggerChart.AddOrUpdateLine("P", P_COLOR, 2, true, _pressureDCollector.GetDisplayPoints());
                _loggerChart.Refresh();

                //运行过后开始显示计算的中间结果

                if (_remainWaitTime <= 0)
                {
                    // Reached once the wait is over. From then on every tick rewrites all table
                    // cells, so the table is current whenever it is toggled in or shown at
                    // Finished.
                    string unit = this._TemperatureUnit.Name;

                    _detailDataTable.SetCellText(0, 1, TextConverter.Format(this._startP, _decimals));
                    _detailDataTable.SetCellText(0, 2, string.Format("{0} {1}", TextConverter.Format(this._startT,_TDecimals),unit ));
                    _detailDataTable.SetCellText(0, 3, DateTimeEx.ToLongTimeString(this._startTime));

                    _detailDataTable.SetCellText(1, 1, TextConverter.Format(this._minP, _decimals));
                    _detailDataTable.SetCellText(1, 2, string.Format("{0} {1}", TextConverter.Format(this._minT,_TDecimals),unit ));
                    _detailDataTable.SetCellText(1, 3, DateTimeEx.ToLongTimeString(this._minPTime));

                    _detailDataTable.SetCellText(2, 1, TextConverter.Format(this._maxP, _decimals));
                    _detailDataTable.SetCellText(2, 2, string.Format("{0} {1}", TextConverter.Format(this._maxT, _TDecimals),unit));
                    _detailDataTable.SetCellText(2, 3, DateTimeEx.ToLongTimeString(this._maxPTime));

                    _detailDataTable.SetCellText(3, 1, TextConverter.Format(this._endP, _decimals));
                    _detailDataTable.SetCellText(3, 2, string.Format("{0} {1}", TextConverter.Format(this._endT,_TDecimals),unit ));
                    _detailDataTable.SetCellText(3, 3, DateTimeEx.ToLongTimeString(this._endTime));

                    _detailDataTable.SetCellText(4, 1, TextConverter.Format(this._leakage,_decimals));

                    _detailDataTable.SetCellText(5, 1, TextConverter.Format(this._leakratePerSecond,_decimals));

                    _detailDataTable.SetCellText(6, 1, TextConverter.Format(this._leakratePerMinite, _decimals));

                }
            });
            
        }

        #endregion Other methods

        #region Event handler

        private void btnBack_Tapped(object sender, EventArgs e)
        {
            // Back acts by state: in Ready it leaves, in Running it asks and then stops, and in
            // Finished it leaves, after confirming the discard of the stored result when storage
            // is on.
            switch (RunningState)
            {
                case RunningState.Ready:
                    this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                    break;

                case RunningState.Running:
                    if (GlobalPopupManager.ShowMessagePopup(_msgID, StringsManager.GetString("Msg_AskToExitTest"), StringsManager.GetString("LeakTest"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                    {
                        // Stops the timer and shows the table. The CSV writer stays open until
                        // save or abandon.
                        this.RunningState = RunningState.Finished;
                    }
                    break;

                case RunningState.Finished:
                    if (LeakTestApp.IsDataStorageEnable)
                    {
                        if (GlobalPopupManager.ShowMessagePopup(_msgID, StringsManager.GetString("Msg_AskToAbandonResult"), StringsManager.GetString("LeakTest"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                        {
                            if (_streamWriter != null) _streamWriter.Close();
                            // Closing first releases the file handle, so the delete of the partial
                            // CSV can proceed.
                            if (File.Exists(this._dataFilePath)) File.Delete(this._dataFilePath);
                            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                        }
                    }
                    else
                    {
                        this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                    }
                    break;
            }
        }

        private void btnMenu_Tapped(object sender, EventArgs e)
        {
            // Menu acts by state: in Ready it starts, in Running it swaps chart and table, and in
            // Finished it saves when storage is on before returning OK.
            switch (RunningState)
            {
                case RunningState.Ready:
                    Start();
                    break;

                case RunningState.Running:
                    
                    // Both controls occupy the same rectangle, so inverting both shows exactly one
                    // of them.
                    this._loggerChart.Visible = !this._loggerChart.Visible;
                    this._detailDataTable.Visible = !this._detailDataTable.Visible;
                    break;

                case RunningState.Finished:
                    if (LeakTestApp.IsDataStorageEnable)
                    {
                        // Closing and clearing the writer here also covers a test stopped early,
                        // where the tick never closed it.
                        if (_streamWriter != null) _streamWriter.Close();
                        _streamWriter = null;

                        LeakTestHeader header = new LeakTestHeader();
                        header.Guid = this._headerID;
                        header.Name = this._name;
                        header.Operator = this._operator;
                        header.WaitTimeSeconds = this._waitTimeSeconds;
                        header.TestTimeSeconds = this._testTimeSeconds;
                        header.UnitID = this._unit.Id;
                        header.PType = (int)this._pType;
                        header.Decimals = this._decimals;
                        header.TUnitId = this._TemperatureUnit.Id;
                        header.TDecimals = this._TDecimals;
                        header.ActualCount = this._realCount;
                        header.StartP = this._startP;
                        header.StartT = this._startT;
                        header.StartPTime = this._startTime;
                        header.EndP = this._endP;
                        header.EndT = this._endT;
                        header.EndPTime = this._endTime;
                        header.MinP = this._minP;
                        header.MinT = this._minT;
                        header.MinPTime = this._minPTime;
                        header.MaxP = this._maxP;
                        header.MaxT = this._maxT;
                        header.MaxPTime = this._maxPTime;
                        header.DecimalSymbolIndex = CsvFormatEx.DecimalSymbol.AsciiIndex;
                        header.DateFormat = DateTimeEx.FinalDateFormat;
                        header.TimeFormat = DateTimeEx.FinalLongTimeFormat;
                        var timeConvert = new IsoDateTimeConverter();
                        // Seconds precision with no fraction and no time zone.
                        timeConvert.DateTimeFormat = "yyyy'-'MM'-'dd'T'HH':'mm':'ss";
                        string content = JsonConvert.SerializeObject(header, timeConvert);

                        // The header JSON uses the shared GUID as its name, so it pairs with the
                        // CSV in DataPath and the PNG in ImagePath.
                        StreamWriter sw = new StreamWriter(string.Format(@"{0}\{1}.header", ResultsMgrForm.HeaderPath, this._headerID));
                        sw.Write(content);
                        sw.Flush();
                        sw.Close();

                        string imageName = string.Format("{0}.png", this._headerID);
                        string imagePath = ResultsMgrForm.ImagePath + "\\" + imageName;
                        // Captures the chart at the end of the test for the result list.
                        var image = this._loggerChart.GetSnapshot();
                        image.Save(imagePath, System.Drawing.Imaging.ImageFormat.Png);


                        this.DialogResult = System.Windows.Forms.DialogResult.OK;
                    }
                    else
                    {
                        this.DialogResult = System.Windows.Forms.DialogResult.OK;
                    }

                    break;
            }
        }

        void titleBar_Tapped(object sender, EventArgs e)
        {
            // Raises the static control-center callback with this form, only when something has
            // subscribed to it.
            if (VALDENOR.UI.Components.ucTitleBar.OnCallControlCenter != null) VALDENOR.UI.Components.ucTitleBar.OnCallControlCenter(this);
        }

        #endregion Event handler

        #region Override methods

        protected override void OnPaint(PaintEventArgs e)
        {
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, this.ClientRectangle, this.ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Detaches from the channel so its tared-value event no longer reaches this form after
            // it closes.
            RegisterEvents(false);
            base.OnClosing(e);
        }

        #endregion Override methods

    }
}
