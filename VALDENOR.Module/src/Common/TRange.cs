/*
 * A named measurement range: lower and upper range values, the limits they must stay within, a
 * unit, a display digit count and an accuracy text. All setters are protected, so outside code
 * changes a range only through the static SetLrvUrv, SetUnit and SetDigits. These helpers check
 * their input and return false, leaving the range untouched, instead of throwing. The derived
 * properties turn the digit count and the size of the integer part into decimals, and format the
 * range as text for display.
 */
using System;
using System.Text;

using SelreFen.Application.Core;
using SelreFen.Conversion;

namespace VALDENOR.Module.Common
{
    public class TRange
    {
        private string _name;
        private int _digits;
        private double _lrv;
        private double _lrvLimit;
        private double _urv;
        private double _urvLimit;
        private Unit _unit;
        private string _accuracy;

        public string Name
        {
            get { return _name; }
            protected set { _name = value; }
        }

        public int Digits
        {
            get { return _digits; }
            protected set { _digits = value; }
        }

        public double LRV
        {
            get { return _lrv;  }
            protected set { _lrv = value; }
        }

        public double LrvLimit
        {
            get { return _lrvLimit; }
            protected set { _lrvLimit = value; }
        }

        public double URV
        {
            get { return _urv; }
            protected set { _urv = value; }
        }

        public double UrvLimit
        {
            get { return _urvLimit; }
            protected set { _urvLimit = value; }
        }

        public Unit Unit
        {
            get { return _unit; }
            protected set { _unit = value; }
        }

        public virtual string Accuracy
        {
            get { return _accuracy; }
            protected set { _accuracy = value; }
        }

        /// <summary>
        /// Uses the larger magnitude of the two endpoints, truncated to a whole number. For
        /// example, URV 150.7 and LRV -20 pass 150 to TextConverter.Integerbits.
        /// </summary>
        public int Integerbits
        {
            get
            {
                return TextConverter.Integerbits((long)Math.Max(Math.Abs(URV), Math.Abs(LRV)));
            }
        }

        /// <summary>
        /// The digits left after the integer part, never negative. Example: Digits 5 with
        /// Integerbits 3 gives 2 decimals; with Integerbits 6 it gives 0.
        /// </summary>
        public int Decimals
        {
            get
            {
                return Integerbits < Digits ? Digits - Integerbits : 0;
            }
        }

        /// <summary>
        /// Absolute value, so an inverted range still has a positive span.
        /// </summary>
        public double Span { get { return Math.Abs(URV - LRV); } }

        public virtual string UnitName
        {
            get
            {
                if (Unit == null)
                    return "???";
                else
                    return string.Format("{0}", Unit.Name);
            }
        }

        /// <summary>
        /// Both endpoints are formatted with Decimals, joined by "~" in parentheses, then followed
        /// by UnitName. UnitName is virtual, so pressure ranges show their ".a" suffix here.
        /// </summary>
        public virtual string RangeText
        {
            get
            {
                return string.Format("({0}~{1}) {2}", TextConverter.Format(LRV, Decimals, false), TextConverter.Format(URV, Decimals, false), UnitName);
            }
        }

        public virtual string RangeTextWithoutUnit
        {
            get { return string.Format("({0}~{1})", TextConverter.Format(LRV, Decimals, false), TextConverter.Format(URV, Decimals, false)); }
        }

        /// <summary>
        /// Same magnitude that Integerbits uses, but without truncation.
        /// </summary>
        public double MaxAbsValue
        {
            get { return Math.Abs(URV) > Math.Abs(LRV) ?  Math.Abs(URV) : Math.Abs(LRV); }
        }

        /// <summary>
        /// This is the upper bound SetDigits enforces.
        /// </summary>
        public int DigitsLimit { get { return MAX_INTEGER; } }

        public const int MAX_INTEGER = 7;

        /// <summary>
        /// IsNullOrEmpty recognises this instance by reference only.
        /// </summary>
        public static readonly TRange Empty = new TRange(string.Empty, 0, 0, 0, 0, 0, Unit.Empty, string.Empty);

        /// <summary>
        /// range must not be null.
        /// </summary>
        public TRange(TRange range)
            : this(range.Name, range.Digits, range.LRV, range.URV, range.LrvLimit, range.UrvLimit, range.Unit, range.Accuracy)
        {
        }

        /// <summary>
        /// The limits span the full finite double range, so SetLrvUrv accepts any finite pair for
        /// this range.
        /// </summary>
        public TRange(int digits, double lrv, double urv, Unit unit)
            : this("", digits, lrv, urv, Double.MinValue, Double.MaxValue, unit, "")
        {
        }

        /// <summary>
        /// Stores the values as given; it does not check that lrv is at most urv or that the values
        /// lie within the limits.
        /// </summary>
        public TRange(string name, int digits, double lrv, double urv, double lrvLimit, double urvLimit, Unit unit, string accuracy = "")
        {
            Name = name;
            Digits = digits;
            LRV = lrv;
            URV = urv;
            LrvLimit = lrvLimit;
            UrvLimit = urvLimit;
            Unit = unit;
            Accuracy = accuracy;
        }

        /// <summary>
        /// Both values must lie inclusively within [LrvLimit, UrvLimit]; their order is not
        /// checked. With limits 0..100, the pair (10, 90) is stored and (-5, 90) is rejected. A NaN
        /// fails every comparison and is rejected.
        /// </summary>
        public static bool SetLrvUrv(TRange range, double lrv, double urv)
        {
            if (range != null && lrv >= range.LrvLimit && lrv <= range.UrvLimit && urv >= range.LrvLimit && urv <= range.UrvLimit)
            {
                range.LRV = lrv;
                range.URV = urv;
                return true;
            }
            else
                return false;
        }

        public static bool SetUnit(TRange range, Unit unit)
        {
            double dValue;

            // Only the LRV conversion is tested for NaN. If it fails, nothing changes; otherwise
            // the limits are converted along with the values, so they stay in the same unit.
            if (range != null && unit != null && !double.IsNaN(dValue = Unit.Convert(range.LRV, range.Unit, unit)))
            {
                double dValue2 = Unit.Convert(range.URV, range.Unit, unit);
                double dValue3 = Unit.Convert(range.LrvLimit, range.Unit, unit);
                double dValue4 = Unit.Convert(range.UrvLimit, range.Unit, unit);
                range.LRV = dValue;
                range.URV = dValue2;
                range.LrvLimit = dValue3;
                range.UrvLimit = dValue4;
                range.Unit = unit;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Only the upper bound MAX_INTEGER (7) is checked.
        /// </summary>
        public static bool SetDigits(TRange range, int digits)
        {
            if (range != null && digits <= TRange.MAX_INTEGER)
            {
                range.Digits = digits;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Matches TRange.Empty by reference only; an equal-valued copy is not empty.
        /// </summary>
        public static bool IsNullOrEmpty(TRange range)
        {
            return range == null || object.ReferenceEquals(range, Empty);
        }
    }
}
