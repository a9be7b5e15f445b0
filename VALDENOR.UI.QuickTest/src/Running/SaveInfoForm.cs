/*
 * Collects the name, serial number, operator, date and ambient conditions for a finished quick
 * test and saves them as a result. The constructor fills the fields from SaveInfoSettings, and
 * each list item opens a modeless editor whose confirm callback updates both the backing field and
 * the item's tail text. On OK, the name is checked first. The form then writes the ambient values
 * back to the settings, builds the standard lists and result data from the running info, and adds
 * the result to the result table.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.UI.Components;
using VALDENOR.UI.Components.PopupForms;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;
using VALDENOR.Resources;
using VALDENOR.Documenting.QuickTest;
using VALDENOR.Documenting.DataAccess;
using VALDENOR.Documenting.Instruments;
using VALDENOR.Documenting.Base;
using System.Collections.Generic;

namespace VALDENOR.UI.QuickTest.Running
{
    /// <summary>
    /// Dialog shown after a quick test that collects the details stored with its result. Confirming
    /// writes the ambient values back to SaveInfoSettings and adds a QuickTestResult; cancelling
    /// changes neither.
    /// </summary>
    public class SaveInfoForm : ucForm
    {
        private ucTitleBar titleBar;
        private ucButton btnOK;
        private ucButton btnCancel;
        private ucListItem liName;
        private ucListItem liSN;
        private ucListItem liOperator;
        private ucListItem liDate;
        private ucListItem liHumidity;
        private ucListItem liTemperature;
        private ucPanel pnl;
        private ucListItem liTempUnit;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// The list items are stacked every 80 pixels inside pnl, so liTempUnit at 480 ends at 560,
        /// past the panel's 500-pixel height; AutoScroll lets the panel scroll to reach it.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new ucTitleBar();
            this.btnOK = new ucButton();
            this.btnCancel = new ucButton();
            this.liName = new ucListItem();
            this.liSN = new ucListItem();
            this.liOperator = new ucListItem();
            this.liDate = new ucListItem();
            this.liHumidity = new ucListItem();
            this.liTemperature = new ucListItem();
            this.pnl = new ucPanel();
            this.liTempUnit = new ucListItem();
            this.pnl.SuspendLayout();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 0;
            this.titleBar.Title = "";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(400, 679);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(400, 121);
            this.btnOK.TabIndex = 32;
            this.btnOK.TransParent = false;
            this.btnOK.Tapped += new System.EventHandler(this.btnOK_Tapped);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(0, 679);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(400, 121);
            this.btnCancel.TabIndex = 31;
            this.btnCancel.TransParent = false;
            this.btnCancel.Tapped += new System.EventHandler(this.btnCancel_Tapped);
            // 
            // liName
            // 
            this.liName.LocalizableHeadTextKeyword = "";
            this.liName.Location = new System.Drawing.Point(0, 0);
            this.liName.Name = "liName";
            this.liName.Size = new System.Drawing.Size(550, 80);
            this.liName.TabIndex = 33;
            this.liName.Tapped += new System.EventHandler(this.liName_Tapped);
            // 
            // liSN
            // 
            this.liSN.HeadText = "SN";
            this.liSN.LocalizableHeadTextKeyword = "SN";
            this.liSN.Location = new System.Drawing.Point(0, 80);
            this.liSN.Name = "liSN";
            this.liSN.Size = new System.Drawing.Size(550, 80);
            this.liSN.TabIndex = 34;
            this.liSN.Tapped += new System.EventHandler(this.liSN_Tapped);
            // 
            // liOperator
            // 
            this.liOperator.HeadText = "Operator";
            this.liOperator.LocalizableHeadTextKeyword = "Operator";
            this.liOperator.Location = new System.Drawing.Point(0, 160);
            this.liOperator.Name = "liOperator";
            this.liOperator.Size = new System.Drawing.Size(550, 80);
            this.liOperator.TabIndex = 35;
            this.liOperator.Tapped += new System.EventHandler(this.liOperator_Tapped);
            // 
            // liDate
            // 
            this.liDate.HeadText = "ExecuteTime";
            this.liDate.LocalizableHeadTextKeyword = "ExecuteTime";
            this.liDate.Location = new System.Drawing.Point(0, 240);
            this.liDate.Name = "liDate";
            this.liDate.Size = new System.Drawing.Size(550, 80);
            this.liDate.TabIndex = 36;
            this.liDate.Tapped += new System.EventHandler(this.liDate_Tapped);
            // 
            // liHumidity
            // 
            this.liHumidity.HeadText = "Humidity";
            this.liHumidity.LocalizableHeadTextKeyword = "Humidity";
            this.liHumidity.Location = new System.Drawing.Point(0, 320);
            this.liHumidity.Name = "liHumidity";
            this.liHumidity.Size = new System.Drawing.Size(550, 80);
            this.liHumidity.TabIndex = 37;
            this.liHumidity.Tapped += new System.EventHandler(this.liHumidity_Tapped);
            // 
            // liTemperature
            // 
            this.liTemperature.HeadText = "AmbientTemperature";
            this.liTemperature.LocalizableHeadTextKeyword = "AmbientTemperature";
            this.liTemperature.Location = new System.Drawing.Point(0, 400);
            this.liTemperature.Name = "liTemperature";
            this.liTemperature.Size = new System.Drawing.Size(550, 80);
            this.liTemperature.TabIndex = 38;
            this.liTemperature.Tapped += new System.EventHandler(this.liTemperature_Tapped);
            // 
            // pnl
            // 
            this.pnl.AutoScroll = true;
            this.pnl.Controls.Add(this.liName);
            this.pnl.Controls.Add(this.liTemperature);
            this.pnl.Controls.Add(this.liTempUnit);
            this.pnl.Controls.Add(this.liSN);
            this.pnl.Controls.Add(this.liHumidity);
            this.pnl.Controls.Add(this.liDate);
            this.pnl.Controls.Add(this.liOperator);
            this.pnl.IsArcScrollBar = false;
            this.pnl.Location = new System.Drawing.Point(125, 150);
            this.pnl.Name = "pnl";
            this.pnl.Size = new System.Drawing.Size(675, 500);
            // 
            // liTempUnit
            // 
            this.liTempUnit.HeadText = "TemperatureUnit";
            this.liTempUnit.LocalizableHeadTextKeyword = "TemperatureUnit";
            this.liTempUnit.Location = new System.Drawing.Point(0, 480);
            this.liTempUnit.Name = "liTempUnit";
            this.liTempUnit.Size = new System.Drawing.Size(550, 80);
            this.liTempUnit.TabIndex = 38;
            this.liTempUnit.Tapped += new System.EventHandler(this.liTempUnit_Tapped);
            // 
            // SaveInfoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.ControlBox = false;
            this.Controls.Add(this.pnl);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SaveInfoForm";
            this.Text = "SaveInfoForm";
            this.pnl.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Painted over the whole client area in OnPaint.
        /// </summary>
        private Image _background = ImagesManager.MainScreen.BackGround;

        /// <summary>
        /// btnOK_Tapped reads InputCH, OutputCH, SecondOutputCH, Task and the result point lists
        /// from this object without checking it for null.
        /// </summary>
        private TRunningInfo _runningInfo = null;
        private bool _isPassed = false;

        /// <summary>
        /// name, sn and executePerson change only when a keypad entry is confirmed, and are passed
        /// to the result as they stand.
        /// </summary>
        private string name = string.Empty;
        private string sn = string.Empty;
        private string executePerson = string.Empty;
        /// <summary>
        /// These starting values are replaced in the constructor from SaveInfoSettings; only name,
        /// sn and executePerson keep their empty defaults.
        /// </summary>
        private DateTime executeDate = DateTime.Now;
        private double temperature = 25;
        private TemperatureUnit temUnit = TemperatureUnit.C;
        private double humidity = 45;

        /// <summary>
        /// InitializeComponent must run first, because every control the rest of the constructor
        /// styles is created there.
        /// </summary>
        public SaveInfoForm(TRunningInfo runningInfo, bool isPass)
        {
            InitializeComponent();

            this._runningInfo = runningInfo;
            this._isPassed = isPass;

            // Layout is suspended while titles, images and tail texts are set, and resumed once at
            // the end of the constructor.
            this.SuspendLayout();

            titleBar.Title = StringsManager.GetString("Save");
            titleBar.Tapped += titleBar_Tapped;
            titleBar.Style = TitleBarStyle.SpacialIconTitleBarStyle2;

            pnl.BackColor = ThemesManager.Theme.MainScreenBackColor;
            pnl.Image = ImagesManager.MainScreen.TaskNewPanelBack;
            pnl.IsArcScrollBar = true;

            btnCancel.ActiveImage = ImagesManager.Control.Cancel_Active;
            btnCancel.Image = ImagesManager.Control.Cancel;
            btnOK.Image = ImagesManager.Control.Ok;
            btnOK.ActiveImage = ImagesManager.Control.Ok_Active;

            // The default date is the moment the dialog opens, not when the test ran; the user can
            // change it through liDate.
            this.executeDate = DateTime.Now;
            // Rounded to two decimals to match the two-decimal text shown in the list item.
            this.temperature = Math.Round(SaveInfoSettings.Temperature, 2);
            // The stored id must name a TemperatureUnit, because the as-cast gives null for any
            // other unit and temUnit.Name is read below.
            this.temUnit = Units.GetUnitById(SaveInfoSettings.TemUnitID) as TemperatureUnit;
            this.humidity = SaveInfoSettings.Humidity;

            // The asterisk marks the name as required; btnOK_Tapped refuses to save while it is
            // empty.
            liName.HeadText = string.Format("*{0}", StringsManager.GetString("Name"));
            // Only the seeded values are shown here; the name, SN and operator items stay blank
            // until the user edits them.
            liDate.TailText = ((DateTimeEx)executeDate).ToDateString();
            liTemperature.TailText = TextConverter.Format(temperature, 2);
            liTempUnit.TailText = temUnit.Name;
            liHumidity.TailText = string.Format("{0}%RH", TextConverter.Format(humidity, 2));

            this.ResumeLayout(false);
        }

        private void liName_Tapped(object sender, EventArgs e)
        {
            // SN and operator set IsEmptyable, but this keypad keeps its default, since an empty
            // name is rejected on OK anyway.
            KeypadBox form = new KeypadBox(true, false);
            form.Title = liName.HeadText;
            form.PadText = liName.TailText;
            // All three text fields share the same limit of 20 characters.
            form.MaxLength = 20;
            // The keypad is modeless, so the value is applied only in this callback and only when
            // confirmed; a cancelled edit keeps the previous text.
            form.ModalessFormResult = delegate(object entity, bool result)
            {
                if (result)
                {
                    this.name = (entity as KeypadBox).PadText;
                    liName.TailText = this.name;
                }
            };
            // Show returns at once, so this handler ends before the user has finished editing.
            form.Show();
        }

        private void liSN_Tapped(object sender, EventArgs e)
        {
            KeypadBox entity = new KeypadBox(true, false);
            entity.Title = this.liSN.HeadText;
            entity.PadText = this.liSN.TailText;
            entity.MaxLength = 20;
            // Unlike the name, the SN may be cleared to empty, and an empty SN is still written
            // onto the instrument on OK.
            entity.IsEmptyable = true;
            entity.ModalessFormResult = delegate (object sender1, bool result)
            {
                if (result)
                {
                    this.sn = (sender1 as KeypadBox).PadText;
                    this.liSN.TailText = this.sn;
                }
            };
            entity.Show();
        }

        private void liOperator_Tapped(object sender, EventArgs e)
        {
            KeypadBox form = new KeypadBox(true, false);
            form.Title = liOperator.HeadText;
            form.PadText = liOperator.TailText;
            form.MaxLength = 20;
            form.IsEmptyable = true;
            form.ModalessFormResult = delegate(object entity, bool result)
            {
                if (result)
                {
                    this.executePerson = (entity as KeypadBox).PadText;
                    liOperator.TailText = this.executePerson;
                }
            };
            form.Show();
        }

        private void liDate_Tapped(object sender, EventArgs e)
        {
            // The editor starts from the current executeDate, so reopening it shows the last
            // confirmed date.
            EditDateForm form = new EditDateForm((DateTimeEx)this.executeDate, false);
            form.ModalessFormResult = delegate(object entity, bool result)
            {
                if (result)
                {
                    this.executeDate = (entity as EditDateForm).CurrentDate;
                    liDate.TailText = ((DateTimeEx)this.executeDate).ToDateString();
                }
            };
            form.Show();
        }

        private void liHumidity_Tapped(object sender, EventArgs e)
        {
            NumericBox form = new NumericBox();
            form.Title = liHumidity.HeadText;
            form.Value = this.humidity;
            form.ModalessFormResult = delegate(object entity, bool result)
            {
                if (result)
                {
                    // The cast truncates humidity to a whole percent toward zero, so an entry of
                    // 45.7 is stored as 45.
                    this.humidity = (int)(entity as NumericBox).Value;
                    // The tail text is rebuilt from the truncated field, so it shows the stored
                    // whole number with two decimals.
                    liHumidity.TailText = string.Format("{0}%RH", TextConverter.Format(humidity, 2));
                }
            };
            form.Show();
        }

        private void liTemperature_Tapped(object sender, EventArgs e)
        {
            NumericBox form = new NumericBox();
            form.Title = liTemperature.HeadText;
            // Only the value shown in the editor is rounded. The field keeps any extra digits from
            // a unit conversion until a new value is confirmed.
            form.Value = Math.Round(this.temperature, 2);
            form.ModalessFormResult = delegate(object entity, bool result)
            {
                if (result)
                {
                    this.temperature = (entity as NumericBox).Value;
                    liTemperature.TailText = TextConverter.Format(temperature, 2);
                }
            };
            form.Show();
        }

        private void liTempUnit_Tapped(object sender, EventArgs e)
        {
            RadioListItem[] items = new RadioListItem[]
            {
                new RadioListItem(TemperatureUnit.C.Name, TemperatureUnit.C.Id),
                new RadioListItem(TemperatureUnit.F.Name, TemperatureUnit.F.Id),
                new RadioListItem(TemperatureUnit.K.Name, TemperatureUnit.K.Id),
            };

            RadioListForm form = new RadioListForm(liTempUnit.HeadText, items);
            form.ModalessFormResult = delegate(object entity, bool result)
            {
                if (result)
                {
                    // The previous unit is kept so the value can be converted rather than
                    // reinterpreted, e.g. 25 in C becomes 77 in F.
                    Unit unit = this.temUnit;
                    // SelectedIndex is passed as a unit id, so positions 0, 1 and 2 of the list
                    // above must equal the Ids of C, F and K. Reordering the items or changing
                    // those Ids selects a different unit.
                    int id = (entity as RadioListForm).SelectedIndex;
                    this.temUnit = Units.GetUnitById(id) as TemperatureUnit;
                    // The conversion must use the old unit saved above; reading temUnit after the
                    // assignment would convert from the new unit to itself.
                    this.temperature = Unit.Convert(this.temperature, unit, this.temUnit);

                    // Both tail texts are refreshed because a unit change also changes the stored
                    // temperature.
                    liTemperature.TailText = TextConverter.Format(temperature, 2);
                    liTempUnit.TailText = this.temUnit.Name;
                }
            };
            form.Show();
        }

        private void btnCancel_Tapped(object sender, EventArgs e)
        {
            // Only closes the dialog; SaveInfoSettings and the result table are not touched.
            DialogResult = DialogResult.Cancel;
        }

        private void btnOK_Tapped(object sender, EventArgs e)
        {
            // The list item text is checked rather than the field, because it only changes when a
            // keypad entry is confirmed.
            if (string.IsNullOrEmpty(liName.TailText))
            {
                // The dialog stays open with every field unchanged, so the user can enter a name
                // and press OK again.
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Msg_NameCannotBeEmpty"),
                    StringsManager.GetString("Task_Title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                // The ambient values are remembered only on a confirmed save and become the
                // defaults for the next dialog.
                SaveInfoSettings.Temperature = this.temperature;
                SaveInfoSettings.TemUnitID = this.temUnit.Id;
                SaveInfoSettings.Humidity = this.humidity;

                // Either list can end up empty, for example when every channel is an indication
                // channel; the result then gets empty arrays.
                List<TStandardInfo> inputList = new List<TStandardInfo>();
                List<TStandardInfo> outputList = new List<TStandardInfo>();
                // Indication channels are not recorded as reference standards. The input channel
                // goes to the input list, and both output channels go to the output list.
                if ((this._runningInfo.InputCH != null) && (!this._runningInfo.InputCH.IsIndication))
                {
                    inputList.Add(TStandardInfo.GetStandard(_runningInfo.InputCH));
                }

                if ((this._runningInfo.OutputCH != null) && (!this._runningInfo.OutputCH.IsIndication))
                {
                    outputList.Add(TStandardInfo.GetStandard(_runningInfo.OutputCH));
                }

                if ((this._runningInfo.SecondOutputCH != null) && (!this._runningInfo.SecondOutputCH.IsIndication))
                {
                    outputList.Add(TStandardInfo.GetStandard(_runningInfo.SecondOutputCH));
                }
                // Combines the process result points and the contact result point lists, both
                // converted from the running info, into one result data object.
                TResultData data = new TResultData(_runningInfo.ProcessRunningResultPointList.ConvertToResultPointList(),
                    _runningInfo.ConvertToContactResultPointLists());

                // The SN is changed before Add is called, so it stays on the task's instrument
                // even if Add throws.
                Instrument instrument = _runningInfo.Task.Instrument;
                // The serial number entered here is written onto the task's instrument before that
                // instrument is stored in the result.
                instrument.SN = this.sn;

                // The result takes the fields, not the list texts; temperature is stored in the
                // unit held in temUnit at this moment.
                QuickTestResult result = new QuickTestResult(name, executePerson, executeDate,
                    temperature, temUnit, humidity,
                    instrument, true,
                    inputList.ToArray(), outputList.ToArray(),
                    data);

                QuickTestResultTableManager.Add(result);

                // This is set only after Add returns, so if Add throws, the dialog stays open.
                DialogResult = DialogResult.OK;
            }
        }

        private void titleBar_Tapped(object sender, EventArgs e)
        {
            // The tap is passed on with this form only if a handler has been registered on the
            // static hook; otherwise it does nothing.
            if (ucTitleBar.OnCallControlCenter != null)
                ucTitleBar.OnCallControlCenter(this);
        }

        /// <summary>
        /// base.OnPaint is not called. The background image is drawn across the client rectangle,
        /// with Color.Black passed as the colour argument, and then ArcForm.Entity.DrawAllBmp is
        /// called on every paint.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, ClientRectangle,
                ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }
    }
}
