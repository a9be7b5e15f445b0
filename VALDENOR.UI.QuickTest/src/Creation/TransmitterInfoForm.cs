/*
 * Lets the user set up a quick-test pressure transmitter with mA, V or HART output and turns the
 * choices into a new task. The constructor loads the saved defaults for the category, builds the
 * setting rows on the base panel, and copies the defaults into the working fields _range,
 * _outputRange, _pressureType and _accuracy. Each row edits one of these fields, and RefreshTexts
 * redraws the row texts afterwards. Both range rows reuse the base EditRange; _editingOutput is
 * set just before the editor opens and tells RangeRefresh which field the result replaces.
 * NewAndEdit builds the task from the working fields, then writes them back to the settings and
 * saves.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Documenting;
using VALDENOR.Documenting.Base;
using VALDENOR.Documenting.Common;
using VALDENOR.Documenting.Error;
using VALDENOR.Documenting.Instruments;
using VALDENOR.Documenting.Search;
using VALDENOR.Module.Common;
using VALDENOR.Module.Functions;
using VALDENOR.Module.Pressure;
using VALDENOR.Resources;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.Windows.Controls;
using SelreFen.Application.Core;
using SelreFen.Conversion;

namespace VALDENOR.UI.QuickTest.Creation
{
    /// <summary>
    /// 快速测试的压力变送器（mA、V 或 HART 输出）：压力类型、输入量程、输出量程、精度，HART 另选过程变量。
    /// 从保存的默认值开始；确定时新建任务（线性传递函数，误差为输出量程的精度%）并保存为新的默认值。
    /// mA 与 HART 共用 Transmitter_HARTSettings（同为 mA 输出）。
    /// </summary>
    public class TransmitterInfoForm : DeviceInfoForm
    {
        /// <summary>
        /// The order fixes the HART row's option indices: the selected index maps back into this
        /// array, and a saved type that is missing from it falls back to index 0.
        /// </summary>
        private static readonly HARTProcessType[] HartProcessTypes = new HARTProcessType[] {
            HARTProcessType.NoProcessType, HARTProcessType.PVAndOutput, HARTProcessType.PVAndSV, HARTProcessType.PVAndTV };

        private readonly TransmitterCategory _category;
        /// <summary>
        /// Taken from a static member of a settings class; every category except Analog_V uses the
        /// HART settings.
        /// </summary>
        private readonly CreationSettings _settings;
        private ucListOptionsItem liPType;
        private ucListItem liRange;
        private ucListItem liOutputRange;
        private ucListItem liAccuracy;
        private ucListOptionsItem liHartProcess;

        /// <summary>
        /// Working copies that the rows edit; they are written back to _settings only in
        /// NewAndEdit.
        /// </summary>
        private TPressureRange _range;
        private TRange _outputRange;
        private PressureType _pressureType;
        private double _accuracy;
        private bool _editingOutput;

        public TransmitterInfoForm(string title, TransmitterCategory category)
            : base(title)
        {
            _category = category;
            if (category == TransmitterCategory.Analog_V)
                _settings = Transmitter_VSettings.Transmitter_VSettingsProfile;
            else
                _settings = Transmitter_HARTSettings.Transmitter_HARTSettingsProfile;
            // Load runs before any value is read from _settings, so the rows start from the last
            // saved defaults.
            _settings.Load();

            SuspendLayout();
            liPType = new ucListOptionsItem();
            liPType.Size = new Size(550, 80);
            liPType.Location = new Point(0, 0);
            liPType.LocalizableHeadTextKeyword = "Settings_PressureType";
            liPType.LocalizeableOptionsTextKeywords = new[] { "PressureType_Gauge", "PressureType_Absolute" };
            liPType.Parent = pnl;
            liPType.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(liPType_OnOptionsSelectedChanged);

            liRange = AddItem("Range", 80);
            // The flag is set before EditRange so that RangeRefresh knows which range the editor's
            // result replaces. The true argument makes the editor enforce its limits.
            liRange.Tapped += delegate { _editingOutput = false; EditRange(_range, true); };
            liOutputRange = AddItem("Task_Output", 160);
            liOutputRange.Tapped += delegate { _editingOutput = true; EditRange(_outputRange, true); };
            liAccuracy = AddItem("Accuracy", 240);
            liAccuracy.Tapped += new EventHandler(liAccuracy_Tapped);

            Transmitter_HARTSettings hartSettings = _settings as Transmitter_HARTSettings;
            // hartSettings is null for Analog_V, so each read picks its typed cast by category,
            // and only the non-V branch dereferences it.
            _pressureType = category == TransmitterCategory.Analog_V ? ((Transmitter_VSettings)_settings).PType : hartSettings.PType;
            _accuracy = category == TransmitterCategory.Analog_V ? ((Transmitter_VSettings)_settings).Accuracy : hartSettings.Accuracy;
            // When the reference module can't switch pressure type, the row is read-only but still
            // shows the loaded type.
            if (!IPM.Entity.IsSupportPressureTypeChange)
                liPType.ItemStyle = ListOptionsItemStyle.ReadOnly;

            // kPa, and mA or V, are the fallbacks when a saved unit id isn't found. The input unit
            // is cast to PressureUnit and wrapped in a TPressureRange carrying the loaded pressure
            // type.
            TRange inputRange = GetInputRange(_settings, PressureUnit.kPa);
            _range = new TPressureRange("", inputRange.Digits, inputRange.LRV, inputRange.URV,
                                        double.MinValue, double.MaxValue, (PressureUnit)inputRange.Unit, _pressureType, "");
            _outputRange = GetOutputRange(_settings, category == TransmitterCategory.Analog_V ? (Unit)ElectricUnit.V : ElectricUnit.mA);

            // Only HART gets the process-variable row, placed below accuracy at y 320. For the
            // other categories liHartProcess stays null, which NewAndEdit uses to choose PV.
            if (category == TransmitterCategory.HART)
            {
                liHartProcess = new ucListOptionsItem();
                liHartProcess.Size = new Size(550, 80);
                liHartProcess.Location = new Point(0, 320);
                liHartProcess.LocalizableHeadTextKeyword = "HART";
                liHartProcess.LocalizeableOptionsTextKeywords = Array.ConvertAll(HartProcessTypes, t => t.GetEnumDescription());
                liHartProcess.Parent = pnl;
                // IndexOf returns -1 for a saved type that is not in HartProcessTypes; Math.Max
                // turns that into 0, which is NoProcessType.
                liHartProcess.SelectedIndex = Math.Max(0, Array.IndexOf(HartProcessTypes, hartSettings.HType));
            }

            // The option index is the PressureType value, so the options list Gauge then Absolute
            // in enum order; the change handler casts the index back the same way.
            liPType.SelectedIndex = (int)_pressureType;
            RefreshTexts();
            ResumeLayout(false);
        }

        private ucListItem AddItem(string keyword, int top)
        {
            ucListItem item = new ucListItem();
            item.Size = new Size(550, 80);
            item.Location = new Point(0, top);
            item.LocalizableHeadTextKeyword = keyword;
            item.Parent = pnl;
            return item;
        }

        private void RefreshTexts()
        {
            liRange.TailText = _range.RangeTextWithoutUnit;
            liRange.TailAdditionalText = _range.UnitName;
            liOutputRange.TailText = _outputRange.RangeTextWithoutUnit;
            liOutputRange.TailAdditionalText = _outputRange.UnitName;
            // The accuracy is formatted to 3 decimals and followed by a percent sign.
            liAccuracy.TailText = string.Format("{0}%", TextConverter.Format(_accuracy, 3, false));
        }

        private void liPType_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // The pressure type is updated both on the current range and in _pressureType, which
            // later rebuilds of _range and NewAndEdit use.
            TPressureRange.SetPressureType(_range, (PressureType)liPType.SelectedIndex);
            _pressureType = (PressureType)liPType.SelectedIndex;
            RefreshTexts();
        }

        protected override void RangeRefresh(TRange newRange)
        {
            // The output range is taken as returned. An input range is rebuilt as a TPressureRange
            // so that it keeps the current pressure type, with its unit cast to PressureUnit.
            if (_editingOutput)
                _outputRange = newRange;
            else
                _range = new TPressureRange("", newRange.Digits, newRange.LRV, newRange.URV,
                                            newRange.LrvLimit, newRange.UrvLimit, (PressureUnit)newRange.Unit, _pressureType, "");
            RefreshTexts();
        }

        private void liAccuracy_Tapped(object sender, EventArgs e)
        {
            // The dialog is modal and disposed after use. Texts are refreshed even on cancel,
            // which leaves _accuracy unchanged.
            using (AccuracyEditForm frm = new AccuracyEditForm(StringsManager.GetString("Accuracy"), "%", PressureTransmitter.AccuracyArray))
            {
                if (frm.ShowDialog() == DialogResult.OK)
                    _accuracy = frm.Accuracy;
                RefreshTexts();
            }
        }

        protected override bool NewAndEdit()
        {
            // A zero span in either range is refused before anything is created or saved, and the
            // form stays open.
            if (_range.LRV == _range.URV || _outputRange.LRV == _outputRange.URV)
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("VALDENOR_ResetRangeTip"),
                    StringsManager.GetString("Notice"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // Without the HART row the type is PV, which is not one of the selectable options.
            HARTProcessType hartType = liHartProcess == null ? HARTProcessType.PV : HartProcessTypes[liHartProcess.SelectedIndex];
            TaskFuzzySearchKey key = new TaskFuzzySearchKey("", "", "", "", "");
            // 误差按输出量程的精度%计算，一段覆盖整个输入量程
            PressureTransmitter instrument = new PressureTransmitter(StringsManager.GetString("PressureTransmitter"), "", "", "", "", "", CreationFlag.New,
                _range, _outputRange, new TStandardXferFunction(XferFunType.Linear, _range, _outputRange),
                new TError(ErrorDivideType.Value, ErrorCalType.Output, new List<SegmentError> {
                    new SegmentError(ErrorType.RELATIVETOSPAN, new SegmentInfo((TValue)_range.LRV, (TValue)_range.URV, _range.Unit), new SpanErrorTolerance(new TValue(_accuracy, 3))) }),
                null, Guid.Empty, 0, key, _pressureType,
                _category == TransmitterCategory.HART ? TransmitterType.HART : TransmitterType.Analog, hartType);
            // The task's display settings record the pressure type, range texts, the linear
            // function name and the accuracy chosen here.
            RefTask = new TTask(instrument);
            RefTask.Instrument.Settings = new InstrumentSettings();
            RefTask.Instrument.Settings.PType = (int)_pressureType;
            RefTask.Instrument.Settings.InputRangeText = _range.RangeText;
            RefTask.Instrument.Settings.OutputRangeText = _outputRange.RangeText;
            RefTask.Instrument.Settings.Function = StringsManager.GetString(XferFunType.Linear.GetEnumDescription());
            RefTask.Instrument.Settings.Accuracy = _accuracy;

            // The working values are copied back as new defaults only after the task is built;
            // TransferFunctionCode is left as loaded.
            _settings.InputLRV = _range.LRV;
            _settings.InputURV = _range.URV;
            _settings.InputDigits = _range.Digits;
            _settings.InputUnitId = _range.Unit.Id;
            _settings.OutputLRV = _outputRange.LRV;
            _settings.OutputURV = _outputRange.URV;
            _settings.OutputDigits = _outputRange.Digits;
            _settings.OutputUnitId = _outputRange.Unit.Id;
            if (_settings is Transmitter_VSettings)
            {
                ((Transmitter_VSettings)_settings).PType = _pressureType;
                ((Transmitter_VSettings)_settings).Accuracy = _accuracy;
            }
            else
            {
                ((Transmitter_HARTSettings)_settings).PType = _pressureType;
                ((Transmitter_HARTSettings)_settings).Accuracy = _accuracy;
                // HType is saved only when the HART row exists, so an mA form leaves the saved
                // HART choice untouched even though both categories share this profile.
                if (liHartProcess != null)
                    ((Transmitter_HARTSettings)_settings).HType = hartType;
            }
            // Returning true lets the base form set OK, with RefTask already assigned.
            _settings.Save();
            return true;
        }
    }
}
