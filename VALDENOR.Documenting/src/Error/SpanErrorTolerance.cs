/*
 * Expresses a tolerance as a percentage of full span, using the % unit, and turns it into a
 * display string, a decimal count and symmetric absolute limits; it converts to and from
 * DISpanErrorTolerance.
 */
using SelreFen.Application.Core;
using VALDENOR.Documenting.DataInterface.Error;
using SelreFen.Conversion;

namespace VALDENOR.Documenting.Error
{
    /// <summary>
    /// 針對角度誤差量測的儀器或其它類似的使用公差範圍型態
    /// </summary>
    public class SpanErrorTolerance : Tolerance
    {
        private TValue _accuracy;   // 準確度

        /// <summary>
        /// 準確度
        /// </summary>
        public TValue Accuracy
        {
            get => _accuracy;
            set => _accuracy = value;
        }
        
        public SpanErrorTolerance(TValue accuracy) : base(new TextualUnit("%"))
        {
            Accuracy = accuracy;
        }

        public override int GetToleranceDecimals()
        {
            return Accuracy.Decimals;
        }

        /// <summary>
        /// 取得公差顯示字串
        /// </summary>
        /// <returns>±A%FS</returns>
        public override string GetToleranceStr()
        {
            return string.Format("±{0}%FS", TextConverter.Format((float)Accuracy, Accuracy.Decimals, false));
        }

        public override TValue GetTolerange()
        {
            return Accuracy;
        }

        public override void GetAbsoluteTolerance(double span, double idealValue, out double toleranceLower, out double toleranceUpper)
        {
            // The ideal value is not used and the band is symmetric: with accuracy 0.5 and span
            // 200, tol = 0.5 × 200 / 100 = 1, giving −1 and +1.
            double tol = Accuracy.Value * span / 100.0d;
            toleranceLower = -tol;
            toleranceUpper = tol;
        }

        //========== Data interface functions ==========

        public SpanErrorTolerance(DISpanErrorTolerance diInfo) : this(new TValue(diInfo.Accuracy, diInfo.AccuracyDecimals))
        {
        }

        /// <summary>
        /// Wraps this instance in a DISpanErrorTolerance, the counterpart of the constructor that
        /// rebuilds Accuracy from its value and decimals.
        /// </summary>
        public override DITolerance ConvertToDITolerance()
        {
            return new DISpanErrorTolerance(this);
        }
    }
}
