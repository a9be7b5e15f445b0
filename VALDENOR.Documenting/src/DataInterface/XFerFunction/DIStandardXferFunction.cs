/*
 * Serializes a standard transfer function as a function type, held by the DIXferFunction base,
 * plus an input range and an output range. The implicit operators convert to and from
 * TStandardXferFunction by passing the function type through and casting each range between
 * DITRange and TRange.
 */
namespace VALDENOR.Documenting.DataInterface.XFerFunction
{
    using ProtoBuf;

    using VALDENOR.Module.Common;
    using VALDENOR.Module.Functions;
	using VALDENOR.Documenting.DataInterface.Base;
	using VALDENOR.Documenting.Common;
    
    [ProtoContract]
    public class DIStandardXferFunction : DIXferFunction
    {
        private DITRange _inputInfo;
        private DITRange _outputInfo;

        /// <summary>
        /// IsRequired tells protobuf-net to write this member even when it holds a default value.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public DITRange InputInfo
        {
            get { return _inputInfo; }
            set { _inputInfo = value; }
        }

        [ProtoMember(2, IsRequired = true)]
        public DITRange OutputInfo
        {
            get { return _outputInfo; }
            set { _outputInfo = value; }
        }

        /// <summary>
        /// Used by protobuf-net, which fills the ranges from the stream.
        /// </summary>
        public DIStandardXferFunction() : base()
        {
        }

        public DIStandardXferFunction(XferFunType functionType, DITRange input, DITRange output) : base(functionType)
        {
            InputInfo = input;
            OutputInfo = output;
        }

        /// <summary>
        /// diInfo is dereferenced at once, so the argument must not be null; each range goes
        /// through the cast to TRange.
        /// </summary>
        public static implicit operator TStandardXferFunction(DIStandardXferFunction diInfo)
        {
            return new TStandardXferFunction(diInfo.FunType, (TRange)diInfo.InputInfo, (TRange)diInfo.OutputInfo);
        }

        /// <summary>
        /// Mirrors the operator above: info must not be null, and each TRange is cast back to
        /// DITRange.
        /// </summary>
        public static implicit operator DIStandardXferFunction(TStandardXferFunction info)
        {
            return new DIStandardXferFunction(info.FunType, (DITRange)info.InputInfo, (DITRange)info.OutputInfo);
        }
    }
}
