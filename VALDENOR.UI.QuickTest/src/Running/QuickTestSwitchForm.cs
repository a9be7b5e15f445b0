/*
 * Runs a quick pressure-switch test screen: it records the value carried by each switch status
 * change on the output channel, shows the latest three repeats live, and on finishing turns them
 * into contact result points with tolerance, setpoint deviation, repeatability and a per-repeat
 * table. The constructor builds the panels, subscribes to the channel and running-state events,
 * then sets RunningInfo to Running. RunningInfo_OnRunningStateChanged swaps between the running
 * panel and the result panels. Open and close values are kept in two lists that alternate, because
 * a change is recorded only when it differs from _lastStatus. Stop or a confirmed Back reaches
 * Final only once a value exists; the Final menu offers Restart or Save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

using VALDENOR.Core;
using VALDENOR.Documenting.Base;
using VALDENOR.Documenting.Error;
using VALDENOR.Documenting.Instruments;
using VALDENOR.Documenting.Common;
using VALDENOR.Module.Common;
using VALDENOR.Resources;
using VALDENOR.UI.Components;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.UI.QuickTest.Running.Channels;
using TestChannel = VALDENOR.UI.Documenting.Test.Channels.TestChannel;
using VALDENOR.UI.QuickTest.Running.Components;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Module.Pressure;
using SelreFen.Application.Core;
using SelreFen.OS;



namespace VALDENOR.UI.QuickTest.Running
{
    /// <summary>
    /// Test form for one switch setpoint, with the output channel as the switch and the input
    /// channel beside it.
    /// </summary>
    public class QuickTestSwitchForm : TestForm
    {
        /// <summary>
        /// Number of repeat rows shown live and kept in the result; InitialTestFormComponents sets
        /// it to 3 before CreateDataTable adds that many rows.
        /// </summary>
        private int _repeats = 0;

        private TValue _setValue = null;

        /// <summary>
        /// Chooses the column mapping: with On, open values go to the action-point column and close
        /// values to the reset-point column; with Off the two swap.
        /// </summary>
        private SwitchSetActionType _switchActionType = SwitchSetActionType.On;
        private ucIconButton IconLine = null;

        /// <summary>
        /// Values recorded at each change to Open or Close, in arrival order. They are not trimmed
        /// while running, so the live table and ConvertToRunningResult use only the newest _repeats
        /// entries.
        /// </summary>
        private List<TValue> _openValues = new List<TValue>();
        private List<TValue> _closeValues = new List<TValue>();
        /// <summary>
        /// Status of the last recorded change; an incoming status equal to it is not recorded.
        /// </summary>
        private SwitchStatus _lastStatus = SwitchStatus.Close;
        private System.ComponentModel.IContainer components = null;
        public QuickTestSwitchForm(TRunningInfo runningInfo): base(runningInfo)
        {
            InitializeComponent();

            InitialTestFormComponents();

            // The channel controls built in InitialTestFormComponents must exist before they are
            // bound to the channels on the next lines.
            _inputCH = GetTestCh(RunningInfo.InputCH);
            _outputCH = GetTestCh(RunningInfo.OutputCH);

            _inputChControl.TestCH = _inputCH;
            _outputChControl.TestCH = _outputCH;


            // Both subscriptions are removed again in OnClosing.
            _outputCH.OnSwitchStatusChanged += new TestChannel.OnSwitchStatusChangeHandler(_outputCH_OnSwitchStatusChanged);
            RunningInfo.OnRunningStateChanged += new OnRunningStateChangedEventHandler(RunningInfo_OnRunningStateChanged);

            // An Off action starts from Open and any other from Close; Restart applies the same
            // rule.
            if ((UUT as PressureSwitch).SetActionType == SwitchSetActionType.Off)
            {
                _lastStatus = SwitchStatus.Open;
            }
            else
            {
                _lastStatus = SwitchStatus.Close;
            }

            _openValues.Clear();
            _closeValues.Clear();

            // Set last, once the table and handlers are in place; the Running case of the state
            // handler shows the running panel and hides the result panels.
            RunningInfo.RunningState = RunningState.Running;

        }
        /// <summary>
        /// Lays out the running panel with the output channel control on top, the input channel
        /// control 132 pixels below and the live table at 264. The two result panels cover the same
        /// area, from y 136 to 271 and 271 to 679, and only one set is visible at a time.
        /// </summary>
        protected void InitialTestFormComponents()
        {
            IconLine = new ucIconButton();
            IconLine.Size = new Size(598, 8);
            IconLine.Location = new Point(100, 265);
            IconLine.Image = ImagesManager.MainScreen.SplitLine;
            IconLine.BackgroundImage = _background;
            IconLine.Parent = this;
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
            // _setValue and _repeats must be set before CreateDataTable, which prints the setpoint
            // and adds one row per repeat.
            _setValue = (UUT as PressureSwitch).SetPoint;
            _switchActionType = (UUT as PressureSwitch).SetActionType;
            _repeats = 3;
            CreateDataTable();

            pnlResultGeneral = new ucPanel();
            pnlResultGeneral.Size = new Size(550, 135);
            pnlResultGeneral.Location = new Point(125, 136);
            pnlResultGeneral.Parent = this;

            pnlResultData = new ucPanel();
            pnlResultData.Size = new Size(550, 408);
            pnlResultData.Location = new Point(125, 271);
            pnlResultData.Parent = this;
        }
        /// <summary>
        /// Builds the live table with three columns totalling 550 pixels: a setpoint row, a header
        /// row, then one numbered row per repeat.
        /// </summary>
        private void CreateDataTable()
        {
            _dataTable = new ucTable();
            _dataTable.Location = new Point(0, 264);
            _dataTable.Size = new Size(550, 264);
            _dataTable.Parent = _runningPanel;
            _dataTable.PaddingTop = 0;
            _dataTable.ColumnHeadHeight = 0;
            _dataTable.IsForwardingClickToParent = false;

            _dataTable.AddColumn(string.Empty, 180);
            _dataTable.AddColumn(string.Empty, 185);
            _dataTable.AddColumn(string.Empty, 185);

            string unitName = UUT.InputRange.UnitName;

            // The setpoint value cell is merged across both data columns; the repeat rows that
            // follow the header are the rows 2 to 4 that RefreshRunningTable writes.
            TableRow row = _dataTable.AddRow(ROW_HEIGHT_H, string.Format("{0}", StringsManager.GetString("Setpoint")), string.Format("{0}", _setValue.ToString()), string.Empty);
            _dataTable.MergeCells(row[1], 1, 2);

            _dataTable.AddRow(ROW_HEIGHT, StringsManager.GetString("Task_Repeat"), string.Format("{0}", StringsManager.GetString("Switch_ActionPoint")), string.Format("{0}", StringsManager.GetString("Switch_ResetPoint")));
            for (int i = 0; i < _repeats; i++) _dataTable.AddRow(ROW_HEIGHT, (i + 1).ToString());
        }
        /// <summary>
        /// Marshals to the UI thread before touching the lists and table, since the channel event
        /// may arrive on another thread.
        /// </summary>
        private void _outputCH_OnSwitchStatusChanged(TestChannel testCh, SwitchStatus status, SwitchAction action)
        {
            UIHelper.UIThread(this, delegate()
                {
                    if (RunningInfo.RunningState == RunningState.Running)
                    {
                        // Repeated reports of the same status are ignored, so the open and close
                        // lists fill alternately, one value per real transition.
                        if (status != _lastStatus)
                        {
                            if (status == SwitchStatus.Open)
                                _openValues.Add(action.Value);
                            else
                                _closeValues.Add(action.Value);
                        }
                        _lastStatus = status;

                        RefreshRunningTable();
                    }
                });
        }
        /// <summary>
        /// Redraws the repeat rows from the two lists, showing at most the newest three transitions
        /// per list; count is the longer list's length and start is count capped at _repeats.
        /// </summary>
        private void RefreshRunningTable()
        {
            int count = _openValues.Count <= _closeValues.Count ? _closeValues.Count : _openValues.Count;
            int start = (count > _repeats) ? _repeats : count;

            // All six cells are cleared first so a row left empty after a deletion does not keep
            // its old text.
            _dataTable.SetCellText(2, 1, "");
            _dataTable.SetCellText(2, 2, "");
            _dataTable.SetCellText(3, 1, "");
            _dataTable.SetCellText(3, 2, "");
            _dataTable.SetCellText(4, 1, "");
            _dataTable.SetCellText(4, 2, "");

            if (count > 0)
            {
                // Here count is below 3, so count - start + i equals i and each row shows entry i;
                // a list one entry shorter leaves its last cell blank, as with open [a, b] and
                // close [c], where row 3 shows b and an empty reset cell.
                if (start < 3)
                {
                    for (int i = 0; i < start; i++)
                    {
                        _dataTable.SetCellText(2 + i, _switchActionType == SwitchSetActionType.On ? 1 : 2, _openValues.Count - 1 < count - start + i ? "" : _openValues[count - start + i].ToString(), TableCell.DefaultForeColor);
                        _dataTable.SetCellText(2 + i, _switchActionType == SwitchSetActionType.On ? 2 : 1, _closeValues.Count - 1 < count - start + i ? "" : _closeValues[count - start + i].ToString(), TableCell.DefaultForeColor);
                    }
                }
                else if (start >= 3)
                {
                    // From three values on, rows 2 to 4 show entries count-3 to count-1; with five
                    // open and four close values, rows show open 2, 3, 4 and close 2, 3.
                    _dataTable.SetCellText(2, _switchActionType == SwitchSetActionType.On ? 1 : 2, _openValues[count - 3].ToString(), TableCell.DefaultForeColor);
                    _dataTable.SetCellText(2, _switchActionType == SwitchSetActionType.On ? 2 : 1, _closeValues[count - 3].ToString(), TableCell.DefaultForeColor);
                    _dataTable.SetCellText(3, _switchActionType == SwitchSetActionType.On ? 1 : 2, _openValues[count - 2].ToString(), TableCell.DefaultForeColor);
                    _dataTable.SetCellText(3, _switchActionType == SwitchSetActionType.On ? 2 : 1, _closeValues[count - 2].ToString(), TableCell.DefaultForeColor);
                    // Only the newest row checks bounds, because the shorter list can lack index
                    // count - 1 but, with alternating lists, never the two before it.
                    _dataTable.SetCellText(4, _switchActionType == SwitchSetActionType.On ? 1 : 2, _openValues.Count - 1 < count - 1 ? "" : _openValues[count - 1].ToString(), TableCell.DefaultForeColor);
                    _dataTable.SetCellText(4, _switchActionType == SwitchSetActionType.On ? 2 : 1, _closeValues.Count - 1 < count - 1 ? "" : _closeValues[count - 1].ToString(), TableCell.DefaultForeColor);
                }
            }
        }

        /// <summary>
        /// Switches the screen between running and result views; states other than Running and
        /// Final leave it unchanged.
        /// </summary>
        private void RunningInfo_OnRunningStateChanged(RunningState state)
        {
            UIHelper.UIThread(this, delegate()
            {
                switch (state)
                {
                    case RunningState.Running:
                        _runningPanel.Visible=IconLine.Visible=true;
                        pnlResultGeneral.Visible = false;
                        pnlResultData.Visible = false;
                        break;
                    case RunningState.Final:
                        _runningPanel.Visible = IconLine.Visible = false;

                        // The result tables are built before the panels are shown, from the values
                        // recorded so far.
                        InitialReusltView();

                        pnlResultGeneral.Visible = true;
                        pnlResultData.Visible = true;
                        break;
                }
            });
        }
        /// <summary>
        /// Builds the result view: a summary table of tolerance, setpoint deviation and
        /// repeatability, and a per-repeat table of action and reset points.
        /// </summary>
        private void InitialReusltView()
        {
            // Fills RunningInfo.ContactRunningResultPointListArray[0] from the recorded lists
            // before results are read back from RunningInfo.
            ConvertToRunningResult();

            ucTable tempTable = new ucTable();
            tempTable.Size = new Size(550, 120);
            tempTable.Location = new Point(0, 15);
            tempTable.Parent = pnlResultGeneral;
            tempTable.PaddingTop = 0;
            tempTable.ColumnHeadHeight = 0;
            tempTable.ColumnHeadAlwaysVisible = false;
            tempTable.AddColumn(string.Empty, 130);
            tempTable.AddColumn(string.Empty, 140);
            tempTable.AddColumn(string.Empty, 150);
            tempTable.AddColumn(string.Empty, 130);
            // results[0] is used as the single setpoint list, so at least one list is expected
            // here.
            List<TResultContactPointList> results = RunningInfo.ConvertToContactResultPointLists();

            string unitName = UUT.InputRange.UnitName;

            TValue setpoint = results[0].GetSetpointValue();
            int maxRepeats = 1;

            // maxRepeats is the longest list's count, with a minimum of 1, and sets the number of
            // repeat rows.
            foreach (TResultContactPointList resultList in results) if (maxRepeats < resultList.Count) maxRepeats = resultList.Count;

            double dbMin = (UUT as PressureSwitch).DeadbandMin, dbMax = (UUT as PressureSwitch).DeadbandMax;
            double avgDeviation = 0;
            // Both calls write avgDeviation, so the value kept is the one from the second call,
            // for the action-point side (Open with an On action).
            TValue valueAvg = results[0].GetSwitchingValueAvg((_switchActionType == SwitchSetActionType.On ? SwitchStatus.Close : SwitchStatus.Open), out avgDeviation);
            TValue valueAvg1 = results[0].GetSwitchingValueAvg((_switchActionType == SwitchSetActionType.On ? SwitchStatus.Open : SwitchStatus.Close), out avgDeviation);
            // Setpoint deviation compares the setpoint with the average action-point value,
            // valueAvg1.
            ErrorResult errorDeviation = TErrorCalculation.CalculateSwitchSetPointDiviationError(UUT, setpoint, valueAvg1);
            ErrorResult errorRepeatability = null;
            // Repeatability needs more than one repeat; otherwise it stays null and its cell is
            // left blank.
            if (maxRepeats > 1) errorRepeatability = TErrorCalculation.CalculateSwitchRepeatability(UUT, setpoint, avgDeviation);
            TValue deadBand = new TValue(Math.Abs(valueAvg1 - valueAvg), valueAvg1.Decimals);
            double error = 0;
            if (deadBand < dbMin) error = Math.Abs(dbMin - deadBand);
            else if (deadBand > dbMax) error = Math.Abs(deadBand - dbMax);

            // Pass or fail depends only on whether the setpoint deviation is over tolerance.
            _isPassed = !errorDeviation.IsOver;

            // The tolerance text spans the three value columns through the merged cell.
            TableRow row = tempTable.AddRow(ROW_HEIGHT_H, StringsManager.GetString("Tolerance"), "", "", "");
            tempTable.MergeCells(row[1], 1, 3);
            tempTable.SetCellText(row.Number, 1, errorDeviation.ToleranceText);
            // Deviation goes in column 1 and repeatability in column 3, each drawn in the alarm
            // colour when over tolerance.
            row = tempTable.AddRow(ROW_HEIGHT_H, StringsManager.GetString("SetPointDeviation"), "", StringsManager.GetString("Repeatability"), "");
            tempTable.SetCellText(row.Number, 1, errorDeviation.RealErrorText, errorDeviation.IsOver ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);
            tempTable.SetCellText(row.Number, 3, errorRepeatability == null ? string.Empty : errorRepeatability.RealErrorText, errorRepeatability != null && errorRepeatability.IsOver ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);

            // Per-repeat table with the same three-column layout as the live table, placed in the
            // lower result panel.
            ucTable resultTable = new ucTable();
            resultTable.Location = new Point(0, 15);
            resultTable.Size = new Size(550, 408);
            resultTable.Parent = pnlResultData;
            resultTable.PaddingTop = 0;
            resultTable.ColumnHeadHeight = 0;
            resultTable.ColumnHeadAlwaysVisible = false;
            resultTable.AddColumn(string.Empty, 180);
            resultTable.AddColumn(string.Empty, 185);
            resultTable.AddColumn(string.Empty, 185);

            row = resultTable.AddRow(ROW_HEIGHT_H, StringsManager.GetString("Setpoint"), string.Format("{0}\n{1}", setpoint.ToString(), unitName));
            resultTable.MergeCells(row[1], 1, 2);

            resultTable.AddRow(ROW_HEIGHT, StringsManager.GetString("Task_Repeat"), string.Format("{0}", StringsManager.GetString("Switch_ActionPoint")), string.Format("{0}", StringsManager.GetString("Switch_ResetPoint")));

            // start keeps the number of the first repeat row so values can be written by repeat
            // index.
            int start = 0;
            for (int i = 0; i < maxRepeats; i++) 
            {
                row = resultTable.AddRow(ROW_HEIGHT, (i + 1).ToString());
                if (i == 0) start = row.Number;
            }


            int idx = 1;
            // Open and close points go to the action and reset columns using the same swap rule as
            // the live table.
            foreach (TResultContactPointList list in results)
            {
                for (int i = 0; i < maxRepeats; i++)
                {
                    TResultContactPoint point = list[i, SwitchStatus.Open];
                    // A repeat without a point of this status leaves its cell blank.
                    if (point != null) resultTable.SetCellText(start+i, _switchActionType==SwitchSetActionType.On? idx: idx+1, point.ActionValue.ToString());
                    point = list[i, SwitchStatus.Close];
                    if (point != null) resultTable.SetCellText(start + i, _switchActionType == SwitchSetActionType.On ? idx+1 : idx, point.ActionValue.ToString());

                }
            }
        }


        /// <summary>
        /// Copies the newest _repeats open and close values into the running result list at index 0
        /// as repeats 0 to _repeats-1, using the first running point as a template.
        /// </summary>
        private void ConvertToRunningResult()
        {
            // The same template object is reused for every result point; its RepeatIndex is set
            // just before each point is built.
            TContactRunningPoint point = RunningInfo.RunningPointList[0][0] as TContactRunningPoint;
            // The list is created on first use and cleared on later calls, so a second Final after
            // Restart does not keep old points.
            if (RunningInfo.ContactRunningResultPointListArray[0] == null) RunningInfo.ContactRunningResultPointListArray[0] = new TContactRunningResultPointList();
            RunningInfo.ContactRunningResultPointListArray[0].Clear();

            int count = _openValues.Count <= _closeValues.Count ? _closeValues.Count : _openValues.Count;

            if (count > 0)
            {
                int start = 0;

                // With no more values than repeats, entry i becomes repeat i; a shorter list
                // simply leaves its last repeat unset.
                if (_repeats >= count)
                {
                    start = count;

                    for (int i = 0; i < start; i++)
                    {
                        if (_openValues.Count - 1 >= i)
                        {
                            point.RepeatIndex = i;
                            RunningInfo.ContactRunningResultPointListArray[0][i, SwitchStatus.Open] = new TContactRunningResultPoint(point, SwitchStatus.Open, _openValues[i]);
                        }

                        if (_closeValues.Count - 1 >= i)
                        {
                            point.RepeatIndex = i;
                            RunningInfo.ContactRunningResultPointListArray[0][i, SwitchStatus.Close] = new TContactRunningResultPoint(point, SwitchStatus.Close, _closeValues[i]);
                        }

                    }
                }
                else
                {
                    // Otherwise only the newest entries are kept: with repeats 3, open count 5 and
                    // close count 4, open entries 2 to 4 become repeats 0 to 2, close entries 2
                    // and 3 become repeats 0 and 1, and close repeat 2 stays unset.
                    start = _repeats;

                    for (int i = 0; i < start; i++)
                    {
                        if (count - start + i < _openValues.Count)
                        {
                            point.RepeatIndex = i;
                            RunningInfo.ContactRunningResultPointListArray[0][i, SwitchStatus.Open] = new TContactRunningResultPoint(point, SwitchStatus.Open, _openValues[count - start + i]);
                        }

                        if (count - start + i < _closeValues.Count)
                        {
                            point.RepeatIndex = i;
                            RunningInfo.ContactRunningResultPointListArray[0][i, SwitchStatus.Close] = new TContactRunningResultPoint(point, SwitchStatus.Close, _closeValues[count - start + i]);
                        }

                    }
                }
            }

        }
        /// <summary>
        /// While running, a confirmed exit shows results if anything was recorded and otherwise
        /// closes with Cancel; in Final, Back closes with Cancel.
        /// </summary>
        protected override void Back_Tapped()
        {
            switch (RunningInfo.RunningState)
            {
                case RunningState.Running:

                    if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Msg_AskToExitTest"), StringsManager.GetString("Task_Title"),MessageBoxButtons.OKCancel,MessageBoxIcon.Hand) == DialogResult.OK)
                    {
                        // count is the longer list's length, so one recorded transition is enough
                        // to reach Final.
                        int count = _openValues.Count <= _closeValues.Count ? _closeValues.Count : _openValues.Count;
                        if (count > 0)
                            RunningInfo.RunningState = RunningState.Final;
                        else
                            DialogResult = DialogResult.Cancel;
                    }

                    break;
                case RunningState.Final:
                    DialogResult = DialogResult.Cancel;
                    break;
            }
        }
        /// <summary>
        /// Shows a running menu or, in Final, a restart and save menu; each item's number is the
        /// FuncCode the callback switches on.
        /// </summary>
        protected override void Menu_Tapped()
        {
            if (RunningInfo.RunningState != RunningState.Final)
            {
                List<PopMenuItem> items = new List<PopMenuItem>();
                // Codes: 0 stops the test, 3 deletes the last recorded value, and 1 and 2 zero the
                // input or output channel when that channel allows zeroing.
                items.Add(new PopMenuItem("Menu_Stop", ImagesManager.Control.Menu.Stop, 0));
                items.Add(new PopMenuItem("Menu_DeleteActionValue", ImagesManager.Control.Menu.Decrease, 3));

                if (_inputCH.ZeroEnable)
                    items.Add(new PopMenuItem("Menu_PZero", ImagesManager.Control.Menu.Zero, 1));

                if (_outputCH.ZeroEnable)
                    items.Add(new PopMenuItem("Menu_EZero", ImagesManager.Control.Menu.Zero, 2));

                MenuForm.Entity.Initial(items);
                // The menu is modeless, so the action runs in this callback when it reports a
                // result, not after Show returns.
                MenuForm.Entity.ModalessFormResult =(entity, result) => 
                    {
                        if (result)
                        {
                            switch ((entity as MenuForm).FuncCode)
                            {
                                case 0:
                                    // Same rule as Back: go to Final only when a value exists,
                                    // otherwise close with Cancel.
                                    int count = _openValues.Count <= _closeValues.Count ? _closeValues.Count : _openValues.Count;
                                    if (count > 0)
                                        RunningInfo.RunningState = RunningState.Final;
                                    else
                                        DialogResult = DialogResult.Cancel;
                                    break;
                                case 1:

                                    // A failed zero sounds an error and shows a warning; the test
                                    // keeps running either way.
                                    if (!_inputCH.Zero())
                                    {
                                        Sound.Error();
                                        GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Zero_Failed"), StringsManager.GetString("Zero"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    }
                                    break;

                                case 2:
                                    if (!_outputCH.Zero())
                                    {
                                        Sound.Error();
                                        GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Zero_Failed"), StringsManager.GetString("Zero"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    }
                                    break;
                                case 3:

                                    // Because the lists alternate, the list named by _lastStatus
                                    // holds the newest value; removing it and flipping _lastStatus
                                    // lets the same transition be recorded again.
                                    if (_openValues.Count > 0 || _closeValues.Count > 0)
                                    {
                                        if (_lastStatus == SwitchStatus.Open)
                                        {
                                            _openValues.RemoveAt(_openValues.Count - 1);
                                            _lastStatus = SwitchStatus.Close;
                                        }
                                        else
                                        {
                                            _closeValues.RemoveAt(_closeValues.Count - 1);
                                            _lastStatus = SwitchStatus.Open;
                                        }

                                        RefreshRunningTable();
                                    }
                                    break;
                            }
                        }
                    };
                MenuForm.Entity.Show();
            }
            else
            {
                // After Final only Restart and Save are offered.
                List<PopMenuItem> items = new List<PopMenuItem>();
                items.Add(new PopMenuItem("Menu_Restart", ImagesManager.Control.Menu.Restart, 0));
                items.Add(new PopMenuItem("Menu_Save", ImagesManager.Control.Menu.Save, 1));
                MenuForm.Entity.Initial(items);
                MenuForm.Entity.ModalessFormResult = (entity, result) =>
                    {
                        if (result)
                        {
                            switch ((entity as MenuForm).FuncCode)
                            {
                                case 0:
                                    Restart();
                                    break;
                                case 1:
                                    SaveResults();
                                    break;
                            }
                        }
                    };
                MenuForm.Entity.Show();
            }
        }
        /// <summary>
        /// Returns to a fresh running state: clears the result panels so the next Final builds into
        /// empty panels, replaces the live table and resets the recorded values.
        /// </summary>
        private void Restart()
        {
            pnlResultGeneral.Controls.Clear();
            pnlResultData.Controls.Clear();
            if (_dataTable != null)
            {
                _dataTable.RemoveAllRows();
                _dataTable.Visible = false;
                _dataTable.Parent = null;
                _dataTable.Dispose();
                _dataTable = null;
            }

            // Same starting status rule as the constructor, so the first transition is recorded
            // the same way.
            _lastStatus = (UUT as PressureSwitch).SetActionType == SwitchSetActionType.Off ? SwitchStatus.Open : SwitchStatus.Close;
            _openValues.Clear();
            _closeValues.Clear();

            CreateDataTable();

            // Setting Running makes the state handler show the running panel and hide the results
            // again.
            RunningInfo.RunningState = RunningState.Running;
        }

        /// <summary>
        /// The save dialog receives the run data and the pass flag from InitialReusltView;
        /// confirming it closes this form with OK.
        /// </summary>
        private void SaveResults()
        {
            using (SaveInfoForm saveForm = new SaveInfoForm(RunningInfo, _isPassed))
            {
                if (saveForm.ShowDialog() == DialogResult.OK) DialogResult = DialogResult.OK;
            }
        }


        /// <summary>
        /// Detaches channel and control events and both handlers before closing, so no callback
        /// reaches a closed form.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            if(_inputCH!=null)_inputCH.RegisterEvents(false);
            if(_outputCH!=null)_outputCH.RegisterEvents(false);
            if(_inputChControl!=null)_inputChControl.UnRegisterEvents();
            if(_outputChControl!=null)_outputChControl.UnRegisterEvents();

            _outputCH.OnSwitchStatusChanged -= new TestChannel.OnSwitchStatusChangeHandler(_outputCH_OnSwitchStatusChanged);
            RunningInfo.OnRunningStateChanged -= new OnRunningStateChangedEventHandler(RunningInfo_OnRunningStateChanged);
            base.OnClosing(e);
        }
        /// <summary>
        /// Disposes the designer container, then defers to the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer setup: a borderless 800 by 800 form without a control box, scaled by DPI.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // QuickTestSwitchForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "QuickTestSwitchForm";
            this.Text = "QuickTestSwitchForm";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
