/*
 * Runs a point-by-point process test and then shows its results. The constructor builds the
 * running panel, side buttons and result panels, binds the input and output channels, and hooks
 * the point-change and state-change events. It then starts at the first point that needs a
 * reading. Point changes raised through RunningPointList's OnRunningPointChanged update
 * _currentPoint, the live error graph and the affected table rows. Moving the state to Finished
 * swaps the running panel for result panels rebuilt from ProcessRunningResultPointList. Restart
 * clears everything and starts again, and OnClosing unhooks the handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Documenting.Base;
using VALDENOR.Documenting.Common;
using VALDENOR.Documenting.Error;
using VALDENOR.Resources;
using VALDENOR.UI.Components;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.UI.Documenting.Test.Channels;
using VALDENOR.UI.Documenting.Test.Components;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using SelreFen.OS;
using TValue = SelreFen.Application.Core.TValue;

namespace VALDENOR.UI.Documenting.Test
{
    /// <summary>
    /// 过程测试窗体（压力表、数字压力表、变送器）：逐点读取输入与输出通道，
    /// 运行中显示数据表与误差曲线，结束后显示结果（总体、原始数据、误差曲线）并可保存。
    /// 左右两侧按钮为上一测试点/下一测试点；下一点按钮记录当前读数。
    /// </summary>
    public class TypicalTestForm : TestForm
    {
        /// <summary>
        /// Function codes handed to PopMenuItem and read back from MenuForm.FuncCode in DoMenu, so
        /// each must stay distinct.
        /// </summary>
        private const int MenuCodeRestart = 0;
        private const int MenuCodeSave = 1;
        private const int MenuCodeChangeView = 2;
        private const int MenuCodeSkip = 3;
        private const int MenuCodeStop = 4;

        protected ucIconButton btnPrevPoint;
        protected ucIconButton btnNextPoint;
        protected ucErrorGraph _errorGraph;
        /// <summary>
        /// Index returned by the last AddErrorGraphPoint or RemoveLastGraphPoint on the live graph;
        /// it is -1 after the graph is cleared.
        /// </summary>
        protected int _currentErrorGraphPointIndex = -1;
        /// <summary>
        /// The point-change handler stores curPoint here as a process point, or null when it is not
        /// one. The Prev and Next buttons do nothing while this is null.
        /// </summary>
        protected TProcessRunningPoint _currentPoint;

        /// <summary>
        /// 数据表中当前测试点（当前读数）所在的行
        /// </summary>
        protected TableRow CurrentRow { get; set; }

        private IContainer components = null;

        public TypicalTestForm(TRunningInfo runningInfo)
            : base(runningInfo)
        {
            InitializeComponent();
            // The controls are built before the channels are bound, since the channel controls
            // receive their TestCH right below.
            InitialTestFormComponents();

            _inputCH = GetTestCh(RunningInfo.InputCH);
            _outputCH = GetTestCh(RunningInfo.OutputCH);
            _inputChControl.TestCH = _inputCH;
            _outputChControl.TestCH = _outputCH;

            // Both handlers are hooked before the state is set to Running, so the first state
            // change and point change already reach them.
            RunningInfo.RunningPointList.OnRunningPointChanged += new RunningPointChangedHandler(RunningPointList_OnRunningPointChanged);
            RunningInfo.OnRunningStateChanged += new OnRunningStateChangedEventHandler(RunningInfo_OnRunningStateChanged);

            // The state handler shows the running panel; then the first point that needs a
            // reading becomes current.
            RunningInfo.RunningState = RunningState.Running;
            // When no point needs a reading, the test goes straight to Finished, whose handler
            // builds the result view from an empty result list.
            if (!MoveToNextTestPoint())
                RunningInfo.RunningState = RunningState.Finished;
        }

        #region 初始化

        /// <summary>
        /// The running panel is 550×528 at x 125. The output channel sits at y 0 and the input
        /// channel at y 132, and the data table and error graph share y 264–528. The side buttons
        /// are 125 wide at x 0 and x 675, so 125 + 550 + 125 fills the 800 px width.
        /// </summary>
        private void InitialTestFormComponents()
        {
            _runningPanel = new ucPanel();
            _runningPanel.Size = new Size(550, 528);
            _runningPanel.Location = new Point(125, 136);
            _runningPanel.Parent = this;

            _outputChControl = new ucTestChannel();
            _outputChControl.Location = new Point(0, 0);
            _outputChControl.Parent = _runningPanel;

            _inputChControl = new ucTestChannel();
            _inputChControl.Location = new Point(0, 132);
            _inputChControl.Parent = _runningPanel;

            CreateDataTable();

            // The live error graph takes the place of the data table when the view is changed.
            _errorGraph = new ucErrorGraph();
            _errorGraph.Location = new Point(0, 264);
            _errorGraph.Size = new Size(550, 264);
            _errorGraph.Visible = false;
            _errorGraph.Parent = _runningPanel;

            btnPrevPoint = new ucIconButton();
            btnPrevPoint.Location = new Point(0, 136);
            btnPrevPoint.Size = new Size(125, 528);
            btnPrevPoint.Image = ImagesManager.General.PrevPoint;
            btnPrevPoint.Tapped += new EventHandler(btnPrevPoint_Tapped);
            btnPrevPoint.Parent = this;

            btnNextPoint = new ucIconButton();
            btnNextPoint.Location = new Point(675, 136);
            btnNextPoint.Size = new Size(125, 528);
            btnNextPoint.Image = ImagesManager.General.NextPoint;
            btnNextPoint.Tapped += new EventHandler(btnNextPoint_Tapped);
            btnNextPoint.Parent = this;

            InitialResultPnls();
        }

        /// <summary>
        /// 初始化测试结果页签：总体数据区在上，原始数据区与误差曲线区重叠在下
        /// </summary>
        protected virtual void InitialResultPnls()
        {
            // The general panel covers y 136–316. The graph and data panels both cover y 316–664,
            // the same bottom as the running panel, so only one of the two is shown at a time and
            // DoMenu swaps them.
            pnlResultGeneral = new ucPanel();
            pnlResultGeneral.Size = new Size(550, 180);
            pnlResultGeneral.Location = new Point(125, 136);
            pnlResultGeneral.Parent = this;

            pnlResultGraph = new ucPanel();
            pnlResultGraph.Size = new Size(550, 348);
            pnlResultGraph.Location = new Point(125, 316);
            pnlResultGraph.Parent = this;

            pnlResultData = new ucPanel();
            pnlResultData.Size = new Size(550, 348);
            pnlResultData.Location = new Point(125, 316);
            pnlResultData.Parent = this;
        }

        /// <summary>
        /// 创建运行中的数据表：每次重复一行标题，每个测试点一行（多次读数时每个读数一行）
        /// </summary>
        protected virtual void CreateDataTable()
        {
            _dataTable = new ucTable();
            _dataTable.Location = new Point(0, 264);
            _dataTable.Size = new Size(550, 264);
            _dataTable.Parent = _runningPanel;

            _dataTable.PaddingTop = 0;
            _dataTable.ColumnHeadHeight = ROW_HEIGHT_H;
            _dataTable.ColumnHeadAlwaysVisible = true;
            _dataTable.AddColumn(string.Format("{0}\n{1}", StringsManager.GetString("Setpoint"), UUT.InputRange.UnitName), 130);
            _dataTable.AddColumn(string.Format("{0}\n{1}", StringsManager.GetString("Task_Input"), UUT.InputRange.UnitName), 140);
            _dataTable.AddColumn(string.Format("{0}\n{1}", StringsManager.GetString("Task_Output"), UUT.OutputRange.UnitName), 140);
            // Column widths of 130 + 140 + 140 + 140 fill the 550 px panel. Units are in the
            // headers, so the cells hold bare numbers.
            _dataTable.AddColumn(string.Format("{0}\n{1}", StringsManager.GetString("Task_Error"), UUT.TError.GetTErrorUnitName()), 140);

            for (int i = 0; i < RunningInfo.RunningPointList.Repeats; i++)
            {
                TableRow tblRow = _dataTable.AddRow(30, new string[] { string.Format("{0} {1}", StringsManager.GetString("Task_Repeat"), i + 1) });
                _dataTable.MergeCells(tblRow.Cells[0], 1, 4);
                _dataTable.SetRowText(tblRow.Number, null, null, Color.Empty, ThemesManager.Theme.ListDarkBackClr);

                foreach (TRunningPoint point in RunningInfo.RunningPointList[i])
                {
                    TProcessRunningPoint processPoint = point as TProcessRunningPoint;
                    // Points that are not process points get no rows, so RefreshPointRows never
                    // finds a row for them.
                    if (processPoint == null)
                        continue;

                    // The first row of a point gets Flag 0 and is also stored on
                    // point.BindingObject. Extra reading rows get Flag 1 to ReadingCount-1 and
                    // point back only to the point. RefreshPointRows finds rows by BindingObject
                    // and picks the reading row by Flag.
                    TableRow tableRow = _dataTable.AddRow(ROW_HEIGHT, new string[] { point.SetValue.ToString() });
                    tableRow.Flag = 0;
                    tableRow.BindingObject = point;
                    point.BindingObject = tableRow;

                    for (int j = 1; j < processPoint.ReadingCount; j++)
                    {
                        TableRow aRow = _dataTable.AddRow(ROW_HEIGHT);
                        aRow.Flag = j;
                        aRow.BindingObject = point;
                    }
                    // Example: ReadingCount 3 adds rows with Flag 0, 1 and 2. The setpoint and
                    // error cells are merged across those 3 rows, while input and output stay per
                    // reading.
                    if (processPoint.ReadingCount > 1)
                    {
                        _dataTable.MergeCells(tableRow.Cells[0], processPoint.ReadingCount, 1);
                        _dataTable.MergeCells(tableRow.Cells[3], processPoint.ReadingCount, 1);
                    }
                }
            }
        }

        #endregion

        #region 运行

        /// <summary>
        /// 当测试点变化时发生：离开的测试点写入读数与误差，新测试点高亮，误差曲线随之更新
        /// </summary>
        protected virtual void RunningPointList_OnRunningPointChanged(TRunningPointList sender, TRunningPoint curPoint, TRunningPoint prePoint, RunningPointActionType changedType)
        {
            UIHelper.UIThread(this, delegate()
            {
                // A move between two non-process points changes nothing here, not even
                // _currentPoint.
                if (!(curPoint is TProcessRunningPoint) && !(prePoint is TProcessRunningPoint))
                    return;

                _currentPoint = curPoint as TProcessRunningPoint;

                // This is the result recorded for the point just left, or null when no point was
                // left or it has no result yet. It drives both the graph point and the row texts
                // below.
                TProcessRunningResultPoint pre = prePoint == null ? null : RunningInfo.ProcessRunningResultPointList[prePoint];
                // Example: leaving the last point of repeat 1 for the first point of repeat 2
                // clears the graph without drawing the point just left, so the live graph holds
                // only the current repeat's points.
                if (changedType == RunningPointActionType.ToNext)
                {
                    // A new repeat starts its own curve; otherwise the point just left is drawn.
                    if (curPoint != null && prePoint != null && prePoint.RepeatIndex != curPoint.RepeatIndex)
                    {
                        _currentErrorGraphPointIndex = -1;
                        _errorGraph.ClearErrorGraphPoints();
                    }
                    else if (pre != null)
                    {
                        // Plots the error's RealError against GetInputValuePercent of the recorded
                        // input, tagged with the point's process direction.
                        _currentErrorGraphPointIndex = _errorGraph.AddErrorGraphPoint((double)pre.ProcessResultPoint.GetErrorResult(UUT).RealError,
                            TErrorCalculation.GetInputValuePercent(UUT.InputRange, pre.ProcessResultPoint.InputValue), prePoint.ProcessDirection);
                    }
                }
                else if (changedType == RunningPointActionType.ToPrevious && curPoint != null)
                {
                    // Going back redoes the point: its graph point goes, and an earlier repeat
                    // gets its curve rebuilt without that point.
                    if (prePoint != null && curPoint.RepeatIndex != prePoint.RepeatIndex)
                    {
                        _currentErrorGraphPointIndex = -1;
                        _errorGraph.ClearErrorGraphPoints();
                        // Example: stepping back from the first point of repeat 2 to the last
                        // point of repeat 1 redraws repeat 1 from its recorded results. That last
                        // point is left out, since it will be read again.
                        List<TProcessRunningResultPoint> repeatPoints = RunningInfo.ProcessRunningResultPointList[curPoint.RepeatIndex];
                        for (int i = 0; i < repeatPoints.Count; i++)
                        {
                            if (repeatPoints[i].RunningPoint == curPoint)
                                continue;
                            _currentErrorGraphPointIndex = _errorGraph.AddErrorGraphPoint((double)repeatPoints[i].ProcessResultPoint.GetErrorResult(UUT).RealError,
                                TErrorCalculation.GetInputValuePercent(UUT.InputRange, repeatPoints[i].ProcessResultPoint.InputValue), repeatPoints[i].RunningPoint.ProcessDirection);
                        }
                    }
                    else if (RunningInfo.ProcessRunningResultPointList[curPoint] != null)
                    {
                        // Within one repeat, a point that still has a result drops the graph's
                        // last point. That is the point added when this one was left going
                        // forward.
                        _currentErrorGraphPointIndex = _errorGraph.RemoveLastGraphPoint();
                    }
                }

                // On an indication output the channel shows the nominal output of the setpoint.
                if (curPoint != null && _outputCH != null && _outputCH.IsIndication)
                {
                    (_outputCH as IndicationTestChannel).ScaledValue = 0;
                    (_outputCH as IndicationTestChannel).Channel.SetProcessValues(UUT.XferFunction.GetNominalOutput((double)curPoint.SetValue));
                }

                RefreshPointRows(curPoint, prePoint, pre);
            });
        }

        /// <summary>
        /// 刷新离开的测试点与当前测试点所在的行
        /// </summary>
        private void RefreshPointRows(TRunningPoint curPoint, TRunningPoint prePoint, TProcessRunningResultPoint pre)
        {
            // CurrentRow is found in a first pass because UpdateRowText, called in the second
            // pass, highlights a row by comparing it with CurrentRow. It must therefore be set
            // before any row is updated.
            _dataTable.SuspendLayout();
            CurrentRow = null;
            foreach (TableRow tblRow in _dataTable.Rows)
            {
                if (curPoint != null && tblRow.BindingObject == curPoint)
                {
                    TProcessRunningPoint cur = curPoint as TProcessRunningPoint;
                    // Example: with ReadingCount 3 and CurrentReadingIndex 1, the row with Flag 1
                    // is current. A single-reading point has one bound row, which is taken
                    // directly. Only the low byte of Flag is compared. Once the index reaches
                    // ReadingCount no row matches, and CurrentRow stays null.
                    if (cur.ReadingCount == 1 || (tblRow.Flag & 0xFF) == cur.CurrentReadingIndex)
                        CurrentRow = tblRow;
                }
            }
            foreach (TableRow tblRow in _dataTable.Rows)
            {
                // Rows of the point just left get its recorded texts and error. The prePoint !=
                // curPoint test keeps a point that is both previous and current from being treated
                // as left.
                if (prePoint != null && tblRow.BindingObject == prePoint && prePoint != curPoint)
                {
                    UpdateRowText(tblRow, null, pre == null ? null : pre.ProcessResultPoint.GetErrorResult(UUT),
                        pre == null ? null : pre.ProcessResultPoint.ToValueTexts(tblRow.Flag & 0xFF));
                }
                else if (curPoint != null && tblRow.BindingObject == curPoint)
                {
                    // The current point's rows show its recorded readings, or just the setpoint
                    // when none exist. They pass no error result, so their error cell stays blank
                    // until the point is left.
                    TProcessRunningResultPoint cur = RunningInfo.ProcessRunningResultPointList[curPoint];
                    UpdateRowText(tblRow, curPoint as TProcessRunningPoint, null,
                        cur == null ? new string[] { curPoint.SetValue.ToString(), string.Empty, string.Empty } : cur.ProcessResultPoint.ToValueTexts(tblRow.Flag & 0xFF));
                }
            }
            _dataTable.Invalidate();
            if (CurrentRow != null)
                _dataTable.EnableRowVisible(CurrentRow);
            _dataTable.ResumeLayout();
        }

        /// <summary>
        /// 更新指定行的文本；当前行以高亮显示，超差的误差以报警色显示
        /// </summary>
        protected virtual void UpdateRowText(TableRow row, TProcessRunningPoint runningPoint, ErrorResult errorResult, string[] texts)
        {
            // The current row gets the active colours and _activedFont. On any row, only the error
            // cell switches to _alarmColor when the result is over. texts needs at least three
            // entries; null stands for a row with nothing recorded and blanks input and output.
            Color foreColor = TableCell.DefaultForeColor, backColor = TableCell.DefaultBackColor;
            Font font = _dataTable.RowFont;
            if (CurrentRow != null && CurrentRow == row)
            {
                foreColor = TableCell.ActiveForeColor;
                backColor = TableCell.ActiveBackColor;
                font = _activedFont;
            }

            if (texts == null)
                texts = new string[] { null, string.Empty, string.Empty };

            string errorText = errorResult == null ? string.Empty : errorResult.RealErrorTextWithoutUnit;
            bool errorIsOver = errorResult != null && errorResult.IsOver;

            _dataTable.SetCellText(row.Cells[0], texts[0], font, foreColor, backColor);
            _dataTable.SetCellText(row.Cells[1], texts[1], font, foreColor, backColor);
            _dataTable.SetCellText(row.Cells[2], texts[2], font, foreColor, backColor);
            _dataTable.SetCellText(row.Cells[3], errorText, font, errorIsOver ? _alarmColor : foreColor, backColor);
        }

        /// <summary>
        /// 上一测试点：多次读数时先退回上一读数，否则回到上一测试点重新读取
        /// </summary>
        protected virtual void btnPrevPoint_Tapped(object sender, EventArgs e)
        {
            if (RunningInfo.RunningState != RunningState.Running || _currentPoint == null)
                return;

            // Example: with ReadingCount 3 at index 2, taps step the index to 1 and then to 0,
            // highlighting the earlier reading row each time. Only a tap at index 0 leaves the
            // point.
            if (_currentPoint.CurrentReadingIndex > 0)
            {
                _currentPoint.CurrentReadingIndex--;
                RefreshPointRows(_currentPoint, null, null);
            }
            else
            {
                // The result is not checked: when IsPreviousHadTestPoint reports no earlier point,
                // nothing moves.
                MoveToPreviousTestPoint();
            }
        }

        /// <summary>
        /// 下一测试点：记录当前读数，读数完成后移动到下一测试点，没有测试点时测试结束
        /// </summary>
        protected virtual void btnNextPoint_Tapped(object sender, EventArgs e)
        {
            if (RunningInfo.RunningState != RunningState.Running || _currentPoint == null)
                return;

            // The channels' present PV values are stored at CurrentReadingIndex, so they must be
            // recorded before that index is advanced.
            RecordProcessTestPoint(_inputCH.PV, _outputCH.PV);
            _currentPoint.CurrentReadingIndex++;
            // Example: ReadingCount 2 takes two taps. The first records reading 0 and moves the
            // highlight to the Flag 1 row. The second records reading 1, and once
            // IsReadingComplete is true the form moves on or finishes.
            if (_currentPoint.IsReadingComplete)
            {
                if (!MoveToNextTestPoint())
                    RunningInfo.RunningState = RunningState.Finished;
            }
            else
            {
                RefreshPointRows(_currentPoint, null, null);
            }
        }

        /// <summary>
        /// 移动到下一测试点，自动跳过的测试点以未定义读数记录并越过
        /// </summary>
        /// <returns>如果成功移动到下一测试点则返回true；否则返回false</returns>
        protected virtual bool MoveToNextTestPoint()
        {
            // _currentPoint is read right after MoveNext, so this relies on the point-change
            // handler having already stored the new point. Auto-skip points are recorded as
            // skipped and passed in the same loop, and reaching the end returns false.
            while (RunningInfo.RunningPointList.MoveNext())
            {
                if (_currentPoint != null && _currentPoint.IsAutoSkip)
                {
                    RecordSkipped();
                    continue;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 移动到上一测试点，离开的与回到的测试点都重新开始读数
        /// </summary>
        /// <returns>如果成功移动到上一测试点则返回true；否则返回false</returns>
        protected virtual bool MoveToPreviousTestPoint()
        {
            if (!RunningInfo.RunningPointList.IsPreviousHadTestPoint())
                return false;

            // The point being left is captured before moving because Current changes with
            // MovePrevious. It is reset on every pass of the loop, and auto-skip points are
            // stepped over by continuing.
            TRunningPoint left = RunningInfo.RunningPointList.Current;
            while (RunningInfo.RunningPointList.MovePrevious())
            {
                _currentPoint.Reset();
                if (left != null)
                    left.Reset();

                if (_currentPoint.IsAutoSkip)
                    continue;

                return true;
            }
            return false;
        }

        /// <summary>
        /// 跳过当前测试点（以未定义读数记录）并移动到下一测试点
        /// </summary>
        /// <returns>如果成功移动到下一测试点则返回true；否则返回false</returns>
        protected virtual bool SkipTestPoint()
        {
            RecordSkipped();
            return MoveToNextTestPoint();
        }

        /// <summary>
        /// Undefined input and output are stored only when nothing was recorded yet, so readings
        /// already taken are kept. Setting the index to ReadingCount marks the point as fully read.
        /// Example: skipping after 1 of 3 readings keeps that reading and sets the index to 3.
        /// </summary>
        private void RecordSkipped()
        {
            if (RunningInfo.ProcessRunningResultPointList[_currentPoint] == null)
                RecordProcessTestPoint(TValue.Undefined, TValue.Undefined);
            _currentPoint.CurrentReadingIndex = _currentPoint.ReadingCount;
        }

        /// <summary>
        /// 记录当前测试点当前读数的输入与输出值
        /// </summary>
        private void RecordProcessTestPoint(TValue input, TValue output)
        {
            // The first record for a point creates its result entry from these values. Later
            // readings go into the existing entry at the current reading index.
            TProcessRunningResultPoint rPoint = RunningInfo.ProcessRunningResultPointList[_currentPoint];
            if (rPoint != null)
                rPoint.ProcessResultPoint.RecordProcessValuesForMultiReadings(_currentPoint.CurrentReadingIndex, input, output);
            else
                RunningInfo.ProcessRunningResultPointList[_currentPoint] = new TProcessRunningResultPoint(_currentPoint, input, output);
        }

        /// <summary>
        /// Decides, for Back and Stop, whether the test ends in the result view or the form closes
        /// with Cancel.
        /// </summary>
        private bool HasResults
        {
            get { return RunningInfo.ProcessRunningResultPointList.ActualRunningResultPointCount > 0; }
        }

        #endregion

        #region 结果

        private void RunningInfo_OnRunningStateChanged(RunningState state)
        {
            UIHelper.UIThread(this, delegate()
            {
                // Only Running and Finished are handled; other states leave the layout as it is.
                // Finished clears and rebuilds all three result panels each time, so a finish
                // after Restart shows only the new readings.
                switch (state)
                {
                    case RunningState.Running:
                        _runningPanel.Visible = true;
                        btnPrevPoint.Visible = true;
                        btnNextPoint.Visible = true;
                        btnMenu.Image = ImagesManager.General.More;
                        pnlResultGeneral.Visible = false;
                        pnlResultGraph.Visible = false;
                        pnlResultData.Visible = false;
                        break;
                    case RunningState.Finished:
                        _runningPanel.Visible = false;
                        btnPrevPoint.Visible = false;
                        btnNextPoint.Visible = false;
                        btnMenu.Image = ImagesManager.General.More;
                        pnlResultGeneral.Controls.Clear();
                        pnlResultGraph.Controls.Clear();
                        pnlResultData.Controls.Clear();
                        InitialReusltView();
                        pnlResultGeneral.Visible = true;
                        break;
                }
            });
        }

        /// <summary>
        /// 初始化测试结果界面：总体数据（容差、最大误差、回差、零点与量程误差）、误差曲线、原始数据
        /// </summary>
        protected virtual void InitialReusltView()
        {
            ucTable resultTable = new ucTable();
            resultTable.Size = new Size(550, 180);
            resultTable.Location = new Point(0, 0);
            resultTable.Parent = pnlResultGeneral;
            resultTable.PaddingTop = 0;
            resultTable.ColumnHeadHeight = 0;
            resultTable.ColumnHeadAlwaysVisible = false;
            resultTable.AddColumn(string.Empty, 130);
            resultTable.AddColumn(string.Empty, 140);
            resultTable.AddColumn(string.Empty, 140);
            resultTable.AddColumn(string.Empty, 140);

            TResultProcessPointList resultPoints = RunningInfo.ProcessRunningResultPointList.ConvertToResultPointList();
            ErrorResult maxError = TErrorCalculation.CalculateMaxError(UUT, resultPoints);
            ErrorResult maxHysteresis = TErrorCalculation.CalcMaxHysteresis(UUT, resultPoints);
            // Hysteresis and each zero or span entry may be null, and then show an empty cell in
            // the default colour. Index 0 fills the zero-error cell and index 1 the span-error
            // cell.
            ErrorResult[] zeroAndSpanError = TErrorCalculation.CalcZeroSpanError(UUT, resultPoints);

            // Pass or fail rests on the maximum error alone. Hysteresis, zero and span errors only
            // colour their own cells.
            _isPassed = !maxError.IsOver;

            // Row 1 holds the tolerance across columns 1–3. Rows 2 and 3 pair labels with values,
            // with the values in columns 1 and 3.
            TableRow row1 = resultTable.AddRow(ROW_HEIGHT_H, new string[] { StringsManager.GetString("Tolerance"), "", "", "" });
            resultTable.MergeCells(row1.Cells[1], 1, 3);
            resultTable.SetCellText(row1.Number, 1, maxError.ToleranceText);

            TableRow row2 = resultTable.AddRow(ROW_HEIGHT_H, new string[] { StringsManager.GetString("MaxError"), "", StringsManager.GetString("MaxHysteresis"), "" });
            resultTable.SetCellText(row2.Number, 1, maxError.RealErrorText, maxError.IsOver ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);
            resultTable.SetCellText(row2.Number, 3, maxHysteresis == null ? string.Empty : maxHysteresis.RealErrorText, (maxHysteresis != null && maxHysteresis.IsOver) ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);

            TableRow row3 = resultTable.AddRow(ROW_HEIGHT_H, new string[] { StringsManager.GetString("ZeroError"), "", StringsManager.GetString("SpanError"), "" });
            resultTable.SetCellText(row3.Number, 1, zeroAndSpanError[0] == null ? string.Empty : zeroAndSpanError[0].RealErrorText, (zeroAndSpanError[0] != null && zeroAndSpanError[0].IsOver) ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);
            resultTable.SetCellText(row3.Number, 3, zeroAndSpanError[1] == null ? string.Empty : zeroAndSpanError[1].RealErrorText, (zeroAndSpanError[1] != null && zeroAndSpanError[1].IsOver) ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);

            InitialResultGraph();
            InitialResultData();

            // The result view opens on the raw data with the graph hidden, and DoMenu swaps the
            // two.
            pnlResultData.Visible = true;
            pnlResultGraph.Visible = false;
        }

        /// <summary>
        /// 初始化原始数据表格
        /// </summary>
        protected virtual void InitialResultData()
        {
            ucTable dataTable = new ucTable();
            dataTable.Location = new Point(0, 0);
            dataTable.Size = pnlResultData.Size;
            dataTable.Parent = pnlResultData;
            dataTable.PaddingTop = 0;
            dataTable.ColumnHeadHeight = ROW_HEIGHT_H;
            dataTable.ColumnHeadAlwaysVisible = true;
            dataTable.AddColumn(string.Format("{0}\n{1}", StringsManager.GetString("Setpoint"), UUT.InputRange.UnitName), 130);
            dataTable.AddColumn(string.Format("{0}\n{1}", StringsManager.GetString("Task_Input"), UUT.InputRange.UnitName), 140);
            dataTable.AddColumn(string.Format("{0}\n{1}", StringsManager.GetString("Task_Output"), UUT.OutputRange.UnitName), 140);
            dataTable.AddColumn(string.Format("{0}\n{1}", StringsManager.GetString("Task_Error"), UUT.TError.GetTErrorUnitName()), 140);

            // The outer index i is the repeat, shown as Repeat i+1. Each inner point gives one
            // row, or ReadingCount rows when it has several readings and both process value lists
            // exist.
            TResultProcessPointList resultPoints = RunningInfo.ProcessRunningResultPointList.ConvertToResultPointList();
            for (int i = 0; i < resultPoints.Count; i++)
            {
                TableRow repeatRow = dataTable.AddRow(30, new string[] { string.Format("{0} {1}", StringsManager.GetString("Task_Repeat"), i + 1) });
                dataTable.MergeCells(repeatRow.Cells[0], 1, 4);
                dataTable.SetRowText(repeatRow.Number, null, null, Color.Empty, ThemesManager.Theme.ListDarkBackClr);

                foreach (TResultProcessPoint point in resultPoints[i])
                {
                    TableRow tableRow;
                    if (point.ReadingCount > 1 && point.InputProcessValue != null && point.OutputProcessValue != null)
                    {
                        tableRow = dataTable.AddRow(new string[] { point.SetValue.ToString(), point.InputProcessValue[0].ToString(), point.OutputProcessValue[0].ToString() });
                        for (int j = 1; j < point.ReadingCount; j++)
                        {
                            // When a list is shorter than ReadingCount, the missing cells stay
                            // blank. A list of 1 with ReadingCount 3 gives one filled row and two
                            // blank ones.
                            dataTable.AddRow(new string[] { string.Empty,
                                j < point.InputProcessValue.Count ? point.InputProcessValue[j].ToString() : string.Empty,
                                j < point.OutputProcessValue.Count ? point.OutputProcessValue[j].ToString() : string.Empty });
                        }
                        dataTable.MergeCells(tableRow.Cells[0], point.ReadingCount, 1);
                        dataTable.MergeCells(tableRow.Cells[3], point.ReadingCount, 1);
                    }
                    else
                    {
                        tableRow = dataTable.AddRow(new string[] { point.SetValue.ToString(), point.InputValue.ToString(), point.OutputValue.ToString() });
                    }

                    // The error goes into the point's first row, whose cell 3 spans all its
                    // reading rows.
                    ErrorResult result = point.GetErrorResult(UUT);
                    dataTable.SetCellText(tableRow.Number, 3, result.RealErrorTextWithoutUnit, result.IsOver ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);
                }
            }
        }

        /// <summary>
        /// 初始化误差曲线：每次重复一条标题与一张误差曲线图
        /// </summary>
        protected virtual void InitialResultGraph()
        {
            pnlResultGraph.SuspendLayout();
            // Graphs are stacked downward, and each repeat adds a 30 px label and a 260 px graph.
            // Two repeats therefore need 580 px against a 348 px panel, and the scroll info gets
            // the panel height and this total.
            int height = 0;
            TResultProcessPointList resultPoints = RunningInfo.ProcessRunningResultPointList.ConvertToResultPointList();
            for (int i = 0; i < resultPoints.Count; i++)
            {
                ucLabel repeatLabel = new ucLabel();
                repeatLabel.Location = new Point(0, height);
                repeatLabel.Size = new Size(550, 30);
                repeatLabel.Transparent = false;
                repeatLabel.Parent = pnlResultGraph;
                repeatLabel.BackColor = ThemesManager.Theme.ListDarkBackClr;
                repeatLabel.Text = string.Format("{0} {1}", StringsManager.GetString("Task_Repeat"), i + 1);
                height += repeatLabel.Height;

                ucErrorGraph graph = new ucErrorGraph();
                graph.Size = new Size(550, 260);
                graph.Location = new Point(0, height);
                graph.IsForwardingClickToParent = true;
                graph.Parent = pnlResultGraph;
                height += graph.Height;

                foreach (TResultProcessPoint point in resultPoints[i])
                    graph.AddErrorGraphPoint((double)point.GetErrorResult(UUT).RealError, TErrorCalculation.GetInputValuePercent(UUT.InputRange, point.InputValue), point.ProcessDirection);
            }
            pnlResultGraph.SetScrollInfo(new SCROLLINFO(0, pnlResultGraph.Height, 0, height));
            pnlResultGraph.ResumeLayout(true);
        }

        #endregion

        #region 按钮与菜单

        protected override void Back_Tapped()
        {
            if (RunningInfo.RunningState == RunningState.Running)
            {
                // Asks before ending a running test; Cancel in the popup leaves the test running.
                if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Msg_AskToExitTest"),
                    StringsManager.GetString("Task_Title"), MessageBoxButtons.OKCancel, MessageBoxIcon.Hand) == DialogResult.OK)
                {
                    // With readings taken the results are shown; without, the form closes.
                    if (HasResults)
                        RunningInfo.RunningState = RunningState.Finished;
                    else
                        DialogResult = DialogResult.Cancel;
                }
            }
            else
            {
                DialogResult = DialogResult.Cancel;
            }
        }

        protected override void Menu_Tapped()
        {
            List<PopMenuItem> items;
            if (RunningInfo.RunningState == RunningState.Running)
            {
                items = new List<PopMenuItem>()
                {
                    new PopMenuItem("Menu_ChangeView", ImagesManager.Control.Menu.ChangeView, MenuCodeChangeView),
                    new PopMenuItem("Menu_Skip", ImagesManager.General.SkipPoint, MenuCodeSkip),
                    new PopMenuItem("Menu_Stop", ImagesManager.Control.Menu.Stop, MenuCodeStop),
                };
            }
            else
            {
                items = new List<PopMenuItem>()
                {
                    new PopMenuItem("Menu_ChangeView", ImagesManager.Control.Menu.ChangeView, MenuCodeChangeView),
                    new PopMenuItem("Menu_Restart", ImagesManager.Control.Menu.Restart, MenuCodeRestart),
                    new PopMenuItem("Menu_Save", ImagesManager.Control.Menu.Save, MenuCodeSave),
                };
            }
            // MenuForm.Entity is one shared instance whose ModalessFormResult is replaced on each
            // open, so only the handler set here reacts to the choice. Only an OK result runs
            // DoMenu.
            MenuForm.Entity.Initial(items);
            MenuForm.Entity.ModalessFormResult = delegate(object entity, bool result)
            {
                if (result)
                    DoMenu((entity as MenuForm).FuncCode);
            };
            MenuForm.Entity.Show();
        }

        private void DoMenu(int code)
        {
            switch (code)
            {
                case MenuCodeChangeView:
                    // Example of the swap: with the table shown, the graph becomes visible and the
                    // table hidden, and the next change swaps them back.
                    if (RunningInfo.RunningState == RunningState.Running)
                    {
                        _errorGraph.Visible = _dataTable.Visible;
                        _dataTable.Visible = !_errorGraph.Visible;
                    }
                    else
                    {
                        pnlResultGraph.Visible = pnlResultData.Visible;
                        pnlResultData.Visible = !pnlResultGraph.Visible;
                    }
                    break;
                case MenuCodeSkip:
                    // The test finishes when skipping leaves no point that needs a reading. With
                    // no current point, the choice does nothing.
                    if (_currentPoint != null && !SkipTestPoint())
                        RunningInfo.RunningState = RunningState.Finished;
                    break;
                case MenuCodeStop:
                    if (HasResults)
                        RunningInfo.RunningState = RunningState.Finished;
                    else
                        DialogResult = DialogResult.Cancel;
                    break;
                case MenuCodeRestart:
                    Restart();
                    break;
                case MenuCodeSave:
                    SaveResults();
                    break;
            }
        }

        /// <summary>
        /// 重新开始：清除所有读数，从第一个测试点开始
        /// </summary>
        private void Restart()
        {
            // Results, point position, current point and live graph are all cleared before the
            // table is rebuilt, since the old rows are bound to points and carry old texts. The
            // new table keeps whichever of table or graph was being shown.
            RunningInfo.ProcessRunningResultPointList.Clear();
            RunningInfo.RunningPointList.Reset();
            _currentPoint = null;
            _currentErrorGraphPointIndex = -1;
            _errorGraph.ClearErrorGraphPoints();

            _dataTable.Parent = null;
            _dataTable.Dispose();
            CreateDataTable();
            _dataTable.Visible = !_errorGraph.Visible;

            // Same start sequence as the constructor, so a restart with no point that needs a
            // reading finishes at once.
            RunningInfo.RunningState = RunningState.Running;
            if (!MoveToNextTestPoint())
                RunningInfo.RunningState = RunningState.Finished;
        }

        private void SaveResults()
        {
            // _isPassed comes from the last result view built by InitialReusltView. OK from the
            // save dialog closes this form with OK, and the dialog is disposed afterwards.
            SaveInfoForm form = new SaveInfoForm(RunningInfo, _isPassed);
            if (form.ShowDialog() == DialogResult.OK)
                DialogResult = DialogResult.OK;
            form.Dispose();
        }

        #endregion

        protected override void OnClosing(CancelEventArgs e)
        {
            // Channel events and both RunningInfo handlers are detached before closing, so later
            // point or state changes no longer reach this form. Removal with a new delegate works
            // because delegates on the same method and target compare equal.
            if (_inputCH != null)
                _inputCH.RegisterEvents(false);
            if (_outputCH != null)
                _outputCH.RegisterEvents(false);
            if (_inputChControl != null)
                _inputChControl.UnRegisterEvents();
            if (_outputChControl != null)
                _outputChControl.UnRegisterEvents();

            RunningInfo.RunningPointList.OnRunningPointChanged -= new RunningPointChangedHandler(RunningPointList_OnRunningPointChanged);
            RunningInfo.OnRunningStateChanged -= new OnRunningStateChangedEventHandler(RunningInfo_OnRunningStateChanged);
            base.OnClosing(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets up only the 800×800 borderless form itself; the controls come from
        /// InitialTestFormComponents.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(800, 800);
            this.ControlBox = false;
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "TypicalTestForm";
            this.Text = "TypicalTestForm";
            this.ResumeLayout(false);
        }
    }
}
