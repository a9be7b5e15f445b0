/*
 * Serializable form of a span error tolerance. It holds the accuracy as a plain double plus its
 * number of decimal places, while the DITolerance base keeps the unit. It converts from
 * SpanErrorTolerance by splitting that type's Accuracy value, and ConvertToTolerance converts
 * back.
 */
using VALDENOR.Documenting.Error;

namespace VALDENOR.Documenting.DataInterface.Error
{
    [ProtoBuf.ProtoContract]
    public class DISpanErrorTolerance : DITolerance
    {
        /// <summary>
        /// 精度
        /// </summary>
        private double _accuracy;
        /// <summary>
        /// 精度小数点位数
        /// </summary>
        private int _accuracyDecimals;

        /// <summary>
        /// 精度
        /// </summary>
        [ProtoBuf.ProtoMember(1)]
        public double Accuracy
        {
            get { return _accuracy; }
            set { _accuracy = value; }
        }

        /// <summary>
        /// 精度小数点位数
        /// </summary>
        [ProtoBuf.ProtoMember(2)]
        public int AccuracyDecimals
        {
            get { return _accuracyDecimals; }
            set { _accuracyDecimals = value; }
        }

        /// <summary>
        /// The public parameterless constructor lets protobuf-net create the object before it fills
        /// in the members.
        /// </summary>
        public DISpanErrorTolerance()
        {
        }

        public DISpanErrorTolerance(double accuracy, int accuracyDecimals, DIUnit unit)
            : base(unit)
        {
            this.Accuracy = accuracy;
            this.AccuracyDecimals = accuracyDecimals;
        }

        /// <summary>
        /// Accuracy's Value and Decimals go into the two fields, and the tolerance unit is cast to
        /// DIUnit for the base.
        /// </summary>
        public DISpanErrorTolerance(VALDENOR.Documenting.Error.SpanErrorTolerance info)
            : this(info.Accuracy.Value, info.Accuracy.Decimals, (DIUnit)info.ToleranceUnit)
        { }

        public override VALDENOR.Documenting.Error.Tolerance ConvertToTolerance()
        {
            return new SpanErrorTolerance(this);
        }
    }
}
