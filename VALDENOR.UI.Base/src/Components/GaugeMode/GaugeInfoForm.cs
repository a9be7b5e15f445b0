/*
 * Shows a round-screen form for creating, editing or viewing the settings of a dial pressure
 * gauge: name, serial number, pressure type, range, accuracy class and scale division. The
 * constructor fills the working fields (_range, _pressureType, _accuracy, _resolution) either from
 * the gauge passed in or from a profile that every instance shares, and each list item's tap
 * handler opens an editor that writes back into those fields and refreshes the matching text.
 * Range and accuracy edits recompute the default scale division through the resolution helper, so
 * the division shown always follows the latest span and accuracy. The right-hand button either
 * opens an action menu (VIEW) or saves the fields into a DialGauge and the profile (NEW/EDIT). The
 * caller learns the outcome from the DialogResult that each action sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using VALDENOR.UI.Components;
using VALDENOR.Resources;
using VALDENOR.Resources.Themes;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.Documenting;
using VALDENOR.Documenting.Helper;
using VALDENOR.Module;
using VALDENOR.Module.Common;
using VALDENOR.Module.Channels;
using VALDENOR.Module.Pressure;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using System.Drawing;
using VALDENOR.UI.Documenting.Creation;

namespace VALDENOR.UI.Base.Components.GaugeMode
{
    public partial class GaugeInfoForm : ucForm
    {
        /// <summary>
        /// Chooses the title, the right-button icon, the list item styles and what the right button
        /// does, so it must be set before InitialForm runs.
        /// </summary>
        private CreationMode _creationMode;

        private DialGauge _refGauge;
        /// <summary>
        /// The gauge passed to the constructor, or the new gauge built on save in NEW mode; callers
        /// read it after the form returns OK.
        /// </summary>
        public DialGauge RefGauge
        {
            get { return _refGauge; }
            private set { _refGauge = value; }
        }
        /// <summary>
        /// Static and loaded once by the static constructor, so every instance shares it; a NEW
        /// save writes the last-used settings back, and they become the defaults for the next NEW
        /// form.
        /// </summary>
        private static GaugeProfile PGProfile;
        private Image _background = ImagesManager.MainScreen.BackGround;
        private TPressureRange _range;
        private PressureType _pressureType = PressureType.Gauge;
        private double _accuracy;
        /// <summary>
        /// Used only until the constructor replaces it from the gauge, the helper or the profile.
        /// </summary>
        private double _resolution = 0.001;
        static GaugeInfoForm()
        {
            PGProfile = GaugeProfile.DialGaugeSettings;
            PGProfile.Load();
        }

        /// <summary>
        /// 新建，编辑模式
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="gauge"></param>
        public GaugeInfoForm(CreationMode mode, DialGauge gauge)
        {
            // here is InitializeComponent;
            InitializeComponent();

            _creationMode = mode;
            _refGauge = gauge;


            this.SuspendLayout();

            Image btnMenuImg = ImagesManager.General.More;
            string titleString = string.Empty;
            if (_creationMode == CreationMode.EDIT)
            {
                titleString = StringsManager.GetString("Edit");
                btnMenuImg = ImagesManager.General.Ok;
            }
            else if (_creationMode == CreationMode.NEW)
            {
                titleString = StringsManager.GetString("New");
                btnMenuImg = ImagesManager.General.Ok;
            }
            else if (_creationMode == CreationMode.VIEW)
                titleString = StringsManager.GetString("PressureDialGauge");
            this.titleBar.Title = titleString;
            this.titleBar.Style = TitleBarStyle.OnlyBackIcon;
            this.titleBar.Tapped += titleBar_Tapped;
            this.btnBack.Image = ImagesManager.General.Back;
            this.btnBack.BackgroundImage = ImagesManager.General.LeftButtonBackGround;
            this.btnBack.BackgroundImageActive = ImagesManager.General.LeftButtonBackGroundActive;
            btnBack.IsUseLocationDrawBackbmp = false;
            btnBack.ImageRec = new Rectangle(290, 35, 40, 40);
            btnMenu.Image = btnMenuImg;
            btnMenu.BackgroundImage = ImagesManager.General.RightButtonBackGround;
            btnMenu.BackgroundImageActive = ImagesManager.General.RightButtonBackGroundActive;
            btnMenu.IsUseLocationDrawBackbmp = false;
            btnMenu.ImageRec = new Rectangle(65, 35, 40, 40);
            panel.BackColor = ThemesManager.Theme.MainScreenBackColor;
            panel.Image = ImagesManager.MainScreen.TaskNewPanelBack;
            panel.IsArcScrollBar = true;
            this.InitialForm();
            if (_refGauge != null)
            {
                // Builds the working range from the stored gauge, with open-ended limits; the unit
                // ID is resolved and cast to a pressure unit.
                _range = new TPressureRange("", _refGauge.Digits, _refGauge.Lrv, _refGauge.Urv, double.MinValue, double.MaxValue, (PressureUnit)Units.GetUnitById(_refGauge.UnitID), _refGauge.PType);
                _pressureType = _refGauge.PType;
                _accuracy = _refGauge.Accuracy;
                // A stored division within 1e-5 of zero counts as unset and falls back to one step
                // of the range's decimals, e.g. 3 decimals gives 0.1^3 = 0.001.
                _resolution = Math.Abs(_refGauge.ScaleDivision - 0) <= 1e-5 ? Math.Pow(0.1, _range.Decimals) : _refGauge.ScaleDivision;
                liName.TailText = _refGauge.Name;
                liSN.TailText = _refGauge.SN;
            }
            else
            {
                _pressureType = PGProfile.PType;
                // If the pressure module cannot switch pressure type, an Absolute default from the
                // profile is forced back to Gauge.
                if (!((PressureModule)IPM.Entity).IsSupportPressureTypeChange && _pressureType == PressureType.Absolute)
                    _pressureType = PressureType.Gauge;
                _range = new TPressureRange("", PGProfile.Digits, PGProfile.LRV, PGProfile.URV, double.MinValue, double.MaxValue, (PressureUnit)Units.GetUnitById(PGProfile.UnitId), _pressureType);
                _accuracy = PGProfile.Accuracy;
                // Asks the helper for a default division from the span and accuracy; when it
                // returns false, the division saved in the profile is used instead.
                if (!DialPressureGaugeResolutionHelper.Instance.GetDefaultResolution(_range.Span, _accuracy, out _resolution))
                    _resolution = PGProfile.ScaleDivision;
                // New gauges start with an empty name and serial number.
                liName.TailText = liSN.TailText = "";
            }
            // Casts the enum straight to an option index, so the option order set in InitialForm
            // must match the PressureType values.
            liPType.SelectedIndex = (int)_pressureType;
            liRange.TailText = _range.RangeText;
            liAccuracy.TailText = string.Format("{0}%", TextConverter.Format(_accuracy, 3));
            liScaleDivision.TailText = string.Format("{0:0.######}{1}", _resolution, _range.Unit.Name);
            this.ResumeLayout(false);
        }
        /// <summary>
        /// Builds the six list items in code, stacked 80 px apart inside the panel. It must run
        /// after InitializeComponent has created the panel and before the constructor writes
        /// TailText into the items.
        /// </summary>
        private void InitialForm()
        {
            // Name
            liName = new ucListItem();
            liName.Size = new Size(550, 80);
            liName.Location = new Point(0, 0);
            liName.LocalizableHeadTextKeyword = "Name";
            liName.Parent = panel;
            liName.Tapped += keypadEdit_Tapped;

            // SN
            liSN = new ucListItem();
            liSN.Size = new Size(550, 80);
            liSN.Location = new Point(0, 80);
            liSN.LocalizableHeadTextKeyword = "SN";
            liSN.Parent = panel;
            liSN.Tapped += keypadEdit_Tapped;

            //--pressuretype
            liPType = new ucListOptionsItem();
            liPType.Size = new Size(550, 80);
            liPType.Location = new Point(0, 160);
            liPType.LocalizableHeadTextKeyword = "Settings_PressureType";
            liPType.LocalizeableOptionsTextKeywords = new string[]{ "PressureType_Gauge", "PressureType_Absolute" };
            liPType.Parent = panel;
            liPType.OnOptionsSelectedChanged += liPType_OnOptionsSelectedChanged;

            // Range
            liRange = new ucListItem();
            liRange.Size = new Size(550, 80);
            liRange.Location = new Point(0, 240);
            liRange.LocalizableHeadTextKeyword = "Range";
            liRange.Parent = panel;
            liRange.Tapped += liRange_Tapped;

            // Accuracy
            liAccuracy = new ucListItem();
            liAccuracy.Size = new Size(550, 80);
            liAccuracy.Location = new Point(0, 320);
            liAccuracy.LocalizableHeadTextKeyword = "Accuracy";
            liAccuracy.Parent = panel;
            liAccuracy.Tapped += liAccuracy_Tapped;

            // ScaleDivision
            liScaleDivision = new ucListItem();
            liScaleDivision.Size = new Size(550, 80);
            liScaleDivision.Location = new Point(0, 400);
            liScaleDivision.LocalizableHeadTextKeyword = "DivisionValue";
            liScaleDivision.Parent = panel;
            liScaleDivision.Tapped += liScaleDivision_Tapped;

            // VIEW mode gives the items the plain style; the other modes use the setting and
            // confirm styles. Tap handlers are attached in every mode.
            if (_creationMode == CreationMode.VIEW)
            {
                liScaleDivision.ItemStyle = liAccuracy.ItemStyle = liRange.ItemStyle = liSN.ItemStyle = liName.ItemStyle = VALDENOR.Windows.Helper.ListItemStyle.Normal;
                liPType.ItemStyle = VALDENOR.Windows.Controls.ListOptionsItemStyle.Normal;
            }
            else
            {
                liScaleDivision.ItemStyle = liAccuracy.ItemStyle = liRange.ItemStyle = liSN.ItemStyle = liName.ItemStyle = VALDENOR.Windows.Helper.ListItemStyle.Setting;
                liPType.ItemStyle = ListOptionsItemStyle.Confirm;
            }
        }

        /// <summary>
        /// Shared by the name and serial number items; the sender tells which one was tapped.
        /// </summary>
        private void keypadEdit_Tapped(object sender, EventArgs e)
        {
            ucListItem item = sender as ucListItem;
            if (item != null)
            {
                KeypadBox keyPad = new KeypadBox(true, false);
                keyPad.Title = item.HeadText;
                keyPad.PadText = item.TailText;
                keyPad.MaxLength = 20;
                // The keypad is modeless, so the tapped item's text changes only in this callback
                // and only on confirmation; btnMenu_Tapped reads the text back when saving.
                keyPad.ModalessFormResult = delegate(object entity, bool result)
                {
                    if (result)
                    {
                        item.TailText = (entity as KeypadBox).PadText; ;
                    }
                };
                keyPad.Show();
            }
        }
        /// <summary>
        /// Changes the type on the current range before saving it in _pressureType, so the range
        /// text shown already reflects the new type.
        /// </summary>
        void liPType_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            TPressureRange.SetPressureType(_range, (PressureType)liPType.SelectedIndex);
            liRange.TailText = _range.RangeText;
            _pressureType = (PressureType)liPType.SelectedIndex;
        }

        /// <summary>
        /// Edit limits in kPa; EditRange sets them and RangeBox_UnitHandle reuses them, so a unit
        /// change while the range box is open converts the same limits.
        /// </summary>
        private double lowLimit = -100;
        private double highLimit = 1000000;
        /// <summary>
        /// Set by EditRange; btnMenu_Tapped declares a local of the same name, which hides this
        /// field there.
        /// </summary>
        private int digits = 0;
        void liRange_Tapped(object sender, EventArgs e)
        {
            EditRange(_range);
        }
        protected void EditRange(TRange range)
        {
            // Resets to the gauge-pressure limits of -100 to 1,000,000 kPa on every call, so
            // Absolute or electric limits from an earlier edit do not carry over.
            lowLimit = -100; highLimit = 1000000;
            string rangeString = StringsManager.GetString("Range");

            RangeEditForm rangeBox=null;
            // Electric ranges use fixed limits of -30 to 30 in their own unit, with no conversion
            // and no unit-change handler.
            if (range.Unit is ElectricUnit)
            {
                lowLimit = -30; highLimit = 30;
                rangeBox = new RangeEditForm(rangeString,
                        range.LRV, range.URV, range.Decimals, lowLimit, highLimit,
                        true, true, range.Unit, null);
            }
            else
            {
                // Absolute pressure cannot be negative, so the lower limit becomes 0 kPa and the
                // upper limit 1,000,100 kPa.
                if ((range as TPressureRange).PType == PressureType.Absolute)
                {
                    lowLimit = 0; highLimit = 1000100;
                }
                // Converts the kPa limits into the range's unit, rounded to its decimals; for
                // example, a gauge range in MPa gets -0.1 to 1000.
                double mininType = Math.Round(Unit.Convert(lowLimit, PressureUnit.kPa, range.Unit), range.Decimals);
                double maxinType = Math.Round(Unit.Convert(highLimit, PressureUnit.kPa, range.Unit), range.Decimals);
                // Caps the upper limit at 999999; in Pa, 1,000,000 kPa would be 1,000,000,000 and
                // is clamped.
                maxinType = maxinType > 999999 ? 999999 : maxinType;
                digits = range.Digits;
                rangeBox = new RangeEditForm(rangeString,
                        range.LRV, range.URV, range.Decimals, mininType, maxinType,
                        true, true, range.Unit, RangeBox_UnitHandle);
            }

            // Runs when the modeless range box closes; nothing changes on cancel.
            rangeBox.ModalessFormResult = delegate(object entity, bool result) 
            {
                if (result)
                {
                    // Keeps the old digit count but takes the new bounds and unit from the box,
                    // then rewraps the range as a pressure range with the current pressure type.
                    TRange te = new TRange(range.Name, range.Digits, (entity as RangeEditForm).Lower, (entity as RangeEditForm).Upper, double.MinValue, double.MaxValue, (entity as RangeEditForm).Unit);
                    _range = new TPressureRange("", te.Digits, te.LRV, te.URV, te.LrvLimit, te.UrvLimit, (PressureUnit)te.Unit, _pressureType);
                    liRange.TailText = _range.RangeText;
                    // A new span changes the default division, so the division is recalculated and
                    // shown again at once.
                    DialPressureGaugeResolutionHelper.Instance.GetDefaultResolution(_range.Span, _accuracy, out _resolution);
                    liScaleDivision.TailText = string.Format("{0:0.######}{1}", _resolution, _range.Unit.Name);
                }
            };
            rangeBox.Show();
        }
        /// <summary>
        /// Called by the range box when the user asks for another unit; the box stays open while
        /// the unit picker is shown.
        /// </summary>
        void RangeBox_UnitHandle(RangeEditForm rangeBox, Unit unit)
        {
            ucUnitHalfForm unitHalfForm = new ucUnitHalfForm(unit);
            unitHalfForm.ModalessFormResult = delegate(object entity, bool result) 
            {
                if (result)
                {
                    Unit selUnit = (entity as ucUnitHalfForm).SelectUnit;
                    // Converts the same kPa limits into the chosen unit, using the range box's
                    // current decimals, and passes the unit and new limits back to the box.
                    double mininType = Math.Round(Unit.Convert(lowLimit, PressureUnit.kPa, selUnit), rangeBox.Decimals);
                    double maxinType = Math.Round(Unit.Convert(highLimit, PressureUnit.kPa, selUnit), rangeBox.Decimals);
                    maxinType = maxinType > 999999 ? 999999 : maxinType;
                    rangeBox.SetPressureUnit(selUnit, mininType, maxinType);
                }
            };
            unitHalfForm.Show();
        }
        void liAccuracy_Tapped(object sender, EventArgs e)
        {
            // Fixed accuracy classes in percent that the picker offers.
            float[] select_Accuracy = new float[] { 0.06f, 0.1f, 0.16f, 0.25f, 0.4f, 0.6f, 1f, 1.6f, 2.5f, 4.0f };
            using (AccuracyEditForm accuracy = new AccuracyEditForm(StringsManager.GetString("Accuracy"), "%", select_Accuracy))
            {
                // Modal dialog; the accuracy changes only on OK, but the text and division are
                // refreshed either way.
                if (accuracy.ShowDialog() == DialogResult.OK)
                {
                    _accuracy = accuracy.Accuracy;
                }
                liAccuracy.TailText = string.Format("{0}%", TextConverter.Format(_accuracy, 3));
                // The division text is updated only when the helper finds a default for this span
                // and accuracy.
                if (DialPressureGaugeResolutionHelper.Instance.GetDefaultResolution(_range.Span, _accuracy, out _resolution))
                    liScaleDivision.TailText = string.Format("{0:0.######}{1}", _resolution, _range.Unit.Name);
            }
        }
        void liScaleDivision_Tapped(object sender, EventArgs e)
        {
            // Candidate divisions for the current span and accuracy; only the values are offered,
            // the keys are not used.
            Dictionary<string, double> results = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionDictionary(_range.Span, _accuracy);
            if (results.Count > 0)
            {
                List<float> useResultList = new List<float>();
                foreach (var item in results)
                    useResultList.Add((float)item.Value);
                using (AccuracyEditForm res = new AccuracyEditForm(liScaleDivision.HeadText, _range.Unit.Name, useResultList.ToArray()))
                {
                    if (res.ShowDialog() == DialogResult.OK)
                    {
                        _resolution = res.Accuracy;
                        liScaleDivision.TailText = string.Format("{0:0.######}{1}", _resolution, _range.Unit.Name);
                    }
                }

            }
            else
            {
                // With no candidates, the user types a division freely, with a lower limit of
                // 0.000001.
                NumericBox numBox = new NumericBox();
                numBox.Value = _resolution;
                numBox.LowLimit = 0.000001f;
                numBox.Title = liScaleDivision.HeadText;
                numBox.ModalessFormResult = delegate(object entity, bool result) 
                {
                    if (result)
                    {
                        _resolution = numBox.Value;
                        liScaleDivision.TailText = string.Format("{0:0.######}{1}", _resolution, _range.Unit.Name);
                    }
                };
                numBox.Show();
            }
        }
        /// <summary>
        /// Calls the static control-center hook with this form, if one is registered.
        /// </summary>
        void titleBar_Tapped(object sender, EventArgs e)
        {
            if (ucTitleBar.OnCallControlCenter != null)
                ucTitleBar.OnCallControlCenter(this);
        }
        void btnBack_Tapped(object sender, EventArgs e)
        {
            // Cancel leaves the gauge and the profile unchanged.
            DialogResult = DialogResult.Cancel;
        }
        void btnMenu_Tapped(object sender, EventArgs e)
        {
            // VIEW mode only offers Edit, Delete and Start; each option's function code selects
            // the handler in the switch.
            if (_creationMode == CreationMode.VIEW)
            {
                List<PopMenuItem> popMenuList = new List<PopMenuItem>();
                popMenuList.Add(new PopMenuItem("Menu_Edit",
                    ImagesManager.Control.Menu.Edit,
                    0));
                popMenuList.Add(new PopMenuItem("Menu_Delete",
                    ImagesManager.Control.Menu.OK,
                    1));
                popMenuList.Add(new PopMenuItem("Menu_OK",
                    ImagesManager.Control.Menu.Execute,
                    2));
                MenuForm.Entity.Initial(popMenuList);
                MenuForm.Entity.ModalessFormResult = delegate(object entity, bool result)
                {
                    if (result)
                    {
                        switch ((entity as MenuForm).FuncCode)
                        {
                            case 0:
                                Edit();
                                break;
                            case 1:
                                Delete();
                                break;
                            case 2:
                                Start();
                                break;
                        }
                    }
                };
                MenuForm.Entity.Show();
            }
            else
            {
                // Works out how many decimals the division needs: one tenth of it (accuracy up to
                // 0.6) or one fifth, then counts how many times ×10 makes it at least 1, at most 7
                // times.
                int index = 0;
                float temp;
                if (_accuracy <= 0.6f)
                    temp = (float)Math.Round(_resolution / 10,7);
                else
                    temp = (float)Math.Round(_resolution / 5,7);
                // Example: division 0.02 with accuracy 0.4 gives 0.002, then 0.02, 0.2 and 2, so
                // index = 3; division 0.5 with accuracy 1.6 gives 0.1, then 1, so index = 1.
                for (; index < 7; index++)
                {
                    if (temp >= 1)
                    {
                        break;
                    }
                    temp =(float)Math.Round(temp * 10,7);
                }
                // The range's integer digits plus the needed decimals become its total digit count
                // before anything is stored.
                int digits = _range.Integerbits + index;
                TRange.SetDigits(_range, digits);
                // EDIT writes into the gauge object passed in, so the caller's instance is changed
                // directly.
                if (_creationMode == CreationMode.EDIT)
                {
                    _refGauge.Name = liName.TailText;
                    _refGauge.SN = liSN.TailText;
                    _refGauge.Lrv = _range.LRV;
                    _refGauge.Urv = _range.URV;
                    _refGauge.Digits = _range.Digits;
                    _refGauge.UnitID = _range.Unit.Id;
                    _refGauge.PType = _pressureType;
                    _refGauge.Accuracy = _accuracy;
                    _refGauge.ScaleDivision = _resolution;
                }
                else
                {
                    // NEW builds a fresh gauge and stores its settings, except the digit count, in
                    // the shared profile as defaults for the next NEW form.
                    _refGauge = new DialGauge(liName.TailText, liSN.TailText, _range.LRV, _range.URV, _range.Digits, _range.Unit.Id, _pressureType, _accuracy, _resolution);
                    PGProfile.LRV = _range.LRV;
                    PGProfile.URV = _range.URV;
                    PGProfile.UnitId = _range.Unit.Id;
                    PGProfile.PType = _pressureType;
                    PGProfile.Accuracy = _accuracy;
                    PGProfile.ScaleDivision = _resolution;
                    PGProfile.Save();
                }
                DialogResult = DialogResult.OK;
            }
        }
        /// <summary>
        /// Opens a nested EDIT form on the same gauge. Because EDIT writes into that object, this
        /// view's gauge already holds the changes, and on OK this form returns Abort.
        /// </summary>
        private void Edit()
        {
            using (GaugeInfoForm GaugeInfoForm = new GaugeInfoForm(CreationMode.EDIT, _refGauge))
            {
                if (GaugeInfoForm.ShowDialog() == DialogResult.OK)
                {
                    DialogResult = DialogResult.Abort;
                }
            }
        }
        /// <summary>
        /// Only sets Ignore after the user confirms; this form does not remove the gauge itself.
        /// </summary>
        private void Delete()
        {
            string btnContent = StringsManager.GetString("AskToDeleteSelectedItems");
            string titleTxt = StringsManager.GetString("PressureDialGauge");
            if (GlobalPopupManager.ShowMessagePopup(btnContent, titleTxt, MessageBoxButtons.OKCancel, MessageBoxIcon.Hand) == DialogResult.OK)
            {
                DialogResult = DialogResult.Ignore;
            }
        }
        private void Start()
        {
            // Yes signals the Start choice from the menu.
            DialogResult = DialogResult.Yes;
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            // Paints the background image over the whole client area with the default color key,
            // then asks the shared arc form to redraw its bitmaps.
            VALDENOR.Windows.Helper.GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, ClientRectangle, ClientRectangle);
            ArcForm.Entity.DrawAllBmp();
        }
    }

}
