/*
 * Carries a reading-error tolerance over protobuf as an accuracy value with its decimal count,
 * plus the unit held by the DITolerance base. ConvertToTolerance rebuilds a ReadingErrorTolerance
 * from it.
 */
using ProtoBuf;

using SelreFen.Application.Core;
using VALDENOR.Documenting.Error;


namespace VALDENOR.Documenting.DataInterface.Error
{
    [ProtoContract]
    public class DIReadingErrorTolerance : DITolerance
    {
        private double _accuracy = 0;
        [ProtoMember(1)]
        public double Accuracy
        {
            get { return _accuracy; }
            set { _accuracy = value; }
        }

        private int _accuracyDecimals = 0;
        [ProtoMember(2)]
        public int AccuracyDecimals
        {
            get { return _accuracyDecimals; }
            set { _accuracyDecimals = value; }
        }

        public DIReadingErrorTolerance() { }

        public DIReadingErrorTolerance(double accuracy, int accuracyDecimals, DIUnit unit) : base (unit)
        {
            this.Accuracy = accuracy;
            this.AccuracyDecimals = accuracyDecimals;
        }

        /// <summary>
        /// Splits info.Accuracy into Value and Decimals and converts ToleranceUnit to DIUnit. For
        /// example, 0.05 shown with 2 decimals becomes Accuracy 0.05 and AccuracyDecimals 2.
        /// </summary>
        public DIReadingErrorTolerance(ReadingErrorTolerance info)
            : this(info.Accuracy.Value, info.Accuracy.Decimals, (DIUnit)info.ToleranceUnit)
        {
        }

        public override Tolerance ConvertToTolerance()
        {
            return new ReadingErrorTolerance(this);
        }
    }
}
