/*
 * Holds one segment of a range as lower and upper bound values, each with its decimals, and the
 * unit they are in. It can be built directly or from the protobuf DISegmentInfo form.
 */
using SelreFen.Application.Core;
using VALDENOR.Documenting.DataInterface.Error;

namespace VALDENOR.Documenting.Error
{
    public class SegmentInfo
    {
        private TValue _lower;
        public TValue Lower
        {
            get { return _lower; }
            set { _lower = value; }
        }

        private TValue _upper;
        public TValue Upper
        {
            get { return _upper; }
            set { _upper = value; }
        }

        private Unit _segmentUnit;
        public Unit SegmentUnit
        {
            get { return _segmentUnit; }
            set { _segmentUnit = value; }
        }

        /// <summary>
        /// Reads SegmentUnit.Name, so SegmentUnit must be set first.
        /// </summary>
        public string SegmentUnitName
        {
            get { return this.SegmentUnit.Name; }
        }

        public SegmentInfo() { }

        public SegmentInfo(TValue lower, TValue upper, Unit unit)
        {
            this.Lower = lower;
            this.Upper = upper;
            this.SegmentUnit = unit;
        }

        /// <summary>
        /// Rebuilds each bound from its value and decimal count, and casts the unit back to Unit.
        /// </summary>
        public SegmentInfo(DISegmentInfo diInfo)
        {
            this.Lower = new TValue(diInfo.Lower, diInfo.LowerDecimals);
            this.Upper = new TValue(diInfo.Upper, diInfo.UpperDecimals);
            this.SegmentUnit = (Unit)diInfo.Unit;
        }
    }
}
