/*
 * Runs a tapping test screen and then builds its result view. Each process test point is read in
 * an untapped pass, and after the point's Tapped flag is set, in a tapped pass. The next and
 * previous buttons call ReadingCurrentTestPoint, which stores the channel readings through
 * RecordProcessTestPoint, and then either flip the point's Tapped flag or move along
 * RunningInfo.RunningPointList. The point-changed handler and the tapped-state handler keep
 * _currentPoint, the highlighted table row and the live error graph in step with the list's
 * current point. After the run, InitialReusltView fills the summary, graph and raw-data panels
 * that InitialResultPnls places on the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using VALDENOR.Documenting.Base;
using VALDENOR.Documenting.Common;
using VALDENOR.Documenting.Error;
using VALDENOR.Resources;
using VALDENOR.UI.Documenting.Test.Channels;
using VALDENOR.UI.Documenting.Test.Components;
using VALDENOR.Windows.Controls;
using SelreFen.OS;
using TValue = SelreFen.Application.Core.TValue;

namespace VALDENOR.UI.Documenting.Test
{
    /// <summary>
    /// Uses members it does not declare, such as RunningInfo, UUT, the input and output channels,
    /// _dataTable, CurrentRow and _errorGraph, so they come from TypicalTestForm. It overrides the
    /// base form's layout, navigation and result-building hooks for the two-pass tapping procedure.
    /// </summary>
    public class TappingTestForm : TypicalTestForm
    {
        #region 窗体基础方法重载

        /// <summary>
        /// 释放资源
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on explicit disposal, and the base Dispose
            // runs in both cases.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 初始化窗体
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TappingTestForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new Size(800, 800);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "TappingTestForm";
            this.Text = "TappingTestForm";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// InitializeComponent never assigns this field, so it stays null and the check in Dispose
        /// skips it.
        /// </summary>
        private IContainer components = null;

        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="runningInfo">测试信息</param>
        public TappingTestForm(TRunningInfo runningInfo)
            : base(runningInfo)
        {
            // Applies the borderless, DPI-scaled 800 by 800 form settings after the base
            // constructor has taken runningInfo.
            InitializeComponent();
        }

        /// <summary>
        /// 初始化测试结果页签及其中的控件
        /// </summary>
        protected override void InitialResultPnls()
        {
            // 初始化结果总体数据区
            pnlResultGeneral = new ucPanel();
            // The summary panel spans y 136 to 376 (136 + 240), so the two panels below it start
            // exactly where it ends.
            pnlResultGeneral.Size = new Size(550, 240);
            pnlResultGeneral.Location = new Point(125, 136);
            pnlResultGeneral.Parent = this;

            // 初始化结果误差曲线区
            pnlResultGraph = new ucPanel();
            // The graph panel and the raw-data panel get the same size and position, so they
            // overlap. InitialReusltView shows the data panel and hides the graph panel.
            pnlResultGraph.Size = new Size(550, 288);
            pnlResultGraph.Location = new Point(125, 376);
            pnlResultGraph.Parent = this;

            // 初始化结果原始数据区
            pnlResultData = new ucPanel();
            pnlResultData.Size = new Size(550, 288);
            pnlResultData.Location = new Point(125, 376);
            pnlResultData.Parent = this;
        }

        /// <summary>
        /// 创建数据区
        /// </summary>
        protected override void CreateDataTable()
        {
            // The live table sits inside _runningPanel rather than on the form, 264 pixels from
            // its top.
            _dataTable = new ucTable();
            _dataTable.Location = new Point(0, 264);
            _dataTable.Size = new Size(550, 264);
            _dataTable.Parent = _runningPanel;

            _dataTable.PaddingTop = 0;
            _dataTable.ColumnHeadHeight = ROW_HEIGHT_H;
            _dataTable.ColumnHeadAlwaysVisible = true;
            // Each header puts the localized caption and a unit on two lines. Setpoint and input
            // use the input range unit, the untapped and tapped columns use the output range unit,
            // and the error column uses the error unit.
            _dataTable.AddColumn(string.Format("{0}\n{1}", StringsManager.GetString("Setpoint"), UUT.InputRange.UnitName), 130);
            _dataTable.AddColumn(string.Format("{0}\n{1}", StringsManager.GetString("Task_Input"), UUT.InputRange.UnitName), 140);
            _dataTable.AddColumn(string.Format("{0}\n{1}", StringsManager.GetString("Task_NotTapped"), UUT.OutputRange.UnitName), 140);
            _dataTable.AddColumn(string.Format("{0}\n{1}", StringsManager.GetString("Task_Tapped"), UUT.OutputRange.UnitName), 140);
            _dataTable.AddColumn(string.Format("{0}\n{1}", StringsManager.GetString("Task_Error"), UUT.TError.GetTErrorUnitName()), 140);

            // Each repeat starts with a header row holding the Task_Repeat string and a 1-based
            // number, merged across all five columns and given the dark list background. For
            // example, Repeats = 2 yields headers numbered 1 and 2, each followed by that repeat's
            // points.
            for (int i = 0; i < RunningInfo.RunningPointList.Repeats; i++)
            {
                TableRow tblRow = _dataTable.AddRow(30, new string[] { string.Format("{0} {1}", StringsManager.GetString("Task_Repeat"), i + 1) });
                _dataTable.MergeCells(tblRow.Cells[0], 1, 5);
                _dataTable.SetRowText(tblRow.Number, null, null, Color.Empty, ThemesManager.Theme.ListDarkBackClr);

                List<TRunningPoint> points = RunningInfo.RunningPointList[i];
                foreach (TRunningPoint point in points)
                {
                    // Only process points get rows. Points of any other type add nothing, so the
                    // handlers' BindingObject lookups never match them.
                    if (point is TProcessRunningPoint)
                    {
                        TProcessRunningPoint processRunningPoint = point as TProcessRunningPoint;
                        // A point's first row has Flag 0 and is the only row the point links back
                        // to through its own BindingObject. The handlers find all of a point's
                        // rows by comparing row.BindingObject, and they read the low byte of Flag
                        // as the reading index.
                        TableRow tableRow = _dataTable.AddRow(ROW_HEIGHT, new string[] {point.SetValue.ToString()});
                        tableRow.Flag = 0;
                        tableRow.BindingObject = point;

                        point.BindingObject = tableRow;

                        if (processRunningPoint.ReadingCount > 1)
                        {
                            // Extra rows get Flag j for readings 1 to ReadingCount - 1 and no
                            // text. For example, ReadingCount 3 gives rows flagged 0, 1 and 2. The
                            // first row's setpoint and error cells are then merged down over those
                            // three rows, so there is one setpoint and one error per point but
                            // input and outputs per reading.
                            for (int j = 1; j < processRunningPoint.ReadingCount; j++)
                            {
                                TableRow aRow = _dataTable.AddRow(ROW_HEIGHT);
                                aRow.Flag = j;
                                aRow.BindingObject = point;
                            }

                            _dataTable.MergeCells(tableRow.Cells[0], processRunningPoint.ReadingCount, 1);
                            _dataTable.MergeCells(tableRow.Cells[4], processRunningPoint.ReadingCount, 1);
                        }
                    }
                    
                }
            }
        }

        /// <summary>
        /// 当测试点变化时发生
        /// </summary>
        /// <param name="sender">测试点列表</param>
        /// <param name="curPoint">当前测试点</param>
        /// <param name="prePoint">上一个测试点</param>
        protected override void RunningPointList_OnRunningPointChanged(TRunningPointList sender, TRunningPoint curPoint, TRunningPoint prePoint, RunningPointActionType changedType)
        {
            // The whole update is handed to UIHelper.UIThread with this form as the target, since
            // it changes table cells, the graph and _currentPoint.
            UIHelper.UIThread(this, delegate()
            {
                switch (changedType)
                {
                    case RunningPointActionType.ToPrevious:
                        // This branch runs when the new point is a process point, or when the list
                        // has gone past its end (curPoint null) from a process point. The status
                        // caption is set back to the untapped text.
                        if ((curPoint is TProcessRunningPoint) || (curPoint == null && prePoint is TProcessRunningPoint))
                        {
                            _outputChControl.SetTappedInfoText(StringsManager.GetString("Task_NotTapped"));

                            // _currentPoint becomes null when curPoint is null or is not a process
                            // point. The button handlers and ReadingCurrentTestPoint read this
                            // field afterwards.
                            _currentPoint = (curPoint as TProcessRunningPoint);
                            TProcessRunningResultPoint current = null;
                            ErrorResult curRealError = null;

                            if (prePoint != null)
                            {
                                // Detaching the tapped-state handler from the point being left
                                // stops that point's tapping events from touching the graph or the
                                // current row.
                                prePoint.OnTappedStateChanged -= new TappingPointTappedStateChangedHandler(curPoint_OnTappedStateChanged);
                            }
                            
                            if (curPoint != null)
                            {
                                current = RunningInfo.ProcessRunningResultPointList[curPoint];
                                curRealError = current.ProcessResultPoint.GetErrorResult(UUT, false);

                                // When the move crosses into another repeat, the graph is rebuilt
                                // from that repeat's stored results, leaving out the last one
                                // because the loop stops at Count - 1. For example, four results
                                // give three graph points, and the index of the third is kept; no
                                // results leave the index at -1. Within the same repeat, only the
                                // newest graph point is removed and the returned index is kept.
                                if (curPoint.RepeatIndex != prePoint.RepeatIndex)
                                {
                                    _currentErrorGraphPointIndex = -1;
                                    _errorGraph.ClearErrorGraphPoints();
                                    List<TProcessRunningResultPoint> repeatResultPoints = RunningInfo.ProcessRunningResultPointList[curPoint.RepeatIndex];
                                    for (int i = 0; i < repeatResultPoints.Count - 1; i++)
                                    {
                                        _currentErrorGraphPointIndex = _errorGraph.AddErrorGraphPoint((double)repeatResultPoints[i].ProcessResultPoint.GetErrorResult(UUT, true).RealError, TErrorCalculation.GetInputValuePercent(UUT.InputRange, repeatResultPoints[i].ProcessResultPoint.InputValue), repeatResultPoints[i].RunningPoint.ProcessDirection);
                                    }
                                }
                                else
                                {
                                    _currentErrorGraphPointIndex = _errorGraph.RemoveLastGraphPoint();
                                }

                                // For an indication output, the channel's scaled value is zeroed
                                // and its process values are set to the nominal output that the
                                // transfer function gives for the new setpoint.
                                if (_outputCH.IsIndication)
                                {
                                    (_outputCH as IndicationTestChannel).ScaledValue = 0;
                                    (_outputCH as IndicationTestChannel).Channel.SetProcessValues(UUT.XferFunction.GetNominalOutput((double)curPoint.SetValue));
                                }

                                // Removing the handler before adding it leaves a single
                                // subscription even when the point already had this handler
                                // attached.
                                curPoint.OnTappedStateChanged -= new TappingPointTappedStateChangedHandler(curPoint_OnTappedStateChanged);
                                curPoint.OnTappedStateChanged += new TappingPointTappedStateChangedHandler(curPoint_OnTappedStateChanged);
                            }
                        }

                        // Unlike the ToNext branch, this table refresh sits outside the
                        // process-point check, so it runs on every backward change. Rows of the
                        // point left are rewritten with its stored values for their reading index
                        // and its current error, and rows of the new point are highlighted.
                        _dataTable.SuspendLayout();
                        foreach (TableRow tblRow in _dataTable.Rows)
                        {
                            if (prePoint != null && tblRow.BindingObject == prePoint)
                            {
                                TProcessRunningResultPoint pre = RunningInfo.ProcessRunningResultPointList[prePoint];
                                if (pre != null) UpdateRowText(tblRow, null, pre.ProcessResultPoint.GetErrorResult(UUT, false), pre.ProcessResultPoint.ToTappingValueTexts(tblRow.Flag & 0xFF));
                            }
                            else if (curPoint != null && tblRow.BindingObject == curPoint)
                            {
                                // With one reading, the whole row is highlighted. With several
                                // readings, only the Flag 0 row has cells 0 to 3 highlighted, and
                                // its error cell keeps its style.
                                if ((curPoint as TProcessRunningPoint).ReadingCount == 1)
                                {
                                    CurrentRow = tblRow;
                                    _dataTable.SetRowText(tblRow, null, _activedFont, TableCell.ActiveForeColor, TableCell.ActiveBackColor);
                                }
                                else if ((tblRow.Flag & 0xFF) == 0)
                                {
                                    CurrentRow = tblRow;
                                    _dataTable.SetCellText(tblRow.Cells[0], null, _activedFont, TableCell.ActiveForeColor, TableCell.ActiveBackColor);
                                    _dataTable.SetCellText(tblRow.Cells[1], null, _activedFont, TableCell.ActiveForeColor, TableCell.ActiveBackColor);
                                    _dataTable.SetCellText(tblRow.Cells[2], null, _activedFont, TableCell.ActiveForeColor, TableCell.ActiveBackColor);
                                    _dataTable.SetCellText(tblRow.Cells[3], null, _activedFont, TableCell.ActiveForeColor, TableCell.ActiveBackColor);
                                }
                            }
                        }
                        // Invalidate repaints the table, EnableRowVisible scrolls CurrentRow into
                        // view, and ResumeLayout closes the SuspendLayout opened above.
                        _dataTable.Invalidate();
                        _dataTable.EnableRowVisible(CurrentRow);
                        _dataTable.ResumeLayout();
                        break;
                    case RunningPointActionType.ToNext:
                        // The entry condition is the same as in the backward case.
                        if ((curPoint is TProcessRunningPoint) || (curPoint == null && prePoint is TProcessRunningPoint))
                        {
                            _outputChControl.SetTappedInfoText(StringsManager.GetString("Task_NotTapped"));

                            _currentPoint = (curPoint as TProcessRunningPoint);
                            TProcessRunningResultPoint pre = null;
                            ErrorResult preRealError = null;

                            if (prePoint != null)
                            {
                                // Leaving a point finalizes its graph entry. The final error of
                                // the point just left (GetErrorResult with true) replaces the
                                // entry at _currentErrorGraphPointIndex, which the tapped-state
                                // handler set when it added that point. If the move enters another
                                // repeat, the graph is cleared instead. At the end of the list
                                // curPoint is null, so the edit branch is taken.
                                prePoint.OnTappedStateChanged -= new TappingPointTappedStateChangedHandler(curPoint_OnTappedStateChanged);

                                pre = RunningInfo.ProcessRunningResultPointList[prePoint];
                                preRealError = pre.ProcessResultPoint.GetErrorResult(UUT, true);
                                if (curPoint != null && prePoint.RepeatIndex != curPoint.RepeatIndex)
                                {
                                    _currentErrorGraphPointIndex = -1;
                                    _errorGraph.ClearErrorGraphPoints();
                                }
                                else
                                {
                                    _errorGraph.EditErrorGraphPoint(_currentErrorGraphPointIndex, (double)preRealError.RealError, TErrorCalculation.GetInputValuePercent(UUT.InputRange, pre.ProcessResultPoint.InputValue), prePoint.ProcessDirection);
                                }
                            }

                            if (curPoint != null)
                            {
                                if (_outputCH.IsIndication)
                                {
                                    (_outputCH as IndicationTestChannel).ScaledValue = 0;
                                    (_outputCH as IndicationTestChannel).Channel.SetProcessValues(UUT.XferFunction.GetNominalOutput((double)curPoint.SetValue));
                                }

                                curPoint.OnTappedStateChanged -= new TappingPointTappedStateChangedHandler(curPoint_OnTappedStateChanged);
                                curPoint.OnTappedStateChanged += new TappingPointTappedStateChangedHandler(curPoint_OnTappedStateChanged);
                            }

                            // In this direction, the table refresh runs only inside the
                            // process-point branch.
                            _dataTable.SuspendLayout();
                            foreach (TableRow tblRow in _dataTable.Rows)
                            {
                                if (prePoint != null && tblRow.BindingObject == prePoint)
                                {
                                    if (pre != null) 
                                        UpdateRowText(tblRow, null, preRealError, pre.ProcessResultPoint.ToTappingValueTexts(tblRow.Flag & 0xFF));
                                }
                                else if (tblRow.BindingObject == curPoint && curPoint != null)
                                {
                                    // A row of the new point is highlighted when the point has one
                                    // reading, or when the row's Flag low byte equals
                                    // CurrentReadingIndex. The error cell is highlighted as well
                                    // only when the point is not IsReadMulti. For example,
                                    // CurrentReadingIndex 0 on a three-reading point highlights
                                    // only the Flag 0 row.
                                    if ((curPoint as TProcessRunningPoint).ReadingCount == 1 || (tblRow.Flag & 0xFF) == (curPoint as TProcessRunningPoint).CurrentReadingIndex)
                                    {
                                        CurrentRow = tblRow;
                                        _dataTable.SetCellText(tblRow.Cells[0], null, _activedFont, TableCell.ActiveForeColor, TableCell.ActiveBackColor);
                                        _dataTable.SetCellText(tblRow.Cells[1], null, _activedFont, TableCell.ActiveForeColor, TableCell.ActiveBackColor);
                                        _dataTable.SetCellText(tblRow.Cells[2], null, _activedFont, TableCell.ActiveForeColor, TableCell.ActiveBackColor);
                                        _dataTable.SetCellText(tblRow.Cells[3], null, _activedFont, TableCell.ActiveForeColor, TableCell.ActiveBackColor);

                                        if (!curPoint.IsReadMulti) _dataTable.SetCellText(tblRow.Cells[4], null, _activedFont, TableCell.ActiveForeColor, TableCell.ActiveBackColor);
                                    }
                                }
                            }
                            _dataTable.Invalidate();
                            _dataTable.EnableRowVisible(CurrentRow);
                            _dataTable.ResumeLayout();
                        }
                        break;
                }
            });
        }

        /// <summary>
        /// 打击测试点的打击状态改变时发生
        /// </summary>
        /// <param name="curPoint">参考的打击测试点</param>
        /// <param name="tapped">当前测试通道是否已被打击</param>
        private void curPoint_OnTappedStateChanged(TRunningPoint curPoint, bool tapped)
        {
            // This work is passed to UIHelper.UIThreadSafe with the form as the target.
            UIHelper.UIThreadSafe(this, delegate()
            {
                // On tapping, the caption switches to the tapped text. For a point that is not
                // IsReadMulti, a graph point with the current error (GetErrorResult with false) is
                // appended and its index kept for the later edit in the ToNext branch. For an
                // indication output, CurrentRow then shows the channel's PV text in column 2, an
                // empty column 3 and the error text in column 4.
                if (tapped)
                {
                    _outputChControl.SetTappedInfoText(StringsManager.GetString("Task_Tapped"));

                    TProcessRunningResultPoint current = RunningInfo.ProcessRunningResultPointList[curPoint];
                    ErrorResult real = current.ProcessResultPoint.GetErrorResult(UUT, false);

                    if (!curPoint.IsReadMulti)
                    {
                        _currentErrorGraphPointIndex = _errorGraph.AddErrorGraphPoint((double)real.RealError, TErrorCalculation.GetInputValuePercent(UUT.InputRange, current.ProcessResultPoint.InputValue), curPoint.ProcessDirection);

                        if (_outputCH.IsIndication)
                        {
                            _dataTable.SetCellText(CurrentRow.Number, 2, _outputCH.PVText, TableCell.ActiveForeColor);
                            _dataTable.SetCellText(CurrentRow.Number, 3, "", TableCell.ActiveForeColor);
                            _dataTable.SetCellText(CurrentRow.Number, 4, real.RealErrorTextWithoutUnit, TableCell.ActiveForeColor);
                        }
                    }
                }
                else
                {
                    // Untapping reverses this. The caption returns to the untapped text. For a
                    // point that is not IsReadMulti, the last graph point is removed and the
                    // returned index kept, and for an indication output cells 2 to 4 of CurrentRow
                    // are cleared.
                    _outputChControl.SetTappedInfoText(StringsManager.GetString("Task_NotTapped"));

                    TProcessRunningResultPoint current = RunningInfo.ProcessRunningResultPointList[curPoint];
                    ErrorResult real = current.ProcessResultPoint.GetErrorResult(UUT, false);

                    if (!curPoint.IsReadMulti)
                    {
                        _currentErrorGraphPointIndex = _errorGraph.RemoveLastGraphPoint();

                        if (_outputCH.IsIndication)
                        {
                            _dataTable.SetCellText(CurrentRow.Number, 2, "", TableCell.ActiveForeColor);
                            _dataTable.SetCellText(CurrentRow.Number, 3, "", TableCell.ActiveForeColor);
                            _dataTable.SetCellText(CurrentRow.Number, 4, "", TableCell.ActiveForeColor);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// 更新指定行的文本
        /// </summary>
        /// <param name="row">要更新的行</param>
        /// <param name="runningPoint">运行的测试点</param>
        /// <param name="errorResult">结果点</param>
        protected override void UpdateRowText(TableRow row, TProcessRunningPoint runningPoint, ErrorResult errorResult, string[] texts)
        {
            // Every cell starts with the table's row font and the default colours. The error cell
            // gets empty text unless errorResult is given.
            Color outputTextColor = TableCell.DefaultForeColor, outputCellBackColor = TableCell.DefaultBackColor;
            Font outputFont = _dataTable.RowFont;
            Color inputTextColor = TableCell.DefaultForeColor, inputCellBackColor = TableCell.DefaultBackColor;
            Font inputFont = _dataTable.RowFont;
            Color errorTextColor = TableCell.DefaultForeColor, errorCellBackColor = TableCell.DefaultBackColor;
            Font errorFont = _dataTable.RowFont;
            string errorText = string.Empty;
            bool errorIsOver = false;

            if (errorResult != null)
            {
                errorText = errorResult.RealErrorTextWithoutUnit;
                errorIsOver = errorResult.IsOver;
            }

            // Without value texts, cell 0 gets null, as in the style-only SetCellText calls
            // elsewhere in this file, and cells 1 to 3 get empty text.
            if (texts == null)
            {
                texts = new string[] { null, string.Empty, string.Empty, string.Empty };
            }

            //如果当前行不为空
            if (CurrentRow != null && CurrentRow.BindingObject == runningPoint)
            {
                // Cells 1 to 3 get the active style only when the row being updated is CurrentRow
                // itself.
                if (CurrentRow == row)
                {
                    outputTextColor = TableCell.ActiveForeColor;
                    outputCellBackColor = TableCell.ActiveBackColor;
                    outputFont = _activedFont;
                }

                if (runningPoint != null)
                {
                    // With one reading, the error cell copies the output style. With several
                    // readings, the merged setpoint cell (cell 0) gets the active style, whichever
                    // reading row is being updated.
                    if (runningPoint.ReadingCount == 1)
                    {
                        errorTextColor = outputTextColor;
                        errorCellBackColor = outputCellBackColor;
                        errorFont = outputFont;
                    }
                    else
                    {
                        inputTextColor = TableCell.ActiveForeColor;
                        inputCellBackColor = TableCell.ActiveBackColor;
                        inputFont = _activedFont;
                    }
                }
            }

            // Cell 0 uses the input style, cells 1 to 3 the output style and cell 4 the error
            // style. The error text uses the alarm colour when the error IsOver.
            _dataTable.SetCellText(row.Cells[0], texts[0], inputFont, inputTextColor, inputCellBackColor);
            _dataTable.SetCellText(row.Cells[1], texts[1], outputFont, outputTextColor, outputCellBackColor);
            _dataTable.SetCellText(row.Cells[2], texts[2], outputFont, outputTextColor, outputCellBackColor);
            _dataTable.SetCellText(row.Cells[3], texts[3], outputFont, outputTextColor, outputCellBackColor);
            _dataTable.SetCellText(row.Cells[4], errorText, errorFont, errorIsOver ? _alarmColor : errorTextColor, errorCellBackColor);
        }

        /// <summary>
        /// 点击上一测试点按钮时发生
        /// </summary>
        protected override void btnPrevPoint_Tapped(object sender, EventArgs e)
        {
            // ReadingCurrentTestPoint stores the current reading. It returns false when it could
            // step back one reading, and true when the point was already at reading 0. In the true
            // case, a point in its tapped pass is reset and set back to untapped without moving,
            // while an untapped point moves to the previous test point.
            if (ReadingCurrentTestPoint(false, RunningPointActionType.ToPrevious))
            {
                if (_currentPoint.Tapped)
                {
                   _currentPoint.Reset();
                   _currentPoint.Tapped = false;
                }
                else
                {
                    MoveToPreviousTestPoint();
                }
            }
        }

        /// <summary>
        /// 点击下一测试点按钮时发生
        /// </summary>
        protected override void btnNextPoint_Tapped(object sender, EventArgs e)
        {
            // ReadingCurrentTestPoint stores the reading, advances the reading index and returns
            // IsReadingComplete. When that is true, an untapped point is reset and switched to its
            // tapped pass on the same point, and a point already tapped moves on.
            if (ReadingCurrentTestPoint(false, RunningPointActionType.ToNext))
            {
                if (_currentPoint.Tapped)
                {
                    // When no later point is left, the run goes to Finished rather than
                    // staying on the last point.
                    if (!MoveToNextTestPoint())
                        RunningInfo.RunningState = RunningState.Finished;
                }
                else
                {
                    _currentPoint.Reset();
                    _currentPoint.Tapped = true;
                }
            }
        }

        /// <summary>
        /// 初始化测试结果界面中的元素
        /// </summary>
        protected override void InitialReusltView()
        {
            #region 初始化测试结果总体数据区
            // The four-column summary table hides its header (height 0). Columns 0 and 2 hold
            // captions and columns 1 and 3 hold values.
            ucTable resultTable = new ucTable();
            resultTable.Size = new Size(550, 240);
            resultTable.Location = new Point(0, 0);
            resultTable.Parent = pnlResultGeneral;

            resultTable.PaddingTop = 0;
            resultTable.ColumnHeadAlwaysVisible = false;
            resultTable.AddColumn(string.Empty, 130);
            resultTable.AddColumn(string.Empty, 140);
            resultTable.AddColumn(string.Empty, 140);
            resultTable.AddColumn(string.Empty, 140);
            resultTable.ColumnHeadHeight = 0;

            // All summary figures come from one list of result points converted from the running
            // results. The tapping tolerance is taken from UUT alone.
            TResultProcessPointList resultPoints = RunningInfo.ProcessRunningResultPointList.ConvertToResultPointList();
            // _isPassed below depends only on this maximum error. Hysteresis, zero and span errors
            // and the tapped displacement turn to the alarm colour when over, but they do not
            // change the pass result.
            ErrorResult maxError = TErrorCalculation.CalculateMaxError(UUT, resultPoints);
            ErrorResult maxHysteresis = TErrorCalculation.CalcMaxHysteresis(UUT, resultPoints);
            ErrorResult[] zeroAndSpanError = TErrorCalculation.CalcZeroSpanError(UUT, resultPoints);
            TValue max = TErrorCalculation.GetTappingDisplacementTolerance(UUT);
            TValue maxTappingDisplacement = TErrorCalculation.GetMaxTappingDisplacement(UUT, resultPoints);

            // 计算测试是否通过
            _isPassed = !maxError.IsOver;

            // 总体数据区中第一行
            TableRow row1 = resultTable.AddRow(ROW_HEIGHT_H, new string[] { StringsManager.GetString("Tolerance"), "", "", "" });
            // In the first row, columns 1 to 3 are merged into one cell for the tolerance text.
            resultTable.MergeCells(row1.Cells[1], 1, 3);
            resultTable.SetCellText(row1.Number, 1, maxError.ToleranceText);

            // 总体数据区中第二行
            TableRow row2 = resultTable.AddRow(ROW_HEIGHT_H, new string[] { StringsManager.GetString("MaxError"), "", StringsManager.GetString("MaxHysteresis"), "" });
            resultTable.SetCellText(row2.Number, 1, maxError.RealErrorText, maxError.IsOver ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);
            // Hysteresis and the zero and span errors may be null. They then show empty text in
            // the default colour.
            resultTable.SetCellText(row2.Number, 3, maxHysteresis == null ? string.Empty : maxHysteresis.RealErrorText, (maxHysteresis != null && maxHysteresis.IsOver) ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);

            // 总体数据区中第三行
            TableRow row3 = resultTable.AddRow(ROW_HEIGHT_H, new string[] { StringsManager.GetString("ZeroError"), "", StringsManager.GetString("SpanError"), "" });
            resultTable.SetCellText(row3.Number, 1, zeroAndSpanError[0] == null ? string.Empty : zeroAndSpanError[0].RealErrorText, (zeroAndSpanError[0] != null && zeroAndSpanError[0].IsOver) ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);
            resultTable.SetCellText(row3.Number, 3, zeroAndSpanError[1] == null ? string.Empty : zeroAndSpanError[1].RealErrorText, (zeroAndSpanError[1] != null && zeroAndSpanError[1].IsOver) ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);

            // 总体数据区中第四行
            TableRow row4 = resultTable.AddRow(ROW_HEIGHT_H, new string[] { StringsManager.GetString("Task_TappingTolerance"), "", StringsManager.GetString("Task_TappedDisplacement"), "" });
            // An illegal tolerance or displacement shows as empty text. The displacement turns to
            // the alarm colour when it is greater than the tolerance, with both compared as float.
            resultTable.SetCellText(row4.Number, 1, max.IsIllegalValue ? "" : string.Format("{0}{1}", max.ToString(), UUT.OutputRange.UnitName) );
            resultTable.SetCellText(row4.Number, 3, maxTappingDisplacement.IsIllegalValue ? "" : string.Format("{0}{1}", maxTappingDisplacement.ToString(), UUT.OutputRange.UnitName), (float)maxTappingDisplacement > (float)max ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);

            #endregion

            #region 初始化测试结果误差曲线区

            // The graph and data panels are both filled here, whichever of them is shown.
            InitialResultGraph();

            #endregion

            #region 初始化测试结果原始数据区
            
            InitialResultData();

            #endregion

            // Because the graph and data panels overlap, the result view opens on the raw-data
            // table with the graph hidden.
            pnlResultData.Visible = true;
            pnlResultGraph.Visible = false;
        }

        /// <summary>
        /// 初始化原始数据表格页签内控件
        /// </summary>
        protected override void InitialResultData()
        {
            #region 初始化原始数据区

            // This table has six columns: the live table's five, plus a tapped-displacement column
            // placed before the error column.
            ucTable dataTable = new ucTable();
            dataTable.Location = new Point(0, 0);
            dataTable.Size = new Size(550, 288);
            dataTable.Parent = pnlResultData;

            dataTable.PaddingTop = 0;
            dataTable.ColumnHeadHeight = ROW_HEIGHT_H;
            dataTable.ColumnHeadAlwaysVisible = true;
            dataTable.AddColumn(string.Format("{0}\n{1}", StringsManager.GetString("Setpoint"), UUT.InputRange.UnitName), 130);
            dataTable.AddColumn(string.Format("{0}\n{1}", StringsManager.GetString("Task_Input"), UUT.InputRange.UnitName), 140);
            dataTable.AddColumn(string.Format("{0}\n{1}", StringsManager.GetString("Task_NotTapped"), UUT.OutputRange.UnitName), 140);
            dataTable.AddColumn(string.Format("{0}\n{1}", StringsManager.GetString("Task_Tapped"), UUT.OutputRange.UnitName), 140);
            dataTable.AddColumn(string.Format("{0}\n{1}", StringsManager.GetString("Task_TappedDisplacement"), UUT.OutputRange.UnitName), 140);
            dataTable.AddColumn(string.Format("{0}\n{1}", StringsManager.GetString("Task_Error"), UUT.TError.GetTErrorUnitName()), 140);

            TResultProcessPointList resultPoints = RunningInfo.ProcessRunningResultPointList.ConvertToResultPointList();
            for (int i = 0; i < resultPoints.Count; i++)
            {
                // resultPoints is indexed by repeat. Each index gives a repeat header merged
                // across six columns, followed by that repeat's points.
                TableRow tableRepeatRow = dataTable.AddRow(30, new string[] { string.Format("{0} {1}", StringsManager.GetString("Task_Repeat"), i + 1)});
                dataTable.MergeCells(tableRepeatRow.Cells[0], 1, 6);
                dataTable.SetRowText(tableRepeatRow.Number, null, null, Color.Empty, ThemesManager.Theme.ListDarkBackClr);

                foreach (TResultProcessPoint point in resultPoints[i])
                {
                    TableRow tableRow;
                    // A point gets one row per reading when it has several readings and both input
                    // and output value lists. The first row carries the setpoint and the values at
                    // index 0, and later rows carry only values, blank where a list is shorter
                    // than ReadingCount. For example, ReadingCount 3 with two inputs leaves the
                    // third row's input cell empty. The setpoint, displacement and error cells are
                    // merged down over ReadingCount rows.
                    if (point.ReadingCount > 1
                        && point.InputProcessValue != null
                        && point.OutputProcessValue != null)
                    {
                        tableRow = dataTable.AddRow(new string[] { point.SetValue.ToString(), point.InputProcessValue[0].ToString(), point.OutputProcessValue[0].ToString(), point.OutputSecondProcessValue[0].ToString() });

                        for (int i1 = 1; i1 < point.ReadingCount; i1++)
                        {
                            dataTable.AddRow(new string[] { string.Empty, i1 < point.InputProcessValue.Count ? point.InputProcessValue[i1].ToString() : string.Empty, i1 < point.OutputProcessValue.Count ? point.OutputProcessValue[i1].ToString() : string.Empty, i1 < point.OutputSecondProcessValue.Count ? point.OutputSecondProcessValue[i1].ToString() : string.Empty });
                        }

                        dataTable.MergeCells(tableRow.Cells[0], point.ReadingCount, 1);
                        dataTable.MergeCells(tableRow.Cells[4], point.ReadingCount, 1);
                        dataTable.MergeCells(tableRow.Cells[5], point.ReadingCount, 1);
                    }
                    else
                    {
                        // Otherwise the point gets one row with its single input value, output
                        // value and second (tapped-column) output value.
                        tableRow = dataTable.AddRow(new string[] { point.SetValue.ToString(), point.InputValue.ToString(), point.OutputValue.ToString(), point.OutputSecondValue.ToString() });
                    }

                    // Displacement and error go into columns 4 and 5 of the point's first row. The
                    // displacement uses the alarm colour when it is greater than the tapping
                    // tolerance, and the error does when it IsOver.
                    TValue max = TErrorCalculation.GetTappingDisplacementTolerance(UUT);
                    TValue displacement = point.GetTappedDisplacement();
                    dataTable.SetCellText(tableRow.Number, 4, displacement.ToString(), (float)displacement > (float)max ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);

                    ErrorResult result = point.GetErrorResult(UUT, true);
                    dataTable.SetCellText(tableRow.Number, 5, result.RealErrorTextWithoutUnit, result.IsOver ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);
                }
            }

            #endregion
        }

        /// <summary>
        /// 初始化测试结果界面中的误差曲线图
        /// </summary>
        protected override void InitialResultGraph()
        {
            // For each repeat, a 30-pixel label and a 260-pixel graph are stacked, so height grows
            // by 290 per repeat. For example, two repeats give 580, well past the 288-pixel panel.
            // The scroll info then receives the panel height and this total.
            pnlResultGraph.SuspendLayout();

            int height = 0;
            TResultProcessPointList resultPoints = RunningInfo.ProcessRunningResultPointList.ConvertToResultPointList();
            // 加入误差曲线数据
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
                // Clicks on each graph are forwarded to the panel.
                graph.IsForwardingClickToParent = true;
                graph.Parent = pnlResultGraph;
                height += graph.Height;

                foreach (TResultProcessPoint point in resultPoints[i])
                {
                    // Each point adds its error, plotted against its input as a percent of the
                    // input range and tagged with its process direction.
                    graph.AddErrorGraphPoint((double)point.GetErrorResult(UUT).RealError, TErrorCalculation.GetInputValuePercent(UUT.InputRange, point.InputValue), point.ProcessDirection);
                }
            }

            pnlResultGraph.SetScrollInfo(new SCROLLINFO(0, pnlResultGraph.Height, 0, height));
            pnlResultGraph.ResumeLayout(true);
        }

        /// <summary>
        /// 移动到下一测试点
        /// </summary>
        /// <returns>如果成功移动到下一测试点则返回true；否则返回false</returns>
        protected override bool MoveToNextTestPoint()
        {
            // Each MoveNext is followed by a check of _currentPoint, so that field must already
            // hold the new point when MoveNext returns. Auto-skip points are recorded as skipped
            // and passed over. The result is false once the list has no later point.
            while (RunningInfo.RunningPointList.MoveNext())
            {
                //如果 当前测试点是自动跳过的测试点
                if (_currentPoint.IsAutoSkip)
                {
                    ReadingCurrentTestPoint(true, RunningPointActionType.ToNext);
                    continue;
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// 移动到上一测试点
        /// </summary>
        /// <returns>如果成功移动到上一测试点则返回true；否则返回false</returns>
        protected override bool MoveToPreviousTestPoint()
        {
            if (RunningInfo.RunningPointList.IsPreviousHadTestPoint())
            {
                // The point being left is remembered, so that both it and each point reached have
                // their readings and tapped state reset. Moving back always restarts a point from
                // its untapped first reading. Auto-skip points are recorded as skipped and passed
                // over.
                TRunningPoint currentIgnore = RunningInfo.RunningPointList.Current;
                while (RunningInfo.RunningPointList.MovePrevious())
                {
                    _currentPoint.Reset();
                    _currentPoint.ResetTapped();
                    
                    if (currentIgnore != null)
                    {
                        currentIgnore.Reset();
                        currentIgnore.ResetTapped();
                    }
                    

                    //如果 当前测试点是自动跳过的测试点
                    if (_currentPoint.IsAutoSkip)
                    {
                        ReadingCurrentTestPoint(true, RunningPointActionType.ToPrevious);
                        continue;
                    }

                    return true;
                }
            }
            // The result is false when no earlier test point exists, or when the backward moves
            // run out.
            return false;
        }

        /// <summary>
        /// 跳过当前测试点
        /// </summary>
        /// <returns>如果成功移动到下一测试点则返回true；否则返回false</returns>
        protected override bool SkipTestPoint()
        {
            // The current point is marked as fully read before moving on, so the skip needs no
            // channel readings.
            ReadingCurrentTestPoint(true, RunningPointActionType.ToNext);
            return MoveToNextTestPoint();
        }

        /// <summary>
        /// 读取当前测试点
        /// </summary>
        /// <param name="isSkiped">是否为跳过该测试点</param>
        /// <param name="actionType">测试点移动方向</param>
        /// <returns>如果测试点已经全部完成则返回true；否则返回false</returns>
        private bool ReadingCurrentTestPoint(bool isSkiped, RunningPointActionType actionType)
        {
            // When skipping, an Undefined input and output are stored only if the point has no
            // result yet, so existing readings are kept. CurrentReadingIndex is then set to
            // ReadingCount.
            if (isSkiped)
            {
                TRunningResultPoint runningResultPoint = RunningInfo.ProcessRunningResultPointList[_currentPoint];
                if (runningResultPoint == null)
                {
                    RecordProcessTestPoint(TValue.Undefined, TValue.Undefined);
                }

                _currentPoint.CurrentReadingIndex = _currentPoint.ReadingCount;
                return true;
            }
            else
            {
                if (actionType == RunningPointActionType.ToNext)
                {
                    // The reading is stored under the current index before the increment, so
                    // reading 0 is recorded on the first press.
                    RecordProcessTestPoint(_inputCH.PV, _outputCH.PV);

                    _currentPoint.CurrentReadingIndex++;
                    return _currentPoint.IsReadingComplete;
                }
                else if (actionType == RunningPointActionType.ToPrevious)
                {
                    // The backward button also stores the live reading before stepping back. It
                    // returns false while an earlier reading remains, and true at reading 0 so the
                    // caller flips the pass or moves.
                    RecordProcessTestPoint(_inputCH.PV, _outputCH.PV);

                    if (_currentPoint.CurrentReadingIndex > 0)
                    {
                        _currentPoint.CurrentReadingIndex--;
                        return false;
                    }

                    return true;
                }

                // Any other action type stores nothing and reports completion.
                return true;
            }
        }

        /// <summary>
        /// 记录测试点测试数据
        /// </summary>
        /// <param name="input">输入值</param>
        /// <param name="output">输出值</param>
        private void RecordProcessTestPoint(TValue input, TValue output)
        {
            // 获取当前重复的数据
            List<TProcessRunningResultPoint> rPoints = RunningInfo.ProcessRunningResultPointList[_currentPoint.RepeatIndex];

            // 找到对应的数据
            int index = TProcessRunningResultPointList.Find(rPoints, _currentPoint);

            // 如果对应的结果点已存在
            if (index != -1)
            {
                // 则添加测试结果
                TProcessRunningResultPoint rPoint = rPoints[index];
                // Results are looked up within the current repeat's list, so the same point in
                // another repeat never matches.
                TResultProcessPoint resultPoint = rPoint.ProcessResultPoint;

                // An existing result records this reading under the point's current reading index,
                // together with its Tapped flag, which tells the untapped pass apart from the
                // tapped one.
                resultPoint.RecordTappingProcessValuesForMultiReadings(_currentPoint.CurrentReadingIndex, input, output, _currentPoint.Tapped);
            }
            // 否则创建结果点
            else
            {
                // A new result starts with the input and a pair holding the output and an
                // Undefined second output, the second one being the value InitialResultData shows
                // in the tapped column. It is stored through the indexer keyed by the point.
                TProcessRunningResultPoint created = new TProcessRunningResultPoint(_currentPoint, input, new TValue[] { output, TValue.Undefined });
                // 并添加
                RunningInfo.ProcessRunningResultPointList[_currentPoint] = created;
            }
        }
    }
}
