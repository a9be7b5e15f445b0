/*
 * Holds the evaluated error at one test point. This covers the segment error it was judged
 * against, the numeric tolerance bounds, the ideal value, the absolute and real errors with their
 * units, and a deviation ratio. Everything is set once through the constructor, except RealError
 * and the two tolerance bounds, which stay writable. The text properties format the stored values
 * for display, and IsOver classifies the deviation.
 */
using VALDENOR.Documenting;
using VALDENOR.Documenting.Common;
using VALDENOR.Documenting.Error;
using System;
using SelreFen.Application.Core;
using SelreFen.Conversion;

namespace VALDENOR.Documenting.Error
{
    public class ErrorResult
    {
        private SegmentError _segmentError = null;
        /// <summary>
        /// The numeric fields default to NaN, and IsOver treats a NaN deviation as not over.
        /// </summary>
        private double _toleranceLower = Double.NaN;
        private double _toleranceUpper = Double.NaN;
        private TValue _idealValue = null;
        private TValue _absoluteError = null;
        private Unit _absoluteErrorUnit = null;
        private TValue _realError = null;
        private Unit _realErrorUnit = null;
        private double _errorDeviation = Double.NaN;

        public SegmentError SegmentError
        {
            get { return this._segmentError; }
        }

        public double ToleranceLower
        {
            get { return this._toleranceLower; }
            set { this._toleranceLower = value; }
        }

        public double ToleranceUpper
        {
            get { return this._toleranceUpper; }
            set { this._toleranceUpper = value; }
        }

        /// <summary>
        /// Reads the text from the segment error's tolerance on every access, so it follows any
        /// later change to that tolerance.
        /// </summary>
        public string ToleranceText
        {
            get { return this.SegmentError.Tolerace.GetToleranceStr(); }
        }

        public TValue IdealValue
        {
            get { return this._idealValue; }
        }

        public TValue AbsoluteError
        {
            get { return this._absoluteError; }
        }

        public Unit AbsoluteErrorUnit
        {
            get { return this._absoluteErrorUnit; }
        }

        /// <summary>
        /// Formats the absolute error as a float with its own decimal places and appends the unit
        /// name directly, with no space.
        /// </summary>
        public string AbsoluteErrorText
        {
            get { return string.Format("{0}{1}", TextConverter.Format((float)this.AbsoluteError, this.AbsoluteError.Decimals, false), this.AbsoluteErrorUnit.Name); }
        }

        public string AbsoluteErrorTextWithoutUnit
        {
            get { return TextConverter.Format((float)this.AbsoluteError, this.AbsoluteError.Decimals, false); }
        }       

        public TValue RealError
        {
            get { return this._realError; }
            set { this._realError = value; }
        }

        public Unit RealErrorUnit
        {
            get { return this._realErrorUnit; }
        }

        public double ErrorDeviation
        {
            get { return _errorDeviation; }
        }

        /// <summary>
        /// With a percent unit, any real error above 100 shows as the fixed text 100+% instead of a
        /// number. A value of exactly 100 still prints as a number.
        /// </summary>
        public string RealErrorText
        {
            get 
            {
                if (this.RealErrorUnit.Name == "%")
                {
                    if (this.RealError.Value > 100)
                        return "100+%";
                    else
                        return string.Format("{0}{1}", TextConverter.Format((float)this.RealError, this.RealError.Decimals, false), this.RealErrorUnit.Name);
                }
                else
                    return string.Format("{0}{1}", TextConverter.Format((float)this.RealError, this.RealError.Decimals, false), this.RealErrorUnit.Name);
            }
        }

        /// <summary>
        /// Applies the same cap as RealErrorText, but formats the number through the double
        /// overload of TextConverter.Format.
        /// </summary>
        public string RealErrorTextWithoutUnit
        {
            get 
            {
                if (this.RealErrorUnit.Name == "%")
                {
                    if (this.RealError.Value > 100)
                        return "100+";
                    else
                        return TextConverter.Format((double)this.RealError, this.RealError.Decimals);
                }
                else
                    return TextConverter.Format((double)this.RealError, this.RealError.Decimals);
            }
        }

        /// <summary>
        /// The result is over when the deviation is a number below 0 or above 1. The bounds
        /// themselves count as within, and NaN counts as not over. Example: 1.2 and -0.1 are over;
        /// 0 and 0.5 are not.
        /// </summary>
        public bool IsOver
        {
            get
            {
                return (!Double.IsNaN(this.ErrorDeviation) && (this.ErrorDeviation < 0 || this.ErrorDeviation > 1)) ? true : false;
            }
        }

        /// <summary>
        /// The tolerance argument is stored as the SegmentError.
        /// </summary>
        public ErrorResult(SegmentError tolerance, double toleranceLow, double toleranceUp, TValue idealValue, TValue absoluteError, Unit absoluteErrorUnit, TValue realError, Unit realErrorUnit, double errorDeviation)
        {
            this._segmentError = tolerance;
            this._toleranceLower = toleranceLow;
            this._toleranceUpper = toleranceUp;
            this._idealValue = idealValue;
            this._absoluteError = absoluteError;
            this._absoluteErrorUnit = absoluteErrorUnit;
            this._realError = realError;
            this._realErrorUnit = realErrorUnit;
            this._errorDeviation = errorDeviation;
        }
    }
}
