/*
 * Edits a pressure switch instrument on a panel of list items, and either updates the task's
 * instrument or creates a new one and remembers its settings in a shared profile. The constructor
 * calls InitialControl and then RefreshTaskInfo; that order matters because RefreshTaskInfo writes
 * into the controls that InitialControl creates. The working values live in the private fields
 * (range, set point, deadband, accuracy, pressure type, action type and category). RefreshTaskInfo
 * loads those fields either from the task's PressureSwitch or from the static profile. The tap and
 * option handlers, and RangeRefresh, change the fields and rewrite the matching tail text.
 * NewAndEdit builds a PressureSwitch from the fields and stores it.
 */
using System;
using System.Text;
using System.Windows.Forms;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;
using VALDENOR.Windows.Forms;
using VALDENOR.Resources;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.Resources.Themes;
using VALDENOR.UI.Components;
using VALDENOR.Windows;

using VALDENOR.Module.Base;
using VALDENOR.Module;
using VALDENOR.Module.Electricity;
using VALDENOR.Module.Common;

using VALDENOR.Documenting;
using VALDENOR.Documenting.Common;
using VALDENOR.Documenting.DataAccess;
using VALDENOR.Documenting.DataInterface.Instruments;
using VALDENOR.Documenting.Instruments;
using VALDENOR.Documenting.Error;
using VALDENOR.Documenting.Base;
using VALDENOR.Documenting.Search;
using VALDENOR.UI.Documenting.CreationProfile;

using VALDENOR.UI.HART;
using SelreFen.IO.Profile;
using SelreFen.Application.Core;
using SelreFen.Conversion;

namespace VALDENOR.UI.Documenting.Creation
{
    /// <summary>
    /// liName, liSN, liModel, pnl, RefTask, CreationMode and _groupID are not declared here and
    /// come from InstrumentInfoForm.
    /// </summary>
    public class SwitchForm : InstrumentInfoForm
    {
        /// <summary>
        /// 压力开关Profile记录信息
        /// </summary>
        static SwitchCreationSettings PSProfile;

        /// <summary>
        /// Runs once, before the first SwitchForm is built, so every instance reads and writes the
        /// same PSProfile object. A profile saved by one form becomes the starting values of the
        /// next new switch.
        /// </summary>
        static SwitchForm()
        {
            PSProfile = SwitchCreationSettings.PressureSwitchProfile;
            PSProfile.Load();
        }

        /// <summary>
        /// 面板控件对象
        /// </summary>
        VALDENOR.Windows.Controls.ucListOptionsItem liPType = null;
        /// <summary>
        /// The seven list items are built in code rather than by the designer, and are stacked in
        /// 80-pixel rows on pnl.
        /// </summary>
        VALDENOR.Windows.Controls.ucListItem liRange = null;
        VALDENOR.Windows.Controls.ucListItem liSetpoint = null;
        VALDENOR.Windows.Controls.ucListOptionsItem liSwitchCategory = null;
        VALDENOR.Windows.Controls.ucListOptionsItem liSwitchType = null;
        VALDENOR.Windows.Controls.ucListItem liAccuracy = null;
        VALDENOR.Windows.Controls.ucListItem liDeadband = null;

        /// <summary>
        /// 范围变量
        /// </summary>
        TPressureRange _range;
        /// <summary>
        /// RefreshTaskInfo and liPType_OnOptionsSelectedChanged cast between this enum and
        /// liPType.SelectedIndex, so its values must follow the option order: Gauge, then Absolute.
        /// </summary>
        PressureType _pressureType = PressureType.Gauge;
        /// <summary>
        /// RefreshTaskInfo shows Open as option 0 and any other value as option 1, while the option
        /// handler casts the index straight back to this enum.
        /// </summary>
        SwitchSetActionType _actionType;
        SwitchCategory _switchCategory;

        /// <summary>
        /// 量程设定点及非线性用于开关测量
        /// </summary>
        double _setPoint;
        /// <summary>
        /// Both deadband bounds are stored in the unit of _range. RangeRefresh converts them when
        /// that unit changes.
        /// </summary>
        double _deadbandMin;
        double _deadbandMax;
        /// <summary>
        /// Accuracy is a percentage of the span. It is shown and stored with 3 decimals.
        /// </summary>
        double _accuracy;


        /// <summary>
        /// 创建开关表构造
        /// </summary>
        /// <param name="category">例如："Pressure" 用于帮助管理静态变量</param>
        /// <param name="mode">创建页面htf调试用，可为VIEW，EDIT，CREATE，可传入访问权限，所有模式可浏览，允许修改时可直接储存（管理者），允许新建时传入新任务</param>
        /// <param name="refTask"></param>
        public SwitchForm(string category, CreationMode mode, TTask refTask, Guid groupID)
            : base(category, mode, refTask, groupID)
        {
            InitializeComponent();
            this.SuspendLayout();
            // This must run after the base constructor, which supplies CreationMode and RefTask,
            // and before RefreshTaskInfo, which fills these controls.
            InitialControl();

            RefreshTaskInfo();
            ResumeLayout(false);
        }

        /// <summary>
        /// Creates the seven items on pnl at y = 240, 320, … 720, hooks their handlers, and then
        /// picks read-only or editable styles according to CreationMode.
        /// </summary>
        private void InitialControl()
        {
            liPType = new ucListOptionsItem();
            liPType.Size = new System.Drawing.Size(550, 80);
            liPType.Location = new System.Drawing.Point(0, 240);
            liPType.LocalizableHeadTextKeyword = "Settings_PressureType";
            liPType.LocalizeableOptionsTextKeywords = new string[] { "PressureType_Gauge", "PressureType_Absolute" };
            // Setting Parent is what places the item on the panel; the item is not added to any
            // other collection.
            liPType.Parent = this.pnl;
            liPType.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(liPType_OnOptionsSelectedChanged);

            liRange = new ucListItem();
            liRange.Size = new System.Drawing.Size(550, 80);
            liRange.Location = new System.Drawing.Point(0, 320);
            liRange.LocalizableHeadTextKeyword = "Range";
            liRange.Parent = this.pnl;
            liRange.Tapped += new EventHandler(liRange_Tapped);

            liSetpoint = new ucListItem();
            liSetpoint.Size = new System.Drawing.Size(550, 80);
            liSetpoint.Location = new System.Drawing.Point(0, 400);
            liSetpoint.LocalizableHeadTextKeyword = "Setpoint";
            liSetpoint.Parent = this.pnl;
            liSetpoint.Tapped += new EventHandler(liSetpoint_Tapped);

            liSwitchType = new ucListOptionsItem();
            liSwitchType.Size = new System.Drawing.Size(550, 80);
            liSwitchType.Location = new System.Drawing.Point(0, 480);
            liSwitchType.LocalizableHeadTextKeyword = "SetActionType";
            liSwitchType.LocalizeableOptionsTextKeywords = new string[] { "Open", "Closed" };
            liSwitchType.Parent = this.pnl;
            liSwitchType.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(liSwitchType_OnOptionsSelectedChanged);

            liSwitchCategory = new ucListOptionsItem();
            liSwitchCategory.Size = new System.Drawing.Size(550, 80);
            liSwitchCategory.Location = new System.Drawing.Point(0, 560);
            liSwitchCategory.LocalizableHeadTextKeyword = "Task_SwitchCategory";
            // Set to 3 to match the three category keywords. The other option items pass two
            // keywords and leave this unset.
            liSwitchCategory.OptionCount = 3;
            liSwitchCategory.LocalizeableOptionsTextKeywords = new string[] { "Task_Switch_Normal", "Task_Switch_NPN", "Task_Switch_PNP" };
            liSwitchCategory.Parent = this.pnl;
            liSwitchCategory.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(liSwitchCategory_OnOptionsSelectedChanged);

            liAccuracy = new ucListItem();
            liAccuracy.Size = new System.Drawing.Size(550, 80);
            liAccuracy.Location = new System.Drawing.Point(0, 640);
            liAccuracy.LocalizableHeadTextKeyword = "Accuracy";
            liAccuracy.Parent = this.pnl;
            liAccuracy.Tapped += new EventHandler(liAccuracy_Tapped);

            liDeadband = new ucListItem();
            liDeadband.Size = new System.Drawing.Size(550, 80);
            liDeadband.Location = new System.Drawing.Point(0, 720);
            liDeadband.LocalizableHeadTextKeyword = "Task_Deadband";
            liDeadband.Parent = this.pnl;
            liDeadband.Tapped += new EventHandler(liDeadband_Tapped);

            // In VIEW mode every item shows as plain text, so no value can be changed.
            if (this.CreationMode == Creation.CreationMode.VIEW)
            {
                this.liName.ItemStyle = this.liSN.ItemStyle
                    = this.liModel.ItemStyle
                    = this.liRange.ItemStyle
                    = this.liSetpoint.ItemStyle
                    = this.liAccuracy.ItemStyle
                    = this.liDeadband.ItemStyle
                    = ListItemStyle.TextStyle;
                this.liPType.ItemStyle = this.liSwitchCategory.ItemStyle
                    = this.liSwitchType.ItemStyle
                    = ListOptionsItemStyle.TextView;
            }
            else if (this.CreationMode == CreationMode.EDIT)
            {
                // In EDIT mode name, SN and model stay editable. The measurement settings are
                // locked only after the instrument has results, so that settings already used for
                // results are kept; with no results their style is not set here.
                this.liName.ItemStyle = this.liSN.ItemStyle = this.liModel.ItemStyle = ListItemStyle.Edit;

                if (RefTask.Instrument.ResultCount > 0)
                {
                    this.liRange.ItemStyle = this.liSetpoint.ItemStyle = this.liAccuracy.ItemStyle = this.liDeadband.ItemStyle = ListItemStyle.TextStyle;
                    this.liPType.ItemStyle = this.liSwitchCategory.ItemStyle
                        = this.liSwitchType.ItemStyle
                        = ListOptionsItemStyle.TextView;
                }
            }
            else
            {
                // Any other mode, such as creating a new switch, makes every item editable.
                this.liName.ItemStyle = this.liSN.ItemStyle
                    = this.liModel.ItemStyle
                    = this.liRange.ItemStyle
                    = this.liSetpoint.ItemStyle
                    = this.liAccuracy.ItemStyle
                    = ListItemStyle.Edit;
                this.liDeadband.ItemStyle = ListItemStyle.Edit;
                this.liPType.ItemStyle = this.liSwitchCategory.ItemStyle
                    = this.liSwitchType.ItemStyle
                    = ListOptionsItemStyle.TextEdit;
            }
        }

        /// <summary>
        /// 刷新显示结果并刷新储存的值
        /// </summary>
        protected override void RefreshTaskInfo()
        {
            // There are two sources of values. An existing PressureSwitch task supplies its own
            // values. Otherwise the shared profile supplies the last values saved by a new switch.
            if ((RefTask != null) && (RefTask.Instrument is VALDENOR.Documenting.Instruments.PressureSwitch))
            {
                PressureSwitch Sw = (PressureSwitch)RefTask.Instrument;

                // The limits are double.MinValue and double.MaxValue, so a range loaded here
                // carries no bounds of its own. RangeRefresh later takes the limits from the
                // edited range.
                _range = new TPressureRange("",
                    Sw.InputRange.Digits, Sw.InputRange.LRV, Sw.InputRange.URV,
                    double.MinValue, double.MaxValue, (PressureUnit)Sw.InputRange.Unit,
                   Sw.PType);
                _setPoint = (double)Sw.SetPoint;
                _pressureType = Sw.PType;
                // NewAndEdit always writes a single segment whose tolerance is a
                // SpanErrorTolerance, and this reads that value back from Errors[0].
                _accuracy = (double)((SpanErrorTolerance)Sw.TError.Errors[0].Tolerace).Accuracy;
                _switchCategory = Sw.SwitchCategory;
                _actionType = Sw.SetActionType;
                _deadbandMin = Sw.DeadbandMin;
                _deadbandMax = Sw.DeadbandMax;
                this.liName.TailText = Sw.Name;
                this.liSN.TailText = Sw.SN;
                this.liModel.TailText = Sw.Model;
            }
            else
            {
                _pressureType = PSProfile.PType;

                // When the module cannot switch pressure type, a profile saved as Absolute is
                // shown as Gauge.
                if (!VALDENOR.Module.Pressure.IPM.Entity.IsSupportPressureTypeChange && _pressureType == PressureType.Absolute) _pressureType = PressureType.Gauge;

                TRange temp = GetInputRange(PSProfile, PressureUnit.kPa);

                _range = new TPressureRange("",
                    temp.Digits, temp.LRV, temp.URV,
                    double.MinValue, double.MaxValue, (PressureUnit)temp.Unit,
                    _pressureType);
                _deadbandMin = PSProfile.DeadbandMin;
                _deadbandMax = PSProfile.DeadbandMax;
                _actionType = PSProfile.SetActionType;
                _switchCategory = PSProfile.SwitchCateGory;
                _setPoint = PSProfile.SetPoint;
                _accuracy = PSProfile.Accuracy;
                // Only the name is filled for a new switch; SN and model keep whatever text they
                // already have.
                this.liName.TailText = this.GenerateNameIncreasedByNumber(PSProfile.Name);
            }

            // From here on, both branches share the same code, which turns the fields into the
            // selected options and tail texts.
            this.liPType.SelectedIndex = (int)_pressureType;
            this.liRange.TailText = _range.RangeText;
            this.liSetpoint.TailText = string.Format("{0}{1}", TextConverter.Format(_setPoint, _range.Decimals), _range.UnitName);
            this.liSwitchCategory.SelectedIndex = (int)_switchCategory;
            // This shows Open as option 0 and every other action type as option 1.
            this.liSwitchType.SelectedIndex = _actionType == SwitchSetActionType.Open ? 0 : 1;
            this.liAccuracy.TailText = string.Format("{0}%", TextConverter.Format(_accuracy, 3));
            this.liDeadband.TailText = string.Format("({0}~{1}){2}",
                    TextConverter.Format(_deadbandMin, _range.Decimals),
                    TextConverter.Format(_deadbandMax, _range.Decimals),
                    _range.PUnit.Name);
        }

        /// <summary>
        /// Switching between gauge and absolute moves the set point by 100 kPa, converted to the
        /// range unit and rounded to the range decimals. For example, with a kPa range and a set
        /// point of 50, choosing Absolute gives 150, and going back to Gauge gives 50 again. The
        /// deadband bounds are widths and are not shifted.
        /// </summary>
        private void liPType_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            TPressureRange.SetPressureType(_range, (PressureType)this.liPType.SelectedIndex);
            this.liRange.TailText = _range.RangeText;

            // The old type is read before _pressureType is overwritten further down. The Gauge
            // branch needs it to know whether the offset has to be removed.
            PressureType previous = _pressureType;
            PressureType now = (PressureType)this.liPType.SelectedIndex;

            if (now == PressureType.Absolute)
            {
                _setPoint += Math.Round(SelreFen.Application.Core.Units.Convert(100, SelreFen.Application.Core.PressureUnit.kPa, _range.Unit), _range.Decimals);
            }
            else if(previous == PressureType.Absolute)
            {
                _setPoint -= Math.Round(SelreFen.Application.Core.Units.Convert(100, SelreFen.Application.Core.PressureUnit.kPa, _range.Unit), _range.Decimals);
            }

            _pressureType = now;
            this.liSetpoint.TailText = string.Format("{0}{1}", TextConverter.Format(_setPoint, _range.Decimals), _range.UnitName);
        }

        /// <summary>
        /// RangeRefresh, overridden below, is where an edited range is applied to this form's
        /// fields.
        /// </summary>
        private void liRange_Tapped(object sender, EventArgs e)
        {
            EditRange(_range);
        }

        /// <summary>
        /// Rebuilds the range with the current pressure type. If the unit changed, it converts the
        /// set point and deadband. It then pulls the set point back inside LRV to URV and caps the
        /// deadband maximum.
        /// </summary>
        protected override void RangeRefresh(TRange newRange)
        {
            // The old unit has to be captured before _range is replaced, because it is the source
            // unit of the conversions below.
            SelreFen.Application.Core.Unit FormalUnit = _range.Unit;
            _range = new TPressureRange("",
                    newRange.Digits, newRange.LRV, newRange.URV,
                    newRange.LrvLimit, newRange.UrvLimit, (PressureUnit)newRange.Unit,
                    _pressureType);
            this.liRange.TailText = _range.RangeText;

            if (FormalUnit.Id != _range.Unit.Id)
            {
                // For example, a set point of 250 kPa becomes 2.5 when the unit changes from kPa
                // to bar, and is then rounded to the new range's Decimals.
                _setPoint = Math.Round(SelreFen.Application.Core.Unit.Convert(_setPoint, FormalUnit, _range.Unit), _range.Decimals);
                _deadbandMax = Math.Round(SelreFen.Application.Core.Unit.Convert(_deadbandMax, FormalUnit, _range.Unit), _range.Decimals);
                _deadbandMin = Math.Round(SelreFen.Application.Core.Unit.Convert(_deadbandMin, FormalUnit, _range.Unit), _range.Decimals);

                this.liSetpoint.TailText = string.Format("{0}{1}", TextConverter.Format(_setPoint, _range.Decimals), _range.UnitName);
                this.liDeadband.TailText = string.Format("({0}~{1}){2}",
                    TextConverter.Format(_deadbandMin, _range.Decimals),
                    TextConverter.Format(_deadbandMax, _range.Decimals),
                    _range.PUnit.Name);
            }

            // The set point is clamped to the new range. With a range of 0~100, a set point of 120
            // becomes 100 and a set point of -5 becomes 0.
            if (_setPoint > _range.URV || _setPoint < _range.LRV)
            {
                _setPoint = _setPoint > _range.URV ? _range.URV : _setPoint;
                _setPoint = _setPoint < _range.LRV ? _range.LRV : _setPoint;

                this.liSetpoint.TailText = string.Format("{0}{1}", TextConverter.Format(_setPoint, _range.Decimals), _range.UnitName);
            }

            // A deadband maximum above URV is reset to the full span. For example, with LRV 20 and
            // URV 100, a maximum of 150 becomes 80. The deadband minimum is left as it is.
            if (_deadbandMax > _range.URV)
            {
                _deadbandMax = _range.URV - _range.LRV;
                this.liDeadband.TailText = string.Format("({0}~{1}){2}",
                    TextConverter.Format(_deadbandMin, _range.Decimals),
                    TextConverter.Format(_deadbandMax, _range.Decimals),
                    _range.PUnit.Name);
            }
        }

        /// <summary>
        /// The numeric box limits entry to LRV~URV with the range decimals. It is modeless, so the
        /// set point changes only inside the callback, and only when the box returns true.
        /// </summary>
        private void liSetpoint_Tapped(object sender, System.EventArgs e)
        {
            NumericBox box = new NumericBox();
            box.LowLimit = _range.LRV;
            box.HighLimit = _range.URV;
            box.Decimals = _range.Decimals;
            box.Value = _setPoint;
            box.Title = this.liSetpoint.HeadText;
            box.Message = string.Format("({0}~{1}){2}", box.LowLimit, box.HighLimit, _range.UnitName);
            box.ModalessFormResult = delegate(object entity, bool result)
            {
                if (result)
                {
                    // The entered value is rounded to the range decimals so that it matches what
                    // the tail text shows and what is stored.
                    this._setPoint = Math.Round((entity as NumericBox).Value, _range.Decimals);

                    this.liSetpoint.TailText = string.Format("{0}{1}", TextConverter.Format(_setPoint, _range.Decimals), _range.UnitName);
                }
            };
            box.Show();
        }

        private void liSwitchType_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // This relies on the enum values matching the option indexes: Open is 0 and Closed is
            // 1.
            _actionType = (SwitchSetActionType)this.liSwitchType.SelectedIndex;
        }

        private void liSwitchCategory_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // The index maps directly to the enum in the option order Normal, NPN, PNP.
            _switchCategory = (SwitchCategory)this.liSwitchCategory.SelectedIndex;
        }

        private void liAccuracy_Tapped(object sender, System.EventArgs e)
        {
            // The dialog is modal and the using block disposes it. The tail text is rewritten even
            // on cancel, in which case it still shows the old accuracy.
            using (AccuracyEditForm form = new AccuracyEditForm(StringsManager.GetString("Accuracy"), "%", PressureSwitch.AccuracyArray))
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    _accuracy = form.Accuracy;
                }
                this.liAccuracy.TailText = string.Format("{0}%", TextConverter.Format(_accuracy, 3));
            }
        }

        private void liDeadband_Tapped(object sender, System.EventArgs e)
        {
            double low = 0;
            // The deadband is a width, so its editor runs from 0 to the span. For example, a range
            // of -100~100 allows a deadband of 0~200.
            double up = _range.URV - _range.LRV;
            RangeEditForm form = new RangeEditForm(this.liDeadband.HeadText, this._deadbandMin, this._deadbandMax,
                _range.Decimals, low, up, true, false, _range.Unit,null);
            // The editor is modeless, so both bounds are updated only inside this callback, and
            // only when the result is true.
            form.ModalessFormResult = delegate(object entity, bool result)
            {
                if (result)
                {
                    _deadbandMin = Math.Round((entity as RangeEditForm).Lower, _range.Decimals);
                    _deadbandMax = Math.Round((entity as RangeEditForm).Upper, _range.Decimals);

                    this.liDeadband.TailText = string.Format("({0}~{1}){2}",
                        TextConverter.Format(_deadbandMin, _range.Decimals),
                        TextConverter.Format(_deadbandMax, _range.Decimals),
                        _range.PUnit.Name);
                }
            };
            form.Show();
        }

        /// <summary>
        /// 更新任务
        /// </summary>
        protected override bool NewAndEdit()
        {
            // An empty name stops the save. A false return tells the caller that nothing was
            // stored.
            if (string.IsNullOrEmpty(this.liName.TailText))
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Msg_NameCannotBeEmpty"), StringsManager.GetString("Task_Title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // The search key is built only from the name and SN; the other three search fields are
            // empty.
            TaskFuzzySearchKey searchKey = new TaskFuzzySearchKey(this.liName.TailText, this.liSN.TailText, "", "", "");

            // A new PressureSwitch is built entirely from the form's fields. Its error model is
            // one span-relative segment over LRV~URV, with the accuracy at 3 decimals, which is
            // the shape RefreshTaskInfo reads back.
            PressureSwitch s = new PressureSwitch(
                this.liName.TailText, this.liSN.TailText, "", "", "", this.liModel.TailText,
                CreationFlag.Local,
                _range,
                new TError(ErrorDivideType.Value, ErrorCalType.Output, new System.Collections.Generic.List<SegmentError> { new SegmentError(ErrorType.RELATIVETOSPAN, new SegmentInfo(_range.LRV, _range.URV, _range.Unit), new SpanErrorTolerance(new TValue(_accuracy, 3))) }),
                null, _groupID, 0, searchKey, _pressureType, new TValue(_setPoint), _actionType, _switchCategory, _deadbandMin, _deadbandMax);

            if (CreationMode == Creation.CreationMode.EDIT)
            {
                // The new object serves only as a source: Edit copies it into the task's existing
                // instrument, and that instrument is what gets written to the table.
                if (RefTask.Instrument != null)
                    RefTask.Instrument.Edit(s);
                InstrumentTableManager.Update(RefTask.Instrument);
            }
            else//如传入任务
            {
                // A new switch is added to the table, and it replaces RefTask. Its values are then
                // stored in the shared profile, so the next new switch on any SwitchForm starts
                // from them.
                InstrumentTableManager.Add(s);
                RefTask = new TTask(s);
                PSProfile.Name = liName.TailText;
                PSProfile.InputLRV = _range.LRV;
                PSProfile.InputURV = _range.URV;
                PSProfile.InputDigits = _range.Digits;
                PSProfile.InputUnitId = _range.Unit.Id;

                PSProfile.PType = _pressureType;
                PSProfile.DeadbandMax = _deadbandMax;
                PSProfile.DeadbandMin = _deadbandMin;
                PSProfile.SetActionType = _actionType;
                PSProfile.SwitchCateGory = _switchCategory;
                PSProfile.SetPoint = _setPoint;
                PSProfile.Accuracy = _accuracy;
                // Save persists the profile, so these values are the ones the static constructor
                // loads on the next start.
                PSProfile.Save();
            }
            return true;
        }


        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // components is only created by designer code; when it is null, only the base form's
            // resources are released.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SwitchForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SwitchForm";
            this.Text = "SwitchForm";
            this.ResumeLayout(false);

        }

        #endregion

        #endregion
    }
}
