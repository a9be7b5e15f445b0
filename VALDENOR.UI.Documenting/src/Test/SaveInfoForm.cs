/*
 * Collects the save details for a finished test run and writes them as a result record. The
 * constructor loads temperature, unit, humidity and result type from SaveInfoSettings. The
 * operator starts empty and the date starts at the current time. Each list item opens a modeless
 * popup whose result callback changes the field and the item's tail text only when the popup
 * reports success. OK stores the four remembered values back to SaveInfoSettings, then Save builds
 * the standards and point data from the run and adds the record; Cancel only sets the dialog
 * result.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Documenting.Base;
using VALDENOR.Documenting.Common;
using VALDENOR.Documenting.DataAccess;
using VALDENOR.Resources;
using VALDENOR.UI.Components;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;
using SelreFen.Application.Core;
using SelreFen.Conversion;

namespace VALDENOR.UI.Documenting.Test
{
    /// <summary>
    /// 保存测试结果：填写操作员、执行日期、结果类型（校前/校后）与环境条件，确认后把结果
    /// 写入结果表（ResultTableManager.Add），环境条件与结果类型记入 SaveInfoSettings 作为下次的默认值。
    /// </summary>
    public class SaveInfoForm : ucForm
    {
        private ucTitleBar titleBar;
        private ucButton btnOK;
        private ucButton btnCancel;
        private ucPanel pnl;
        /// <summary>
        /// The six list items are built by AddItem in InitializeComponent, not as designer
        /// controls, and are stacked 80 pixels apart in the scrolling panel.
        /// </summary>
        private ucListItem liOperator;
        private ucListItem liDate;
        private ucListItem liResultType;
        private ucListItem liTemperature;
        private ucListItem liTempUnit;
        private ucListItem liHumidity;

        private Image _background = ImagesManager.MainScreen.BackGround;
        /// <summary>
        /// The run whose channels, task and result points Save turns into the record.
        /// </summary>
        private TRunningInfo _runningInfo;
        private bool _isPassed;

        /// <summary>
        /// Not loaded from or written to SaveInfoSettings, so every opening starts with no operator
        /// until the keypad sets one.
        /// </summary>
        private string _operator = string.Empty;
        /// <summary>
        /// Taken when the form is built and never persisted; only the date popup changes it.
        /// </summary>
        private DateTime _executeDate = DateTime.Now;
        private ResultType _resultType = ResultType.AsFound;
        private double _temperature;
        /// <summary>
        /// Kept as Celsius when the stored unit id does not resolve to a temperature unit.
        /// </summary>
        private TemperatureUnit _temUnit = TemperatureUnit.C;
        private double _humidity;

        public SaveInfoForm(TRunningInfo runningInfo, bool isPassed)
        {
            InitializeComponent();
            _runningInfo = runningInfo;
            _isPassed = isPassed;

            // Layout is suspended while titles, images and tail texts are filled, and resumed at
            // the end without forcing a layout pass.
            SuspendLayout();
            titleBar.Title = StringsManager.GetString("Save");
            // Tapping the title bar hands this form to the shared control-center callback, if one
            // is set.
            titleBar.Tapped += delegate(object sender, EventArgs e)
            {
                if (ucTitleBar.OnCallControlCenter != null)
                    ucTitleBar.OnCallControlCenter(this);
            };
            pnl.BackColor = ThemesManager.Theme.MainScreenBackColor;
            btnCancel.Image = ImagesManager.Control.Cancel;
            btnCancel.ActiveImage = ImagesManager.Control.Cancel_Active;
            btnOK.Image = ImagesManager.Control.Ok;
            btnOK.ActiveImage = ImagesManager.Control.Ok_Active;

            // Rounded to two decimals for display, e.g. a stored 23.456 becomes 23.46.
            _temperature = Math.Round(SaveInfoSettings.Temperature, 2);
            // The as-cast gives null for an unknown id or a non-temperature unit, and the default
            // Celsius then stays.
            TemperatureUnit unit = Units.GetUnitById(SaveInfoSettings.TemUnitID) as TemperatureUnit;
            if (unit != null)
                _temUnit = unit;
            _humidity = SaveInfoSettings.Humidity;
            // Any stored value other than AsLeft's number, including an unset one, falls back to
            // AsFound.
            _resultType = SaveInfoSettings.SaveType == (int)ResultType.AsLeft ? ResultType.AsLeft : ResultType.AsFound;

            liDate.TailText = ((DateTimeEx)_executeDate).ToDateString();
            liResultType.TailText = StringsManager.GetString(_resultType.ToString());
            liTemperature.TailText = TextConverter.Format(_temperature, 2);
            liTempUnit.TailText = _temUnit.Name;
            liHumidity.TailText = string.Format("{0}%RH", TextConverter.Format(_humidity, 2));
            ResumeLayout(false);
        }

        private void liOperator_Tapped(object sender, EventArgs e)
        {
            KeypadBox form = new KeypadBox(true, false);
            form.Title = liOperator.HeadText;
            form.PadText = liOperator.TailText;
            // Up to 20 characters; an empty entry is accepted, so the operator can be cleared
            // again.
            form.MaxLength = 20;
            form.IsEmptyable = true;
            // The popup is modeless, so this callback runs later; a cancelled popup leaves the
            // operator unchanged.
            form.ModalessFormResult = delegate(object entity, bool result)
            {
                if (result)
                {
                    _operator = (entity as KeypadBox).PadText;
                    liOperator.TailText = _operator;
                }
            };
            form.Show();
        }

        private void liDate_Tapped(object sender, EventArgs e)
        {
            EditDateForm form = new EditDateForm((DateTimeEx)_executeDate, false);
            form.ModalessFormResult = delegate(object entity, bool result)
            {
                if (result)
                {
                    _executeDate = (entity as EditDateForm).CurrentDate;
                    liDate.TailText = ((DateTimeEx)_executeDate).ToDateString();
                }
            };
            form.Show();
        }

        private void liResultType_Tapped(object sender, EventArgs e)
        {
            RadioListItem[] items = new RadioListItem[]
            {
                new RadioListItem(StringsManager.GetString(ResultType.AsFound.ToString()), (int)ResultType.AsFound),
                new RadioListItem(StringsManager.GetString(ResultType.AsLeft.ToString()), (int)ResultType.AsLeft),
            };
            RadioListForm form = new RadioListForm(liResultType.HeadText, items);
            form.ModalessFormResult = delegate(object entity, bool result)
            {
                if (result)
                {
                    // The selected position is compared with AsLeft's numeric value; any other
                    // position, including no selection, gives AsFound.
                    _resultType = (entity as RadioListForm).SelectedIndex == (int)ResultType.AsLeft ? ResultType.AsLeft : ResultType.AsFound;
                    liResultType.TailText = StringsManager.GetString(_resultType.ToString());
                }
            };
            form.Show();
        }

        private void liTemperature_Tapped(object sender, EventArgs e)
        {
            NumericBox form = new NumericBox();
            form.Title = liTemperature.HeadText;
            // The popup opens with the same two-decimal value that the list item shows.
            form.Value = Math.Round(_temperature, 2);
            form.ModalessFormResult = delegate(object entity, bool result)
            {
                if (result)
                {
                    _temperature = (entity as NumericBox).Value;
                    liTemperature.TailText = TextConverter.Format(_temperature, 2);
                }
            };
            form.Show();
        }

        private void liTempUnit_Tapped(object sender, EventArgs e)
        {
            // Each item's value is its position in this array, which the callback uses to index
            // back into it.
            TemperatureUnit[] units = new TemperatureUnit[] { TemperatureUnit.C, TemperatureUnit.F, TemperatureUnit.K };
            RadioListItem[] items = new RadioListItem[units.Length];
            for (int i = 0; i < units.Length; i++)
                items[i] = new RadioListItem(units[i].Name, i);
            RadioListForm form = new RadioListForm(liTempUnit.HeadText, items);
            form.ModalessFormResult = delegate(object entity, bool result)
            {
                // The index is read before the result is checked; the range test also rejects a
                // negative index when nothing is selected.
                int index = (entity as RadioListForm).SelectedIndex;
                if (result && index >= 0 && index < units.Length)
                {
                    // The value is converted, e.g. 25 in C becomes 77 in F.
                    _temperature = Unit.Convert(_temperature, _temUnit, units[index]);
                    // The unit changes only after the conversion, because Unit.Convert needs the
                    // old unit as its source.
                    _temUnit = units[index];
                    liTemperature.TailText = TextConverter.Format(_temperature, 2);
                    liTempUnit.TailText = _temUnit.Name;
                }
            };
            form.Show();
        }

        private void liHumidity_Tapped(object sender, EventArgs e)
        {
            NumericBox form = new NumericBox();
            form.Title = liHumidity.HeadText;
            // Unlike temperature, humidity is passed to the popup without rounding.
            form.Value = _humidity;
            form.ModalessFormResult = delegate(object entity, bool result)
            {
                if (result)
                {
                    _humidity = (entity as NumericBox).Value;
                    liHumidity.TailText = string.Format("{0}%RH", TextConverter.Format(_humidity, 2));
                }
            };
            form.Show();
        }

        private void btnCancel_Tapped(object sender, EventArgs e)
        {
            // Nothing is saved and SaveInfoSettings stays as it was.
            DialogResult = DialogResult.Cancel;
        }

        private void btnOK_Tapped(object sender, EventArgs e)
        {
            // Writing these first makes the next form open with them as defaults; operator and
            // date are not kept.
            SaveInfoSettings.Temperature = _temperature;
            SaveInfoSettings.TemUnitID = _temUnit.Id;
            SaveInfoSettings.Humidity = _humidity;
            SaveInfoSettings.SaveType = (int)_resultType;

            // The returned record is not used here.
            Save(_runningInfo, _isPassed, _resultType, _operator, _executeDate, _temperature, _temUnit, _humidity);
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Writes the run's results with the given details to the result table. Indication
        /// channels (read by the operator) are not recorded as standards.
        /// </summary>
        private static TResultInfo Save(TRunningInfo runningInfo, bool isPassed, ResultType resultType, string executePerson,
            DateTime executeDate, double temperature, TemperatureUnit temUnit, double humidity)
        {
            // Input holds at most one standard and output at most two; a missing channel is
            // skipped.
            List<TStandardInfo> inputList = new List<TStandardInfo>();
            List<TStandardInfo> outputList = new List<TStandardInfo>();
            if (runningInfo.InputCH != null && !runningInfo.InputCH.IsIndication)
                inputList.Add(TStandardInfo.GetStandard(runningInfo.InputCH));
            if (runningInfo.OutputCH != null && !runningInfo.OutputCH.IsIndication)
                outputList.Add(TStandardInfo.GetStandard(runningInfo.OutputCH));
            if (runningInfo.SecondOutputCH != null && !runningInfo.SecondOutputCH.IsIndication)
                outputList.Add(TStandardInfo.GetStandard(runningInfo.SecondOutputCH));

            // Combines the process result points with the contact result point lists built from
            // the run.
            TResultData data = new TResultData(runningInfo.ProcessRunningResultPointList.ConvertToResultPointList(),
                runningInfo.ConvertToContactResultPointLists());
            // Task ID and instrument test info come from the run's task, so runningInfo.Task and
            // its Instrument must be set.
            TResultInfo result = new TResultInfo(runningInfo.Task.ID, resultType, isPassed, executePerson, temperature, temUnit, humidity,
                runningInfo.Task.Instrument.TestInfo, inputList.ToArray(), outputList.ToArray(), data);
            // The date from the form's date field is assigned after the record is built.
            result.ExecuteDateTime = executeDate;
            ResultTableManager.Add(result);
            return result;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Draws the background image over the whole client area with black as colour key;
            // base.OnPaint is not called.
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, ClientRectangle, ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }

        /// <summary>
        /// The keyword serves both as shown head text and as localization key; each item is 550 by
        /// 80, the panel's width.
        /// </summary>
        private ucListItem AddItem(string keyword, int y, EventHandler tapped)
        {
            ucListItem item = new ucListItem();
            item.HeadText = keyword;
            item.LocalizableHeadTextKeyword = keyword;
            item.Location = new Point(0, y);
            item.Size = new Size(550, 80);
            item.Tapped += tapped;
            pnl.Controls.Add(item);
            return item;
        }

        /// <summary>
        /// The buttons share the bottom 121 pixels, Cancel left and OK right, ending at 800; the
        /// six items reach 480 of the 500-pixel panel.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new ucTitleBar();
            this.btnOK = new ucButton();
            this.btnCancel = new ucButton();
            this.pnl = new ucPanel();
            this.SuspendLayout();
            this.titleBar.Location = new Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.Title = "";
            this.btnOK.Location = new Point(400, 679);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(400, 121);
            this.btnOK.TransParent = false;
            this.btnOK.Tapped += new EventHandler(this.btnOK_Tapped);
            this.btnCancel.Location = new Point(0, 679);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(400, 121);
            this.btnCancel.TransParent = false;
            this.btnCancel.Tapped += new EventHandler(this.btnCancel_Tapped);
            this.pnl.AutoScroll = true;
            this.pnl.Location = new Point(125, 150);
            this.pnl.Name = "pnl";
            this.pnl.Size = new Size(550, 500);
            this.liOperator = AddItem("Operator", 0, this.liOperator_Tapped);
            this.liDate = AddItem("ExecuteTime", 80, this.liDate_Tapped);
            this.liResultType = AddItem("ResultType", 160, this.liResultType_Tapped);
            this.liTemperature = AddItem("AmbientTemperature", 240, this.liTemperature_Tapped);
            this.liTempUnit = AddItem("TemperatureUnit", 320, this.liTempUnit_Tapped);
            this.liHumidity = AddItem("Humidity", 400, this.liHumidity_Tapped);
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(800, 800);
            this.ControlBox = false;
            this.Controls.Add(this.pnl);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "SaveInfoForm";
            this.Text = "SaveInfoForm";
            this.ResumeLayout(false);
        }
    }
}
