/*
 * A touch-style form collects the settings for a new pressure-switch task: pressure type, range,
 * setpoint, set action, switch category and accuracy. The static constructor loads one shared
 * settings profile, and the instance constructor seeds the working fields and row texts from it.
 * Each row's tap or option handler edits one working field and refreshes that row's tail text. A
 * range edit reaches RangeRefresh, which converts and clamps the dependent values. NewAndEdit
 * turns the fields into a PressureSwitch wrapped in a TTask, then writes them back to the profile
 * and saves it, so the next form opens with the last values used.
 */
using VALDENOR.Documenting;
using VALDENOR.Documenting.Base;
using VALDENOR.Documenting.Common;
using VALDENOR.Documenting.Error;
using VALDENOR.Documenting.Instruments;
using VALDENOR.Documenting.Search;
using VALDENOR.Module.Base;
using VALDENOR.Module.Channels;
using VALDENOR.Module.Common;
using VALDENOR.Module.Pressure;
using VALDENOR.Resources;
using VALDENOR.UI.Components;
using VALDENOR.Windows.Controls;
using System;
using System.Drawing;
using System.Windows.Forms;
using SelreFen.Application.Core;
using SelreFen.Conversion;

namespace VALDENOR.UI.QuickTest.Creation
{
    public class SwitchInfoForm : DeviceInfoForm
    {
        /// <summary>
        /// Runs once per type, before first use, so every instance shares the same loaded profile
        /// in _settings, and saves made by one instance are seen by later ones.
        /// </summary>
        static SwitchInfoForm()
        {
            _settings = SwitchSettings.SwitchSettingsProfile;
            _settings.Load();
        }

        #region Variables

        private ucListOptionsItem liPType = null;
        private ucListItem liRange = null;
        private ucListItem liSetpoint = null;
        private ucListItem liSwitchCategory = null;
        private ucListOptionsItem liSwitchType = null;
        private ucListItem liAccuracy = null;
        private static SwitchSettings _settings;

        /// <summary>
        /// Working copies of the task values; only NewAndEdit copies them back to _settings, so
        /// closing without it leaves the profile unchanged.
        /// </summary>
        private TPressureRange _range;
        private PressureType _pressureType = PressureType.Gauge;
        private SwitchSetActionType _actionType;
        private SwitchCategory _switchCategory;
        private double _setPoint;
        private double _accuracy;
        private double _deadbandMin;
        private double _deadbandMax;

        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Constructor

        public SwitchInfoForm(string title)
            : base(title)
        {
            // The rows are stacked 80 px tall at y = 0, 80, 160, 240, 320 and 400 inside pnl, and
            // layout is suspended so they are placed in one pass.
            InitializeComponent();
            this.SuspendLayout();

            liPType = new ucListOptionsItem();
            liPType.Size = new Size(550, 80);
            liPType.Location = new Point(0, 0);
            liPType.LocalizableHeadTextKeyword = "Settings_PressureType";
            // The option order matters: the handler casts SelectedIndex straight to PressureType,
            // so index 0 must be Gauge and 1 Absolute in the enum.
            liPType.LocalizeableOptionsTextKeywords = new string[] { "PressureType_Gauge", "PressureType_Absolute" };
            liPType.Parent = pnl;
            liPType.OnOptionsSelectedChanged += liPType_OnOptionsSelectedChanged;

            liRange = new ucListItem();
            liRange.Size = new Size(550, 80);
            liRange.Location = new Point(0, 80);
            liRange.LocalizableHeadTextKeyword = "Range";
            liRange.Parent = pnl;
            liRange.Tapped += liRange_Tapped;


            liSetpoint = new ucListItem();
            liSetpoint.Size = new Size(550, 80);
            liSetpoint.Location = new Point(0, 160);
            liSetpoint.LocalizableHeadTextKeyword = "Setpoint";
            liSetpoint.Parent = pnl;
            liSetpoint.Tapped += liSetpoint_Tapped;

            liSwitchType = new ucListOptionsItem();
            liSwitchType.Size = new Size(550, 80);
            liSwitchType.Location = new Point(0, 240);
            liSwitchType.LocalizableHeadTextKeyword = "SetActionType";
            liSwitchType.LocalizeableOptionsTextKeywords = new string[] { "Open", "Closed" };
            liSwitchType.Parent = pnl;
            liSwitchType.OnOptionsSelectedChanged += liSwitchType_OnOptionsSelectedChanged;

            liSwitchCategory = new ucListItem();
            liSwitchCategory.Size = new Size(550, 80);
            liSwitchCategory.Location = new Point(0, 320);
            liSwitchCategory.LocalizableHeadTextKeyword = "Task_SwitchCategory";
            liSwitchCategory.Parent = pnl;
            liSwitchCategory.Tapped += liSwitchCategory_Tapped;

            liAccuracy = new ucListItem();
            liAccuracy.Size = new Size(550, 80);
            liAccuracy.Location = new Point(0, 400);
            liAccuracy.LocalizableHeadTextKeyword = "Accuracy";
            liAccuracy.Parent = pnl;
            liAccuracy.Tapped += liAccuracy_Tapped;

            _pressureType = _settings.PType;
            // Devices that cannot change pressure type show the row read-only but still display
            // the stored type.
            if (!IPM.Entity.IsSupportPressureTypeChange)
                liPType.ItemStyle = ListOptionsItemStyle.ReadOnly;
            var utilRange = GetInputRange(_settings, PressureUnit.kPa);
            // The initial range has open limits (double.MinValue/MaxValue), whereas a range edited
            // later takes its limits from the edited range.
            _range = new TPressureRange(string.Empty, utilRange.Digits, utilRange.LRV, utilRange.URV, double.MinValue, double.MaxValue, (PressureUnit)utilRange.Unit, _pressureType);

            _actionType = _settings.SetActionType;
            _switchCategory = _settings.SwitchCateGory;
            _setPoint = _settings.SetPoint;
            _accuracy = _settings.Accuracy;
            _deadbandMin = _settings.DeadbandMin;
            _deadbandMax = _settings.DeadbandMax;

            liPType.SelectedIndex = (int)_pressureType;
            liRange.TailText = _range.RangeTextWithoutUnit;
            liRange.TailAdditionalText = _range.UnitName;

            liSetpoint.TailText = string.Format("{0}{1}", TextConverter.Format(_setPoint, _range.Decimals, false), _range.UnitName);

            liSwitchCategory.TailText = StringsManager.GetString(_switchCategory.GetEnumDescription());

            // Maps the stored action to a row index: OpenOnIncrease shows as index 0 ("Open") and
            // any other value as 1.
            liSwitchType.SelectedIndex = _actionType == SwitchSetActionType.OpenOnIncrease ? 0 : 1;

            liAccuracy.TailText = string.Format("{0}%", TextConverter.Format(_accuracy, 3, false));
            this.ResumeLayout(false);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// The range takes the new pressure type first, so its text and unit are current before the
        /// setpoint is shifted.
        /// </summary>
        private void liPType_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            TPressureRange.SetPressureType(_range, (PressureType)liPType.SelectedIndex);

            liRange.TailText = _range.RangeTextWithoutUnit;
            liRange.TailAdditionalText = _range.UnitName;

            var presetPressureType = _pressureType;
            var currentPressureType = (PressureType)liPType.SelectedIndex;

            // Switching to Absolute adds a fixed 100 kPa, converted to the range unit and rounded
            // to its decimals, and leaving Absolute subtracts it. For example, with a kPa range, 2
            // decimals and a setpoint of 50, choosing Absolute gives 150, and going back to Gauge
            // gives 50 again.
            if (currentPressureType == PressureType.Absolute)
                _setPoint += Math.Round((double)Units.Convert(100f, PressureUnit.kPa, _range.Unit), _range.Decimals);
            else if (presetPressureType == PressureType.Absolute)
                _setPoint -= Math.Round((double)Units.Convert(100f, PressureUnit.kPa, _range.Unit), _range.Decimals);

            // The previous type must be stored only after the comparison above, because the
            // subtraction depends on it.
            _pressureType = currentPressureType;

            liSetpoint.TailText = string.Format("{0}{1}", TextConverter.Format(_setPoint, _range.Decimals, false), _range.UnitName);

        }

        private void liRange_Tapped(object sender, EventArgs e)
        {
            EditRange(_range);
        }

        /// <summary>
        /// Rebuilds _range from the edited range, keeping the form's current pressure type, then
        /// keeps the setpoint and deadbands consistent with it.
        /// </summary>
        protected override void RangeRefresh(TRange newRange)
        {
            // Captured before _range is replaced, so the conversion below knows the unit the
            // stored values are in.
            var oldUnit = _range.Unit;

            _range = new TPressureRange(string.Empty, newRange.Digits, newRange.LRV, newRange.URV, newRange.LrvLimit, newRange.UrvLimit, (PressureUnit)newRange.Unit, _pressureType);
            liRange.TailText = _range.RangeTextWithoutUnit;
            liRange.TailAdditionalText = _range.UnitName;

            // The stored values are converted only when the unit id changes. For example, going
            // from kPa to MPa turns a setpoint of 500 into 0.5.
            if (oldUnit.Id != _range.Unit.Id)
            {
                _setPoint = Math.Round(Unit.Convert(_setPoint, oldUnit, _range.Unit), _range.Digits);
                _deadbandMax = Math.Round(Unit.Convert(_deadbandMax, oldUnit, _range.Unit), _range.Decimals);
                _deadbandMin = Math.Round(Unit.Convert(_deadbandMin, oldUnit, _range.Unit), _range.Decimals);

                liSetpoint.TailText = string.Format("{0}{1}", TextConverter.Format(_setPoint, _range.Decimals, false), _range.UnitName);
            }
            // The setpoint is clamped into [LRV, URV]. For example, with a range of 0–1000 and a
            // setpoint of 1200, it becomes 1000 and the row text is updated.
            if (_setPoint > _range.URV || _setPoint < _range.LRV)
            {
                _setPoint = _setPoint > _range.URV ? _range.URV : _setPoint;
                _setPoint = _setPoint < _range.LRV ? _range.LRV : _setPoint;

                liSetpoint.TailText = string.Format("{0}{1}", TextConverter.Format(_setPoint, _range.Decimals, false), _range.UnitName);
            }
            if (_deadbandMax > _range.URV)
                _deadbandMax = _range.URV - _range.LRV;
        }

        /// <summary>
        /// Opens a numeric entry bounded by the current range. The message shows the bounds and
        /// unit, such as "(0~1000)kPa".
        /// </summary>
        private void liSetpoint_Tapped(object sender, EventArgs e)
        {
            var form = new NumericBox();
            form.LowLimit = _range.LRV;
            form.HighLimit = _range.URV;
            form.Decimals = _range.Decimals;
            form.Value = _setPoint;
            form.Title = liSetpoint.HeadText;
            form.Message = string.Format("({0}~{1}){2}", form.LowLimit, form.HighLimit, _range.UnitName);

            // The box is modeless, so the result arrives in this callback. Only a confirmed result
            // replaces the setpoint, rounded to the range decimals.
            form.ModalessFormResult = (entity, result) =>
            {
                if (result)
                {
                    _setPoint = Math.Round((entity as NumericBox).Value, _range.Decimals);
                    liSetpoint.TailText = string.Format("{0}{1}", TextConverter.Format(_setPoint, _range.Decimals, false), _range.UnitName);
                }
            };

            form.Show();
        }

        private void liSwitchType_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // The cast assumes SwitchSetActionType's numeric values follow the option order, with
            // 0 for "Open" and 1 for "Closed".
            _actionType = (SwitchSetActionType)liSwitchType.SelectedIndex;
        }

        private void liSwitchCategory_Tapped(object sender, EventArgs e)
        {
            // The list order has to match SwitchCategory's numeric values, because the chosen
            // index is cast straight back to the enum, and the current value preselects the row.
            string[] array = new string[]{
                StringsManager.GetString(SwitchCategory.PressureSwitch.GetEnumDescription()),
                StringsManager.GetString(SwitchCategory.PressureProtectionSwitch.GetEnumDescription()),
                StringsManager.GetString(SwitchCategory.PressureInterlock.GetEnumDescription())};

            var dialog = new RadioListForm(liSwitchCategory.HeadText, array, (int)_switchCategory);

            dialog.ModalessFormResult = (entity, result) =>
            {
                if (result)
                {
                    _switchCategory = (SwitchCategory)(entity as RadioListForm).SelectedIndex;
                    liSwitchCategory.TailText = StringsManager.GetString(_switchCategory.GetEnumDescription());
                }
            };

            dialog.Show();
        }

        private void liAccuracy_Tapped(object sender, EventArgs e)
        {
            // Unlike the other editors, this dialog is modal, and the using block disposes it once
            // it closes.
            using (var form = new AccuracyEditForm(StringsManager.GetString("Accuracy"), "%", PressureSwitch.AccuracyArray))
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    _accuracy = form.Accuracy;
                }
                // The text is refreshed whether or not the dialog was confirmed and is always
                // shown with 3 decimals and a "%" suffix.
                liAccuracy.TailText = string.Format("{0}%", TextConverter.Format(_accuracy, 3, false));
            }
        }

        #endregion

        #region Override

        /// <summary>
        /// Builds the PressureSwitch from the working fields. Its error model is a single
        /// span-error segment over the whole range, LRV to URV in the range unit, with the accuracy
        /// as tolerance at 3 decimals. It always returns true.
        /// </summary>
        protected override bool NewAndEdit()
        {
            TaskFuzzySearchKey key = new TaskFuzzySearchKey(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
            PressureSwitch newShift = new PressureSwitch(StringsManager.GetString("PressureSwitch"), string.Empty, string.Empty, string.Empty,
                string.Empty, string.Empty, CreationFlag.Idle, _range, new TError(ErrorDivideType.Value, ErrorCalType.Output, new System.Collections.Generic.List<SegmentError> {
                new SegmentError(ErrorType.Span,
                new SegmentInfo(_range.LRV, _range.URV, _range.Unit),
                new SpanErrorTolerance(new TValue(_accuracy, 3))) }),
                null, Guid.Empty, 0, key, _pressureType, new TValue(_setPoint), _actionType, _switchCategory, _deadbandMin, _deadbandMax);

            // The instrument's settings get a fresh InstrumentSettings carrying the chosen values,
            // with the enums stored as ints.
            RefTask = new TTask(newShift);
            RefTask.Instrument.Settings = new InstrumentSettings();
            RefTask.Instrument.Settings.PType = (int)_pressureType;
            RefTask.Instrument.Settings.RangeText = _range.RangeText;
            RefTask.Instrument.Settings.SetPoint = _setPoint;
            RefTask.Instrument.Settings.SwitchCat = (int)_switchCategory;
            RefTask.Instrument.Settings.Accuracy = _accuracy;
            RefTask.Instrument.Settings.SwitchAction = (int)_actionType;

            // Writing back and saving the shared profile makes these values the defaults the next
            // form loads.
            _settings.InputLRV = _range.LRV;
            _settings.InputURV = _range.URV;
            _settings.InputDigits = _range.Digits;
            _settings.InputUnitId = _range.Unit.Id;
            _settings.PType = _pressureType;
            _settings.DeadbandMax = _deadbandMax;
            _settings.DeadbandMin = _deadbandMin;
            _settings.SetActionType = _actionType;
            _settings.SwitchCateGory = _switchCategory;
            _settings.SetPoint = _setPoint;
            _settings.Accuracy = _accuracy;
            _settings.Save();

            return true;
        }

        #endregion

        #region Windows Form Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Releases designer components only on an explicit dispose. The child rows are
            // parented to pnl and are not held in components.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SwitchInfoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SwitchInfoForm";
            this.Text = "SwitchInfoForm";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
