/*
 * Extends TVar with a pressure type, so a value can be held as absolute or non-absolute pressure.
 * For absolute values, UnitName appends ".a" to the unit name. The two static helpers move values
 * across the absolute/non-absolute boundary by adding or subtracting atmospheric pressure. Callers
 * supply that pressure in kPa, and it is first converted into the unit the value is in. When both
 * sides are absolute, or both are not, no offset is applied.
 */
using SelreFen.Application.Core;

namespace VALDENOR.Module.Common
{
    /// <summary>
    /// 压力类别的测量量
    /// </summary>
    public class TPressureVar : TVar
    {
        #region Variables
        private PressureType _pType;
        #endregion

        #region Properties

        /// <summary>
        /// 压力类型
        /// </summary>
        public PressureType PType
        {
            get { return _pType; }
            protected set { _pType = value; }
        }

        /// <summary>
        /// 单位名称
        /// </summary>
        public override string UnitName
        {
            get
            {
                // For example, a unit named kPa with PType Abs gives "kPa.a"; any other pressure
                // type gives just "kPa".
                if (Unit == null) return "???";
                else return string.Format("{0}{1}", Unit.Name, (PType == PressureType.Abs) ? ".a" : "");
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// 数据更新指定值和单位
        /// 量值类型的实际量是压力值，可对该值取整数、小数位数，
        /// 和决定该量是否是引起整机报警的有关项目的压力。
        /// </summary>
        /// <param name="value">数值</param>
		/// <param name="unit">单位</param>
        /// <param name="pType">压力类型</param>
		public TPressureVar(double value, Unit unit, PressureType pType,
            int digits, int decimals)
            : base(value, unit, digits, decimals)
        {
            // The setter is protected, so after construction only SetPType changes the type.
            PType = pType;
        }

        /// <summary>
        /// 量值类型实现。
        /// </summary>
        /// <param name="pType">压力类型</param>
        /// <param name="unit">测量单位</param>
        /// <param name="digits">位数</param>
        /// <param name="decimals">小数点位数</param>
        public TPressureVar(PressureType pType, Unit unit, int digits, int decimals)
            : this(double.NaN, unit, pType, digits, decimals)
        {
        }

        /// <summary>
        /// 量值类型实现。
        /// 量值类型的实际量是压力值，可对该值取整数、小数位数，
        /// 和决定该量是否是引起整机报警的有关项目的压力。
        /// </summary>
        /// <param name="range">压力量程</param>
        public TPressureVar(TPressureRange range)
            : this(range.PType, range.Unit, range.Digits, range.Decimals)
        {}

        #endregion
        #region Functions

        /// <summary>
        /// 指定压力类型、单位、实值或图值
        /// </summary>
        /// <param name="var">变量</param>
        /// <param name="srcValue">源数值</param>
        /// <param name="srcUnit">源单位</param>
        /// <param name="srcPType">源压力类型</param>
        /// <param name="atmospherekPa">大气压(kPa)</param>
        public static void SetTypeAndValue(TPressureVar var, double srcValue, PressureUnit srcUnit, PressureType srcPType,float atmospherekPa)
        {
            // A null variable or null source unit leaves the variable untouched. The offset is
            // applied in the source unit before conversion. Example: target Abs in kPa, source
            // non-absolute 20 kPa, atmosphere 101.3 kPa gives 20 + 101.3 = 121.3, then converted
            // from kPa to kPa.
            if (var != null && srcUnit != null)
            {
                PressureType pType = var.PType;
                Unit unit = var.Unit;
                if (pType == PressureType.Abs && srcPType != PressureType.Abs)
                {
                    float srcAtmosphere = PressureUnit.ConvertFromKPa(atmospherekPa, srcUnit);
                    srcValue += srcAtmosphere;
                }
                else if (pType != PressureType.Abs && srcPType == PressureType.Abs)
                {
                    float srcAtmosphere = PressureUnit.ConvertFromKPa(atmospherekPa, srcUnit);
                    srcValue -= srcAtmosphere;
                }                
                // Only the value changes here; the variable keeps its own PType and Unit.
                var.Value = SelreFen.Application.Core.Unit.Convert(srcValue, srcUnit, unit);
            }
        }
        /// <summary>
        /// 指定压力类型、单位
        /// </summary>
        /// <param name="var">变量</param>
        /// <param name="targetPType">目标压力类型</param>
        /// <param name="atmospherekPa">大气压(kPa)</param>
        public static void SetPType(TPressureVar var,PressureType targetPType, float atmospherekPa)
        {
            // Acts only when the variable's unit is a PressureUnit; otherwise neither value nor
            // type changes. Example: 250 kPa held as Abs, moved to a non-absolute type with 100
            // kPa atmosphere, becomes 150.
            if (var != null && var.Unit is PressureUnit)
            {
                if (var.PType == PressureType.Abs && targetPType != PressureType.Abs)
                {
                    float srcAtmosphere = PressureUnit.ConvertFromKPa(atmospherekPa, (PressureUnit)var.Unit);
                    var.Value -= srcAtmosphere;
                }
                else if (var.PType != PressureType.Abs && targetPType == PressureType.Abs)
                {
                    float srcAtmosphere = PressureUnit.ConvertFromKPa(atmospherekPa, (PressureUnit)var.Unit);
                    var.Value += srcAtmosphere;
                }               
                // The type is updated even when no offset was needed, for example when moving
                // between two non-absolute types.
                var.PType = targetPType;
            }
        }
        #endregion
    }
}
