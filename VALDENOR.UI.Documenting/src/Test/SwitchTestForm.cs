/*
 * Runs a live pressure-switch test and turns its switching readings into a result screen. Switch
 * events from the output channel add values to two lists: an open list for Engage events and a
 * close list for all other statuses. The live table shows the latest of these values while
 * RunningInfo is Running. When the state changes to Finished, ConvertToRunningResult keeps the
 * last Repeats values in RunningInfo. InitialReusltView then builds the tolerance, deviation,
 * repeatability and differential-gap tables from that data. Back, Menu, Restart and Save move the
 * form between these two states or close it, and OnClosing removes the event handlers added in the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using VALDENOR.Windows.Controls;
using VALDENOR.Documenting.Base;
using VALDENOR.Documenting.Error;
using VALDENOR.Documenting.Common;
using VALDENOR.Documenting.Instruments;
using VALDENOR.Module.Common;
using VALDENOR.UI.Documenting.Test.Components;
using VALDENOR.UI.Components;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.Resources;
using VALDENOR.UI.Documenting.Test.Channels;
using VALDENOR.Windows.Forms;
using SelreFen.Application.Core;

namespace VALDENOR.UI.Documenting.Test
{
    /// <summary>
    /// Test form for a UUT that must be a PressureSwitch. The running panel and the two result
    /// panels are placed at the same spot, and the running-state handler shows one group or the
    /// other.
    /// </summary>
    public class SwitchTestForm : TestForm
    {
        /// <summary>
        /// Function codes given to the popup menu items and matched against MenuForm.FuncCode when
        /// the menu returns.
        /// </summary>
        private const int MenuCodeRestart = 0;
        private const int MenuCodeSave = 1;

        /// <summary>
        /// Taken from ProcessSetting.Repeats. It sets how many repeat rows the live table has and
        /// how many of the newest readings are kept as results.
        /// </summary>
        int _repeats = 0;
        TValue _setValue = null;
        /// <summary>
        /// Decides the column layout. With Open, open (Engage) values go in the action-point column
        /// and close values in the reset-point column. Any other type swaps them.
        /// </summary>
        SwitchSetActionType _switchActionType = SwitchSetActionType.Unknown;
        /// <summary>
        /// Values from Engage events, in arrival order. Both lists grow for the whole run, and only
        /// the newest Repeats entries are used.
        /// </summary>
        List<TValue> _openValues = new List<TValue>();
        List<TValue> _closeValues = new List<TValue>();
        private IContainer components = null;

        public SwitchTestForm(TRunningInfo runningInfo)
            : base(runningInfo)
        {
            // The designer setup runs first, then InitialTestFormComponents builds the panels and
            // reads the PressureSwitch settings. The channel controls must exist before TestCH is
            // assigned to them below.
            InitializeComponent();
            InitialTestFormComponents();

            _inputCH = GetTestCh(RunningInfo.InputCH);
            _outputCH = GetTestCh(RunningInfo.OutputCH);

            _inputChControl.TestCH = _inputCH;
            _outputChControl.TestCH = _outputCH;
            // Both handlers are attached before the state is set to Running, so a state-change
            // event raised by that setter is handled. OnClosing detaches them.
            _outputCH.OnSwitchStatusChanged += new TestChannel.OnSwitchStatusChangeHandler(_outputCH_OnSwitchStatusChanged);
            RunningInfo.OnRunningStateChanged += new OnRunningStateChangedEventHandler(RunningInfo_OnRunningStateChanged);

            _openValues.Clear();
            _closeValues.Clear();

            // Set last, after every panel exists, so that the Running branch of the state handler
            // has a running panel to show and result panels to hide.
            RunningInfo.RunningState = RunningState.Running;
        }

        protected void InitialTestFormComponents()
        {
            _runningPanel = new ucPanel();
            _runningPanel.Size = new System.Drawing.Size(550, 528);
            _runningPanel.Location = new System.Drawing.Point(125, 136);
            _runningPanel.Parent = this;

            _outputChControl = new Components.ucTestChannel();
            _outputChControl.Location = new System.Drawing.Point(0, 0);
            _outputChControl.Parent = _runningPanel;

            _inputChControl = new Components.ucTestChannel();
            _inputChControl.Location = new System.Drawing.Point(0, 132);
            _inputChControl.Parent = _runningPanel;

            // The as-casts require UUT to be a PressureSwitch. With any other type they yield null
            // and the property read throws.
            _setValue = (UUT as PressureSwitch).SetPoint;
            _switchActionType = (UUT as PressureSwitch).SetActionType;
            _repeats = UUT.TestInfo.ProcessSetting.Repeats;
            // CreateDataTable needs _setValue and _repeats, so it must run after they are read.
            CreateDataTable();

            // The result panels share the running panel's left edge. The general panel (180 high)
            // sits above the data panel (348 high, starting at 316), and together they fill the
            // running panel's 528-pixel height.
            pnlResultGeneral = new ucPanel();
            pnlResultGeneral.Size = new System.Drawing.Size(550, 180);
            pnlResultGeneral.Location = new System.Drawing.Point(125, 136);
            pnlResultGeneral.Parent = this;

            pnlResultData = new ucPanel();
            pnlResultData.Size = new System.Drawing.Size(550, 348);
            pnlResultData.Location = new System.Drawing.Point(125, 316);
            pnlResultData.Parent = this;
        }

        private void CreateDataTable()
        {
            // Live table, placed under the two channel controls. Restart disposes it and builds a
            // new one by calling this method again.
            _dataTable = new ucTable();
            _dataTable.Location = new System.Drawing.Point(0, 264);
            _dataTable.Size = new System.Drawing.Size(550, 264);
            _dataTable.Parent = _runningPanel;
            _dataTable.PaddingTop = 0;
            _dataTable.ColumnHeadHeight = 0;
            _dataTable.IsForwardingClickToParent = false;

            _dataTable.AddColumn(string.Empty, 180);
            _dataTable.AddColumn(string.Empty, 185);
            _dataTable.AddColumn(string.Empty, 185);

            string unitName = UUT.InputRange.UnitName;

            // Row 0 holds the setpoint. Its value cell is merged with the empty third cell, so the
            // setpoint spans the action and reset columns.
            TableRow row = _dataTable.AddRow(ROW_HEIGHT_H, string.Format("{0}\n{1}",StringsManager.GetString("Setpoint"),unitName), string.Format("{0}\n{1}", _setValue.ToString(),unitName), string.Empty);
            _dataTable.MergeCells(row[1], 1, 2);

            // Row 1 is the column header, so the repeat rows start at row 2. The switch handler's
            // 2 + index depends on this.
            _dataTable.AddRow(ROW_HEIGHT, StringsManager.GetString("Task_Repeat"), string.Format("{0}\n{1}",StringsManager.GetString("Switch_ActionPoint"),unitName), string.Format("{0}\n{1}",StringsManager.GetString("Switch_ResetPoint"),unitName));
            for (int index = 0; index < _repeats; index++)
            {
                _dataTable.AddRow(ROW_HEIGHT, (index + 1).ToString());
            }
        }

        /// <summary>
        /// Stores each switch reading and redraws the repeat rows of the live table.
        /// </summary>
        void _outputCH_OnSwitchStatusChanged(TestChannel testCh, SwitchStatus status, SwitchAction action)
        {
            // The body runs through UIHelper.UIThread so the lists and the table are changed on
            // the form's thread, not on the thread that raised the channel event.
            SelreFen.OS.UIHelper.UIThread(this, delegate
            {
                // Readings that arrive when the state is not Running are dropped, so nothing is
                // recorded after finishing until Restart.
                if (RunningInfo.RunningState == RunningState.Running)
                {
                    if (status == SwitchStatus.Engage )
                        _openValues.Add(action.Value);
                    else
                        _closeValues.Add(action.Value);

                    // count is the length of the longer list, which is the number of cycles that
                    // have started.
                    int count = _openValues.Count <= _closeValues.Count ? _closeValues.Count : _openValues.Count;

                    // The window is capped at _repeats. For example, with _repeats = 2 and count =
                    // 4, lastValuesCount is 2, and rows 2 and 3 show values at indices 2 and 3.
                    int lastValuesCount = count > _repeats ? _repeats : count;

                    if (count > 0)
                    {
                        // With fewer than three values in the window, each row gets the value at
                        // index count - lastValuesCount + index. A list that has not reached that
                        // index yet leaves its cell blank.
                        if (lastValuesCount < 3)
                        {
                            for (int index = 0; index < lastValuesCount; index++)
                            {
                                _dataTable.SetCellText(2 + index, _switchActionType == SwitchSetActionType.Open ? 1 : 2, _openValues.Count - 1 < count - lastValuesCount + index ? "" : _openValues[count - lastValuesCount + index].ToString(), TableCell.DefaultForeColor);
                                _dataTable.SetCellText(2 + index, _switchActionType == SwitchSetActionType.Open ? 2 : 1, _closeValues.Count - 1 < count - lastValuesCount + index ? "" : _closeValues[count - lastValuesCount + index].ToString(), TableCell.DefaultForeColor);
                            }
                        }
                        else if (lastValuesCount >= 3)
                        {
                            _dataTable.SetCellText(2, _switchActionType == SwitchSetActionType.Open ? 1 : 2, _openValues[count - 3].ToString(), TableCell.DefaultForeColor);
                            _dataTable.SetCellText(2, _switchActionType == SwitchSetActionType.Open ? 2 : 1, _closeValues[count - 3].ToString(), TableCell.DefaultForeColor);

                            _dataTable.SetCellText(3, _switchActionType == SwitchSetActionType.Open ? 1 : 2, _openValues[count - 2].ToString(), TableCell.DefaultForeColor);
                            _dataTable.SetCellText(3, _switchActionType == SwitchSetActionType.Open ? 2 : 1, _closeValues[count - 2].ToString(), TableCell.DefaultForeColor);

                            _dataTable.SetCellText(4, _switchActionType == SwitchSetActionType.Open ? 1 : 2, _openValues.Count - 1 < count - 1 ? "" : _openValues[count - 1].ToString(), TableCell.DefaultForeColor);
                            _dataTable.SetCellText(4, _switchActionType == SwitchSetActionType.Open ? 2 : 1, _closeValues.Count - 1 < count - 1 ? "" : _closeValues[count - 1].ToString(), TableCell.DefaultForeColor);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Swaps the visible panels and the menu button image when the run state changes. The
        /// Finished branch builds the result tables each time it is reached.
        /// </summary>
        private void RunningInfo_OnRunningStateChanged(RunningState state)
        {
            SelreFen.OS.UIHelper.UIThread(this, delegate
            {
                switch (state)
                {
                    case RunningState.Running:
                        _runningPanel.Visible = true;
                        btnMenu.Image = ImagesManager.General.Stop;

                        pnlResultGeneral.Visible = false;
                        pnlResultData.Visible = false;
                        break;
                    case RunningState.Finished:
                        _runningPanel.Visible = false;
                        btnMenu.Image = ImagesManager.General.More;

                        // The result view is built before the panels are made visible, so they
                        // appear already filled.
                        InitialReusltView();
                        pnlResultGeneral.Visible = true;
                        pnlResultData.Visible = true;
                        break;
                }
            });
        }

        /// <summary>
        /// Turns the recorded values into RunningInfo results, then works out the tolerance,
        /// set-point deviation, repeatability and differential gap and fills the two result tables.
        /// Restart clears these tables from the panels.
        /// </summary>
        private void InitialReusltView()
        {
            // Must come first: it refills slot 0 of ContactRunningResultPointListArray, which is
            // then read through ConvertToContactResultPointLists.
            ConvertToRunningResult();

            ucTable resultTable = new ucTable();
            resultTable.Size = new System.Drawing.Size(550, 180);
            resultTable.Location = new System.Drawing.Point(0, 0);
            resultTable.Parent = pnlResultGeneral;
            resultTable.PaddingTop = 0;
            resultTable.ColumnHeadHeight = 0;
            resultTable.ColumnHeadAlwaysVisible = false;

            resultTable.AddColumn(string.Empty, 130);
            resultTable.AddColumn(string.Empty, 140);
            resultTable.AddColumn(string.Empty, 150);
            resultTable.AddColumn(string.Empty, 130);

            List<TResultContactPointList> beforeOffsetRunningResultPoints = RunningInfo.ConvertToContactResultPointLists();
            string unitName = UUT.InputRange.UnitName;

            // The setpoint and both averages come from the first list only, so at least one list
            // is required.
            TValue setpointValue = beforeOffsetRunningResultPoints[0].GetSetpointValue();

            // Largest point count across all lists, at least 1. It sets the number of repeat rows
            // and decides whether repeatability is calculated.
            int runningResultPointCount = 1;
            foreach (var it in beforeOffsetRunningResultPoints)
            {
                if (runningResultPointCount < it.Count)
                    runningResultPointCount = it.Count;
            }

            double deadbandMin = (UUT as PressureSwitch).DeadbandMin;
            double deadbandMax = (UUT as PressureSwitch).DeadbandMax;
            double calculateError = 0;

            // The status is chosen by action type. With Open, the engage average comes from
            // Disengage points and the disengage average from Engage points. The out error is
            // overwritten by the second call, so repeatability uses the error from the
            // disengageValue average.
            TValue engageValue = beforeOffsetRunningResultPoints[0].GetSwitchingValueAvg(_switchActionType == SwitchSetActionType.Open ? SwitchStatus.Disengage : SwitchStatus.Engage, out calculateError);
            TValue disengageValue = beforeOffsetRunningResultPoints[0].GetSwitchingValueAvg(_switchActionType == SwitchSetActionType.Open ? SwitchStatus.Engage : SwitchStatus.Disengage, out calculateError);
            // Set-point deviation is measured against the disengage average only.
            ErrorResult spe = TErrorCalculation.CalculateSwitchSetPointDiviationError(UUT, setpointValue, disengageValue);
            ErrorResult repeatability = null;
            if (runningResultPointCount > 1)
                repeatability = TErrorCalculation.CalculateSwitchRepeatability(UUT, setpointValue, calculateError);

            // The gap is the absolute difference of the two averages, with the disengage value's
            // decimals.
            TValue diffValue = new TValue(Math.Abs((float)(disengageValue - engageValue)), disengageValue.Decimals);
            double diffError = 0;
            // diffError is how far the gap lies outside the deadband, and 0 inside it. For
            // example, with min 0.5 and max 2, a gap of 0.3 gives 0.2, and a gap of 2.5 gives 0.5.
            if ((double)diffValue < deadbandMin)
                diffError = Math.Abs((float)((TValue)deadbandMin - diffValue));
            else if ((double)diffValue > deadbandMax)
                diffError = Math.Abs((float)(diffValue - (TValue)deadbandMax));

            // Pass or fail depends only on the set-point deviation. Repeatability and
            // differential-gap errors only turn their text to the alarm colour.
            _isPassed = !spe.IsOver;
            TableRow row = resultTable.AddRow(ROW_HEIGHT_H, StringsManager.GetString("Tolerance"), "","","");
            // The tolerance text spans columns 1 to 3.
            resultTable.MergeCells(row[1], 1, 3);
            resultTable.SetCellText(row.Number, 1, spe.ToleranceText);

            row = resultTable.AddRow(ROW_HEIGHT_H, StringsManager.GetString("SetPointDeviation"),"",StringsManager.GetString("Repeatability"),"");
            resultTable.SetCellText(row.Number, 1, spe.RealErrorText, (spe.IsOver ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor));
            resultTable.SetCellText(row.Number, 3, repeatability == null ? string.Empty : repeatability.RealErrorText, ((repeatability != null && repeatability.IsOver) ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor));

            row = resultTable.AddRow(ROW_HEIGHT_H, StringsManager.GetString("DifferentialGap"), "",StringsManager.GetString("DifferentialGapError"),"");
            resultTable.SetCellText(row.Number, 1, diffValue.ToString(), (diffError > 0d ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor));
            resultTable.SetCellText(row.Number, 3, SelreFen.Conversion.TextConverter.Format(diffError,diffValue.Decimals,false), (diffError > 0d ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor));

            ucTable dataTable = new ucTable();
            dataTable.Location = new System.Drawing.Point(0, 0);
            dataTable.Size = new System.Drawing.Size(550, 348);
            dataTable.Parent = pnlResultData;
            dataTable.PaddingTop = 0;
            dataTable.ColumnHeadHeight = 0;
            dataTable.ColumnHeadAlwaysVisible = false;

            dataTable.AddColumn(string.Empty,180);
            dataTable.AddColumn(string.Empty, 185);
            dataTable.AddColumn(string.Empty, 185);


            row = dataTable.AddRow(ROW_HEIGHT_H, StringsManager.GetString("Setpoint"), string.Format("{0}\n{1}", setpointValue.ToString(),unitName));
            dataTable.MergeCells(row[1], 1, 2);

            dataTable.AddRow(ROW_HEIGHT, StringsManager.GetString("Task_Repeat"), string.Format("{0}\n{1}",StringsManager.GetString("Switch_ActionPoint"),unitName), string.Format("{0}\n{1}",StringsManager.GetString("Switch_ResetPoint"),unitName));

            // Row number of the first repeat row. The points below are written at offsets from it.
            int beginRow = 0;
            for (int index = 0; index < runningResultPointCount; index++)
            {
                row = dataTable.AddRow(ROW_HEIGHT, (index + 1).ToString());
                if (index == 0)
                    beginRow = row.Number;
            }

            // count stays 1 throughout, so every list writes into columns 1 and 2, and a later
            // list overwrites cells written by an earlier one.
            int count = 1;
            foreach (var it in beforeOffsetRunningResultPoints)
            {
                for (int i = 0; i < runningResultPointCount; i++)
                {
                    // As in the live table, only FallMakeRiseBreak puts engage points in the
                    // action-point column. Every other type puts disengage points there.
                    TResultContactPoint point = it[i, SwitchStatus.Disengage];
                    if (point != null)
                        dataTable.SetCellText(beginRow + i, _switchActionType == SwitchSetActionType.Open ? count + 1 : count, point.ActionValue.ToString());

                    point = it[i, SwitchStatus.Engage];
                    if (point != null)
                        dataTable.SetCellText(beginRow + i, _switchActionType == SwitchSetActionType.Open ? count : count + 1, point.ActionValue.ToString());
                }
            }
        }

        /// <summary>
        /// Copies the newest readings into RunningInfo as contact result points, one slot per
        /// repeat.
        /// </summary>
        private void ConvertToRunningResult()
        {
            // Every result point is built from this single running point. Its RepeatIndex is set
            // to the slot just before each point is constructed.
            TContactRunningPoint setpointPoint = RunningInfo.RunningPointList[0][0] as TContactRunningPoint;

            if (RunningInfo.ContactRunningResultPointListArray[0] == null)
                RunningInfo.ContactRunningResultPointListArray[0] = new TContactRunningResultPointList();

            // Cleared each time, so a second Finished after Restart does not mix in results from
            // the earlier run.
            RunningInfo.ContactRunningResultPointListArray[0].Clear();

            int count = _openValues.Count <= _closeValues.Count ? _closeValues.Count : _openValues.Count;

            if (count > 0)
            {
                int lastValuesCount = 0;
                // If there are no more cycles than repeats, value i goes to slot i. A list with
                // fewer entries leaves its later slots empty.
                if (count <= _repeats)
                {
                    lastValuesCount = count;
                    for (int index = 0; index < lastValuesCount; index++)
                    {
                        if ((_openValues.Count - 1) >= index)
                        {
                            setpointPoint.RepeatIndex = index;
                            RunningInfo.ContactRunningResultPointListArray[0][index, SwitchStatus.Engage] = new TContactRunningResultPoint(setpointPoint, SwitchStatus.Engage, _openValues[index]);
                        }
                        if ((_closeValues.Count - 1) >= index)
                        {
                            setpointPoint.RepeatIndex = index;
                            RunningInfo.ContactRunningResultPointListArray[0][index, SwitchStatus.Disengage] = new TContactRunningResultPoint(setpointPoint, SwitchStatus.Disengage, _closeValues[index]);
                        }
                    }
                }
                else if (count > _repeats)
                {
                    // With more cycles than repeats, only the newest are kept. For example, with
                    // _repeats = 3 and count = 5, slots 0 to 2 take values 2, 3 and 4.
                    lastValuesCount = _repeats;
                    for (int index = 0; index < lastValuesCount; index++)
                    {
                        if ((count - lastValuesCount + index) < _openValues.Count)
                        {
                            setpointPoint.RepeatIndex = index;
                            RunningInfo.ContactRunningResultPointListArray[0][index, SwitchStatus.Engage] = new TContactRunningResultPoint(setpointPoint, SwitchStatus.Engage, _openValues[count - lastValuesCount + index]);
                        }
                        if ((count - lastValuesCount + index) < _closeValues.Count)
                        {
                            setpointPoint.RepeatIndex = index;
                            RunningInfo.ContactRunningResultPointListArray[0][index, SwitchStatus.Disengage] = new TContactRunningResultPoint(setpointPoint, SwitchStatus.Disengage, _closeValues[count - lastValuesCount + index]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// While running, Back asks for confirmation, then finishes the run if any value was
        /// recorded, or cancels the form if none was. After finishing, Back closes the form with
        /// Cancel.
        /// </summary>
        protected override void Back_Tapped()
        {
            switch (RunningInfo.RunningState)
            {
                case RunningState.Running:
                    if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Msg_AskToExitTest")
                        , StringsManager.GetString("Task_Title"),
                        MessageBoxButtons.OKCancel, MessageBoxIcon.Hand) == DialogResult.OK)
                    {
                        int count = _openValues.Count <= _closeValues.Count ? _closeValues.Count : _openValues.Count;
                        if (count > 0)
                            RunningInfo.RunningState = RunningState.Finished;
                        else
                            DialogResult = System.Windows.Forms.DialogResult.Cancel;
                    }
                    break;
                case RunningState.Finished:
                    DialogResult = System.Windows.Forms.DialogResult.Cancel;
                    break;
            }
        }

        /// <summary>
        /// After finishing, the button opens the Restart/Save menu. While running, it stops the
        /// test at once without a prompt. It shows results if any value exists and otherwise
        /// cancels the form.
        /// </summary>
        protected override void Menu_Tapped()
        {
            if (RunningInfo.RunningState == RunningState.Finished)
            {
                List<PopMenuItem> items = new List<PopMenuItem>()
                {
                    new PopMenuItem("Menu_Restart", ImagesManager.Control.Menu.Restart, MenuCodeRestart),
                    new PopMenuItem("Menu_Save", ImagesManager.Control.Menu.Save, MenuCodeSave),
                };
                MenuForm.Entity.Initial(items);
                // The callback runs when the modeless menu returns. A false result, or a code that
                // does not match, does nothing.
                MenuForm.Entity.ModalessFormResult = delegate(object entity, bool result)
                {
                    if (result)
                    {
                        switch ((entity as MenuForm).FuncCode)
                        {
                            case MenuCodeRestart:
                                Restart();
                                break;
                            case MenuCodeSave:
                                SaveResults();
                                break;
                        }
                    }
                };
                MenuForm.Entity.Show();
            }
            else
            {
                int count = _openValues.Count <= _closeValues.Count ? _closeValues.Count : _openValues.Count;
                if (count > 0)
                    RunningInfo.RunningState = RunningState.Finished;
                else
                    DialogResult = System.Windows.Forms.DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Goes back to a fresh run with the same setpoint, repeat count and action type, which are
        /// not read again.
        /// </summary>
        private void Restart()
        {
            // Removes the result tables added by InitialReusltView, so the next Finished builds a
            // new set rather than stacking them.
            pnlResultGeneral.Controls.Clear();
            pnlResultData.Controls.Clear();

            // The old live table is detached and disposed, and CreateDataTable then builds an
            // empty one with the same layout.
            if (_dataTable != null)
            {
                _dataTable.RemoveAllRows();
                _dataTable.Visible = false;
                _dataTable.Parent = null;
                _dataTable.Dispose();
                _dataTable = null;
            }

            _openValues.Clear();
            _closeValues.Clear();

            CreateDataTable();
            // Setting Running lets the state handler show the running panel again, and readings
            // are accepted again.
            RunningInfo.RunningState = RunningState.Running;
        }

        private void SaveResults()
        {
            // The save dialog gets the pass flag worked out in InitialReusltView. A confirmed save
            // closes this form with OK.
            SaveInfoForm form = new SaveInfoForm(RunningInfo,_isPassed);
            if (form.ShowDialog() == DialogResult.OK)
                DialogResult = System.Windows.Forms.DialogResult.OK;
            form.Dispose();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Channel and control events are unregistered before the form goes away, so no further
            // readings reach this form.
            if (_inputCH != null)
                _inputCH.RegisterEvents(false);

            if (_outputCH != null)
                _outputCH.RegisterEvents(false);

            if (_inputChControl != null)
                _inputChControl.UnRegisterEvents();

            if (_outputChControl != null)
                _outputChControl.UnRegisterEvents();

            // Removing a new delegate works because delegates for the same target and method
            // compare equal, so this detaches the handler added in the constructor.
            _outputCH.OnSwitchStatusChanged -= new TestChannel.OnSwitchStatusChangeHandler(_outputCH_OnSwitchStatusChanged);
            RunningInfo.OnRunningStateChanged -= new OnRunningStateChangedEventHandler(RunningInfo_OnRunningStateChanged);
            base.OnClosing(e);
        }

        /// <summary>
        /// Disposes the designer container when disposing, then lets the base form dispose its own
        /// resources.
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
        /// Designer setup: a borderless 800 by 800 form with no control box, scaled by DPI.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SwitchTestForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SwitchTestForm";
            this.Text = "SwitchTestForm";
            this.ResumeLayout(false);

        }




    }
}
