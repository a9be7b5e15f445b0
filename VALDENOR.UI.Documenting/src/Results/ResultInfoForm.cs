/*
 * Shows the details of one stored test result for an instrument and can write the same content to
 * a CSV file. The constructor picks one of three layouts from the device and its test settings. A
 * pressure switch gets a single switch panel, a dial gauge test with tapping enabled gets the
 * tapping panels, and any other device gets the typical panels. WriteToCSV repeats that same
 * branch, so the export holds the sections shown on screen. The constructor sets _resultInfo and
 * _uut once; every panel builder and CSV writer reads them and recomputes its error figures from
 * them. ViewIndex decides which panels are visible, and the menu cycles it or asks to delete the
 * result.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Core.Settings;
using VALDENOR.Documenting.Base;
using VALDENOR.Documenting.Common;
using VALDENOR.Documenting.Error;
using VALDENOR.Documenting.Instruments;
using VALDENOR.Module.Common;
using VALDENOR.Resources;
using VALDENOR.Resources.Strings;
using VALDENOR.UI.Components;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.UI.Documenting.Helper;
using VALDENOR.UI.Documenting.Test.Components;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using SelreFen.OS;

#pragma warning disable CS1591

namespace VALDENOR.UI.Documenting.Results
{
    /// <summary>
    /// 測試結果的詳細資訊窗體
    /// </summary>
    public class ResultInfoForm : ucForm
    {
        /// <summary>
        /// Both arguments are dereferenced here without a null check, so callers must pass a device
        /// and a result. They are stored before any panel is built because every builder reads _uut
        /// and _resultInfo.
        /// </summary>
        public ResultInfoForm(Instrument device, TResultInfo resultInfo)
        {
            InitializeComponent();

            _resultInfo = resultInfo;
            _uut = device;

            // Layout is suspended while many child controls are added and positioned. It is
            // resumed at the end with false, so no layout pass is forced right away.
            SuspendLayout();

            titleBar.Title = StringsManager.GetString("DetailInfo");
            titleBar.Style = TitleBarStyle.Text;
            // Tapping the title bar passes this form to the shared control-center callback, if one
            // is registered.
            titleBar.Tapped += titleBar_Tapped;

            btnBack.Image = VALDENOR.Resources.ImagesManager.General.Back;
            btnBack.BackgroundImage = VALDENOR.Resources.ImagesManager.General.LeftButtonBackGround;
            btnBack.BackgroundImageActive = VALDENOR.Resources.ImagesManager.General.LeftButtonBackGroundActive;
            btnBack.IsUseLocationDrawBackbmp = false;
            // ImageRec places the icon inside the 395-pixel-wide button. For the left button, x
            // 290 puts it toward the inner edge next to the menu button; btnMenu uses x 65, near
            // its own inner edge.
            btnBack.ImageRec = new Rectangle(290, 35, 40, 40);

            btnMenu.Image = VALDENOR.Resources.ImagesManager.General.More;
            btnMenu.BackgroundImage = VALDENOR.Resources.ImagesManager.General.RightButtonBackGround;
            btnMenu.BackgroundImageActive = VALDENOR.Resources.ImagesManager.General.RightButtonBackGroundActive;
            btnMenu.IsUseLocationDrawBackbmp = false;
            btnMenu.ImageRec = new Rectangle(65, 35, 40, 40);

            lblInfo.BackColor = ThemesManager.Theme.MainScreenBackColor;
            // Builds one line from humidity, temperature with its unit name, and operator,
            // separated by four spaces. For humidity 45, temperature 23.5, unit °C and operator Op
            // it reads "45%RH    23.5°C    Op".
            lblInfo.Text = string.Format("{0}%RH    {1}{2}    {3}", _resultInfo.Humidity, _resultInfo.Temperature, _resultInfo.TemperatureUnit.Name, _resultInfo.Operator);

            #region Panel
            // Switch results get only the switch panel. The general, data and graph panels are
            // never parented, so they do not appear on the form.
            if (device is PressureSwitch)
            {
                InitialSwitchPanel();
                // ViewIndex 2 hides all panels, including _switchPnl, so the switch panel must be
                // made visible only after this assignment.
                ViewIndex = 2;
                _switchPnl.Visible = true;
            }
            else
            {
                // Tapping panels are used only when the process setting is a dial gauge setting
                // with TapEnable set; every other non-switch result uses the typical panels.
                if (_resultInfo.TestInfo.ProcessSetting is TDialGaugeProcessTestSettings && ((TDialGaugeProcessTestSettings)_resultInfo.TestInfo.ProcessSetting).TapEnable)
                {
                    InitailTappingGeneralPanel();
                    InitialTappingDataPanel();
                    InitialTappingGraphPanel();
                }
                else
                {
                    InitialTypicalGeneralPanel();
                    InitialTypicalDataPanel();
                    InitialTypicalGraphPanel();
                }
                // Two views share the space below the general panel: index 0 shows the data table
                // and index 1 the graphs. The menu cycles between them.
                _viewCount = 2;
                // Because _viewIndex starts at -1, assigning 0 always counts as a change and runs
                // the setter's visibility logic.
                ViewIndex = 0;
            }

            #endregion

            ResumeLayout(false);
        }

        #region private method 產生結果訊息
        /// <summary>
        /// 初始化 general 分頁內容
        /// </summary>
        private void InitialTypicalGeneralPanel()
        {
            // The general panel starts at y 190, just below the info label (140 + 50). It holds
            // three rows of ROW_HEIGHT_H, 180 pixels in all, which is why the typical data and
            // graph panels start at y 370.
            _genaralPnl.Location = new Point(125, 190);
            _genaralPnl.Size = new Size(550, 3 * ROW_HEIGHT_H);
            _genaralPnl.Parent = this;

            ucTable table = new ucTable();
            table.Size = new Size(550, 3 * ROW_HEIGHT_H);
            table.Location = new Point(0, 0);
            table.Parent = _genaralPnl;
            table.PaddingTop = 0;
            table.ColumnHeadHeight = 0;
            table.ColumnHeadAlwaysVisible = false;
            // Four columns without headers, 130 + 3 × 140 = 550 pixels, fill the panel width.
            // Columns 0 and 2 hold labels and columns 1 and 3 hold values.
            table.AddColumn(string.Empty, 130);
            table.AddColumn(string.Empty, 140);
            table.AddColumn(string.Empty, 140);
            table.AddColumn(string.Empty, 140);

            TResultProcessPointList pps = _resultInfo.ResultData.ProcessPointList;
            // maxErr is used below without a null check, while the hysteresis and zero/span
            // results are null-checked and shown blank when missing.
            ErrorResult maxErr = TErrorCalculation.CalculateMaxError(_uut, pps);
            ErrorResult maxHysteresis = TErrorCalculation.CalcMaxHysteresis(_uut, pps);
            // zsErr is read as [0] for the zero error and [1] for the span error, so the array
            // must hold at least two entries.
            ErrorResult[] zsErr = TErrorCalculation.CalcZeroSpanError(_uut, pps);

            TableRow row = table.AddRow(ROW_HEIGHT_H, new string[] {
                StringsManager.GetString("Tolerance"),
                "","",""
            });
            // Columns 1 to 3 of the first row are merged (one row, three columns), giving the
            // tolerance text the full width to the right of its label.
            table.MergeCells(row[1], 1, 3);
            table.SetCellText(row.Number, 1, maxErr.ToleranceText);

            row = table.AddRow(ROW_HEIGHT_H, new string[] {
                StringsManager.GetString("MaxError"),
                "", StringsManager.GetString("MaxHysteresis"),""
            });
            // A value whose IsOver flag is set is drawn in the theme's alarm color; any other
            // value uses the table's default fore color.
            table.SetCellText(row.Number, 1, maxErr.RealErrorText, maxErr.IsOver ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);
            table.SetCellText(row.Number, 3, maxHysteresis == null ? string.Empty : maxHysteresis.RealErrorText, maxHysteresis != null && maxHysteresis.IsOver ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);


            row = table.AddRow(ROW_HEIGHT_H, new string[] {
                StringsManager.GetString("ZeroError"),
                "", StringsManager.GetString("SpanError"),""
            });
            table.SetCellText(row.Number, 1, zsErr[0] == null ? string.Empty : zsErr[0].RealErrorText, zsErr[0] != null && zsErr[0].IsOver ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);
            table.SetCellText(row.Number, 3, zsErr[1] == null ? string.Empty : zsErr[1].RealErrorText, zsErr[1] != null && zsErr[1].IsOver ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);
        }
        /// <summary>
        /// 初始化 data 分頁內容
        /// </summary>
        private void InitialTypicalDataPanel()
        {
            // The height is 5 × 50 + 40 = 290, so the panel ends at y 660, just above the buttons
            // at y 664.
            _dataPnl.Size = new Size(550, 5 * ROW_HEIGHT + 40);
            _dataPnl.Location = new Point(125, 370);
            _dataPnl.Parent = this;
            ucTable table = new ucTable();
            table.Location = new Point(0, 0);
            table.Size = new Size(550, 5 * ROW_HEIGHT + 40);
            table.Parent = _dataPnl;
            table.PaddingTop = 0;
            // Each column header has two lines, the label and then the unit. The set value and
            // input use the input range unit, the output uses the output range unit, and the error
            // uses the TError unit.
            table.ColumnHeadHeight = ROW_HEIGHT_H;
            table.ColumnHeadAlwaysVisible = true;
            table.AddColumn(string.Format("{0}\n{1}", StringsManager.GetString("Setpoint"), _uut.InputRange.UnitName), 130);
            table.AddColumn(string.Format("{0}\n{1}", StringsManager.GetString("Task_Input"), _uut.InputRange.UnitName), 140);
            table.AddColumn(string.Format("{0}\n{1}", StringsManager.GetString("Task_Output"), _uut.OutputRange.UnitName), 140);
            table.AddColumn(string.Format("{0}\n{1}", StringsManager.GetString("Task_Error"), _uut.TError.GetTErrorUnitName()), 140);

            TResultProcessPointList pps = _resultInfo.ResultData.ProcessPointList;
            // Each entry of the process point list is one repeat of the test. Each repeat gets a
            // shaded title row, then one or more rows per process point.
            for (int i = 0; i < pps.Count; i++)
            {
                var row = table.AddRow(30, string.Format("{0} {1}", StringsManager.GetString("Task_Repeat"), i + 1));
                // The repeat title sits in column 0 and is merged over one row and four columns.
                table.MergeCells(row[0], 1, 4);
                // Sets the background of the repeat title row to the theme's dark list color.
                table.SetRowText(row.Number, null, null, Color.Empty, ThemesManager.Theme.ListDarkBackClr);

                foreach (var pp in pps[i])
                {
                    // A point with more than one reading, and with both per-reading lists present,
                    // gets one row per reading. Otherwise a single row shows InputValue and
                    // OutputValue.
                    if (pp.ReadingCount > 1 && pp.InputProcessValue != null && pp.OutputProcessValue != null)
                    {
                        // row keeps the first reading's row because the inner loop does not
                        // reassign it. The merges and the error text below all target that first
                        // row.
                        row = table.AddRow(pp.SetValue.ToString(), 
                                           pp.InputProcessValue[0].ToString(),
                                           pp.OutputProcessValue[0].ToString());

                        // If either list is shorter than ReadingCount, the missing readings leave
                        // that cell empty.
                        for (int j = 1; j < pp.ReadingCount; j++)
                        {
                            table.AddRow(string.Empty,
                                         j < pp.InputProcessValue.Count ? pp.InputProcessValue[j].ToString() : string.Empty,
                                         j < pp.OutputProcessValue.Count ? pp.OutputProcessValue[j].ToString() : string.Empty);
                        }
                        // The set value cell (column 0) and the error cell (column 3) are merged
                        // down over ReadingCount rows. With ReadingCount 3, both span the first
                        // row and the two rows added after it.
                        table.MergeCells(row[0], pp.ReadingCount, 1);
                        table.MergeCells(row[3], pp.ReadingCount, 1);
                    }
                    else
                    {
                        row = table.AddRow(pp.SetValue.ToString(), pp.InputValue.ToString(), pp.OutputValue.ToString());
                    }
                    // The error is written after all rows for the point exist. In the
                    // multi-reading case it lands in the merged error cell of the first row.
                    var error = pp.GetErrorResult(_uut);
                    table.SetCellText(row.Number, 3, error.RealErrorTextWithoutUnit, error.IsOver ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);
                }
            }
        }
        /// <summary>
        /// 初始化 graph 分頁內容
        /// </summary>
        private void InitialTypicalGraphPanel()
        {
            // The graph panel takes the same position and size as the data panel; ViewIndex shows
            // only one of the two.
            _graphPnl.Size = new Size(550, 5 * ROW_HEIGHT + 40);
            _graphPnl.Location = new Point(125, 370);
            _graphPnl.Parent = this;
            _graphPnl.SuspendLayout();
            // row is a running y offset in pixels, not a row index. Each repeat adds a 30-pixel
            // title and a 260-pixel graph, so two repeats end at 580.
            int row = 0;
            TResultProcessPointList pps = _resultInfo.ResultData.ProcessPointList;
            for (int i = 0; i < pps.Count; i++)
            {
                ucLabel title = new ucLabel();
                title.Location = new Point(0, row);
                title.Size = new Size(550, 30);
                title.Transparent = false;
                title.Parent = _graphPnl;
                title.BackColor = ThemesManager.Theme.ListDarkBackClr;

                title.Text = string.Format("{0} {1}", StringsManager.GetString("Task_Repeat"), i + 1);
                row += title.Height;

                ucErrorGraph graph = new ucErrorGraph();
                graph.Size = new Size(550, 260);
                graph.Location = new Point(0, row);
                // Clicks on the graph are forwarded to the panel instead of being handled by the
                // graph alone.
                graph.IsForwardingClickToParent = true;
                graph.Parent = _graphPnl;
                row += graph.Height;

                foreach (var pp in pps[i])
                {
                    // Each point is plotted with its real error against its input value as a
                    // percentage of the input range, tagged with its process direction.
                    graph.AddErrorGraphPoint(pp.GetErrorResult(_uut).RealError, 
                        TErrorCalculation.GetInputValuePercent(_uut.InputRange, pp.InputValue), pp.ProcessDirection);
                }
            }
            // The scroll info receives the panel height and the total content height held in row.
            // With two repeats, 580 pixels of content scroll inside a 290-pixel view.
            _graphPnl.SetScrollInfo(new SCROLLINFO(0, _graphPnl.Height, 0, row));
            _graphPnl.ResumeLayout(true);
        }
        /// <summary>
        /// 將 general 內容寫入至 csv 檔
        /// </summary>
        private void WriteTypicalGeneralToCSV(System.Text.StringBuilder sb)
        {
            // Writes five labels joined by the configured list separator ({6}), ending with the
            // configured line break ({5}); the values line below follows the same order.
            sb.AppendFormat("{0}{6}{1}{6}{2}{6}{3}{6}{4}{5}",
                StringsManager.GetString("Tolerance"), 
                StringsManager.GetString("MaxError"), 
                StringsManager.GetString("MaxHysteresis"), 
                StringsManager.GetString("ZeroError"), 
                StringsManager.GetString("SpanError"),
                CsvFormatEx.LineBreak.Symbol,
                CsvFormatEx.ListSeparator.Symbol);

            TResultProcessPointList pps = _resultInfo.ResultData.ProcessPointList;
            ErrorResult maxErr = TErrorCalculation.CalculateMaxError(_uut, pps);
            ErrorResult maxHysteresis = TErrorCalculation.CalcMaxHysteresis(_uut, pps);
            ErrorResult[] zsErr = TErrorCalculation.CalcZeroSpanError(_uut, pps);

            // Every number goes through FormatNumberText, as in the other writers. A null
            // hysteresis or zero/span result becomes an empty field, so each line keeps five
            // fields.
            sb.AppendFormat("{0}{6}{1}{6}{2}{6}{3}{6}{4}{5}",
                CsvFormatEx.FormatNumberText(maxErr.ToleranceText),
                CsvFormatEx.FormatNumberText(maxErr.RealErrorText),
                maxHysteresis == null ? string.Empty : CsvFormatEx.FormatNumberText(maxHysteresis.RealErrorText),
                zsErr[0] == null ? string.Empty : CsvFormatEx.FormatNumberText(zsErr[0].RealErrorText),
                zsErr[1] == null ? string.Empty : CsvFormatEx.FormatNumberText(zsErr[1].RealErrorText),
                CsvFormatEx.LineBreak.Symbol,
                CsvFormatEx.ListSeparator.Symbol);
        }
        /// <summary>
        /// 將 data 內容寫入至 csv 檔
        /// </summary>
        private void WriteTypicalDataToCSV(System.Text.StringBuilder sb)
        {
            // Each header puts its unit in parentheses after the label, such as "Setpoint(unit)",
            // instead of the two-line headers used on screen.
            sb.AppendFormat("{0}({1}){9}{2}({3}){9}{4}({5}){9}{6}({7}){8}", 
                StringsManager.GetString("Setpoint"), _uut.InputRange.UnitName, 
                StringsManager.GetString("Task_Input"), _uut.InputRange.UnitName,
                StringsManager.GetString("Task_Output"), _uut.OutputRange.UnitName,
                StringsManager.GetString("Task_Error"), _uut.TError.GetTErrorUnitName(),
                CsvFormatEx.LineBreak.Symbol,
                CsvFormatEx.ListSeparator.Symbol);



            TResultProcessPointList pps = _resultInfo.ResultData.ProcessPointList;
            // The CSV has no repeat title lines; the points of each repeat follow those of the
            // previous one directly.
            for (int i = 0; i < pps.Count; i++)
            {
                foreach (var pp in pps[i])
                {
                    // The error is computed once per point. In the multi-reading case it is
                    // written only on the first line.
                    var error = pp.GetErrorResult(_uut);
                    if (pp.ReadingCount > 1 && pp.InputProcessValue != null && pp.OutputProcessValue != null)
                    {

                        // The first reading's line carries the set value and the error.
                        // Continuation lines leave those two fields empty, mirroring the merged
                        // cells on screen, and still hold four fields.
                        sb.AppendFormat("{0}{5}{1}{5}{2}{5}{3}{4}", 
                            CsvFormatEx.FormatNumberText(pp.SetValue.ToString()),
                            CsvFormatEx.FormatNumberText(pp.InputProcessValue[0].ToString()),
                            CsvFormatEx.FormatNumberText(pp.OutputProcessValue[0].ToString()),
                            CsvFormatEx.FormatNumberText(error.RealErrorTextWithoutUnit),
                            CsvFormatEx.LineBreak.Symbol,
                            CsvFormatEx.ListSeparator.Symbol);
                        for (int j = 1; j < pp.ReadingCount; j++)
                        {
                            sb.AppendFormat("{0}{5}{1}{5}{2}{5}{3}{4}", string.Empty,
                                j < pp.InputProcessValue.Count ? CsvFormatEx.FormatNumberText(pp.InputProcessValue[j].ToString()) : string.Empty,
                                j < pp.OutputProcessValue.Count ? CsvFormatEx.FormatNumberText(pp.OutputProcessValue[j].ToString()) : string.Empty,
                                string.Empty,
                                CsvFormatEx.LineBreak.Symbol,
                                CsvFormatEx.ListSeparator.Symbol);
                        }
                    }
                    else
                    {
                        // A point with one reading, or with a missing per-reading list, is written
                        // as one line from InputValue and OutputValue.
                        sb.AppendFormat("{0}{5}{1}{5}{2}{5}{3}{4}",
                            CsvFormatEx.FormatNumberText(pp.SetValue.ToString()),
                            CsvFormatEx.FormatNumberText(pp.InputValue.ToString()),
                            CsvFormatEx.FormatNumberText(pp.OutputValue.ToString()),
                            CsvFormatEx.FormatNumberText(error.RealErrorTextWithoutUnit),
                            CsvFormatEx.LineBreak.Symbol,
                            CsvFormatEx.ListSeparator.Symbol);
                    }
                }
            }
        }


        /// <summary>
        /// 初始化 general 分頁內容 (如果有Tapped量測的內容)
        /// </summary>
        private void InitailTappingGeneralPanel()
        {
            // Four summary rows of 60 pixels make this general panel 240 high, so the tapping data
            // and graph panels start at y 430.
            _genaralPnl.Location = new Point(125, 190);
            _genaralPnl.Size = new Size(550, 4 * ROW_HEIGHT_H);
            _genaralPnl.Parent = this;

            ucTable table = new ucTable();
            table.Size = new Size(550, 4 * ROW_HEIGHT_H);
            table.Location = new Point(0, 0);
            table.Parent = _genaralPnl;
            table.PaddingTop = 0;
            table.ColumnHeadHeight = 0;
            table.ColumnHeadAlwaysVisible = false;
            table.AddColumn(string.Empty, 130);
            table.AddColumn(string.Empty, 140);
            table.AddColumn(string.Empty, 140);
            table.AddColumn(string.Empty, 140);

            TResultProcessPointList pps = _resultInfo.ResultData.ProcessPointList;
            // The tapped variants of the calculations are used here; the typical panel uses
            // CalculateMaxError, CalcMaxHysteresis and CalcZeroSpanError.
            ErrorResult maxErr = TErrorCalculation.CalculateMaxTappedError(_uut, pps);
            ErrorResult maxHysteresis = TErrorCalculation.CalcMaxTappedHysteresis(_uut, pps);
            ErrorResult[] zsErr = TErrorCalculation.CalcTappedZeroSpanError(_uut, pps);
            // tappingError is the allowed tapping displacement for the device; tappedError is the
            // largest displacement found in the process points.
            TValue tappingError = TErrorCalculation.GetTappingDisplacementTolerance(_uut);
            TValue tappedError = TErrorCalculation.GetMaxTappingDisplacement(_uut, pps);

            TableRow row = table.AddRow(ROW_HEIGHT_H, new string[] {
                StringsManager.GetString("Tolerance"),
                "","",""
            });
            table.MergeCells(row[1], 1, 3);
            table.SetCellText(row.Number, 1, maxErr.ToleranceText);

            row = table.AddRow(ROW_HEIGHT_H, new string[] {
                StringsManager.GetString("MaxError"),
                "", StringsManager.GetString("MaxHysteresis"),""
            });
            table.SetCellText(row.Number, 1, maxErr.RealErrorText, maxErr.IsOver ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);
            table.SetCellText(row.Number, 3, maxHysteresis == null ? string.Empty : maxHysteresis.RealErrorText, maxHysteresis != null && maxHysteresis.IsOver ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);


            row = table.AddRow(ROW_HEIGHT_H, new string[] {
                StringsManager.GetString("ZeroError"),
                "", StringsManager.GetString("SpanError"),""
            });
            table.SetCellText(row.Number, 1, zsErr[0] == null ? string.Empty : zsErr[0].RealErrorText, zsErr[0] != null && zsErr[0].IsOver ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);
            table.SetCellText(row.Number, 3, zsErr[1] == null ? string.Empty : zsErr[1].RealErrorText, zsErr[1] != null && zsErr[1].IsOver ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);

            // A fourth summary row shows the tapping tolerance next to the largest tapped
            // displacement.
            row = table.AddRow(ROW_HEIGHT_H, new string[] {
                StringsManager.GetString("Task_TappingTolerance"),
                "", StringsManager.GetString("Task_TappedDisplacement"),""
            });
            // An illegal tolerance value shows as an empty cell. Otherwise the number is followed
            // directly by the output range unit, with no space.
            table.SetCellText(row.Number, 1, tappingError.IsIllegalValue ? "" : string.Format("{0}{1}", tappingError.ToString(), _uut.OutputRange.UnitName));
            // The displacement is drawn in the alarm color when it is greater than the tolerance.
            table.SetCellText(row.Number, 3, tappedError.IsIllegalValue ? "" : string.Format("{0}{1}", tappedError.ToString(), _uut.OutputRange.UnitName),
                tappedError > tappingError ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);
        }
        /// <summary>
        /// 初始化 data 分頁內容 (如果有Tapped量測的內容)
        /// </summary>
        private void InitialTappingDataPanel()
        {
            // The height is 5 × 50 − 20 = 230, so with the panel at y 430 it ends at y 660, the
            // same bottom edge as the typical layout.
            _dataPnl.Size = new Size(550, 5 * ROW_HEIGHT - 20);
            _dataPnl.Location = new Point(125, 430);
            _dataPnl.Parent = this;
            ucTable table = new ucTable();
            table.Location = new Point(0, 0);
            table.Size = new Size(550, 5 * ROW_HEIGHT - 20);
            table.Parent = _dataPnl;
            table.PaddingTop = 0;
            table.ColumnHeadHeight = ROW_HEIGHT_H;
            table.ColumnHeadAlwaysVisible = true;
            // Six columns: set value, input, not-tapped output, tapped output, tapped displacement
            // and error.
            table.AddColumn(string.Format("{0}\n{1}", StringsManager.GetString("Setpoint"), _uut.InputRange.UnitName), 130);
            table.AddColumn(string.Format("{0}\n{1}", StringsManager.GetString("Task_Input"), _uut.InputRange.UnitName), 140);
            table.AddColumn(string.Format("{0}\n{1}", StringsManager.GetString("Task_NotTapped"), _uut.OutputRange.UnitName), 140);
            table.AddColumn(string.Format("{0}\n{1}", StringsManager.GetString("Task_Tapped"), _uut.OutputRange.UnitName), 140);
            table.AddColumn(string.Format("{0}\n{1}", StringsManager.GetString("Task_TappedDisplacement"), _uut.OutputRange.UnitName), 140);
            table.AddColumn(string.Format("{0}\n{1}", StringsManager.GetString("Task_Error"), _uut.TError.GetTErrorUnitName()), 140);

            TResultProcessPointList pps = _resultInfo.ResultData.ProcessPointList;
            for (int i = 0; i < pps.Count; i++)
            {
                TableRow row = table.AddRow(30, string.Format("{0} {1}", StringsManager.GetString("Task_Repeat"), i + 1));
                // The repeat title is merged over one row and all six columns.
                table.MergeCells(row[0], 1, 6);
                table.SetRowText(row.Number, null, null, Color.Empty, ThemesManager.Theme.ListDarkBackClr);

                foreach (var pp in pps[i])
                {
                    if (pp.ReadingCount > 1 && pp.InputProcessValue != null && pp.OutputProcessValue != null)
                    {
                        // The fourth field is the first reading of OutputSecondProcessValue, shown
                        // under the tapped column.
                        row = table.AddRow(pp.SetValue.ToString(),
                                           pp.InputProcessValue[0].ToString(),
                                           pp.OutputProcessValue[0].ToString(),
                                           pp.OutputSecondProcessValue[0].ToString());

                        for (int j = 1; j < pp.ReadingCount; j++)
                        {
                            table.AddRow(string.Empty,
                                         j < pp.InputProcessValue.Count ? pp.InputProcessValue[j].ToString() : string.Empty,
                                         j < pp.OutputProcessValue.Count ? pp.OutputProcessValue[j].ToString() : string.Empty,
                                         j < pp.OutputSecondProcessValue.Count ? pp.OutputSecondProcessValue[j].ToString() : string.Empty);
                        }
                        // The set value, displacement and error cells are merged down over the
                        // reading rows; the three reading columns stay one value per row.
                        table.MergeCells(row[0], pp.ReadingCount, 1);
                        table.MergeCells(row[4], pp.ReadingCount, 1);
                        table.MergeCells(row[5], pp.ReadingCount, 1);
                    }
                    else
                    {
                        row = table.AddRow(pp.SetValue.ToString(), pp.InputValue.ToString(), pp.OutputValue.ToString(), pp.OutputSecondValue.ToString());
                    }
                    // The tolerance depends only on _uut, so every point gets the same value here.
                    TValue tappingError = TErrorCalculation.GetTappingDisplacementTolerance(_uut);
                    TValue tappedError = pp.GetTappedDisplacement();

                    // A point's displacement cell is drawn in the alarm color when it is greater
                    // than the device tolerance.
                    table.SetCellText(row.Number, 4, tappedError.ToString(), tappedError > tappingError ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);

                    // Every tapping path passes true here, while the typical panels call
                    // GetErrorResult with the device only.
                    var error = pp.GetErrorResult(_uut, true);
                    table.SetCellText(row.Number, 5, error.RealErrorTextWithoutUnit, error.IsOver ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);
                }
            }
        }
        /// <summary>
        /// 初始化 graph 分頁內容 (如果有Tapped量測的內容)
        /// </summary>
        private void InitialTappingGraphPanel()
        {
            // Same position and size as the tapping data panel; ViewIndex shows one or the other.
            _graphPnl.Size = new Size(550, 5 * ROW_HEIGHT - 20);
            _graphPnl.Location = new Point(125, 430);
            _graphPnl.Parent = this;
            _graphPnl.SuspendLayout();
            int row = 0;
            TResultProcessPointList pps = _resultInfo.ResultData.ProcessPointList;
            for (int i = 0; i < pps.Count; i++)
            {
                ucLabel title = new ucLabel();
                title.Location = new Point(0, row);
                title.Size = new Size(550, 30);
                title.Transparent = false;
                title.Parent = _graphPnl;
                title.BackColor = ThemesManager.Theme.ListDarkBackClr;

                title.Text = string.Format("{0} {1}", StringsManager.GetString("Task_Repeat"), i + 1);
                row += title.Height;

                ucErrorGraph graph = new ucErrorGraph();
                graph.Size = new Size(550, 260);
                graph.Location = new Point(0, row);
                graph.IsForwardingClickToParent = true;
                graph.Parent = _graphPnl;
                row += graph.Height;

                foreach (var pp in pps[i])
                {
                    // Plotted the same way as the typical graph, but with the error from
                    // GetErrorResult(_uut, true).
                    graph.AddErrorGraphPoint(pp.GetErrorResult(_uut, true).RealError,
                        TErrorCalculation.GetInputValuePercent(_uut.InputRange, pp.InputValue), pp.ProcessDirection);
                }
            }
            _graphPnl.SetScrollInfo(new SCROLLINFO(0, _graphPnl.Height, 0, row));
            _graphPnl.ResumeLayout(true);
        }
        /// <summary>
        /// 將 general 內容寫入至 csv 檔
        /// </summary>
        private void WriteTappingGeneralToCSV(System.Text.StringBuilder sb)
        {
            // Seven labels, the five typical ones plus tapping tolerance and tapped displacement;
            // {8} is the list separator and {7} the line break.
            sb.AppendFormat("{0}{8}{1}{8}{2}{8}{3}{8}{4}{8}{5}{8}{6}{7}",
                StringsManager.GetString("Tolerance"),
                StringsManager.GetString("MaxError"),
                StringsManager.GetString("MaxHysteresis"),
                StringsManager.GetString("ZeroError"),
                StringsManager.GetString("SpanError"),
                StringsManager.GetString("Task_TappingTolerance"),
                StringsManager.GetString("Task_TappedDisplacement"),
                CsvFormatEx.LineBreak.Symbol,
                CsvFormatEx.ListSeparator.Symbol);

            TResultProcessPointList pps = _resultInfo.ResultData.ProcessPointList;
            ErrorResult maxErr = TErrorCalculation.CalculateMaxTappedError(_uut, pps);
            ErrorResult maxHysteresis = TErrorCalculation.CalcMaxTappedHysteresis(_uut, pps);
            ErrorResult[] zsErr = TErrorCalculation.CalcTappedZeroSpanError(_uut, pps);
            TValue tappingError = TErrorCalculation.GetTappingDisplacementTolerance(_uut);
            TValue tappedError = TErrorCalculation.GetMaxTappingDisplacement(_uut, pps);

            // The tolerance and displacement fields carry the output unit appended to the number,
            // while the other numeric fields carry no unit. An illegal value gives an empty field.
            sb.AppendFormat("{0}{8}{1}{8}{2}{8}{3}{8}{4}{8}{5}{8}{6}{7}",
                CsvFormatEx.FormatNumberText(maxErr.ToleranceText),
                CsvFormatEx.FormatNumberText(maxErr.RealErrorText),
                maxHysteresis == null ? string.Empty : CsvFormatEx.FormatNumberText(maxHysteresis.RealErrorText),
                zsErr[0] == null ? string.Empty : CsvFormatEx.FormatNumberText(zsErr[0].RealErrorText),
                zsErr[1] == null ? string.Empty : CsvFormatEx.FormatNumberText(zsErr[1].RealErrorText),
                tappingError.IsIllegalValue ? "" : string.Format("{0}{1}", CsvFormatEx.FormatNumberText(tappingError.ToString()), _uut.OutputRange.UnitName),
                tappedError.IsIllegalValue ? "" : string.Format("{0}{1}", CsvFormatEx.FormatNumberText(tappedError.ToString()), _uut.OutputRange.UnitName),
                CsvFormatEx.LineBreak.Symbol,
                CsvFormatEx.ListSeparator.Symbol);
        }
        /// <summary>
        /// 將 data 內容寫入至 csv 檔
        /// </summary>
        private void WriteTappingDataToCSV(System.Text.StringBuilder sb)
        {
            // Six unit-suffixed headers; {13} is the list separator and {12} the line break.
            sb.AppendFormat("{0}({1}){13}{2}({3}){13}{4}({5}){13}{6}({7}){13}{8}({9}){13}{10}({11}){12}", 
                StringsManager.GetString("Setpoint"), _uut.InputRange.UnitName, 
                StringsManager.GetString("Task_Input"), _uut.InputRange.UnitName,
                StringsManager.GetString("Task_NotTapped"), _uut.OutputRange.UnitName,
                StringsManager.GetString("Task_Tapped"), _uut.OutputRange.UnitName,
                StringsManager.GetString("Task_TappedDisplacement"), _uut.OutputRange.UnitName,
                StringsManager.GetString("Task_Error"), _uut.TError.GetTErrorUnitName(),
                CsvFormatEx.LineBreak.Symbol,
                CsvFormatEx.ListSeparator.Symbol);

            TResultProcessPointList pps = _resultInfo.ResultData.ProcessPointList;

            for (int i = 0; i < pps.Count; i++)
            {
                foreach (var pp in pps[i])
                {
                    // Displacement and error are computed once per point and written only on the
                    // first line of a multi-reading point.
                    TValue tappedError = pp.GetTappedDisplacement();
                    var error = pp.GetErrorResult(_uut, true);
                    if (pp.ReadingCount > 1 && pp.InputProcessValue != null && pp.OutputProcessValue != null)
                    {
                        sb.AppendFormat("{0}{7}{1}{7}{2}{7}{3}{7}{4}{7}{5}{6}", 
                            CsvFormatEx.FormatNumberText(pp.SetValue.ToString()),
                            CsvFormatEx.FormatNumberText(pp.InputProcessValue[0].ToString()), 
                            CsvFormatEx.FormatNumberText(pp.OutputProcessValue[0].ToString()), 
                            CsvFormatEx.FormatNumberText(pp.OutputSecondProcessValue[0].ToString()), 
                            CsvFormatEx.FormatNumberText(tappedError.ToString()), 
                            CsvFormatEx.FormatNumberText(error.RealErrorTextWithoutUnit), 
                            CsvFormatEx.LineBreak.Symbol,
                            CsvFormatEx.ListSeparator.Symbol);
                        for (int j = 1; j < pp.ReadingCount; j++)
                        {
                            // Continuation lines fill only the three reading fields and leave the
                            // other three empty, keeping six fields per line.
                            sb.AppendFormat("{0}{7}{1}{7}{2}{7}{3}{7}{4}{7}{5}{6}",
                                string.Empty,
                                j < pp.InputProcessValue.Count ? CsvFormatEx.FormatNumberText(pp.InputProcessValue[j].ToString()) : string.Empty,
                                j < pp.OutputProcessValue.Count ? CsvFormatEx.FormatNumberText(pp.OutputProcessValue[j].ToString()) : string.Empty,
                                j < pp.OutputSecondProcessValue.Count ? CsvFormatEx.FormatNumberText(pp.OutputSecondProcessValue[j].ToString()) : string.Empty,
                                string.Empty,  string.Empty,
                                CsvFormatEx.LineBreak.Symbol,
                                    CsvFormatEx.ListSeparator.Symbol);
                        }
                    }
                    else
                    {
                        // A single-reading point writes the point-level values, including
                        // OutputSecondValue as the tapped output.
                        sb.AppendFormat("{0}{7}{1}{7}{2}{7}{3}{7}{4}{7}{5}{6}", 
                            CsvFormatEx.FormatNumberText(pp.SetValue.ToString()),
                            CsvFormatEx.FormatNumberText(pp.InputValue.ToString()), 
                            CsvFormatEx.FormatNumberText(pp.OutputValue.ToString()), 
                            CsvFormatEx.FormatNumberText(pp.OutputSecondValue.ToString()),
                            CsvFormatEx.FormatNumberText(tappedError.ToString()),
                            CsvFormatEx.FormatNumberText(error.RealErrorTextWithoutUnit), 
                            CsvFormatEx.LineBreak.Symbol,
                            CsvFormatEx.ListSeparator.Symbol);
                    }
                }
            }
        }

        /// <summary>
        /// 初始化 switch 分頁內容
        /// </summary>
        private void InitialSwitchPanel()
        {
            #region 初始化整個 Panel
            // The switch panel also starts at y 190 and is 180 + 290 = 470 high. It holds a
            // summary table above a readings table and ends at y 660.
            _switchPnl.Location = new Point(125, 190);
            _switchPnl.Size = new Size(550, 180 + 290);
            _switchPnl.Parent = this;
            #endregion

            #region Panel1
            ucTable table1 = new ucTable();
            table1.Size = new Size(550, 180);
            table1.Location = new Point(0, 0);
            table1.Parent = _switchPnl;
            table1.PaddingTop = 0;
            table1.ColumnHeadHeight = 0;
            table1.ColumnHeadAlwaysVisible = false;
            // Four columns, 130 + 140 + 150 + 130 = 550 pixels, for label, value, label, value.
            table1.AddColumn(string.Empty, 130);
            table1.AddColumn(string.Empty, 140);
            table1.AddColumn(string.Empty, 150);
            table1.AddColumn(string.Empty, 130);

            // contactLists[0] is read without a count check, so a switch result must contain at
            // least one contact point list.
            List<TResultContactPointList> contactLists = _resultInfo.ResultData.ContactPointLists;
            string unitName = _uut.InputRange.UnitName;

            TValue spValue = contactLists[0].GetSetpointValue();
            SwitchSetActionType setType = (_uut as PressureSwitch).SetActionType;

            // rows becomes the largest Count of any contact list and is at least 1. For lists of 3
            // and 5 points it is 5.
            int rows = 1;
            foreach (var list in contactLists)
            {
                if (rows < list.Count)
                    rows = list.Count;
            }

            double deadbandMin = (_uut as PressureSwitch).DeadbandMin;
            double deadbandMax = (_uut as PressureSwitch).DeadbandMax;
            double switchRpeat;

            // When the set action is Open, the open value is the average switching value in the
            // Off state and the close value is the average in the On state; for the other action
            // type the two states swap.
            TValue openVal = contactLists[0].GetSwitchingValueAvg(setType == SwitchSetActionType.Open ? SwitchStatus.Off : SwitchStatus.On, out switchRpeat);
            // Both calls write switchRpeat, so after this call it holds the value from the
            // closeVal call, which is what the repeatability calculation receives.
            TValue closeVal = contactLists[0].GetSwitchingValueAvg(setType == SwitchSetActionType.Open ? SwitchStatus.On : SwitchStatus.Off, out switchRpeat);

            // The set point deviation is computed from the setpoint and the averaged close value.
            ErrorResult spError = TErrorCalculation.CalculateSwitchSetPointDiviationError(_uut, spValue, closeVal);
            // Repeatability is computed only when some list has more than one point; otherwise
            // rpError is null and its cell stays blank.
            ErrorResult rpError = (rows > 1) ? TErrorCalculation.CalculateSwitchRepeatability(_uut, spValue, switchRpeat) : null;

            // The differential gap is the absolute distance between the close and open averages,
            // kept at the close value's decimals. For close 5.2 and open 4.7 it is 0.5.
            TValue db = new TValue(Math.Abs(closeVal - openVal), closeVal.Decimals);
            double dbError = 0;
            // dbError is how far the gap lies outside [DeadbandMin, DeadbandMax], and it stays 0
            // inside that range. With min 0.5 and max 1.0, a gap of 1.3 gives 0.3 and a gap of 0.4
            // gives 0.1.
            if (db < deadbandMin)
                dbError = Math.Abs(deadbandMin - db);
            else if (db > deadbandMax)
                dbError = Math.Abs(db - deadbandMax);

            TableRow row = table1.AddRow(ROW_HEIGHT_H, new string[] {
                StringsManager.GetString("Tolerance"),
                "", "",""
            });
            table1.MergeCells(row[1], 1, 3);
            table1.SetCellText(row.Number, 1, spError.ToleranceText);

            row = table1.AddRow(ROW_HEIGHT_H, new string[] {
                StringsManager.GetString("SetPointDeviation"),
                "", StringsManager.GetString("Repeatability"),""
            });
            table1.SetCellText(row.Number, 1, spError.RealErrorText, spError.IsOver ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);
            table1.SetCellText(row.Number, 3, rpError == null ? string.Empty : rpError.RealErrorText, rpError != null && rpError.IsOver ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);


            row = table1.AddRow(ROW_HEIGHT_H, new string[] {
                StringsManager.GetString("DifferentialGap"),
                "", StringsManager.GetString("DifferentialGapError"),""
            });
            // Both gap cells turn to the alarm color whenever dbError is above zero. The error
            // text is formatted to the gap's decimals.
            table1.SetCellText(row.Number, 1, db.ToString(), dbError > 0 ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);
            table1.SetCellText(row.Number, 3, TextConverter.Format(dbError, db.Decimals), dbError > 0 ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);
            #endregion

            #region Panel2
            ucTable table2 = new ucTable();
            table2.Location = new Point(0, 180);
            table2.Size = new Size(550, 290);
            table2.Parent = _switchPnl;
            table2.PaddingTop = 0;
            table2.ColumnHeadHeight = 0;
            table2.ColumnHeadAlwaysVisible = false;
            // Three columns, 180 + 185 + 185 = 550 pixels: repeat number, action point and reset
            // point.
            table2.AddColumn(string.Empty, 180);
            table2.AddColumn(string.Empty, 185);
            table2.AddColumn(string.Empty, 185);

            row = table2.AddRow(ROW_HEIGHT_H, new string[] {
                StringsManager.GetString("Setpoint"),
                string.Format("{0}\n{1}", spValue.ToString(), unitName)
            });
            // The setpoint value, with its unit on a second line, is merged over the two value
            // columns.
            table2.MergeCells(row[1], 1, 2);

            row = table2.AddRow(ROW_HEIGHT_H, new string[] {
                StringsManager.GetString("Task_Repeat"), 
                string.Format("{0}\n{1}", StringsManager.GetString("Switch_ActionPoint"), unitName), 
                string.Format("{0}\n{1}", StringsManager.GetString("Switch_ResetPoint"), unitName)
            });
            // startRow records the table row number of the first repeat row, so repeat j is
            // addressed as startRow + j below.
            int startRow = 0;
            for (int i = 0; i < rows; i++)
            {
                row = table2.AddRow(ROW_HEIGHT, (i + 1).ToString());
                if (i == 0)
                    startRow = row.Number;
            }

            // columnType stays 1, so every contact list writes into columns 1 and 2. Where a later
            // list has a point at the same index, its value replaces the earlier one.
            int columnType = 1;
            foreach (TResultContactPointList cl in contactLists)
            {
                for (int j = 0; j < rows; j++)
                {
                    // The indexer takes a position and a switch state. A null result means the
                    // list has no such point, and that cell is left unchanged.
                    TResultContactPoint onPoint = cl[j, SwitchStatus.On];
                    TResultContactPoint offPoint = cl[j, SwitchStatus.Off];

                    // With set action Open, the On point goes to the action column and the Off
                    // point to the reset column; for the other action type the columns swap.
                    if (onPoint != null) table2.SetCellText(startRow + j, (setType == SwitchSetActionType.Open) ? (columnType) : (columnType + 1), onPoint.ActionValue.ToString());
                    if (offPoint != null) table2.SetCellText(startRow + j, (setType == SwitchSetActionType.Open) ? (columnType + 1) : (columnType), offPoint.ActionValue.ToString());
                }
            }
            #endregion
        }
        /// <summary>
        /// 將 switch 內容寫入至 csv 檔
        /// </summary>
        private void WriteSwitchToCSV(System.Text.StringBuilder sb)
        {
            // Recomputes the same figures as InitialSwitchPanel, then writes a summary header and
            // values line followed by a readings block.
            List<TResultContactPointList> contactLists = _resultInfo.ResultData.ContactPointLists;
            string unitName = _uut.InputRange.UnitName;

            TValue spValue = contactLists[0].GetSetpointValue();
            SwitchSetActionType setType = (_uut as PressureSwitch).SetActionType;

            int rows = 1;
            foreach (var list in contactLists)
            {
                if (rows < list.Count)
                    rows = list.Count;
            }

            double deadbandMin = (_uut as PressureSwitch).DeadbandMin;
            double deadbandMax = (_uut as PressureSwitch).DeadbandMax;
            double switchRpeat;

            // As in the panel, switchRpeat ends up holding the value from the closeVal call.
            TValue openVal = contactLists[0].GetSwitchingValueAvg(setType == SwitchSetActionType.Open ? SwitchStatus.Off : SwitchStatus.On, out switchRpeat);
            TValue closeVal = contactLists[0].GetSwitchingValueAvg(setType == SwitchSetActionType.Open ? SwitchStatus.On : SwitchStatus.Off, out switchRpeat);

            ErrorResult spError = TErrorCalculation.CalculateSwitchSetPointDiviationError(_uut, spValue, closeVal);
            ErrorResult rpError = (rows > 1) ? TErrorCalculation.CalculateSwitchRepeatability(_uut, spValue, switchRpeat) : null;

            TValue db = new TValue(Math.Abs(closeVal - openVal), closeVal.Decimals);
            double dbError = 0;
            if (db < deadbandMin)
                dbError = Math.Abs(deadbandMin - db);
            else if (db > deadbandMax)
                dbError = Math.Abs(db - deadbandMax);

            sb.AppendFormat("{0}{6}{1}{6}{2}{6}{3}{6}{4}{5}", 
                StringsManager.GetString("Tolerance"),
                StringsManager.GetString("SetPointDeviation"),
                StringsManager.GetString("Repeatability"),
                StringsManager.GetString("DifferentialGap"),
                StringsManager.GetString("DifferentialGapError"),
                CsvFormatEx.LineBreak.Symbol,
                CsvFormatEx.ListSeparator.Symbol);

            // A null rpError gives an empty field, so the values line keeps five fields matching
            // the header.
            sb.AppendFormat("{0}{6}{1}{6}{2}{6}{3}{6}{4}{5}", 
                CsvFormatEx.FormatNumberText(spError.ToleranceText),
                CsvFormatEx.FormatNumberText(spError.RealErrorText),
                rpError == null ? string.Empty : CsvFormatEx.FormatNumberText(rpError.RealErrorText),
                CsvFormatEx.FormatNumberText(db.ToString()),
                CsvFormatEx.FormatNumberText(TextConverter.Format(dbError, db.Decimals)),
                CsvFormatEx.LineBreak.Symbol,
                CsvFormatEx.ListSeparator.Symbol);

            #region Panel2
            sb.AppendFormat("{0}{4}{1}{4}{2}{3}",
                StringsManager.GetString("Task_Repeat"),
                StringsManager.GetString("Switch_ActionPoint"),
                StringsManager.GetString("Switch_ResetPoint"),
                CsvFormatEx.LineBreak.Symbol,
                CsvFormatEx.ListSeparator.Symbol);

            // One builder per repeat row lets every contact list append its fields to each row
            // before the rows are written out in order.
            System.Text.StringBuilder[] sbArray = new System.Text.StringBuilder[rows];
            
            for (int i = 0; i < rows; i++)
            {
                if(sbArray[i] == null)
                    sbArray[i] = new System.Text.StringBuilder();

                // Each row begins with its one-based repeat number.
                sbArray[i].AppendFormat("{0}", (i + 1).ToString());
            }
            
            // Each contact list appends a separator, its action value, a separator and its reset
            // value to every row. With two lists, row 1 reads 1, a1, r1, a2, r2, unlike the screen
            // table, which shows one pair.
            foreach (TResultContactPointList cl in contactLists)
            {
                for (int j = 0; j < rows; j++)
                {
                    // The state is chosen so that onPoint is the action point: On for set action
                    // Open, Off otherwise. A missing point gives an empty field.
                    TResultContactPoint onPoint = cl[j, setType == SwitchSetActionType.Open ? SwitchStatus.On : SwitchStatus.Off];
                    TResultContactPoint offPoint = cl[j, setType == SwitchSetActionType.Open ? SwitchStatus.Off : SwitchStatus.On];

                    sbArray[j].AppendFormat("{2}{0}{2}{1}", onPoint != null ? CsvFormatEx.FormatNumberText(onPoint.ActionValue.ToString()) : string.Empty
                        , offPoint != null ? CsvFormatEx.FormatNumberText(offPoint.ActionValue.ToString()) : string.Empty
                        , CsvFormatEx.ListSeparator.Symbol);
                }                
            }

            // The per-row builders are written in repeat order, each ended by the configured line
            // break.
            for (int i = 0; i < rows; i++)
            {
                sb.AppendFormat("{0}{1}", sbArray[i].ToString(), CsvFormatEx.LineBreak.Symbol);
            }
            #endregion            
        }

        /// <summary>
        /// 將測試結果寫入至 csv 檔
        /// </summary>
        private void WriteToCSV(string filePath)
        {
            // Builds the whole export in a StringBuilder and writes it once to filePath. The
            // append flag is false, so an existing file is replaced.
            System.IO.StreamWriter sw = null;
            // With a dot decimal symbol, the file is UTF-8, with or without a byte order mark per
            // SystemSettings.CSVWithBOM. With any other decimal symbol it is written as UTF-16
            // through UnicodeEncoding.
            if (CsvFormatEx.DecimalSymbol.AsciiIndex == iSymbolInfo.SIDot.AsciiIndex)
                sw = new System.IO.StreamWriter(filePath, false, new System.Text.UTF8Encoding(SystemSettings.CSVWithBOM));
            else
                sw = new System.IO.StreamWriter(filePath, false, new System.Text.UnicodeEncoding());

            sw.AutoFlush = true;

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // The general information header: serial number, category, operator, execution time,
            // ambient temperature and humidity.
            sb.AppendFormat("{0}{7}{1}{7}{2}{7}{3}{7}{4}{7}{5}{6}", 
                StringsManager.GetString("SN"), 
                StringsManager.GetString("Task_Category"),
                StringsManager.GetString("Operator"), 
                StringsManager.GetString("ExecuteTime"),
                StringsManager.GetString("AmbientTemperature"), 
                StringsManager.GetString("Humidity"),
                CsvFormatEx.LineBreak.Symbol,
                CsvFormatEx.ListSeparator.Symbol);

            // Temperature and its unit share one field ({4}{5} with no separator), and humidity
            // gets a literal %RH suffix. The time is formatted with a space between date and time.
            sb.AppendFormat("{0}{8}{1}{8}{2}{8}{3}{8}{4}{5}{8}{6}%RH{7}",
                _uut.SN, DocumentHelper.GetCategoryName(_uut.InstrumentCategory),
                _resultInfo.Operator, DateTimeEx.ToDateTimeString(_resultInfo.ExecuteDateTime, " "),
                CsvFormatEx.FormatNumber(_resultInfo.Temperature), _resultInfo.TemperatureUnit,
                CsvFormatEx.FormatNumber(_resultInfo.Humidity),
                CsvFormatEx.LineBreak.Symbol,
                CsvFormatEx.ListSeparator.Symbol);

            // The input standards block is written only when at least one input standard exists.
            // Its header line carries the block label in the first field, and each standard line
            // puts a dash there instead.
            if (_resultInfo.InputStandards != null && _resultInfo.InputStandards.Length > 0)
            {
                sb.AppendFormat("{0}{7}{1}{7}{2}{7}{3}{7}{4}{7}{5}{6}",
                    StringsManager.GetString("UUT_InputStandard"),
                    StringsManager.GetString("Model"),
                    StringsManager.GetString("SN"),
                    StringsManager.GetString("Version"),
                    StringsManager.GetString("Range"),
                    StringsManager.GetString("Accuracy"),
                    CsvFormatEx.LineBreak.Symbol,
                    CsvFormatEx.ListSeparator.Symbol);
                for (int i = 0; i < _resultInfo.InputStandards.Length; i++)
                {
                    sb.AppendFormat("{0}{7}{1}{7}{2}{7}{3}{7}{4}{7}{5}{6}",
                        "-", _resultInfo.InputStandards[i].ModuleModel, 
                        _resultInfo.InputStandards[i].ModuleSN, 
                        _resultInfo.InputStandards[i].ModuleVersion,
                        _resultInfo.InputStandards[i].ModuleRange, 
                        _resultInfo.InputStandards[i].ModuleAccuracy, 
                        CsvFormatEx.LineBreak.Symbol,
                        CsvFormatEx.ListSeparator.Symbol);
                }
            }
            // The output standards block follows the same rules as the input block.
            if (_resultInfo.OutputStandards != null && _resultInfo.OutputStandards.Length > 0)
            {
                sb.AppendFormat("{0}{7}{1}{7}{2}{7}{3}{7}{4}{7}{5}{6}",
                    StringsManager.GetString("UUT_OutputStandard"),
                    StringsManager.GetString("Model"), 
                    StringsManager.GetString("SN"), 
                    StringsManager.GetString("Version"),
                    StringsManager.GetString("Range"), 
                    StringsManager.GetString("Accuracy"),
                    CsvFormatEx.LineBreak.Symbol,
                    CsvFormatEx.ListSeparator.Symbol);
                for (int i = 0; i < _resultInfo.OutputStandards.Length; i++)
                {
                    sb.AppendFormat("{0}{7}{1}{7}{2}{7}{3}{7}{4}{7}{5}{6}",
                        "-", _resultInfo.OutputStandards[i].ModuleModel, 
                        _resultInfo.OutputStandards[i].ModuleSN, 
                        _resultInfo.OutputStandards[i].ModuleVersion,
                        _resultInfo.OutputStandards[i].ModuleRange, 
                        _resultInfo.OutputStandards[i].ModuleAccuracy,
                        CsvFormatEx.LineBreak.Symbol,
                        CsvFormatEx.ListSeparator.Symbol);
                }
            }

            // This branch matches the constructor's, so the exported sections are those of the
            // layout shown on screen.
            if (_uut is PressureSwitch)
            {
                WriteSwitchToCSV(sb);
            }
            else
            {
                if (_resultInfo.TestInfo.ProcessSetting is TDialGaugeProcessTestSettings && ((TDialGaugeProcessTestSettings)_resultInfo.TestInfo.ProcessSetting).TapEnable)
                {
                    WriteTappingGeneralToCSV(sb);
                    WriteTappingDataToCSV(sb);
                }
                else
                {
                    WriteTypicalGeneralToCSV(sb);
                    WriteTypicalDataToCSV(sb);
                }
            }

            // WriteLine adds one more line terminator after the last CSV line break; Flush and
            // Close then push out and release the stream.
            sw.WriteLine(sb.ToString());
            sw.Flush();
            sw.Close();
        }
        #endregion

        #region Event Handler
        private void btnBack_Tapped(object sender, EventArgs e)
        {
            // Setting DialogResult on a modal form closes it with Cancel.
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }
        /// <summary>
        /// Builds the popup menu items for this device, shows the shared MenuForm and acts on the
        /// chosen function code when it reports a result.
        /// </summary>
        private void btnMenu_Tapped(object sender, EventArgs e)
        {
            List<PopMenuItem> items = null;
            // Switch results have a single view, so their menu leaves out the change-view item.
            // The third argument of each item is the function code handled in the switch below.
            if (_uut is PressureSwitch)
            {
                items = new List<PopMenuItem>
                {                    
                    new PopMenuItem("Menu_Delete", VALDENOR.Resources.ImagesManager.Control.Menu.OK, 1),
                    new PopMenuItem("Menu_Export", VALDENOR.Resources.ImagesManager.Control.Menu.Export, 2)
                };
            }
            else
            {
                items = new List<PopMenuItem>
                {
                    new PopMenuItem("Menu_ChangeView", VALDENOR.Resources.ImagesManager.Control.Menu.ChangeView, 0), 
                    new PopMenuItem("Menu_Delete", VALDENOR.Resources.ImagesManager.Control.Menu.OK, 1),
                    new PopMenuItem("Menu_Export", VALDENOR.Resources.ImagesManager.Control.Menu.Export, 2)
                };
            }
            MenuForm.Entity.Initial(items);
            // The callback is assigned rather than added, so it replaces whatever handler the
            // shared menu held before.
            MenuForm.Entity.ModalessFormResult = (entity, result) =>
            {
                // A false result means no item was chosen, and nothing happens.
                if (result)
                {
                    switch (((MenuForm)entity).FuncCode)
                    {
                        case 0: //檢視格式
                            int vi = _viewIndex;
                            // The index wraps at _viewCount: with two views, 0 becomes 1 and 1
                            // becomes 0.
                            vi = (++vi < _viewCount) ? vi : 0;
                            ViewIndex = vi;
                            break;
                        case 1: //刪除
                            // Deletion goes ahead only after the user confirms with OK in the
                            // question popup.
                            if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("AskToDeleteSelectedItems"), 
                                StringsManager.GetString("Task_Title"), 
                                MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                            {
                                // OK closes the form with a result distinct from the back button's
                                // Cancel, marking a confirmed delete.
                                DialogResult = DialogResult.OK;
                            }
                            break;
                        case 2: //匯出
                            break;
                    }
                }
            };
            MenuForm.Entity.Show();
        }

        /// <summary>
        /// Title Bar 被點擊事件
        /// </summary>    
        private void titleBar_Tapped(object sender, EventArgs e)
        {
            // The static callback is optional; when none is registered, tapping the title bar does
            // nothing.
            if (ucTitleBar.OnCallControlCenter != null)
                ucTitleBar.OnCallControlCenter(this);
        }
        #endregion

        #region Override

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            // Draws the background image over the whole client area, passing Color.Black as the
            // key color, then asks the shared ArcForm to draw its bitmaps.
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, ClientRectangle, ClientRectangle, Color.Black);  // 畫背景圖
            ArcForm.Entity.DrawAllBmp();
        }
        #endregion

        #region private member
        /// <summary>
        /// 測試資訊
        /// </summary>
        private TResultInfo _resultInfo = null;
        /// <summary>
        /// 儀器
        /// </summary>
        private Instrument _uut = null;
        #endregion

        #region private Property
        /// <summary>
        /// Setting a new index shows and hides the panels: 0 shows general and data, 1 shows
        /// general and graph, and 2 hides all four. Setting the current value does nothing, and
        /// indexes outside 0 to 2 are stored but change no visibility.
        /// </summary>
        private int ViewIndex
        {
            get { return _viewIndex; }
            set
            {
                if (_viewIndex != value)
                {
                    _viewIndex = value;
                    switch (_viewIndex)
                    {
                        case 0:
                            _genaralPnl.Visible = true;
                            _dataPnl.Visible = true;
                            _graphPnl.Visible = false;

                            _switchPnl.Visible = false;
                            break;
                        case 1:
                            _genaralPnl.Visible = true;
                            _dataPnl.Visible = false;
                            _graphPnl.Visible = true;
                            _switchPnl.Visible = false;
                            break;
                        case 2:

                            _genaralPnl.Visible = false;
                            _dataPnl.Visible = false;
                            _graphPnl.Visible = false;

                            _switchPnl.Visible = false;
                            break;
                    }
                }
            }
        }
        #endregion

        #region UI members
        /// <summary>
        /// ROW_HEIGHT (50) sizes the info label, the data and graph panel heights and the switch
        /// reading rows. ROW_HEIGHT_H (60) sizes summary rows and column headers.
        /// </summary>
        private const int ROW_HEIGHT = 50;
        private const int ROW_HEIGHT_H = 60;
        #endregion

        #region private member
        /// <summary>
        /// _viewCount bounds the menu's view cycle. It stays 2 for switch results too, but their
        /// menu has no change-view item.
        /// </summary>
        private int _viewCount = 2;
        /// <summary>
        /// -1 matches no view, so the first ViewIndex assignment always applies its visibility
        /// settings.
        /// </summary>
        private int _viewIndex = -1;
        #endregion

        #region Component
        /// <summary>
        /// 關閉剩下的
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the child controls and panels go
            // through the base class disposal.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 表單設計工具產生的程式碼

        /// <summary>
        /// 此為設計工具支援所必須的方法 - 請勿使用程式碼編輯器
        /// 修改這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            titleBar = new ucTitleBar();
            btnMenu = new ucIconButton();
            btnBack = new ucIconButton();
            lblInfo = new ucLabel();
            SuspendLayout();
            // 
            // titleBar
            // 
            titleBar.Location = new Point(0, 0);
            titleBar.Name = "titleBar";
            titleBar.TabIndex = 0;
            titleBar.Title = "";
            // 
            // btnMenu
            // 
            btnMenu.Location = new Point(405, 664);
            btnMenu.Name = "btnMenu";
            btnMenu.Size = new Size(395, 136);
            btnMenu.TabIndex = 13;
            btnMenu.TransParent = false;
            btnMenu.Tapped += btnMenu_Tapped;
            // 
            // btnBack
            // 
            btnBack.Location = new Point(0, 664);
            btnBack.Name = "btnBack";
            btnBack.Size = new Size(395, 136);
            btnBack.TabIndex = 12;
            btnBack.TransParent = false;
            btnBack.Tapped += btnBack_Tapped;
            // 
            // lblInfo
            // 
            lblInfo.Alignment = Alignment.MiddleCenter;
            lblInfo.DashBorder = false;
            lblInfo.Location = new Point(125, 140);
            lblInfo.Name = "lblInfo";
            lblInfo.Size = new Size(550, ROW_HEIGHT);
            lblInfo.TabIndex = 14;
            lblInfo.TextImageRelationStyle = TextImageRelationStyle.Overlay;
            lblInfo.Transparent = false;
            // 
            // ResultInfoForm
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(800, 800);
            Controls.Add(lblInfo);
            Controls.Add(btnMenu);
            Controls.Add(btnBack);
            Controls.Add(titleBar);
            FormBorderStyle = FormBorderStyle.None;
            Name = "ResultInfoForm";
            Text = "ResultInfoForm";
            ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private ucTitleBar titleBar;
        private ucIconButton btnMenu;
        private ucIconButton btnBack;
        private ucLabel lblInfo;
        #endregion

        #region UI Members
        /// <summary>
        /// The background comes from the shared image resources and is drawn on every paint.
        /// </summary>
        private System.Drawing.Image _background = VALDENOR.Resources.ImagesManager.MainScreen.BackGround;
        /// <summary>
        /// All four panels exist from construction. Only those built for the chosen layout get this
        /// form as parent; the rest stay detached while ViewIndex still toggles their visibility.
        /// </summary>
        private ucPanel _genaralPnl = new ucPanel();
        private ucPanel _dataPnl = new ucPanel();
        private ucPanel _graphPnl = new ucPanel();
        private ucPanel _switchPnl = new ucPanel();
        #endregion
    }
}
