/*
 * Holds a measured value with its unit and display digits, and formats it for display. Infinite
 * values, and values whose integer part has more than MAX_INTEGER digits according to Integerbits,
 * show as +OL or -OL and make IsOL true. A TVar built without an explicit value starts as NaN.
 * Setters are protected, so code outside the class hierarchy changes a TVar only through SetUnit,
 * SetValue and SetDigits, which do nothing when the variable is null.
 */
using SelreFen.Application.Core;

namespace VALDENOR.Module.Common
{
    /// <summary>
    /// Var
    /// </summary>
    public class TVar
    {
        /// <summary>
        /// This is the integer-digit count above which ValueText and IsOL treat a finite value as
        /// overload.
        /// </summary>
        private const int MAX_INTEGER =7;
        #region Variables
        private double _value;
        private int _digits = 6;
        private int _decimals =4;
        private Unit _unit;
        #endregion

        #region Properties
        /// <summary>
        /// 值
        /// </summary>
        public double Value
        {
            get { return _value; }
            protected set { _value = value; }
        }
        /// <summary>
        /// 位数
        /// </summary>
        public int Digits
        {
            get { return _digits; }
            protected set { _digits = value; }
        }
        /// <summary>
        /// 小数点位数
        /// </summary>
        public int Decimals
        {
            get { return _decimals; }
            protected set { _decimals = value; }
        }
        /// <summary>
        /// 单位
        /// </summary>
        public Unit Unit
        {
            get { return _unit; }
            protected set { _unit = value; }
        }

       
        /// <summary>
        /// 整数位数
        /// </summary>
        public int Integerbits
        {
            get
            {
                // The sign is dropped and the cast to long truncates the fraction, so -3.7 and 3.7
                // are both measured as 3.
                return SelreFen.Conversion.TextConverter.Integerbits((long)System.Math.Abs(Value));
            }
        }

        /// <summary>
        /// 表示当前数值的格式化字符串。
        /// </summary>
        public string ValueText
        {
            get
            {
                // Infinities are checked first, so they never reach the long cast inside
                // Integerbits.
                if (double.IsNegativeInfinity(Value)) return "-OL";
                else if (double.IsPositiveInfinity(Value)) return "+OL";
                else
                {
                    // The sign comes from the value itself, so a large negative finite value reads
                    // "-OL".
                    if (Integerbits > MAX_INTEGER) return string.Format("{0}{1}", Value > 0 ? "+" : "-", "OL");
                    else return SelreFen.Conversion.TextConverter.Format(Value, Digits, Decimals);
                }
            }
        }

        /// <summary>
        /// Virtual so TPressureVar can add its absolute-pressure suffix. "???" marks a variable
        /// with no unit.
        /// </summary>
        public virtual string UnitName
        {
            get
            {
                if (Unit == null) return "???";
                else return string.Format("{0}", Unit.Name);
            }
        }
        /// <summary>
        /// 是否OL
        /// </summary>
        public bool IsOL
        {
            get
            {
                // Uses the same tests as ValueText, so IsOL is true exactly when ValueText shows
                // an OL text.
                if (double.IsNegativeInfinity(Value) ||
                    double.IsPositiveInfinity(Value) || Integerbits > MAX_INTEGER)
                    return true;
                else
                    return false;
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// 数据更新指定值、单位实际和小数点位数
        /// </summary>
        /// <param name="value">数值</param>
        /// <param name="unit">单位</param>
        /// <param name="digits">位数</param>
        /// <param name="decimals">小数位数</param>
        public TVar(double value, Unit unit, int digits, int decimals)
        {
            Value = value;Unit = unit;
            Digits = digits;Decimals = decimals;
        }

        /// <summary>
        /// 量值类别实现。
        /// </summary>
        /// <param name="unit">测量单位</param>
        /// <param name="digits">位数</param>
        /// <param name="decimals">小数点位数</param>
        public TVar(Unit unit, int digits, int decimals)
            : this(double.NaN, unit, digits, decimals)
        {
        }

        /// <summary>
        /// Takes unit and digits from the range; the value starts as NaN.
        /// </summary>
        public TVar(TRange range)
            :this(range.Unit, range.Digits, range.Decimals)
        { }

        #endregion

        /// <summary>
        /// 以字符串形式返回当前数值。
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // For example, an overloaded positive value in kPa prints as "+OL kPa".
            return string.Format("{0} {1}", ValueText, UnitName);
        }

        /// <summary>
        /// 设置当前变量的计量单位、小数点位数，同时计算和变更当前值。
        /// </summary>
        /// <param name="var">变量</param>
        /// <param name="unit">测量单位</param>
        /// <param name="digits">位数</param>
        /// <param name="decimals">小数位数</param>
        public static void SetUnit(TVar var, Unit unit, int digits, int decimals)
        {
            // The current value is converted from the old unit to the new one before the unit is
            // switched, so the quantity stays the same. A null unit leaves the value, unit and
            // digits all unchanged.
            if (var != null && unit != null)
            {
                var.Value = SelreFen.Application.Core.Unit.Convert(var.Value, var.Unit, unit);
                var.Unit = unit;
                var.Digits = digits;
                var.Decimals = decimals;
            }
        }
        /// <summary>
        /// 指定单位和数值（换算到变量的计量单位）
        /// </summary>
        /// <param name="var">变量</param>
        /// <param name="srcValue">源数值</param>
        /// <param name="srcUnit">源单位</param>
        public static void SetValue(TVar var, double srcValue, Unit srcUnit)
        {
            // The source value is converted into the variable's current unit; var.Unit itself is
            // not changed.
            if (var != null && srcUnit != null)
                var.Value = SelreFen.Application.Core.Unit.Convert(srcValue, srcUnit, var.Unit);
        }

        /// <summary>
        /// 设置小数点位数
        /// </summary>
        /// <param name="digits">整数位数</param>
        /// <param name="decimals">小数点位数</param>
        public static void SetDigits(TVar var, int digits, int decimals)
        {
            // Only the display settings change; the stored value is not rounded or converted.
            if (var != null)
            {
                var.Digits = digits; var.Decimals = decimals;
            }
        }
    }
}
