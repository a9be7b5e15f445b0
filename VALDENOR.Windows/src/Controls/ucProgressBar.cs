/*
 * Draws a horizontal bar whose filled part shows where Value lies between Minimum and Maximum, and
 * can write that position as a whole percentage. Every write to Value, including the re-clamping
 * done when Minimum or Maximum changes, goes through one setter. That setter keeps the value in
 * range, repaints the bar and raises ProgressBarValueChanged only when the stored number actually
 * differs. When CanProgressBarClick is set, a press or a left-button drag turns the pointer's x
 * position into a value. Painting is done on an off-screen bitmap that is copied to the screen in
 * one step.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Resources;

namespace VALDENOR.Windows.Controls
{
    public delegate void ProgressBarValueChangedHandler(float value);

    /// <summary>
    /// How ucProgressBar writes its value: not at all, or as a percentage of its range.
    /// </summary>
    public enum DisplayFormat
    {
        None,
        Percent,
        /// <summary>
        /// An alias with the same underlying value, so code using either name passes the Percent
        /// check in OnPaint.
        /// </summary>
        Percentage = Percent,
    }

    /// <summary>
    /// Horizontal progress bar from Minimum to Maximum. With IsShowValue or DisplayFormat.Percent
    /// the percentage is written over it in TextColor. With CanProgressBarClick a touch on the bar
    /// sets the value at that point. Every change of Value raises ProgressBarValueChanged.
    /// </summary>
    public class ucProgressBar : ucBaseControl
    {
        private float _minimum = 0;
        private float _maximum = 100;
        private float _value = 0;

        public ucProgressBar()
        {
            BackColor = ThemesManager.Theme.ProgressBarClr;
            TextColor = ThemesManager.Theme.ForeColor;
            Font = new Font("Lucida Sans Unicode", 14, FontStyle.Regular);
        }

        public event ProgressBarValueChangedHandler ProgressBarValueChanged;

        public DisplayFormat DisplayFormat { get; set; }
        public bool IsShowValue { get; set; }
        public bool CanProgressBarClick { get; set; }

        private Color _textColor;
        public Color TextColor
        {
            get { return _textColor; }
            set
            {
                _textColor = value;
                Invalidate();
            }
        }

        public float Minimum
        {
            get { return _minimum; }
            set
            {
                _minimum = value;
                // Writing the current value back through Value clamps it into the new range, and
                // this can raise ProgressBarValueChanged.
                Value = _value;
            }
        }

        public float Maximum
        {
            get { return _maximum; }
            set
            {
                _maximum = value;
                Value = _value;
            }
        }

        /// <summary>
        /// Kept within Minimum..Maximum.
        /// </summary>
        public float Value
        {
            get { return _value; }
            set
            {
                if (value < _minimum) value = _minimum;
                // Because this test runs second, a Minimum above Maximum leaves the value at
                // Maximum.
                if (value > _maximum) value = _maximum;
                // The control is invalidated on every write, but handlers are called only when the
                // number changes.
                bool changed = _value != value;
                _value = value;
                Invalidate();
                if (changed && ProgressBarValueChanged != null) ProgressBarValueChanged(_value);
            }
        }

        private float Ratio
        {
            // An empty or inverted range gives 0, which draws an empty bar and "0%".
            get { return _maximum > _minimum ? (_value - _minimum) / (_maximum - _minimum) : 0; }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            SetValueAt(e.X);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button == MouseButtons.Left) SetValueAt(e.X);
        }

        private void SetValueAt(int x)
        {
            if (!CanProgressBarClick || !Enabled || Locked || Width <= 0) return;
            // Width 200, range 0..100, x 50 gives 25; a drag past either edge is clamped by Value.
            Value = _minimum + (_maximum - _minimum) * x / Width;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // A bitmap cannot have a zero size, so a control collapsed to nothing still gets one
            // pixel.
            using (Bitmap bmp = new Bitmap(Math.Max(1, Width), Math.Max(1, Height)))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(BackColor);
                using (Brush fill = new SolidBrush(ThemesManager.Theme.ProgressBarFillClr))
                    g.FillRectangle(fill, 0, 0, (int)(Width * Ratio), Height);
                if (IsShowValue || DisplayFormat == DisplayFormat.Percent)
                {
                    using (Brush text = new SolidBrush(TextColor))
                    using (StringFormat sf = new StringFormat())
                    {
                        sf.Alignment = StringAlignment.Center;
                        sf.LineAlignment = StringAlignment.Center;
                        // With a value of 33.4 in 0..100, this writes "33%".
                        g.DrawString(string.Format("{0}%", (int)Math.Round(Ratio * 100)), Font, text, new RectangleF(0, 0, Width, Height), sf);
                    }
                }
                e.Graphics.DrawImage(bmp, 0, 0);
            }
        }

        /// <summary>
        /// Left empty because OnPaint covers the whole client area with its bitmap.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }
    }
}
