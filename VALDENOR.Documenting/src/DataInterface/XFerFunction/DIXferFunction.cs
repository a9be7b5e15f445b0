/*
 * Serializable base for transfer functions of three kinds: standard, switch and formula.
 * ProtoInclude tags 100 to 102 mark the kind, and FunType is always written. The implicit
 * operators map each DI subtype to its T counterpart and back by testing the type. Only the
 * standard kind carries data (function type, input info and output info), and the other two are
 * rebuilt with parameterless constructors.
 */
using ProtoBuf;
using VALDENOR.Module.Common;
using VALDENOR.Module.Functions;

namespace VALDENOR.Documenting.DataInterface.XFerFunction
{
	[ProtoContract]
    [ProtoInclude(100, typeof(DIStandardXferFunction))]
    [ProtoInclude(101, typeof(DISwitchXferFunction))]
    [ProtoInclude(102, typeof(DIFormulaXferFunction))]
	public abstract class DIXferFunction
	{
		private XferFunType _funType;
		[ProtoMember(1, IsRequired = true)]
		public XferFunType FunType
		{
			get { return _funType; }
			set { _funType = value; }
		}

		public DIXferFunction()
		{
		}

		public DIXferFunction(XferFunType functionType)
		{
			this.FunType = functionType;
		}

        public static implicit operator TXferFunction(DIXferFunction diInfo)
		{
			// The switch and formula results are built without reading any field of diInfo. A null
			// or unrecognised subtype falls through and returns null.
			if (diInfo is DISwitchXferFunction)
				return new TSwitchXferFunction();
            else if (diInfo is DIStandardXferFunction)
            {
                DIStandardXferFunction standard = (diInfo as DIStandardXferFunction);
                return new TStandardXferFunction(standard.FunType, standard.InputInfo, standard.OutputInfo);
            }
			else if (diInfo is DIFormulaXferFunction)
				return new TFormulaXferFunction();
			return null;
		}

        public static implicit operator DIXferFunction(TXferFunction info)
		{
            // Mirrors the operator above: a null or unrecognised TXferFunction returns null.
            if (info is TSwitchXferFunction)
				return new DISwitchXferFunction();
            else if (info is TStandardXferFunction)
            {
                TStandardXferFunction standard = (info as TStandardXferFunction);
                return new DIStandardXferFunction(standard.FunType, standard.InputInfo, standard.OutputInfo);
            }
            else if (info is TFormulaXferFunction)
				return new DIFormulaXferFunction();
			return null;
		}
	}
}
