/*
 * A tolerance made of a fixed part plus a part proportional to the reading, ±(fixed + param·|t|)
 * in the tolerance unit. It formats that rule as text and turns it into symmetric absolute limits
 * for a given ideal value. It also converts to and from DIFixReadingErrorTolerance, which holds
 * each value with its decimal count and the unit.
 */
using VALDENOR.Documenting.DataInterface.Error;
using SelreFen.Application.Core;
using SelreFen.Conversion;

namespace VALDENOR.Documenting.Error
{
    public class FixReadingErrorTolerance : Tolerance
    {
        private TValue _fixedValue;
        private TValue _paramValue;

        public TValue FixedValue
        {
            get { return _fixedValue; }
            set { _fixedValue = value; }
        }
        public TValue ParamValue
        {
            get { return _paramValue; }
            set { _paramValue = value; }
        }

        public FixReadingErrorTolerance(TValue fix, TValue param, Unit unit)
            : base(unit)
        {
            FixedValue = fix;
            ParamValue = param;
        }

        /// <summary>
        /// The displayed precision follows the proportional factor, not the fixed part.
        /// </summary>
        public override int GetToleranceDecimals()
        {
            return ParamValue.Decimals;
        }

        public override string GetToleranceStr()
        {
            // With a zero fixed part the text drops it. For example, a factor of 0.02 and a unit
            // named mA give "±(0.02*|t|)mA".
            if (FixedValue == 0d)
                return string.Format("±({0}*|t|){1}", TextConverter.Format(ParamValue, ParamValue.Decimals),ToleranceUnit.Name);

            return string.Format("±({0}+{1}*|t|){2}", TextConverter.Format(FixedValue, FixedValue.Decimals), TextConverter.Format(ParamValue, ParamValue.Decimals),ToleranceUnit.Name);
        }

        /// <summary>
        /// Only the fixed part is returned here. The proportional part is not included.
        /// </summary>
        public override TValue GetTolerange()
        {
            return FixedValue;
        }

        /// <summary>
        /// span does not enter the result. Example: param 0.01, fixed 0.5 and idealValue -20 give
        /// 0.01·20 + 0.5 = 0.7, so the limits are -0.7 and 0.7.
        /// </summary>
        public override void GetAbsoluteTolerance(double span, double idealValue, out double toleranceLower, out double toleranceUpper)
        {
            var tolerance = ParamValue.Value*System.Math.Abs(idealValue) + FixedValue.Value;
            toleranceLower = -tolerance;
            toleranceUpper = tolerance;
        }

        /// <summary>
        /// Each value is rebuilt with its own decimal count, and the stored unit is cast back to
        /// Unit.
        /// </summary>
        public FixReadingErrorTolerance(DIFixReadingErrorTolerance diInfo)
            : this(new TValue(diInfo.FixedValue, diInfo.FixedValueDecimal), new TValue(diInfo.ParamValue, diInfo.ParamValueDecimal), (Unit)diInfo.ToleranceUnit)
        {
        }
        public override DITolerance ConvertToDITolerance()
        {
            return new DIFixReadingErrorTolerance(this);
        }
    }
}
