/*
 * Shows a set of unit buttons, inherited from ucUnit, where each button displays a unit's name and
 * the current amount expressed in that unit. Values holds one number per entry in Items, and
 * InitialValues fills it by converting SelectValue from the chosen unit into every item. Tapping
 * opens a NumericBox that edits the selected unit's number, and on confirmation RefreshValues
 * converts that number into all the others. InitialValues must run before drawing or refreshing,
 * because both index Values by item position.
 */
using System;
using System.Collections.Generic;
using System.Text;
using VALDENOR.Resources;
using System.Drawing;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;
using SelreFen.Application.Core;
using SelreFen.Conversion;

namespace VALDENOR.UI.Components
{
    public class ucUnitConverter : ucUnit
    {
        /// <summary>
        /// The starting amount, defaulting to 1, expressed in the unit passed to InitialValues.
        /// After a tap it holds the selected unit's value.
        /// </summary>
        public double SelectValue
        {
            get { return selectValue; }
            set { selectValue = value; }
        }

        /// <summary>
        /// Kept parallel to Items: Values[i] is the amount in Items[i].
        /// </summary>
        public List<double> Values
        {
            get { return values; }
            set { values = value; }
        }

        private double selectValue = 1;

        private List<double> values = new List<double>();

        private Font textFactorFont = new Font("Lucida Sans Unicode", 18, FontStyle.Bold);

        public ucUnitConverter(Image btnNormal, Image btnActive)
            : base(btnNormal, btnActive)
        { }

        /// <summary>
        /// Expects Values to be empty, since it appends one entry per item. SelectedUnit is set
        /// only when it is still null. If selectUnit is not found among Items, index 0 is used as
        /// the source. The local selectedIndex hides the field of the same name.
        /// </summary>
        public void InitialValues(Unit selectUnit)
        {
            if (SelectedUnit == null) SelectedUnit = selectUnit;
            int selectedIndex = 0;
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i] == selectUnit)
                {
                    selectedIndex = i;
                    break;
                }
            }

            for (int i = 0; i < Items.Count; i++)
            {
                Values.Add(Unit.Convert(SelectValue, Items[selectedIndex], Items[i]));
            }
        }

        public override void Refresh()
        {
            // Recomputes every value from the selected unit before the base class redraws.
            RefreshValues(selectedIndex);
            base.Refresh();
        }

        /// <summary>
        /// Uses Values[index] as the source for every conversion, including the conversion of the
        /// source entry into its own unit.
        /// </summary>
        private void RefreshValues(int index)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                Values[i] = Units.Convert(Values[index], Items[index], Items[i]);
            }
        }

        protected override void TapProcess()
        {
            base.TapProcess();
            // The editor starts at the selected value rounded to 6 decimals. For example,
            // 0.12345678 is shown as 0.123457.
            NumericBox nb = new NumericBox()
            {
                Title = SelectedUnit.Name,
                Message = string.Empty,
                Style = Windows.Helper.TextStyle.NumberAndNegative,
                Value = Math.Round(Values[selectedIndex], 6),
                ModalessFormResult = (entity, result) =>
                {
                    // Only a confirmed edit is stored, after which every other unit is recomputed
                    // from it.
                    if (result)
                    {
                        Values[selectedIndex] = (entity as NumericBox).Value;
                        RefreshValues(selectedIndex);
                    }
                }
            };
            nb.Show();

            // Read right after Show returns, so it holds whatever Values contains at that moment.
            // An edit confirmed later only reaches Values through the callback.
            SelectValue = Values[selectedIndex];
        }

        protected override void DrawButton(Graphics g, int index, bool active, Rectangle btnRectangle)
        {
            // Indexes beyond Items are ignored. An empty rectangle is computed from the index, and
            // a null Graphics is replaced by one created on the control.
            if (index > Items.Count - 1) return;
            if (btnRectangle.IsEmpty)
            {
                btnRectangle = IndexToRectangle(index);
            }

            if (g == null) g = CreateGraphics();
            bool isCustomized = Items[index].IsCustomized;
            bool isSelected = Items[index].Id == SelectedUnit.Id;
            Brush backBrush = null;
            Color color = Color.Empty, colorMessage = Color.Empty, colorMessageValue = Color.Empty;

            // Active or selected buttons use the active image and white text. Otherwise customized
            // units are drawn in dark green and the rest in white.
            if (active || isSelected)
            {
                colorMessage = Color.White;
                colorMessageValue = Color.White;
                if (active)
                    backBrush = new SolidBrush(BtnActiveBackColor);
                else
                    backBrush = new SolidBrush(focusedBackColor);
                g.DrawImage(btnActiveImage, btnRectangle.X, btnRectangle.Y);
            }
            else
            {
                backBrush = new SolidBrush(BtnBackColor);
                colorMessage = isCustomized ? System.Drawing.Color.DarkGreen : System.Drawing.Color.White;
                colorMessageValue = isCustomized ? System.Drawing.Color.DarkGreen : System.Drawing.Color.White;
                g.DrawImage(btnNormalImage, btnRectangle.X, btnRectangle.Y);
            }

            string message = Items[index].Name;
            if (!string.IsNullOrEmpty(message))
            {
                SizeF size = g.MeasureString(message, Font);
                float x = btnRectangle.Left + 10;
                // Vertically centers the name in the top half of the button with integer halving.
                // For example, with a height of 100 and text 20 high, y is Top + (50 − 20) / 2 =
                // Top + 15.
                float y = btnRectangle.Top + (((btnRectangle.Height / 2) - size.Height) / 2);
                g.DrawString(message, Font, new SolidBrush(colorMessage), x, y);
            }

            message = TextConverter.Format(Values[index], 6, false);
            // Long values are cut to their first 10 characters and followed by "...". For example,
            // a 13-character string shows its first 10 plus "...".
            if (message.Length > 10) message = message.Substring(0, 10) + "...";
            if (!string.IsNullOrEmpty(message))
            {
                SizeF size = g.MeasureString(message, Font);
                float x = btnRectangle.Left + 10;
                // Centers the value the same way in the bottom half of the button, starting from
                // its midpoint.
                float y = btnRectangle.Top + ((float)btnRectangle.Height / 2) + (((btnRectangle.Height / 2) - size.Height) / 2);
                g.DrawString(message, textFactorFont, new SolidBrush(colorMessageValue), x, y);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The value font is released whether or not disposing is true.
            if (textFactorFont != null)
            {
                textFactorFont.Dispose();
                textFactorFont = null;
            }

            base.Dispose(disposing);
        }
    }
}
