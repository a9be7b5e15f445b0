/*
 * Creates, edits or displays a pressure transmitter instrument. The static constructor loads the
 * shared creation settings once. The constructor then builds the list items and fills them through
 * RefreshTaskInfo, using the task's transmitter when one exists and the settings otherwise. Each
 * list item opens an editor whose result updates a private field and the item's tail text.
 * NewAndEdit builds a PressureTransmitter from those fields and either applies it to the existing
 * instrument or adds it. When it adds one, it writes the fields back to the settings so the next
 * new transmitter starts from them.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using VALDENOR.Documenting;
using VALDENOR.Documenting.Common;
using VALDENOR.Documenting.DataAccess;
using VALDENOR.Documenting.Instruments;
using VALDENOR.Documenting.Error;
using VALDENOR.Documenting.Search;
using VALDENOR.Module;
using VALDENOR.Module.Channels;
using VALDENOR.Module.Functions;
using VALDENOR.Module.Common;
using VALDENOR.Module.Pressure;
using VALDENOR.Resources;
using VALDENOR.UI.Components.PopupForms;

using SelreFen.Application.Core;

using VALDENOR.UI.Documenting.CreationProfile;
using VALDENOR.UI.Components;
using VALDENOR.Windows.Controls;

namespace VALDENOR.UI.Documenting.Creation
{
    public class TransmitterForm : InstrumentInfoForm
    {
        #region 成员变量
        /// <summary>
        /// Shared by every instance. It is loaded once in the static constructor and saved by
        /// NewAndEdit after a new transmitter is added, so its values become the defaults for the
        /// next creation.
        /// </summary>
        private static TransmitterCreationSettings PTProfile;
        static TransmitterForm()
        {
            PTProfile = TransmitterCreationSettings.PressureTransmitterSettings;
            PTProfile.Load();
        }

        private ucListOptionsItem liPType = null;
        private SelreFen.Application.Core.PressureType _pressureType = SelreFen.Application.Core.PressureType.Gauge;

        private ucListItem liInput = null;
        private TPressureRange _inPutRange = null;

        private ucListItem liOutput = null;
        private TRange _outPutRange = null;
        private XferFunType _xferFunType;
        private double _accuracy;
        private TransmitterType _transmitterType;
        private HARTProcessType _hartProcessType;
        /// <summary>
        /// Last mA and V output ranges, kept separately so the output editor can offer the range
        /// last used for each unit.
        /// </summary>
        private TRange _outputRangemA;
        private TRange _outputRangeV;
        private ucListItem liXferFunTypes = null;
        private ucListItem liAccuracy = null;

        private int _resultsCount = 0;

        private System.ComponentModel.IContainer components = null;

        #endregion

        #region 成员方法

        public TransmitterForm(string category, CreationMode mode, TTask refTask, Guid groupID)
            : base(category, mode, refTask, groupID)
        {
            InitializeComponent();
            this.SuspendLayout();

            // InitialControl must run before RefreshTaskInfo, which writes into the list items it
            // creates.
            InitialControl();

            RefreshTaskInfo();

            this.ResumeLayout(false);
        }

        private void InitialControl()
        {
            // Five items are stacked in the base form's panel at 80-pixel steps: y = 240, 320,
            // 400, 480 and 560.
            liPType = new VALDENOR.Windows.Controls.ucListOptionsItem();
            liPType.Size = new System.Drawing.Size(550, 80);
            liPType.Location = new System.Drawing.Point(0, 240);
            liPType.LocalizableHeadTextKeyword = "Settings_PressureType";
            // The option order Gauge, Absolute must match the PressureType values, because
            // selections are cast between index and enum.
            liPType.LocalizeableOptionsTextKeywords = new string[] { "PressureType_Gauge", "PressureType_Absolute" };
            liPType.Parent = this.pnl;
            liPType.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(liPType_OnOptionsSelectedChanged);

            liInput = new VALDENOR.Windows.Controls.ucListItem();
            liInput.Size = new System.Drawing.Size(550, 80);
            liInput.Location = new System.Drawing.Point(0, 320);
            liInput.LocalizableHeadTextKeyword = "Task_Input";
            liInput.Parent = this.pnl;
            liInput.Tapped += new EventHandler(liInput_Tapped);

            liOutput = new VALDENOR.Windows.Controls.ucListItem();
            liOutput.Size = new System.Drawing.Size(550, 80);
            liOutput.Location = new System.Drawing.Point(0, 400);
            liOutput.LocalizableHeadTextKeyword = "Task_Output";
            liOutput.Parent = pnl;
            liOutput.Tapped += new EventHandler(liOutput_Tapped);

            liXferFunTypes = new VALDENOR.Windows.Controls.ucListItem();
            liXferFunTypes.Size = new System.Drawing.Size(550, 80);
            liXferFunTypes.Location = new System.Drawing.Point(0, 480);
            liXferFunTypes.LocalizableHeadTextKeyword = "Task_TransferFunction";
            liXferFunTypes.Parent = this.pnl;
            liXferFunTypes.Tapped += new EventHandler(liXferFunTypes_Tapped);

            liAccuracy = new VALDENOR.Windows.Controls.ucListItem();
            liAccuracy.Size = new System.Drawing.Size(550, 80);
            liAccuracy.Location = new System.Drawing.Point(0, 560);
            liAccuracy.LocalizableHeadTextKeyword = "Accuracy";
            liAccuracy.Parent = this.pnl;
            liAccuracy.Tapped += new EventHandler(liAccuracy_Tapped);

            // View mode shows every item as plain text. Edit mode always allows name, serial
            // number and model to change, and locks the measurement settings once the instrument
            // has results; with no results those items keep their default style. Any other mode
            // makes everything editable.
            if (this.CreationMode == CreationMode.VIEW)
            {
                liXferFunTypes.ItemStyle = Windows.Helper.ListItemStyle.TextStyle;
                liAccuracy.ItemStyle = Windows.Helper.ListItemStyle.TextStyle;
                liOutput.ItemStyle = Windows.Helper.ListItemStyle.TextStyle;
                liInput.ItemStyle = Windows.Helper.ListItemStyle.TextStyle;
                liModel.ItemStyle = Windows.Helper.ListItemStyle.TextStyle;
                liSN.ItemStyle = Windows.Helper.ListItemStyle.TextStyle;
                liName.ItemStyle = Windows.Helper.ListItemStyle.TextStyle;
                liPType.ItemStyle = Windows.Controls.ListOptionsItemStyle.TextView;
            }
            else if (this.CreationMode == CreationMode.EDIT)
            {
                liModel.ItemStyle = Windows.Helper.ListItemStyle.Edit;
                liSN.ItemStyle = Windows.Helper.ListItemStyle.Edit;
                liName.ItemStyle = Windows.Helper.ListItemStyle.Edit;
                if (this.RefTask.Instrument.ResultCount > 0)
                {
                    liInput.ItemStyle = Windows.Helper.ListItemStyle.TextStyle;
                    liOutput.ItemStyle = Windows.Helper.ListItemStyle.TextStyle;
                    liAccuracy.ItemStyle = Windows.Helper.ListItemStyle.TextStyle;
                    liXferFunTypes.ItemStyle = Windows.Helper.ListItemStyle.TextStyle;
                    liPType.ItemStyle = Windows.Controls.ListOptionsItemStyle.TextView;
                }
            }
            else
            {
                liXferFunTypes.ItemStyle = Windows.Helper.ListItemStyle.Edit;
                liAccuracy.ItemStyle = Windows.Helper.ListItemStyle.Edit;
                liOutput.ItemStyle = Windows.Helper.ListItemStyle.Edit;
                liInput.ItemStyle = Windows.Helper.ListItemStyle.Edit;
                liModel.ItemStyle = Windows.Helper.ListItemStyle.Edit;
                liSN.ItemStyle = Windows.Helper.ListItemStyle.Edit;
                liName.ItemStyle = Windows.Helper.ListItemStyle.Edit;
                liPType.ItemStyle = Windows.Controls.ListOptionsItemStyle.TextEdit;
            }
        }

        protected override void RefreshTaskInfo()
        {
            // When an existing transmitter supplies the values, its input range is rebuilt as a
            // TPressureRange with unbounded limits and the transmitter's pressure type.
            if (this.RefTask != null && RefTask.Instrument is PressureTransmitter)
            {
                PressureTransmitter pt = RefTask.Instrument as PressureTransmitter;
                _inPutRange = new TPressureRange("", pt.InputRange.Digits, pt.InputRange.LRV, pt.InputRange.URV, double.MinValue, double.MaxValue, (PressureUnit)pt.InputRange.Unit, pt.PType, "");
                _outPutRange = pt.OutputRange;
                _pressureType = pt.PType;
                // Reads the accuracy from the first error segment, whose tolerance must be a
                // SpanErrorTolerance; NewAndEdit creates exactly one such segment.
                _accuracy = (double)((pt.TError.Errors[0].Tolerace as SpanErrorTolerance).Accuracy);
                _xferFunType = pt.XferFunction.FunType;
                _transmitterType = pt.TransmitterType;
                _hartProcessType = pt.HartProcessType;
                _resultsCount = pt.ResultCount;
                liName.TailText = pt.Name;
                liSN.TailText = pt.SN;
                liModel.TailText = pt.Model;
            }
            else
            {
                // Without a transmitter the defaults come from the settings. A saved Absolute type
                // falls back to Gauge when the device does not support changing the pressure type.
                _pressureType = PTProfile.PType;
                if (!(IPM.Entity.IsSupportPressureTypeChange) && _pressureType == PressureType.Absolute)
                    _pressureType = PressureType.Gauge;
                TRange tmp = GetInputRange(PTProfile, PressureUnit.kPa);
                _inPutRange = new TPressureRange("", tmp.Digits, tmp.LRV, tmp.URV, double.MinValue, double.MaxValue, (PressureUnit)tmp.Unit, _pressureType, "");
                _outPutRange = GetOutputRange(PTProfile, ElectricUnit.mA);
                _xferFunType = (XferFunType)PTProfile.TransferFunctionCode;
                _accuracy = PTProfile.Accuracy;
                _transmitterType = PTProfile.TmType;
                _hartProcessType = PTProfile.HType;
                liName.TailText = GenerateNameIncreasedByNumber(PTProfile.Name);
            }
            // Analog outputs show their range. HART outputs show "HART-" followed by the localized
            // process type.
            if (_transmitterType == TransmitterType.Analog)
                liOutput.TailText = _outPutRange.RangeText;
            else
                liOutput.TailText = string.Format("HART-{0}", StringsManager.GetString(_hartProcessType.GetEnumDescription()));
            // The per-unit mA and V ranges come from the settings in both branches and take the
            // current output range's digits.
            _outputRangemA = new TRange("", _outPutRange.Digits, PTProfile.OutputRangeMALrv, PTProfile.OutputRangeMAUrv, double.MinValue, double.MaxValue, ElectricUnit.mA, "");
            _outputRangeV = new TRange("", _outPutRange.Digits, PTProfile.OutputRangeVLrv, PTProfile.OutputRangeVUrv, double.MinValue, double.MaxValue, ElectricUnit.V, "");

            liPType.SelectedIndex = (int)_pressureType;
            liInput.TailText = _inPutRange.RangeText;
            liXferFunTypes.TailText = StringsManager.GetString(_xferFunType.GetEnumDescription());
            liAccuracy.TailText = string.Format("{0}%", SelreFen.Conversion.TextConverter.Format(_accuracy, 3));
        }

        private void liPType_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // Changes the pressure type on the existing range object, then refreshes the text.
            // _pressureType is set afterwards so that later range edits in RangeRefresh use the
            // new type.
            TPressureRange.SetPressureType(_inPutRange, (PressureType)liPType.SelectedIndex);
            liInput.TailText = _inPutRange.RangeText;

            _pressureType = (PressureType)liPType.SelectedIndex;
        }

        private void liInput_Tapped(object sender, EventArgs e)
        {
            EditRange(_inPutRange);
        }

        protected override void RangeRefresh(TRange newRange)
        {
            // Receives the range edited through EditRange, keeps its limits and applies the
            // current pressure type.
            _inPutRange = new TPressureRange("", newRange.Digits, newRange.LRV, newRange.URV, newRange.LrvLimit, newRange.UrvLimit, (PressureUnit)newRange.Unit, _pressureType, "");
            liInput.TailText = _inPutRange.RangeText;
        }

        private void liOutput_Tapped(object sender, EventArgs e)
        {

            // The editor gets the current output plus the remembered mA and V ranges so it can
            // offer them when the unit changes.
            TransmitterOutputForm tf = new TransmitterOutputForm(_transmitterType, _outPutRange, _outputRangemA, _outputRangeV);
            if (tf.ShowDialog() == DialogResult.OK)
            {
                if (tf.TransmitterType == TransmitterType.Analog)
                {
                    // A custom analog range is remembered only for its own unit; a preset leaves
                    // the stored mA and V ranges alone.
                    if (tf.IsRangeCustom && tf.Output.Unit == ElectricUnit.mA)
                        _outputRangemA = tf.Output;
                    if (tf.IsRangeCustom && tf.Output.Unit == ElectricUnit.V)
                        _outputRangeV = tf.Output;
                    _transmitterType = tf.TransmitterType;
                    _outPutRange = tf.Output;
                    liOutput.TailText = _outPutRange.RangeText;
                }
                else
                {
                    // For HART, both the output range and the process type are taken; the per-unit
                    // ranges are not touched.
                    _outPutRange = tf.Output;
                    _transmitterType = tf.TransmitterType;
                    _hartProcessType = tf.ProcessType;
                    liOutput.TailText = string.Format("HART-{0}", StringsManager.GetString(_hartProcessType.GetEnumDescription()));

                }
            }
            // Disposed explicitly, because a form shown with ShowDialog is not disposed when it
            // closes.
            tf.Dispose();
        }



        private void liXferFunTypes_Tapped(object sender, EventArgs e)
        {
            // The order must match the XferFunType values Linear, SquareRoot and UserDefined. The
            // current value is passed in as the initial index, and the selected index is cast
            // straight back to the enum.
            string[] roptions = new string[] {
                StringsManager.GetString(XferFunType.Linear.GetEnumDescription()), 
                StringsManager.GetString(XferFunType.SquareRoot.GetEnumDescription()), 
                StringsManager.GetString(XferFunType.UserDefined.GetEnumDescription()) };

            VALDENOR.UI.Components.RadioListForm tf = new RadioListForm(liXferFunTypes.HeadText, roptions, (int)_xferFunType);
            // The list is modeless, so the field and text change only when the choice is
            // confirmed.
            tf.ModalessFormResult = delegate(object entity, bool result)
            {
                if (result)
                {
                    _xferFunType = (XferFunType)(entity as RadioListForm).SelectedIndex;
                    liXferFunTypes.TailText = StringsManager.GetString(_xferFunType.GetEnumDescription());
                }
            };
            tf.Show();
        }

        private void liAccuracy_Tapped(object sender, EventArgs e)
        {
            // Modal picker over the transmitter's preset accuracies, shown in percent.
            using (AccuracyEditForm tmp = new AccuracyEditForm(StringsManager.GetString("Accuracy"), "%", PressureTransmitter.AccuracyArray))
            {


                if (tmp.ShowDialog() == DialogResult.OK)
                {
                    // The float result widens to double. On cancel the previous accuracy is kept;
                    // the text is rewritten in both cases.
                    _accuracy = tmp.Accuracy;
                }

                liAccuracy.TailText = string.Format("{0}%", SelreFen.Conversion.TextConverter.Format(_accuracy, 3));
            }
        }

        #endregion
        protected override bool NewAndEdit()
        {
            // An empty name is the only check here; returning false reports failure to the caller.
            if (String.IsNullOrEmpty(liName.TailText))
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Msg_NameCannotBeEmpty"), StringsManager.GetString("Task_Title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            // The search key is built from the name and serial number only.
            TaskFuzzySearchKey key = new TaskFuzzySearchKey(liName.TailText, liSN.TailText, "", "", "");

            // The error model has a single segment spanning the input range from LRV to URV, with
            // a tolerance relative to span and the accuracy stored with 3 digits.
            PressureTransmitter newPT = new PressureTransmitter(liName.TailText, liSN.TailText, "", "", "", liModel.TailText, CreationFlag.Local,
                _inPutRange, _outPutRange, new TStandardXferFunction(_xferFunType, _inPutRange, _outPutRange),
                new TError(ErrorDivideType.Value, ErrorCalType.Output, new System.Collections.Generic.List<SegmentError> {
                new SegmentError(ErrorType.RELATIVETOSPAN, new SegmentInfo((TValue)_inPutRange.LRV, (TValue)_inPutRange.URV, _inPutRange.Unit), new SpanErrorTolerance(new TValue(_accuracy, 3))) }),
                null, _groupID, 0, key, _pressureType, _transmitterType, _hartProcessType);

            newPT.ResetOutputInfo();
            // Edit mode passes the new transmitter to the existing instrument's Edit and then
            // updates the stored record; no new task is created.
            if (this.CreationMode == CreationMode.EDIT)
            {
                if (RefTask.Instrument != null)
                {
                    RefTask.Instrument.Edit(newPT);
                }
                InstrumentTableManager.Update(RefTask.Instrument);
            }
            else
            {
                // A new transmitter is stored and wrapped in a new task, and its values are saved
                // as the defaults for the next one.
                InstrumentTableManager.Add(newPT);
                RefTask = new TTask(newPT);
                PTProfile.Name = liName.TailText;
                PTProfile.InputLRV = _inPutRange.LRV;
                PTProfile.InputURV = _inPutRange.URV;
                PTProfile.InputDigits = _inPutRange.Digits;
                PTProfile.InputUnitId = _inPutRange.Unit.Id;
                PTProfile.OutputLRV = _outPutRange.LRV;
                PTProfile.OutputURV = _outPutRange.URV;
                PTProfile.OutputDigits = _outPutRange.Digits;
                PTProfile.OutputUnitId = _outPutRange.Unit.Id;
                // The remembered mA and V ranges are saved too, so the output editor offers them
                // next time.
                PTProfile.OutputRangeMALrv = _outputRangemA.LRV;
                PTProfile.OutputRangeMAUrv = _outputRangemA.URV;
                PTProfile.OutputRangeVLrv = _outputRangeV.LRV;
                PTProfile.OutputRangeVUrv = _outputRangeV.URV;
                PTProfile.PType = _pressureType;
                PTProfile.Accuracy = _accuracy;
                PTProfile.TransferFunctionCode = (int)_xferFunType;
                PTProfile.HType = _hartProcessType;
                PTProfile.TmType = _transmitterType;
                PTProfile.Save();
            }
            return true;
        }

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

        #region 组件设计器生成的代码

        /// <summary>
        /// Sets only the form's size, scaling and border; the list items are built in
        /// InitialControl.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TransmitterForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "TransmitterForm";
            this.Text = "TransmitterForm";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
