/*
 * Lets the user set up a pressure gauge for a quick test by choosing pressure type, range,
 * accuracy and display resolution, and turns those choices into a new task. One settings profile
 * is shared by every instance; the static constructor loads it once, and each new form fills its
 * list rows from it. Tapping a row opens an editor dialog, and range edits come back through
 * RangeRefresh, which rebuilds the range with the current pressure type. NewAndEdit rejects a zero
 * span, then builds the instrument and its error rule, applies the digit count, sets RefTask, and
 * writes every choice back to the profile and saves it.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Documenting;
using VALDENOR.Documenting.Base;
using VALDENOR.Documenting.Common;
using VALDENOR.Documenting.Error;
using VALDENOR.Documenting.Instruments;
using VALDENOR.Documenting.Search;
using VALDENOR.Module.Channels;
using VALDENOR.Module.Common;
using VALDENOR.Module.Pressure;
using VALDENOR.Resources;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using SelreFen.Application.Core;
using SelreFen.Conversion;

#endregion

namespace VALDENOR.UI.QuickTest.Creation
{
    public class GaugeInfoForm : DeviceInfoForm
    {
        /// <summary>
        /// Static and loaded only once per process, so the values NewAndEdit writes and saves here
        /// are what the next form in the same process starts from.
        /// </summary>
        private static PressureGaugeSettings _settings;

        /// <summary>
        /// Working range shown on the range row. RangeRefresh replaces it, and a pressure-type
        /// change converts it in place.
        /// </summary>
        private TPressureRange _range;
        private double _accuracy;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // GaugeInfoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "GaugeInfoForm";
            this.Text = "GaugeInfoForm";
            this.ResumeLayout(false);

        }

        #endregion

        static GaugeInfoForm()
        {
            _settings = PressureGaugeSettings.GaugeSettingsProfile;
            _settings.Load();
        }

        private System.ComponentModel.IContainer components = null;

        private ucListOptionsItem liPType = null;
        private ucListItem liRange = null;
        private ucListItem liAccuracy = null;
        private ucListItem liResolution = null;

        private PressureType _pressureType = PressureType.Gauge;
        /// <summary>
        /// Holds either "Auto", which means NewAndEdit computes the digit count, or a digit count
        /// as text such as "5".
        /// </summary>
        private string _resolution = "Auto";

        public GaugeInfoForm(string title)
            : base(title)
        {
            InitializeComponent();
            SuspendLayout();

            liPType = new ucListOptionsItem();
            liPType.Size = new Size(550, 80);
            liPType.Location = new Point(0, 0);
            liPType.LocalizableHeadTextKeyword = "Settings_PressureType";
            liPType.LocalizeableOptionsTextKeywords = new[] { "PressureType_Gauge", "PressureType_Absolute" };
            liPType.Parent = pnl;

            liPType.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(liPType_OnOptionsSelectedChanged);

            liRange = new ucListItem();
            liRange.Size = new System.Drawing.Size(550, 80);
            liRange.Location = new System.Drawing.Point(0, 80);
            liRange.LocalizableHeadTextKeyword = "Range";
            liRange.Parent = pnl;
            liRange.Tapped += new EventHandler(liRange_Tapped);

            liAccuracy = new ucListItem();
            liAccuracy.Size = new System.Drawing.Size(550, 80);
            liAccuracy.Location = new System.Drawing.Point(0, 160);
            liAccuracy.LocalizableHeadTextKeyword = "Accuracy";
            liAccuracy.Parent = pnl;
            liAccuracy.Tapped += new EventHandler(liAccuracy_Tapped);

            liResolution = new ucListItem();
            liResolution.Size = new System.Drawing.Size(550, 80);
            liResolution.Location = new System.Drawing.Point(0, 240);
            liResolution.LocalizableHeadTextKeyword = "Resolution";
            liResolution.Parent = pnl;
            liResolution.Tapped += new EventHandler(liResolution_Tapped);

            // The stored type drives both the options row and the range built below. When the
            // device cannot change pressure type, the row is disabled but still shows the stored
            // type.
            _pressureType = _settings.PType;
            if (IPM.Entity.IsSupportPressureTypeChange == false)
                liPType.ItemStyle = ListOptionsItemStyle.Disabled;

            // The stored input range is read with kPa passed in. Its limits are set to
            // double.MinValue and double.MaxValue, the widest possible; RangeRefresh later takes
            // limits from the edited range instead.
            TRange inputRange = GetInputRange(_settings, PressureUnit.kPa);
            _range = new TPressureRange("", inputRange.Digits, inputRange.LRV, inputRange.URV,
                                        double.MinValue, double.MaxValue, (PressureUnit)inputRange.Unit, _pressureType, "");
            _accuracy = _settings.Accuracy;
            _resolution = _settings.Resolution;

            // The cast relies on each PressureType value equalling the index of its option in the
            // list set above. _range is already built here, so the options handler, subscribed
            // earlier, has a range to convert if it runs.
            liPType.SelectedIndex = (int)_pressureType;
            liRange.TailText = _range.RangeTextWithoutUnit;
            liRange.TailAdditionalText = _range.UnitName;
            liAccuracy.TailText = string.Format("{0}%", TextConverter.Format(_accuracy, 3, false));
            liResolution.TailText = _resolution;

            ResumeLayout(false);
        }

        void liPType_OnOptionsSelectedChanged(object sender, System.EventArgs e)
        {
            TPressureRange.SetPressureType(_range, (PressureType)liPType.SelectedIndex);      //对TPressureRange会同时调整LRV/URV

            liRange.TailText = _range.RangeTextWithoutUnit;
            liRange.TailAdditionalText = _range.UnitName;

            // Updated after the range conversion. RangeRefresh reads this field, so a later range
            // edit keeps the newly chosen type.
            this._pressureType = (PressureType)liPType.SelectedIndex;
        }

        void liRange_Tapped(object sender, EventArgs e)
        {
            this.EditRange(_range, true);
        }

        /// <summary>
        /// Builds a new range rather than editing the old one, so the current pressure type is
        /// applied while the edited digits, ends, limits and unit are kept.
        /// </summary>
        protected override void RangeRefresh(TRange newRange)
        {
            _range = new TPressureRange("", newRange.Digits, newRange.LRV, newRange.URV,
                                        newRange.LrvLimit, newRange.UrvLimit, (PressureUnit)newRange.Unit, _pressureType, "");
            liRange.TailText = _range.RangeTextWithoutUnit;
            liRange.TailAdditionalText = _range.UnitName;
        }

        void liAccuracy_Tapped(object sender, EventArgs e)
        {
            using (AccuracyEditForm frm = new AccuracyEditForm(
                StringsManager.GetString("Accuracy"), "%",
                PressureDigitalGauge.AccuracyArray))
            {
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    _accuracy = frm.Accuracy;
                }
                // The row text is refreshed whatever the dialog returns, so a cancelled edit just
                // shows the previous accuracy again.
                liAccuracy.TailText = string.Format("{0}%", TextConverter.Format(_accuracy, 3, false));
            }
        }

        void liResolution_Tapped(object sender, EventArgs e)
        {
            // Offers "Auto" or 4 to 6 digits. The chosen string is stored as it is and only parsed
            // in NewAndEdit.
            using (ResolutionEditForm frm = new ResolutionEditForm(
                StringsManager.GetString("Resolution"),
                new [] { "Auto", "4", "5", "6" }))
            {
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    this._resolution = frm.Resolution;
                }
                liResolution.TailText = _resolution;
            }
        }

        protected override bool NewAndEdit()
        {
            // Equal lower and upper values, such as 0 to 0 kPa, give a zero span. The user is told
            // to set the range again and no task is created.
            if (_range.LRV == _range.URV)
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("VALDENOR_ResetRangeTip"),   //请重新设置量程
                    StringsManager.GetString("Notice"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            //新建设备
            TaskFuzzySearchKey fkey = new TaskFuzzySearchKey("", "", "", "", "");
            ErrorDivideType errorDivideType = ErrorDivideType.Gauge;
            ErrorCalType errorCalType = ErrorCalType.Largest;
            PressureDigitalGauge instrument;
            // A single segment covering 0 to 100 percent of span, with a percent-of-span tolerance
            // equal to the chosen accuracy held to 3 decimals.
            TError tError = new TError(errorDivideType, errorCalType, new List<SegmentError>
                {                                        
                    new SegmentError(
                        ErrorType.PercentSpan,
                        new SegmentInfo((TValue)0d, (TValue)100d, new TextualUnit("%")),
                        new SpanErrorTolerance(new TValue(_accuracy, 3)))                    
                });
            instrument = new PressureDigitalGauge(StringsManager.GetString("PressureGauge"), //压力校验仪
                                                      "", "", "", "", "", CreationFlag.New, _range,
                                                      tError, null, Guid.Empty, 0, fkey,
                                                      _pressureType);

            // 处理显示位数：
            int digits = 6;
            // With "Auto", the digit count comes from the range ends and the accuracy. Otherwise
            // the stored string is parsed directly; when it was picked in the dialog it is "4",
            // "5" or "6".
            if (_resolution == "Auto")
            {
                digits = PressureDialGauge.CalculateIdealDigits(_range.LRV, _range.URV, _accuracy);
            }
            else
            {
                digits = int.Parse(_resolution);
            }

            TRange.SetDigits(_range, digits);


            RefTask = new TTask(instrument);            //这一句要放在changedigit之后，如果设置了该值，则changedigit时域显示的数据无法刷新
            // The task's settings keep the raw choices, including the resolution as "Auto" or a
            // digit string, and the range text after the digit change.
            RefTask.Instrument.Settings = new InstrumentSettings();
            RefTask.Instrument.Settings.Accuracy = _accuracy;
            RefTask.Instrument.Settings.Resolution = _resolution;
            RefTask.Instrument.Settings.RangeText = _range.RangeText;
            RefTask.Instrument.Settings.PType = (int)_pressureType;

            // The profile keeps the range as its two ends, digit count and unit Id, plus the other
            // choices. Saving them here lets the next form start from this setup.
            _settings.InputLRV = _range.LRV;
            _settings.InputURV = _range.URV;
            _settings.InputDigits = _range.Digits;
            _settings.InputUnitId = _range.Unit.Id;
            _settings.PType = _pressureType;
            _settings.Accuracy = _accuracy;
            _settings.Resolution = _resolution;
            _settings.Save();

            // Reached only after RefTask is set and the profile saved; the zero-span check above
            // is the only path that returns false.
            return true;
        }
    }
}
