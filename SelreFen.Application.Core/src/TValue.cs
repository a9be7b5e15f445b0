using System;
using SelreFen.Conversion;

namespace SelreFen.Application.Core
{
    /// <summary>
    /// A value with the number of decimals it was read or is shown with. The sum or difference of
    /// two values keeps the larger number of decimals.
    /// </summary>
    public class TValue
    {
        /// <summary>
        /// No value (NaN).
        /// </summary>
        public static readonly TValue Undefined = new TValue(double.NaN, 0);

        private double _Value;
        public double Value
        {
            get { return _Value; }
            set { _Value = value; }
        }

        private int _Decimals;
        public int Decimals
        {
            get { return _Decimals; }
            set { _Decimals = value; }
        }

        public bool IsNaN
        {
            get { return double.IsNaN(_Value); }
        }

        /// <summary>
        /// No number: NaN or infinite.
        /// </summary>
        public bool IsIllegalValue
        {
            get { return double.IsNaN(_Value) || double.IsInfinity(_Value); }
        }

        public TValue(double value)
            : this(value, 0)
        {
        }

        public TValue(double value, int decimals)
        {
            _Value = value;
            _Decimals = decimals;
        }

        public double ToDouble()
        {
            return _Value;
        }

        /// <summary>
        /// The value with its decimals, as the program shows numbers (TextConverter.Format).
        /// </summary>
        public override string ToString()
        {
            return TextConverter.Format(_Value, _Decimals);
        }

        public static implicit operator double(TValue value)
        {
            return value == null ? double.NaN : value._Value;
        }

        public static implicit operator TValue(double value)
        {
            return new TValue(value);
        }

        public static TValue operator +(TValue v1, TValue v2)
        {
            return new TValue((double)v1 + (double)v2, MaxDecimals(v1, v2));
        }

        public static TValue operator -(TValue v1, TValue v2)
        {
            return new TValue((double)v1 - (double)v2, MaxDecimals(v1, v2));
        }

        private static int MaxDecimals(TValue v1, TValue v2)
        {
            return Math.Max(v1 == null ? 0 : v1._Decimals, v2 == null ? 0 : v2._Decimals);
        }
    }
}
