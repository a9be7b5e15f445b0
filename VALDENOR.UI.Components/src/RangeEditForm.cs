/*
 * A form for entering a range as two numbers, with an optional unit. The constructor stores the
 * values, limits and unit, shows them in two text boxes and focuses the lower box. Numeric pad
 * keys go to whichever box Focus last chose. Done reads both boxes and checks them against the
 * limits and each other. If a check fails, the failing box is marked and refocused; otherwise both
 * values are stored, the form closes and ModalessFormResult reports true. A unit tap hands the
 * current unit to the handler, which can answer with SetPressureUnit, converting the values, or
 * SetElectricUnit, keeping them.
 */
using System;
using System.Drawing;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using SelreFen.OS;
using VALDENOR.Resources;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;

namespace VALDENOR.UI.Components
{
    /// <summary>
    /// Range input box: a lower and an upper value typed on the numeric pad, with the range's unit.
    /// Done checks both values and reports through ModalessFormResult; tapping the unit hands it to
    /// the caller's RangeEditFormUnitHandler, which answers with SetPressureUnit or SetElectricUnit.
    /// </summary>
    public class RangeEditForm : ucModalessForm
    {
        private double _lower;
        private double _upper;
        private int _decimals;
        private double _lowLimit;
        private double _highLimit;
        private bool _checkLimits;
        private bool _strictOrder;
        private bool _unitEditable;
        private Unit _unit;
        private RangeEditFormUnitHandler _unitHandler;

        private ucTitleBar titleBar;
        private ucLabel lblLower;
        private ucLabel lblUpper;
        private ucTextBox txtLower;
        private ucTextBox txtUpper;
        private ucButton btnUnit;
        private ucNumericKeyPad numericKeyPad;
        private ucButton btnDone;
        private ucButton btnCancel;
        private ucTextBox _focused;
        private Image _background = ImagesManager.MainScreen.FullBackground;

        /// <summary>
        /// A range without unit, checked against lowLimit..highLimit.
        /// </summary>
        public RangeEditForm(string title, double lower, double upper, int decimals, double lowLimit, double highLimit)
            : this(title, lower, upper, decimals, lowLimit, highLimit, true, true, null, null)
        {
        }

        /// <summary>
        /// checkLimits: both values must lie within lowLimit..highLimit (inclusive).
        /// strictOrder: the lower value must be below the upper one; otherwise equal values pass.
        /// The unit can be changed only when unitHandler is given.
        /// </summary>
        public RangeEditForm(string title, double lower, double upper, int decimals, double lowLimit, double highLimit,
            bool checkLimits, bool strictOrder, Unit unit, RangeEditFormUnitHandler unitHandler)
            : this(title, lower, upper, decimals, lowLimit, highLimit, checkLimits, strictOrder, unit, unitHandler,
                StringsManager.GetString("RangeTextBox_Low"), StringsManager.GetString("RangeTextBox_High"), unitHandler != null)
        {
        }

        /// <summary>
        /// As above, with the captions of the two boxes and whether the unit button takes taps.
        /// </summary>
        public RangeEditForm(string title, double lower, double upper, int decimals, double lowLimit, double highLimit,
            bool checkLimits, bool strictOrder, Unit unit, RangeEditFormUnitHandler unitHandler,
            string lowerText, string upperText, bool unitEditable)
        {
            InitializeComponent();
            SuspendLayout();
            _lower = lower;
            _upper = upper;
            // This goes through the setter, so a decimals argument outside 0..15 leaves _decimals
            // at the field's default of 0.
            Decimals = decimals;
            _lowLimit = lowLimit;
            _highLimit = highLimit;
            _checkLimits = checkLimits;
            _strictOrder = strictOrder;
            _unit = unit;
            _unitHandler = unitHandler;
            _unitEditable = unitEditable;

            titleBar.Style = TitleBarStyle.UP;
            titleBar.Title = title;
            titleBar.Tapped += new EventHandler(titleBar_Tapped);
            lblLower.Text = lowerText;
            lblUpper.Text = upperText;
            btnCancel.Image = ImagesManager.Control.Cancel;
            btnCancel.ActiveImage = ImagesManager.Control.Cancel_Active;
            btnDone.Image = ImagesManager.Control.Ok;
            btnDone.ActiveImage = ImagesManager.Control.Ok_Active;
            numericKeyPad.Style = TextStyle.Double;
            numericKeyPad.OnPadKeyPressed += new OnKeyboardClickEventHander(numericKeyPad_OnPadKeyPressed);
            numericKeyPad.OnPadEnter += new OnPadEnterEventHandler(btnDone_Tapped);
            txtLower.Tapped += new EventHandler(textBox_Tapped);
            txtUpper.Tapped += new EventHandler(textBox_Tapped);
            btnUnit.Tapped += new EventHandler(btnUnit_Tapped);
            btnDone.Tapped += new EventHandler(btnDone_Tapped);
            btnCancel.Tapped += new EventHandler(btnCancel_Tapped);
            // ShowValues formats with _decimals, so Decimals must be set before this call.
            ShowValues();
            ShowUnit();
            // This sets _focused before any key can arrive, so pad input always has a target box.
            Focus(txtLower);
            ResumeLayout(false);
        }

        /// <summary>
        /// The lower value, as last accepted or set.
        /// </summary>
        public double Lower
        {
            get { return _lower; }
        }

        /// <summary>
        /// The upper value, as last accepted or set.
        /// </summary>
        public double Upper
        {
            get { return _upper; }
        }

        public Unit Unit
        {
            get { return _unit; }
        }

        /// <summary>
        /// Decimals shown and typed; 0 to 15.
        /// </summary>
        public int Decimals
        {
            get { return _decimals; }
            set
            {
                // Out-of-range values are ignored and the previous count is kept; setting 20 after
                // 2 keeps 2.
                if (value >= 0 && value <= 15)
                    _decimals = value;
            }
        }

        /// <summary>
        /// Takes a new pressure unit with the limits in it; the typed values are converted from the
        /// old unit and rounded to Decimals.
        /// </summary>
        public void SetPressureUnit(Unit unit, double lowLimit, double highLimit)
        {
            double lower, upper;
            // The boxes are read first, so values that were typed but not yet accepted with Done
            // are the ones converted; a box whose text cannot be read falls back to the last
            // accepted value.
            if (TryRead(txtLower, out lower)) _lower = lower;
            if (TryRead(txtUpper, out upper)) _upper = upper;
            // Values are converted only when both units exist and differ; when switching from or
            // to a null unit, the numbers stay as they are. Rounding follows Decimals: with 2
            // decimals, a converted 1.23456 becomes 1.23.
            if (_unit != null && unit != null && _unit != unit)
            {
                _lower = Math.Round(Unit.Convert(_lower, _unit, unit), _decimals);
                _upper = Math.Round(Unit.Convert(_upper, _unit, unit), _decimals);
            }
            _unit = unit;
            _lowLimit = lowLimit;
            _highLimit = highLimit;
            // Both boxes are rewritten even when the unit is unchanged, so any partial text is
            // replaced by the formatted values.
            ShowValues();
            ShowUnit();
        }

        /// <summary>
        /// Takes a new electric or textual unit; the typed values stay as they are.
        /// </summary>
        public void SetElectricUnit(Unit unit)
        {
            // Unlike SetPressureUnit, this neither rereads the boxes nor changes the limits, so
            // the typed text stays as it is.
            _unit = unit;
            ShowUnit();
        }

        private string Format(double value)
        {
            return TextConverter.Format(value, _decimals, false);
        }

        private void ShowValues()
        {
            txtLower.Text = Format(_lower);
            txtUpper.Text = Format(_upper);
        }

        private void ShowUnit()
        {
            // A null unit hides the button, so no unit taps can reach the handler.
            btnUnit.Visible = _unit != null;
            btnUnit.Text = _unit == null ? string.Empty : _unit.Name;
        }

        private void Focus(ucTextBox box)
        {
            _focused = box;
            txtLower.Focused = box == txtLower;
            txtUpper.Focused = box == txtUpper;
            box.TextSelected = true;
            // Both boxes are refreshed, so the box losing focus and the box gaining it are both
            // redrawn.
            txtLower.Refresh();
            txtUpper.Refresh();
        }

        private static bool TryRead(ucTextBox box, out double value)
        {
            // NaN and infinity are refused even if the parser accepts them, so only finite numbers
            // reach the limit and order checks.
            return TextConverter.TryParse(box.Text, out value) && !double.IsNaN(value) && !double.IsInfinity(value);
        }

        private bool InLimits(double value)
        {
            // Limits are inclusive: with limits 0..100, the value 100 passes and 100.5 is refused.
            // When _checkLimits is false, any finite value passes.
            return !_checkLimits || (value >= _lowLimit && value <= _highLimit);
        }

        private void Refuse(ucTextBox box)
        {
            // The box is marked and focused, so the next keys retype the refused value.
            box.SetError();
            Focus(box);
        }

        private void textBox_Tapped(object sender, EventArgs e)
        {
            Focus((ucTextBox)sender);
        }

        private void numericKeyPad_OnPadKeyPressed(string value, System.Windows.Forms.Keys key)
        {
            UIHelper.UIThread(this, delegate()
            {
                _focused.InputChar(value);
            });
        }

        private void btnUnit_Tapped(object sender, EventArgs e)
        {
            // Both conditions matter, because the third constructor takes unitEditable and
            // unitHandler separately; either one alone leaves the tap ignored.
            if (_unitEditable && _unitHandler != null)
                _unitHandler(this, _unit);
        }

        private void btnDone_Tapped(object sender, EventArgs e)
        {
            double lower, upper;
            // Lower is checked first; if it fails, only txtLower is marked, even when the upper
            // value is also wrong.
            if (!TryRead(txtLower, out lower) || !InLimits(lower))
            {
                Refuse(txtLower);
                return;
            }
            // For example, lower 5 and upper 5 pass when _strictOrder is false and are refused
            // when it is true; lower 5 and upper 4 are always refused.
            if (!TryRead(txtUpper, out upper) || !InLimits(upper) || upper < lower || (_strictOrder && upper == lower))
            {
                Refuse(txtUpper);
                return;
            }
            // The fields change only after both checks pass, so a refused Done leaves Lower and
            // Upper at their last accepted values.
            _lower = lower;
            _upper = upper;
            // The form is closed before ModalessFormResult is raised, so the caller's handler runs
            // with the form already closed.
            Close();
            if (ModalessFormResult != null)
                ModalessFormResult(this, true);
        }

        private void btnCancel_Tapped(object sender, EventArgs e)
        {
            Close();
            if (ModalessFormResult != null)
                ModalessFormResult(this, false);
        }

        private void titleBar_Tapped(object sender, EventArgs e)
        {
            // Unlike Cancel, a title-bar tap closes the form without raising ModalessFormResult.
            Close();
        }

        private void InitializeComponent()
        {
            titleBar = new ucTitleBar();
            lblLower = new ucLabel();
            lblUpper = new ucLabel();
            txtLower = new ucTextBox();
            txtUpper = new ucTextBox();
            btnUnit = new ucButton();
            numericKeyPad = new ucNumericKeyPad();
            btnDone = new ucButton();
            btnCancel = new ucButton();
            SuspendLayout();
            titleBar.Location = new Point(0, 0);
            lblLower.Location = new Point(70, 140);
            lblLower.Size = new Size(260, 40);
            lblUpper.Location = new Point(400, 140);
            lblUpper.Size = new Size(260, 40);
            txtLower.Location = new Point(70, 180);
            txtLower.Size = new Size(310, 80);
            txtLower.MaxLength = 20;
            txtUpper.Location = new Point(400, 180);
            txtUpper.Size = new Size(310, 80);
            txtUpper.MaxLength = 20;
            btnUnit.Location = new Point(300, 265);
            btnUnit.Size = new Size(200, 60);
            btnUnit.TransParent = false;
            numericKeyPad.Location = new Point(0, 330);
            numericKeyPad.Size = new Size(800, 341);
            btnCancel.Location = new Point(0, 679);
            btnCancel.Size = new Size(400, 121);
            btnCancel.TransParent = false;
            btnDone.Location = new Point(400, 679);
            btnDone.Size = new Size(400, 121);
            btnDone.TransParent = false;
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            ClientSize = new Size(800, 800);
            Controls.Add(titleBar);
            Controls.Add(lblLower);
            Controls.Add(lblUpper);
            Controls.Add(txtLower);
            Controls.Add(txtUpper);
            Controls.Add(btnUnit);
            Controls.Add(numericKeyPad);
            Controls.Add(btnDone);
            Controls.Add(btnCancel);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            Name = "RangeEditForm";
            ResumeLayout(false);
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            // The full-screen background image covers the whole client area, with black passed as
            // the colour key.
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, ClientRectangle, ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }
    }
}
