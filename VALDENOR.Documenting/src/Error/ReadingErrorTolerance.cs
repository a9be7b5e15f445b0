/*
 * A tolerance given as a percentage of the reading. Its only state is Accuracy, and the base is
 * always given a "%" unit. The decimals, display string and absolute band are all derived from
 * that one value. The DIReadingErrorTolerance constructor and ConvertToDITolerance move it to and
 * from the data-interface form.
 */
using System;

using VALDENOR.Module.Functions;
using VALDENOR.Module.Common;
using System.Data.SQLite;
using VALDENOR.Documenting.DataInterface;
using VALDENOR.Documenting.DataInterface.Error;
using VALDENOR.Documenting.Base;
using VALDENOR.Documenting.Common;

using SelreFen.Application.Core;
using SelreFen.Conversion;

namespace VALDENOR.Documenting.Error
{
    public class ReadingErrorTolerance : Tolerance
    {
        private TValue _accuracy;

        public TValue Accuracy
        {
            get { return _accuracy; }
            set { _accuracy = value; }
        }

        /// <summary>
        /// The unit passed to the base is always "%", whatever Accuracy holds.
        /// </summary>
        public ReadingErrorTolerance(TValue accuracy)
            : base(new TextualUnit("%"))
        {
            this.Accuracy = accuracy;
        }       

        /// <summary>
        /// Display precision follows Accuracy, so an accuracy stored with 2 decimals reports 2.
        /// </summary>
        public override Int32 GetToleranceDecimals()
        {
            return this.Accuracy.Decimals;
        }

        /// <summary>
        /// Builds "±", then Accuracy formatted by TextConverter.Format to Accuracy.Decimals places,
        /// then "%RD".
        /// </summary>
        public override String GetToleranceStr()
        {
            return string.Format("±{0}%RD", TextConverter.Format((float)Accuracy, Accuracy.Decimals, false));
        }

        public override TValue GetTolerange()
        {
            return this.Accuracy;
        }

        /// <summary>
        /// span is ignored and the band is symmetric. Accuracy is a percentage of the reading: for
        /// example, Accuracy.Value 0.2 with idealValue -150 gives -0.3 to 0.3. An ideal value of zero
        /// gives a zero-width band.
        /// </summary>
        public override void GetAbsoluteTolerance(double span, double idealValue, out double toleranceLower, out double toleranceUpper)
        {
            double value = this.Accuracy.Value * Math.Abs(idealValue) / 100.0d;
            toleranceLower = -value;
            toleranceUpper = value;
        }

        /// <summary>
        /// Chains to the main constructor, rebuilding Accuracy from the stored number and its
        /// decimal count.
        /// </summary>
        public ReadingErrorTolerance(DIReadingErrorTolerance diInfo) : this(new TValue(diInfo.Accuracy, diInfo.AccuracyDecimals)) { }

        public override DITolerance ConvertToDITolerance()
        {
            return new DIReadingErrorTolerance(this);
        }
    }
}
