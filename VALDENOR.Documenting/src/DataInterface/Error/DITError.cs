/*
 * Protobuf contract for an error definition, carrying the divide type, the calculation type and an
 * array of segment errors under fields 1 to 3. Implicit operators convert to and from TError and
 * map null to null.
 */
namespace VALDENOR.Documenting.DataInterface.Error
{
    using VALDENOR.Documenting.Common;
    using VALDENOR.Documenting.Error;
    using ProtoBuf;
    
    [ProtoContract]
    public class DITError
    {
        [ProtoMember(1)]
        public ErrorDivideType DivideType
        {
            get { return _divideType; }
            set { _divideType = value; }
        }

        [ProtoMember(2)]
        public ErrorCalType CalType
        {
            get { return _calType; }
            set { _calType = value; }
        }

        private DISegmentError[] _errors;

        /// <summary>
        /// OverwriteList makes deserialization replace the array instead of appending to what it
        /// already holds.
        /// </summary>
        [ProtoMember(3, OverwriteList = true)]
        public DISegmentError[] Errors
        {
            get { return _errors; }
            set { _errors = value; }
        }

        /// <summary>
        /// These initial values remain when the parameterless constructor is used and a message
        /// carries no value for the field.
        /// </summary>
        private ErrorDivideType _divideType = ErrorDivideType.Value;
        private ErrorCalType _calType = ErrorCalType.Output;

        public DITError()
        { }

        public DITError(ErrorDivideType divideType, ErrorCalType calType, DISegmentError[] errors)
        {
            DivideType = divideType;
            CalType = calType;
            Errors = errors;
        }

        public DITError(TError info)
        {
            DivideType = info.DivideType;
            CalType = info.CalType;
            // The array is sized to the TError's error count and filled in the same order.
            Errors = new DISegmentError[info.Errors.Count];
            for (int i = 0; i < info.Errors.Count; i++)
                Errors[i] = info.Errors[i];
        }

        public static implicit operator TError(DITError diInfo)
        {
            
            return diInfo == null ? null : new TError(diInfo);
        }

        public static implicit operator DITError(TError info)
        {
            return info == null ? null : new DITError(info);
        }
    }
}
