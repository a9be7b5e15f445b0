/*
 * Represents a tolerance as a fixed plus-or-minus amount in one unit, which does not depend on the
 * span or the ideal value. It supplies the decimals, the display string and the lower and upper
 * error bounds used by the Tolerance base. It can also be built from, and turned back into, its
 * data interface form.
 */
using SelreFen.Application.Core;
using SelreFen.Conversion;

namespace VALDENOR.Documenting.Error
{
    //绝对量   
    public class AbsoluteErrorTolerance : Tolerance
    {
        private TValue _absoluteValue;
        public TValue AbsoluteValue
        {
            get { return this._absoluteValue; }
            set { this._absoluteValue = value; }
        }

        public AbsoluteErrorTolerance(TValue absoluteValue, Unit unit) :
            base(unit)
        {
            AbsoluteValue = absoluteValue;
        }

        public override int GetToleranceDecimals()
        {
            return AbsoluteValue.Decimals;
        }

        public override string GetToleranceStr()
        {
            // The text is "±", then the value narrowed to float and formatted to the value's own
            // decimals, then the unit name with no space before it.
            return "±" + TextConverter.Format(((float)this.AbsoluteValue), this.AbsoluteValue.Decimals, false) + this.ToleranceUnit.Name;
        }

        public override TValue GetTolerange()
        {
            return AbsoluteValue;
        }

        /// <summary>
        /// span and idealValue are ignored. The bounds are always symmetric, so an AbsoluteValue of
        /// 0.2 gives -0.2 and +0.2 for every point.
        /// </summary>
        public override void GetAbsoluteTolerance(double span, double idealValue, out double toleranceLower, out double toleranceUpper)
        {
            toleranceLower = -AbsoluteValue.Value;
            toleranceUpper = AbsoluteValue.Value;
        }

        #region DataInterface

        /// <summary>
        /// Rebuilds the TValue from the stored number and decimal count, so the string's precision
        /// survives the round trip.
        /// </summary>
        public AbsoluteErrorTolerance(VALDENOR.Documenting.DataInterface.Error.DIAbsoluteErrorTolerance diInfo)
            : this(new TValue(diInfo.AbsoluteValue, diInfo.AbsoluteDecimals), diInfo.ToleranceUnit)
        {
        }

        public override VALDENOR.Documenting.DataInterface.Error.DITolerance ConvertToDITolerance()
        {
            return new VALDENOR.Documenting.DataInterface.Error.DIAbsoluteErrorTolerance(this);
        }
        #endregion
    }
}
