/*
 * Runs a quick test with no preset points. While the test is running, each tap of the record
 * button takes the current input reading as a new set point, stores it with the input and output
 * readings, and adds a table row showing the point's error. RunningInfo is the shared state: its
 * running point list and its result point list hold the recorded points, and its RunningState
 * drives the view through RunningInfo_OnRunningStateChanged, switching between the running panel
 * and the result panels. The menu offers stop, zeroing and deleting the last point while running,
 * and restart or save once final. For an indication output channel, the user types in the output
 * reading.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Core;
using VALDENOR.Documenting.Base;
using VALDENOR.Documenting.Common;
using VALDENOR.Documenting.Error;
using VALDENOR.Resources;
using VALDENOR.UI.Components;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.UI.QuickTest.Running.Channels;
using VALDENOR.UI.QuickTest.Running.Components;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using SelreFen.Application.Core;
using SelreFen.OS;

namespace VALDENOR.UI.QuickTest.Running
{
    /// <summary>
    /// 压力表与变送器的快速测试：没有预设测试点，每按一次右侧按钮，以当前输入（参考压力）为设定值
    /// 记录一个测试点的输入与输出读数，表中即显示该点误差，超差以报警色显示。停止后显示结果
    /// （最大误差与各点读数），可重新开始或保存。压力表的输出读数由用户在输出通道上输入。
    /// </summary>
    public class QuickTestTypicalForm : TestForm
    {
        /// <summary>
        /// A tall button on the right edge, shown only while running; taps in any other state are
        /// ignored.
        /// </summary>
        private ucIconButton btnRecord = null;
        private System.ComponentModel.IContainer components = null;

        public QuickTestTypicalForm(TRunningInfo runningInfo)
            : base(runningInfo)
        {
            InitializeComponent();
            // The controls and the point table must exist before the channels are bound to them.
            InitialTestFormComponents();

            _inputCH = GetTestCh(RunningInfo.InputCH);
            _outputCH = GetTestCh(RunningInfo.OutputCH);
            _inputChControl.TestCH = _inputCH;
            _outputChControl.TestCH = _outputCH;
            // Only an indication output channel gets manual entry when its text is tapped.
            if (_outputCH is IndicationTestChannel)
                _outputChControl.TextBoxTapped = new EventHandler(OutputText_Tapped);

            // The handler is attached before the state is set to Running, so the state-change
            // event from that assignment reaches it.
            RunningInfo.OnRunningStateChanged += new OnRunningStateChangedEventHandler(RunningInfo_OnRunningStateChanged);
            RunningInfo.RunningState = RunningState.Running;
        }

        /// <summary>
        /// The running panel stacks the output channel, the input channel and the point table. The
        /// two result panels cover the same area, from y 136 to 664, and are hidden while running.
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
            _dataTable = CreatePointTable(new Point(0, 264), new Size(550, 264), _runningPanel);

            btnRecord = new ucIconButton();
            btnRecord.Location = new Point(675, 136);
            btnRecord.Size = new Size(125, 528);
            btnRecord.Image = ImagesManager.General.NextPoint;
            btnRecord.Tapped += new EventHandler(btnRecord_Tapped);
            btnRecord.Parent = this;

            pnlResultGeneral = new ucPanel();
            pnlResultGeneral.Size = new Size(550, 135);
            pnlResultGeneral.Location = new Point(125, 136);
            pnlResultGeneral.Parent = this;

            pnlResultData = new ucPanel();
            pnlResultData.Size = new Size(550, 393);
            pnlResultData.Location = new Point(125, 271);
            pnlResultData.Parent = this;
        }

        /// <summary>
        /// 测试点表：输入、输出、误差三列，每个已记录的测试点一行
        /// </summary>
        private ucTable CreatePointTable(Point location, Size size, Control parent)
        {
            ucTable table = new ucTable();
            table.Location = location;
            table.Size = size;
            table.Parent = parent;
            table.PaddingTop = 0;
            table.ColumnHeadHeight = ROW_HEIGHT_H;
            table.ColumnHeadAlwaysVisible = true;
            // Each header puts the unit name on a second line under the label; the error column
            // takes its unit from the UUT's error definition.
            table.AddColumn(string.Format("{0}\n{1}", StringsManager.GetString("Task_Input"), UUT.InputRange.UnitName), 180);
            table.AddColumn(string.Format("{0}\n{1}", StringsManager.GetString("Task_Output"), UUT.OutputRange.UnitName), 185);
            table.AddColumn(string.Format("{0}\n{1}", StringsManager.GetString("Task_Error"), UUT.TError.GetTErrorUnitName()), 185);
            // Rows are refilled from RunningInfo, so a rebuilt table or a result table shows every
            // point recorded so far.
            foreach (TProcessRunningResultPoint result in RecordedPoints)
                AddPointRow(table, result);
            return table;
        }

        private List<TProcessRunningResultPoint> RecordedPoints
        {
            // Index 0 of the result list gives the recorded points. When that is null, an empty
            // list is returned without being stored in RunningInfo.
            get { return RunningInfo.ProcessRunningResultPointList[0] ?? new List<TProcessRunningResultPoint>(); }
        }

        private void AddPointRow(ucTable table, TProcessRunningResultPoint result)
        {
            // The error is computed against the UUT and its cell is coloured by IsOver. The cell
            // text omits the unit because the header carries it.
            ErrorResult error = result.ProcessResultPoint.GetErrorResult(UUT);
            TableRow row = table.AddRow(ROW_HEIGHT, result.ProcessResultPoint.InputValue.ToString(), result.ProcessResultPoint.OutputValue.ToString(), string.Empty);
            table.SetCellText(row.Number, 2, error.RealErrorTextWithoutUnit, error.IsOver ? _alarmColor : TableCell.DefaultForeColor);
        }

        private void btnRecord_Tapped(object sender, EventArgs e)
        {
            if (RunningInfo.RunningState == RunningState.Running)
                RecordPoint();
        }

        /// <summary>
        /// 以当前输入读数为设定值新增一个测试点，并记下此刻的输入与输出读数
        /// </summary>
        public void RecordPoint()
        {
            // The set point is the input reading itself, so each point's set value equals its
            // recorded input.
            TValue input = _inputCH.PV;
            TValue output = _outputCH.PV;
            TPoint setPoint = new TPoint(input);
            // The first point creates the list and later points are appended as manual points;
            // Restart sets the list back to null.
            if (RunningInfo.RunningPointList == null)
                RunningInfo.RunningPointList = new TRunningPointList(setPoint);
            else
                RunningInfo.RunningPointList.AddManualRunningPoint(setPoint);

            // The new point is the last entry at index 0, and it serves as the key under which its
            // result is stored.
            List<TRunningPoint> points = RunningInfo.RunningPointList[0];
            TProcessRunningPoint point = (TProcessRunningPoint)points[points.Count - 1];
            TProcessRunningResultPoint result = new TProcessRunningResultPoint(point, input, output);
            RunningInfo.ProcessRunningResultPointList[point] = result;

            AddPointRow(_dataTable, result);
            // Scrolls the table so that the new row is visible.
            _dataTable.EnableRowVisible(_dataTable.Rows[_dataTable.Rows.Count - 1]);
        }

        /// <summary>
        /// 删除最后记录的测试点
        /// </summary>
        private void DeleteLastPoint()
        {
            // Removes the last result and the last manual running point together so the two lists
            // stay in step, then rebuilds the table from what remains. With no points nothing
            // happens.
            List<TProcessRunningResultPoint> recorded = RunningInfo.ProcessRunningResultPointList[0];
            if (recorded == null || recorded.Count == 0)
                return;
            recorded.RemoveAt(recorded.Count - 1);
            RunningInfo.RunningPointList.RemoveManualRunningPoint();
            RebuildDataTable();
        }

        private void RebuildDataTable()
        {
            // The old table is detached and disposed before a new one is created in the same place
            // from RecordedPoints.
            _dataTable.RemoveAllRows();
            _dataTable.Parent = null;
            _dataTable.Dispose();
            _dataTable = CreatePointTable(new Point(0, 264), new Size(550, 264), _runningPanel);
        }

        private bool HasPoints
        {
            get { return RecordedPoints.Count > 0; }
        }

        /// <summary>
        /// 压力表的输出读数由用户输入，显示在输出通道上
        /// </summary>
        private void OutputText_Tapped(object sender, EventArgs e)
        {
            IndicationTestChannel channel = _outputCH as IndicationTestChannel;
            // Opens with the channel's current reading and the output range's decimals; a
            // confirmed value is written to the channel as its process value.
            NumericBox form = new NumericBox();
            form.Title = StringsManager.GetString("Task_Output");
            form.Decimals = UUT.OutputRange.Decimals;
            form.Value = channel.PV.Value;
            form.ModalessFormResult = delegate(object entity, bool result)
            {
                if (result)
                    channel.Channel.SetProcessValues((entity as NumericBox).Value);
            };
            form.Show();
        }

        private void RunningInfo_OnRunningStateChanged(RunningState state)
        {
            // The visibility changes run through UIHelper.UIThread for this form.
            UIHelper.UIThread(this, delegate()
            {
                switch (state)
                {
                    case RunningState.Running:
                        _runningPanel.Visible = btnRecord.Visible = true;
                        pnlResultGeneral.Visible = pnlResultData.Visible = false;
                        break;
                    // Final hides the running controls and rebuilds the result panels before
                    // showing them; any other state changes nothing.
                    case RunningState.Final:
                        _runningPanel.Visible = btnRecord.Visible = false;
                        InitialResultView();
                        pnlResultGeneral.Visible = pnlResultData.Visible = true;
                        break;
                }
            });
        }

        /// <summary>
        /// 结果：容差与最大误差（超差以报警色显示），其下为各测试点的读数与误差。
        /// 任何一点超差即为不合格。
        /// </summary>
        private void InitialResultView()
        {
            // Both panels are cleared first because Final can be reached again after a Restart.
            pnlResultGeneral.Controls.Clear();
            pnlResultData.Controls.Clear();

            TResultProcessPointList resultPoints = RunningInfo.ProcessRunningResultPointList.ConvertToResultPointList();
            // When CalculateMaxError returns null, the tolerance and max-error cells stay empty.
            ErrorResult maxError = TErrorCalculation.CalculateMaxError(UUT, resultPoints);
            // _isPassed is recomputed point by point from IsOver rather than from maxError, and
            // SaveInfoForm receives it later.
            _isPassed = true;
            foreach (TProcessRunningResultPoint result in RecordedPoints)
                if (result.ProcessResultPoint.GetErrorResult(UUT).IsOver) _isPassed = false;

            ucTable generalTable = new ucTable();
            generalTable.Size = new Size(550, 120);
            generalTable.Location = new Point(0, 15);
            generalTable.Parent = pnlResultGeneral;
            generalTable.PaddingTop = 0;
            generalTable.ColumnHeadHeight = 0;
            generalTable.ColumnHeadAlwaysVisible = false;
            generalTable.AddColumn(string.Empty, 275);
            generalTable.AddColumn(string.Empty, 275);
            generalTable.AddRow(ROW_HEIGHT_H, StringsManager.GetString("Tolerance"), maxError == null ? string.Empty : maxError.ToleranceText);
            TableRow row = generalTable.AddRow(ROW_HEIGHT_H, StringsManager.GetString("MaxError"), string.Empty);
            if (maxError != null)
                generalTable.SetCellText(row.Number, 1, maxError.RealErrorText, _isPassed ? TableCell.DefaultForeColor : _alarmColor);

            // The result panel gets a taller point table built from RecordedPoints, separate from
            // the running table.
            CreatePointTable(new Point(0, 15), new Size(550, 378), pnlResultData);
        }

        protected override void Back_Tapped()
        {
            // While running, leaving asks for confirmation and then calls Stop, which may show the
            // results instead of closing. In any other state, back closes with Cancel.
            if (RunningInfo.RunningState == RunningState.Running)
            {
                if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Msg_AskToExitTest"), StringsManager.GetString("Task_Title"), MessageBoxButtons.OKCancel, MessageBoxIcon.Hand) == DialogResult.OK)
                    Stop();
            }
            else
                DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// 有已记录的测试点时转到结果，否则关闭
        /// </summary>
        public void Stop()
        {
            // With no points there is no result to show, so the form closes with Cancel.
            if (HasPoints)
                RunningInfo.RunningState = RunningState.Final;
            else
                DialogResult = DialogResult.Cancel;
        }

        protected override void Menu_Tapped()
        {
            List<PopMenuItem> items = new List<PopMenuItem>();
            // Function codes tie each item to the switch below: 0 stop, 1 input zero, 2 output
            // zero, 3 delete, 4 restart, 5 save. The zero items appear only for channels that
            // allow zeroing.
            if (RunningInfo.RunningState != RunningState.Final)
            {
                items.Add(new PopMenuItem("Menu_Stop", ImagesManager.Control.Menu.Stop, 0));
                items.Add(new PopMenuItem("Menu_Delete", ImagesManager.Control.Menu.Decrease, 3));
                if (_inputCH.ZeroEnable)
                    items.Add(new PopMenuItem("Menu_PZero", ImagesManager.Control.Menu.Zero, 1));
                if (_outputCH.ZeroEnable)
                    items.Add(new PopMenuItem("Menu_EZero", ImagesManager.Control.Menu.Zero, 2));
            }
            else
            {
                items.Add(new PopMenuItem("Menu_Restart", ImagesManager.Control.Menu.Restart, 4));
                items.Add(new PopMenuItem("Menu_Save", ImagesManager.Control.Menu.Save, 5));
            }
            MenuForm.Entity.Initial(items);
            MenuForm.Entity.ModalessFormResult = (entity, result) =>
            {
                // A cancelled menu does nothing.
                if (!result) return;
                switch ((entity as MenuForm).FuncCode)
                {
                    case 0: Stop(); break;
                    case 1: Zero(_inputCH); break;
                    case 2: Zero(_outputCH); break;
                    case 3: DeleteLastPoint(); break;
                    case 4: Restart(); break;
                    case 5: SaveResults(); break;
                }
            };
            MenuForm.Entity.Show();
        }

        private void Zero(VALDENOR.UI.Documenting.Test.Channels.TestChannel channel)
        {
            // A failed zero plays an error sound and shows a warning; a successful one gives no
            // feedback.
            if (!channel.Zero())
            {
                Sound.Error();
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Zero_Failed"), StringsManager.GetString("Zero"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// 清除全部测试点，回到运行界面
        /// </summary>
        private void Restart()
        {
            // Both lists are reset so that the next RecordPoint starts a new running point list.
            // The table is rebuilt empty before returning to Running, whose handler shows the
            // running view.
            RunningInfo.ProcessRunningResultPointList.Clear();
            RunningInfo.RunningPointList = null;
            RebuildDataTable();
            RunningInfo.RunningState = RunningState.Running;
        }

        private void SaveResults()
        {
            // Only a confirmed save closes this form with OK; cancelling the save form leaves the
            // results on screen.
            using (SaveInfoForm saveForm = new SaveInfoForm(RunningInfo, _isPassed))
            {
                if (saveForm.ShowDialog() == DialogResult.OK) DialogResult = DialogResult.OK;
            }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Channel and control registrations and the state handler are removed before closing.
            // Removing with a new delegate works because delegates compare by target and method.
            if (_inputCH != null) _inputCH.RegisterEvents(false);
            if (_outputCH != null) _outputCH.RegisterEvents(false);
            if (_inputChControl != null) _inputChControl.UnRegisterEvents();
            if (_outputChControl != null) _outputChControl.UnRegisterEvents();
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
        /// Sets only the form size and the borderless style; every control is created in
        /// InitialTestFormComponents.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "QuickTestTypicalForm";
            this.Text = "QuickTestTypicalForm";
            this.ResumeLayout(false);
        }
    }
}
