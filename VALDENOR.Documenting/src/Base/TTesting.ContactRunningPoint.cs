/*
 * Holds one running point of a contact test, adding a low limit, a high limit and a slew rate to
 * the base running point data. StartValue and EndValue choose which limit a sweep starts from and
 * ends at, based on the process direction. The second constructor takes the set value, auto-skip
 * flag, limits and slew rate from an existing point but gives it a new repeat index, direction and
 * process index. The static comparison decides whether two points refer to the same contact point.
 */
using VALDENOR.Documenting.Error;
using VALDENOR.Module.Common;
using VALDENOR.Documenting.Common;
using SelreFen.Application.Core;
using SelreFen.Conversion;

namespace VALDENOR.Documenting.Base
{
    public class TContactRunningPoint : TRunningPoint
    {
        #region Private Members
        private double _lowLimit;
        private double _highLimit;
        private double _slewRate;
        #endregion //Private Members

        #region Public Properties
        public double LowLimit
        {
            get { return this._lowLimit; }
            set { this._lowLimit = value; }
        }
        public double HighLimit
        {
            get { return this._highLimit; }
            set { this._highLimit = value; }
        }
        public double SlewRate
        {
            get { return this._slewRate; }
            set { this._slewRate = value; }
        }
        public double StartValue
        {
            // With LowLimit 2 and HighLimit 8, an UP point starts at 2 and ends at 8; every other
            // direction reverses this, so it starts at 8 and ends at 2.
            get { return this.ProcessDirection == ProcessDirection.UP ? this.LowLimit : this.HighLimit; }
        }
        public double EndValue
        {
            get { return this.ProcessDirection == ProcessDirection.UP ? this.HighLimit : this.LowLimit; }
        }
        #endregion //Public Properties

        public TContactRunningPoint(TValue setValue, int repeatIndex, ProcessDirection processDirection, int processIndex, bool isAutoSkip ,double lowLimit,
            double highLimit, double slewRate):
            base(setValue, repeatIndex, processDirection, processIndex, isAutoSkip)
        {
            LowLimit = lowLimit;
            HighLimit = highLimit;
            SlewRate = slewRate;
        }

        /// <summary>
        /// Used to repeat a point in another pass or direction while keeping its limits and slew
        /// rate.
        /// </summary>
        public TContactRunningPoint(TContactRunningPoint point, int repeatIndex, ProcessDirection direction, int processIndex):
            this(point.SetValue, repeatIndex, direction, processIndex, point.IsAutoSkip, point.LowLimit, point.HighLimit, point.SlewRate)
        {
        }

        /// <summary>
        /// Returns false if either point is null. Direction, limits and slew rate are not compared,
        /// so an UP point and a DOWN point with the same repeat index, process index and set value
        /// count as the same point.
        /// </summary>
        public static bool IsTheSameContactPoint(TContactRunningPoint firstPoint, TContactRunningPoint secondPoint)
        {
            if (firstPoint != null && secondPoint != null &&
                firstPoint.RepeatIndex == secondPoint.RepeatIndex &&
                firstPoint.ProcessIndex == secondPoint.ProcessIndex &&
                firstPoint.SetValue == secondPoint.SetValue)
                return true;
            else
                return false;
        }
    }
}
