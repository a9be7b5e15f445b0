/*
 * Carries an absolute error tolerance for serialization. It stores the limit as a value and a
 * decimal count, and hands its unit to the DITolerance base. ConvertToTolerance turns it back into
 * a domain AbsoluteErrorTolerance.
 */
namespace VALDENOR.Documenting.DataInterface.Error
{
    using ProtoBuf;

    using VALDENOR.Documenting.Error;

    [ProtoContract]
    public class DIAbsoluteErrorTolerance : DITolerance
    {
        /// <summary>
        /// The value and its decimal count are kept apart, so a limit such as 0.05 shown to 2
        /// decimals keeps its display precision.
        /// </summary>
        private double _absoluteValue;
        private int _absoluteDecimals;

        [ProtoMember(1)]
        public double AbsoluteValue
        {
            get { return _absoluteValue; }
            set { _absoluteValue = value; }
        }

        [ProtoMember(2)]
        public int AbsoluteDecimals
        {
            get { return _absoluteDecimals; }
            set { _absoluteDecimals = value; }
        }

        public DIAbsoluteErrorTolerance()
            : base()
        { }

        public DIAbsoluteErrorTolerance(double absolute, int absoluteDecimals, DIUnit unit)
            : base(unit)
        {
            AbsoluteValue = absolute;
            AbsoluteDecimals = absoluteDecimals;
        }

        /// <summary>
        /// Unpacks the domain tolerance's AbsoluteValue into Value and Decimals and passes its
        /// ToleranceUnit to the base.
        /// </summary>
        public DIAbsoluteErrorTolerance(AbsoluteErrorTolerance info) 
            : this(info.AbsoluteValue.Value, info.AbsoluteValue.Decimals, info.ToleranceUnit)
        {
        }

        /// <summary>
        /// Builds a new domain object from this one on every call.
        /// </summary>
        public override Tolerance ConvertToTolerance()
        {
            return new AbsoluteErrorTolerance(this);
        }
    }
}
