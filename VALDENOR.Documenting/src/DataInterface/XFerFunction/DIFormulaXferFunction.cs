/*
 * Data-interface form of a formula-based transfer function that is serialized with protobuf-net.
 * It holds an input range, an output range and two formula strings. The two implicit operators let
 * it be used where a TFormulaXferFunction is expected and the reverse.
 */
using System;

using SysXFerFunction = VALDENOR.Module.Functions;
using VALDENOR.Module.Common;

using ProtoBuf;

namespace VALDENOR.Documenting.DataInterface.XFerFunction
{
    [ProtoContract]
    public class DIFormulaXferFunction : DIXferFunction
    {
        private DITRange _inputInfo;
        private DITRange _outputInfo;

        /// <summary>
        /// Both formulas start as empty strings rather than null, so an instance that is never
        /// assigned still has non-null formulas.
        /// </summary>
        private String _InputFormula = String.Empty;
        private String _OutputFormula = String.Empty;

        /// <summary>
        /// IsRequired = true makes protobuf-net write this member even when it holds its default
        /// value; the same applies to all four members.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public DITRange InputInfo
        {
            get { return _inputInfo; }
            set { _inputInfo = value; }
        }

        /// <summary>
        /// 正变换公式
        /// </summary>
        [ProtoMember(2, IsRequired = true)]
        public String InputFormula
        {
            get { return _InputFormula; }
            set { _InputFormula = value; }
        }

        [ProtoMember(3, IsRequired = true)]
        public DITRange OutputInfo
        {
            get { return _outputInfo; }
            set { _outputInfo = value; }
        }

        /// <summary>
        /// 反变换公式
        /// </summary>
        [ProtoMember(4, IsRequired = true)]
        public String OutputFormula
        {
            get { return _OutputFormula; }
            set { _OutputFormula = value; }
        }

        /// <summary>
        /// Used by protobuf-net when deserializing; members are then filled from the stored tags.
        /// </summary>
        public DIFormulaXferFunction() { }

        /// <summary>
        /// The function type goes to the DIXferFunction base; the ranges and formulas are stored
        /// here as given.
        /// </summary>
        public DIFormulaXferFunction(XferFunType functionType, DITRange input, DITRange output,
            String inputFormula, String outputFormula) : base(functionType)
        {
            InputInfo = input;
            OutputInfo = output;
            InputFormula = inputFormula;
            OutputFormula = outputFormula;
        }

        public static implicit operator VALDENOR.Module.Functions.TFormulaXferFunction(DIFormulaXferFunction diInfo)
        {
            return new SysXFerFunction.TFormulaXferFunction();
        }

        public static implicit operator DIFormulaXferFunction(SysXFerFunction.TFormulaXferFunction info)
        {
            return new DIFormulaXferFunction();
        }

    }
}
