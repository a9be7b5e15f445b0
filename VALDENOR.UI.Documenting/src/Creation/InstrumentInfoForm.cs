/*
 * A base form for creating, editing or viewing one instrument task. It lays out a title bar, two
 * bottom buttons and a scrolling panel of Name, SN and Model items, each editable through a
 * keypad. The constructor stores the mode, task and group, and the mode decides what the right
 * button does: in VIEW it opens an action menu, otherwise it calls the overridable NewAndEdit.
 * Each action reports back to the caller through a distinct DialogResult: Cancel, OK, Ignore after
 * a move, Abort after a copy, No after a delete. Range editing and task refresh hand their results
 * to empty virtual hooks (RangeRefresh, RefreshTaskInfo) that derived forms fill in.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using VALDENOR.Module.Common;
using VALDENOR.UI.Components;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.UI.Documenting;
using VALDENOR.UI.Documenting.CreationProfile;
using VALDENOR.UI.Documenting.RunInfo;
using VALDENOR.UI.Documenting.Results;
using VALDENOR.Documenting.Common;
using VALDENOR.Documenting;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;
using VALDENOR.Documenting.DataAccess;
using VALDENOR.Resources;
using SelreFen.Application.Core;
using VALDENOR.Documenting.Instruments;

namespace VALDENOR.UI.Documenting.Creation
{
    public class InstrumentInfoForm : ucForm
    {
        protected VALDENOR.UI.Components.ucTitleBar titleBar;
        protected ucIconButton btnMenu;
        protected ucIconButton btnBack;
        /// <summary>
        /// Painted over the whole client area in OnPaint.
        /// </summary>
        protected Image _background = ImagesManager.MainScreen.BackGround;
        protected VALDENOR.Windows.Controls.ucPanel pnl;
        protected VALDENOR.Windows.Controls.ucListItem liModel;
        protected VALDENOR.Windows.Controls.ucListItem liSN;
        protected VALDENOR.Windows.Controls.ucListItem liName;
        /// <summary>
        /// Starts as NEW, and the public constructor always overwrites it with the mode passed in.
        /// </summary>
        private CreationMode _creationMode = CreationMode.NEW;
        /// <summary>
        /// Group the task currently belongs to; Move compares the chosen destination against it,
        /// and Edit passes it to the nested form.
        /// </summary>
        protected Guid _groupID;
        /// <summary>
        /// Set only when a nested Edit dialog returns OK; callers read it through TaskEdited.
        /// </summary>
        private bool _taskEdited = false;
        private TTask _RefTask;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Pressure limits in kPa: each EditRange call resets them, and RangeBox_UnitHandle reuses
        /// them when the unit changes, so both methods must see the same pair.
        /// </summary>
        private double lowLimit = -100;
        private double highLimit = 1e6;
        /// <summary>
        /// Copied from the range's Digits in the pressure branch of EditRange.
        /// </summary>
        private int digits = 0;
        /// <summary>
        /// Builds the controls only; mode stays NEW and there is no task or group.
        /// </summary>
        protected InstrumentInfoForm()
        {
            InitializeComponent();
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
        /// Lays out an 800x800 borderless form: Back on the left and Menu on the right, both 395
        /// wide at y 664, above them a panel holding Name, SN and Model rows at y 0, 80 and 160,
        /// all sharing one keypad tap handler.
        /// </summary>
        private void InitializeComponent()
        {
            titleBar = new VALDENOR.UI.Components.ucTitleBar();
            btnMenu = new VALDENOR.Windows.Controls.ucIconButton();
            btnBack = new VALDENOR.Windows.Controls.ucIconButton();
            pnl = new VALDENOR.Windows.Controls.ucPanel();
            liModel = new VALDENOR.Windows.Controls.ucListItem();
            liSN = new VALDENOR.Windows.Controls.ucListItem();
            liName = new VALDENOR.Windows.Controls.ucListItem();
            pnl.SuspendLayout();
            SuspendLayout();
            // 
            // titleBar
            // 
            titleBar.Location = new System.Drawing.Point(0, 0);
            titleBar.Name = "titleBar";
            titleBar.TabIndex = 0;
            titleBar.Title = "";
            // 
            // btnMenu
            // 
            btnMenu.Location = new System.Drawing.Point(405, 664);
            btnMenu.Name = "btnMenu";
            btnMenu.Size = new System.Drawing.Size(395, 136);
            btnMenu.TabIndex = 5;
            btnMenu.TransParent = false;
            btnMenu.Tapped += new System.EventHandler(btnMenu_Tapped);
            // 
            // btnBack
            // 
            btnBack.Location = new System.Drawing.Point(0, 664);
            btnBack.Name = "btnBack";
            btnBack.Size = new System.Drawing.Size(395, 136);
            btnBack.TabIndex = 4;
            btnBack.TransParent = false;
            btnBack.Tapped += new System.EventHandler(btnBack_Tapped);
            // 
            // pnl
            // 
            pnl.AutoScroll = true;
            pnl.Controls.Add(liModel);
            pnl.Controls.Add(liSN);
            pnl.Controls.Add(liName);
            pnl.IsArcScrollBar = false;
            pnl.Location = new System.Drawing.Point(125, 150);
            pnl.Name = "pnl";
            pnl.Size = new System.Drawing.Size(675, 500);
            // 
            // liModel
            // 
            liModel.HeadText = "Model";
            liModel.LocalizableHeadTextKeyword = "Model";
            liModel.Location = new System.Drawing.Point(0, 160);
            liModel.Name = "liModel";
            liModel.Size = new System.Drawing.Size(550, 80);
            liModel.TabIndex = 2;
            liModel.Tapped += new System.EventHandler(keypadEdit_Tapped);
            // 
            // liSN
            // 
            liSN.HeadText = "SN";
            liSN.LocalizableHeadTextKeyword = "SN";
            liSN.Location = new System.Drawing.Point(0, 80);
            liSN.Name = "liSN";
            liSN.Size = new System.Drawing.Size(550, 80);
            liSN.TabIndex = 1;
            liSN.Tapped += new System.EventHandler(keypadEdit_Tapped);
            // 
            // liName
            // 
            liName.HeadText = "Name";
            liName.LocalizableHeadTextKeyword = "Name";
            liName.Location = new System.Drawing.Point(0, 0);
            liName.Name = "liName";
            liName.Size = new System.Drawing.Size(550, 80);
            liName.TabIndex = 0;
            liName.Tapped += new System.EventHandler(keypadEdit_Tapped);
            // 
            // InstrumentInfoForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            ClientSize = new System.Drawing.Size(800, 800);
            Controls.Add(pnl);
            Controls.Add(btnMenu);
            Controls.Add(btnBack);
            Controls.Add(titleBar);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            Name = "InstrumentInfoForm";
            Text = "InstrumentInfoForm";
            pnl.ResumeLayout(false);
            ResumeLayout(false);
        }

        public InstrumentInfoForm(string category, CreationMode mode, TTask refTask, Guid groupID)
        {
            // Must run first, because every step below configures controls that
            // InitializeComponent creates.
            InitializeComponent();
            SuspendLayout();

            #region

            _groupID= groupID;
            RefTask = refTask;
            CreationMode = mode;
            // The More icon stays on the right button only in VIEW or any mode not listed; NEW and
            // EDIT switch it to Ok, matching btnMenu_Tapped, which saves in those modes and opens
            // a menu in VIEW.
            Image imgButtonRight = ImagesManager.General.More;
            string strTitle = string.Empty;
            if (CreationMode == CreationMode.EDIT)
            {
                strTitle = category;
                imgButtonRight = ImagesManager.General.Ok;
            }
            else if (CreationMode == CreationMode.NEW)
            {
                strTitle = category;
                imgButtonRight = ImagesManager.General.Ok;
            }
            else if (CreationMode == CreationMode.VIEW)
            {
                strTitle = category;
            }
            titleBar.Title = strTitle;
            titleBar.Style = TitleBarStyle.OnlyCloseButton;
            titleBar.Tapped += new EventHandler(titleBar_Tapped);
            btnBack.Image = ImagesManager.General.Back;
            btnBack.BackgroundImage = ImagesManager.General.LeftButtonBackGround;
            btnBack.BackgroundImageActive = ImagesManager.General.LeftButtonBackGroundActive;
            btnBack.IsUseLocationDrawBackbmp = false;
            // The icon sits near the inner edge of each 395-wide button: at x 290 on Back here,
            // and at x 65 on Menu below.
            btnBack.ImageRec = new Rectangle(290, 35, 40, 40);
            btnMenu.Image = imgButtonRight;
            btnMenu.BackgroundImage = ImagesManager.General.RightButtonBackGround;
            btnMenu.BackgroundImageActive = ImagesManager.General.RightButtonBackGroundActive;
            btnMenu.IsUseLocationDrawBackbmp = false;
            btnMenu.ImageRec = new Rectangle(65, 35, 40, 40);
            pnl.BackColor = ThemesManager.Theme.MainScreenBackColor;
            pnl.Image = ImagesManager.MainScreen.TaskNewPanelBack;
            // Turns the arc scroll bar on here, though InitializeComponent set it off.
            pnl.IsArcScrollBar = true;
            #endregion
            ResumeLayout(false);
        }

        #region Properties
        /// <summary>
        /// Empty hook, called after a nested Edit dialog returns OK, so a derived form can
        /// redisplay the changed task.
        /// </summary>
        protected virtual void RefreshTaskInfo()
        {
        }

        public VALDENOR.UI.Documenting.Creation.CreationMode CreationMode
        {
            get
            {
                return _creationMode;
            }
            set
            {
                _creationMode = value;
            }
        }

        public VALDENOR.Documenting.TTask RefTask
        {
            get
            {
                return _RefTask;
            }
            set
            {
                _RefTask = value;
            }
        }

        public bool TaskEdited
        {
            get
            {
                return _taskEdited;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds the input range from the settings' lower and upper values and digit count, with
        /// open outer limits. If the stored unit id resolves to null, defaultUnit is used instead.
        /// </summary>
        public TRange GetInputRange(CreationSettings settings, Unit defaultUnit)
        {
            double lrv = settings.InputLRV;
            double urv = settings.InputURV;
            int digits = settings.InputDigits;
            Unit unit = Units.GetUnitById(settings.InputUnitId);
            if (unit == null)
                unit = defaultUnit;
            TRange result = new TRange(string.Empty, digits, lrv, urv, double.MinValue, double.MaxValue, unit, string.Empty);
            return result;
        }

        /// <summary>
        /// Same as GetInputRange, but reads the output lower value, upper value, digits and unit
        /// id.
        /// </summary>
        public TRange GetOutputRange(CreationSettings settings, Unit defaultUnit)
        {
            double lrv = settings.OutputLRV;
            double urv = settings.OutputURV;
            int digits = settings.OutputDigits;
            Unit unit = Units.GetUnitById(settings.OutputUnitId);
            if (unit == null)
                unit = defaultUnit;
            TRange result = new TRange(string.Empty, digits, lrv, urv, double.MinValue, double.MaxValue, unit, string.Empty);
            return result;
        }

        /// <summary>
        /// Returns the name with its trailing number raised by one, keeping zero padding:
        /// "Gauge009" gives "Gauge010", and "Gauge99" gives "Gauge100". A name without trailing
        /// digits gets "1" appended ("Gauge" gives "Gauge1"). A whitespace-only name gives "1", and
        /// null or empty gives an empty string.
        /// </summary>
        public string GenerateNameIncreasedByNumber(string taskName)
        {
            if (string.IsNullOrEmpty(taskName))
                return string.Empty;

            string strName = taskName.Trim();
            int number = 1;
            int len = 0;
            int i = strName.Length - 1;

            // Counts trailing digits; afterwards i is the index of the last non-digit, or -1 if
            // the whole name is digits.
            for (; i >= 0; i--)
            {
                if (strName[i] >= '0' && strName[i] <= '9')
                {
                    len++;
                }
                else
                    break;
            }

            if (len != 0)
            {
                string strNumber = strName.Substring(strName.Length - len, len);
                try
                {
                    // If the digits are too many for an int, the exception is swallowed and number
                    // stays 1, still padded to the original width.
                    number = int.Parse(strNumber) + 1;
                }
                catch
                { }
            }
            else
                len = 1;
            string strLeftName = strName.Substring(0, i + 1);
            // The "d" format pads with zeros to at least len digits and never truncates a longer
            // number.
            string strTail = number.ToString(string.Format("d{0}", len));
            // Caps the result at 20 characters, the same limit the keypad uses, by cutting the
            // text part and keeping the number whole. For example, a 20-letter name plus "1" keeps
            // 19 letters.
            if (strLeftName.Length + strTail.Length > 20)
            {
                len = 20 - strTail.Length;
                if (len > 0)
                    strLeftName = strLeftName.Substring(0, len);
                else
                    strLeftName = string.Empty;
            }
            return strLeftName + strTail;
        }

        #endregion

        #region Events
        /// <summary>
        /// Opens a keypad prefilled with the tapped row's value and titled with its header. A
        /// confirmed entry is written back to that same row, which the callback captures. Taps from
        /// anything other than a ucListItem are ignored.
        /// </summary>
        protected void keypadEdit_Tapped(object sender, EventArgs e)
        {
            KeypadBox key;
            ucListItem item = sender as ucListItem;
            if (item != null)
            {
                key = new KeypadBox(true, false);
                key.Title = item.HeadText;
                key.PadText = item.TailText;
                key.MaxLength = 20;
                key.ModalessFormResult = delegate(object entity, bool result)
                {
                    if (result)
                    {
                        item.TailText = (entity as KeypadBox).PadText;
                    }
                };
                key.Show();
            }
        }

        /// <summary>
        /// Opens a range editor for the given range, with bounds chosen from its unit, and passes a
        /// confirmed range to RangeRefresh. Electric units get fixed bounds of -30 to 30 and no
        /// unit-change handler. Any other unit requires the range to be a TPressureRange, whose
        /// bounds start in kPa.
        /// </summary>
        protected void EditRange(TRange range)
        {
            // Reset on every call, so a previous negative-pressure edit doesn't leak its limits
            // into this one.
            lowLimit = -100;
            highLimit = 1e6;

            string title = StringsManager.GetString("Range");
            VALDENOR.UI.Components.RangeEditForm boxRange = null;
            if (range.Unit is ElectricUnit)
            {
                lowLimit = -30;
                highLimit = 30;
                boxRange = new RangeEditForm(
                        title,
                        range.LRV, range.URV,
                        range.Decimals, lowLimit, highLimit,
                        true, true, range.Unit, null);
            }
            else
            {
                // Negative pressure type narrows the lower bound to 0 kPa and widens the upper
                // bound slightly past 1e6 kPa.
                if ((range as TPressureRange).PType == PressureType.Negative)
                {
                    lowLimit = 0;
                    highLimit = 1.0001e6;
                }

                //'get max/min value from selected pressure unit
                double pmin = Math.Round(Unit.Convert(lowLimit, PressureUnit.kPa, range.Unit), range.Decimals);
                double pmax = Math.Round(Unit.Convert(highLimit, PressureUnit.kPa, range.Unit), range.Decimals);
                pmax = pmax > 999999 ? 999999 : pmax;

                digits = range.Digits;
                boxRange = new RangeEditForm(
                title,
                range.LRV, range.URV,
                range.Decimals, pmin, pmax,
                true, true,
                range.Unit, RangeBox_UnitHandle);
            }
            // The confirmed range keeps the original Name and Digits and takes lower, upper and
            // unit from the editor.
            boxRange.ModalessFormResult = delegate(object entity, bool result)
            {
                if (result)
                {
                    TRange newRange = new TRange(range.Name, range.Digits,
                        (entity as RangeEditForm).Lower, (entity as RangeEditForm).Upper,
                        double.MinValue, double.MaxValue, (entity as RangeEditForm).Unit, string.Empty);
                    RangeRefresh(newRange);
                }
            };
            boxRange.Show();
        }

        /// <summary>
        /// Unit-change handler given to the pressure range editor; it opens a unit picker. On
        /// confirm it converts the kPa bounds left by the last EditRange into the new unit, rounds
        /// them to the editor's decimals, caps the upper bound at 999999 and pushes all three into
        /// the editor.
        /// </summary>
        private void RangeBox_UnitHandle(VALDENOR.UI.Components.RangeEditForm rangeBox, Unit unit)
        {
            ucUnitHalfForm form = new ucUnitHalfForm(unit);
            form.ModalessFormResult = delegate(object entity, bool result)
            {
                if (result)
                {
                    Unit nu = (entity as ucUnitHalfForm).SelectUnit;
                    double pmax = Math.Round(Unit.Convert(highLimit, PressureUnit.kPa, nu), rangeBox.Decimals);
                    double pmin = Math.Round(Unit.Convert(lowLimit, PressureUnit.kPa, nu), rangeBox.Decimals);
                    pmax = pmax > 999999 ? 999999 : pmax;
                    rangeBox.SetPressureUnit(nu, pmin, pmax);
                }
            };
            form.Show();
        }

        /// <summary>
        /// Empty hook that receives each range confirmed in EditRange.
        /// </summary>
        protected virtual void RangeRefresh(TRange newRange)
        {
        }
        #endregion

        #region EventHandler
        private void btnBack_Tapped(object sender, EventArgs e)
        {
            // Cancel tells the caller nothing was saved or changed.
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// In VIEW mode shows the task action menu; in any other mode closes with OK only when
        /// NewAndEdit reports success.
        /// </summary>
        private void btnMenu_Tapped(object sender, EventArgs e)
        {
            if (CreationMode == CreationMode.VIEW)
            {
                List<PopMenuItem> menuItems = null;
                // View Results (code 4) is offered only when the task already has results; the
                // other codes stay the same either way.
                if (this.RefTask != null && this.RefTask.ResultCount > 0)
                    menuItems = new List<PopMenuItem>
                        {
                            new PopMenuItem("Menu_Move", ImagesManager.Control.Menu.Move, 0),
                            new PopMenuItem("Menu_Copy", ImagesManager.Control.Menu.Copy, 1),
                            new PopMenuItem("Menu_Edit", ImagesManager.Control.Menu.Edit, 2),
                            new PopMenuItem("Menu_Delete", ImagesManager.Control.Menu.OK, 3),
                            new PopMenuItem("Menu_ViewResults", ImagesManager.Control.Menu.ViewResult, 4),
                            new PopMenuItem("Menu_Start", ImagesManager.Control.Menu.Execute, 5)
                        };
                else
                    menuItems = new List<PopMenuItem>
                        {
                            new PopMenuItem("Menu_Move", ImagesManager.Control.Menu.Move, 0),
                            new PopMenuItem("Menu_Copy", ImagesManager.Control.Menu.Copy, 1),
                            new PopMenuItem("Menu_Edit", ImagesManager.Control.Menu.Edit, 2),
                            new PopMenuItem("Menu_Delete", ImagesManager.Control.Menu.OK, 3),
                            new PopMenuItem("Menu_Start", ImagesManager.Control.Menu.Execute, 5)
                        };
                // MenuForm.Entity is one shared menu, so its items and result callback are
                // replaced on every open.
                MenuForm.Entity.Initial(menuItems);
                MenuForm.Entity.ModalessFormResult = delegate(object entity, bool result)
                {
                    if (result)
                    {
                        switch ((entity as MenuForm).FuncCode)
                        {
                            case 0:
                                Move();
                                break;
                            case 1:
                                Copy();
                                break;
                            case 2:
                                Edit();
                                break;
                            case 3:
                                Delete();
                                break;
                            case 4:
                                ViewResults();
                                break;
                            case 5:
                                Start();
                                break;
                        }
                    }
                };
                MenuForm.Entity.Show();
            }
            else
            {
                if (NewAndEdit())
                    DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Save hook for NEW and EDIT; returning false, as this default does, keeps the form open.
        /// </summary>
        protected virtual bool NewAndEdit()
        {
            return false;
        }

        /// <summary>
        /// Opens the group picker at the instrument's group. When the chosen group differs from
        /// _groupID, it updates the stored group and closes with Ignore; picking the same group
        /// does nothing.
        /// </summary>
        private void Move()
        {
            using (DestGroupSelectForm form = new DestGroupSelectForm(this.RefTask.Instrument.GroupID))
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    if (_groupID != form.SelectedGroup.ID)
                    {
                        InstrumentTableManager.UpdateGroupID(RefTask.ID, _groupID, form.SelectedGroup.ID);
                        DialogResult = DialogResult.Ignore;
                    }
                }
            }
        }

        /// <summary>
        /// Asks for a new name and SN, then copies the instrument through the copy constructor for
        /// its category. Only the four pressure categories produce a copy; any other category adds
        /// nothing and leaves the form open. A stored copy closes this form with Abort.
        /// </summary>
        private void Copy()
        {
            using (CopyInstrumentForm form = new CopyInstrumentForm(RefTask.Name, RefTask.SN))
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    Instrument instrument = null;
                    switch (RefTask.Category)
                    {
                        case InstrumentCategory.PressureDialGauge:
                            instrument = new VALDENOR.Documenting.Instruments.PressureDialGauge(RefTask.Instrument as VALDENOR.Documenting.Instruments.PressureDialGauge, form.Name, form.SN);
                            break;
                        case InstrumentCategory.PressureDigitalGauge:
                            instrument = new VALDENOR.Documenting.Instruments.PressureDigitalGauge(RefTask.Instrument as VALDENOR.Documenting.Instruments.PressureDigitalGauge, form.Name, form.SN);
                            break;
                        case InstrumentCategory.PressureTransmitter:
                            instrument = new VALDENOR.Documenting.Instruments.PressureTransmitter(RefTask.Instrument as VALDENOR.Documenting.Instruments.PressureTransmitter, form.Name, form.SN);
                            break;
                        case InstrumentCategory.PressureSwitch:
                            instrument = new VALDENOR.Documenting.Instruments.PressureSwitch(RefTask.Instrument as VALDENOR.Documenting.Instruments.PressureSwitch, form.Name, form.SN);
                            break;
                        default:
                            break;
                    }
                    if (instrument != null)
                    {
                        InstrumentTableManager.Add(instrument);
                        DialogResult = DialogResult.Abort;
                    }
                }
            }
        }

        /// <summary>
        /// Opens a new form of the matching category in EDIT mode for the same task and group. This
        /// form stays open, and on OK it marks the task edited and refreshes.
        /// </summary>
        private void Edit()
        {
            using (InstrumentInfoForm form = CategoryForm.CreateCreationForm(RefTask, CreationMode.EDIT, _groupID))
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    _taskEdited = true;
                    RefreshTaskInfo();
                }
            }
        }

        /// <summary>
        /// After confirmation, deletes the task's results first and then its instrument record, and
        /// closes with No.
        /// </summary>
        private void Delete()
        {
            DialogResult result = GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Msg_AskToDeleteTask"), StringsManager.GetString("Task_Title"),
                MessageBoxButtons.OKCancel, MessageBoxIcon.Hand);
            if (result == DialogResult.OK)
            {
                ResultTableManager.DeleteTaskResults(RefTask.ID);
                InstrumentTableManager.Delete(RefTask.ID);
                DialogResult = DialogResult.No;
            }
        }

        /// <summary>
        /// Shown only when results exist. Afterwards the instrument is reloaded from the table so
        /// RefTask holds the stored state.
        /// </summary>
        private void ViewResults()
        {
            if (_RefTask.ResultCount > 0)
            {
                using (VALDENOR.UI.Documenting.Results.ResultsMgrForm form = new VALDENOR.UI.Documenting.Results.ResultsMgrForm(RefTask))
                {
                    form.ShowDialog();
                    RefTask.Instrument = (VALDENOR.Documenting.Instruments.Instrument)InstrumentTableManager.Load(RefTask.ID);
                }
            }
        }

        private void Start()
        {
            // Each task can hold at most 20 results; at 20 or more a warning is shown instead of
            // starting a run.
            if (_RefTask.ResultCount >= 20)
            {
                GlobalPopupManager.ShowMessagePopup(
                    StringsManager.GetString("Msg_ResultCountLimit"),
                    StringsManager.GetString("Task_Title"),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                RunInfoForm form = new RunInfoForm(RefTask);
                if (form.ShowDialog() == DialogResult.OK)
                {
                    // A completed run changes stored data, so the instrument is reloaded from the
                    // table.
                    RefTask.Instrument = (VALDENOR.Documenting.Instruments.Instrument)InstrumentTableManager.Load(RefTask.ID);
                }
                form.Dispose();
            }
        }

        private void titleBar_Tapped(object sender, EventArgs e)
        {
            // The control-center callback is static and optional, and this form passes itself as
            // the caller.
            if (VALDENOR.UI.Components.ucTitleBar.OnCallControlCenter != null) VALDENOR.UI.Components.ucTitleBar.OnCallControlCenter(this);
        }
        #endregion

        /// <summary>
        /// Draws the background image with black as the color key, then asks ArcForm.Entity to draw
        /// its bitmaps.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle imgRect = ClientRectangle;
            Rectangle destRect = ClientRectangle;
            GraphicsHelper.DrawImageWithDefaultColorKey(g, _background, imgRect, destRect, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }
    }
}
