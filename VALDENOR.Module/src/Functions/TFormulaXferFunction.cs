/*
 * A formula-type transfer function that carries input and output ranges plus two formula strings.
 * The nominal conversions here return NaN. Two instances compare equal under == when their ranges
 * match and their formulas match without regard to case.
 */
using System;
using VALDENOR.Module.Common;

namespace VALDENOR.Module.Functions
{
	public class TFormulaXferFunction : TXferFunction
	{
		private TRange _inputInfo;
		private TRange _outputInfo;

		private string _InputFormula = string.Empty;
		private string _OutputFormula = string.Empty;

		public TRange InputInfo { get { return _inputInfo; } set { _inputInfo = value; } }
		// 输入值转换成标准输入值的公式
		public string InputFormula { get { return _InputFormula; } set { _InputFormula = value; } }
        public TRange OutputInfo { get { return _outputInfo; } set { _outputInfo = value; } }
		// 标准输出值转换成输出值的公式
		public string OutputFormula { get { return _OutputFormula; } set { _OutputFormula = value; } }

		/// <summary>
		/// Fixes FunType to Formula through the base constructor; the formula strings start empty
		/// rather than null.
		/// </summary>
		public TFormulaXferFunction() : base(XferFunType.Formula){}

		/// <summary>
		/// Always returns NaN. Neither formula is evaluated in this class.
		/// </summary>
		public override double GetNominalOutput(double input)
		{
			return double.NaN;
		}

		public override double GetNominalInput(double output)
		{
			return double.NaN;
		}

		/// <summary>
		/// XORs the base hash, which comes from FunType, with the hashes of both formula strings.
		/// </summary>
		public override int GetHashCode()
		{
			return base.GetHashCode() ^ InputFormula.GetHashCode() ^ OutputFormula.GetHashCode();
		}

		/// <summary>
		/// Passes through to the base, which passes on to object.Equals, so Equals means reference
		/// identity. Value comparison happens only through the operators.
		/// </summary>
		public override bool Equals(object obj)
		{
			return base.Equals(obj);
		}

        /// <summary>
        /// This operator runs when both operands are typed TFormulaXferFunction; TXferFunction's ==
        /// also casts to this type and calls it. Ranges use TRange's own ==, and formulas are
        /// compared ignoring case, so "A*2" equals "a*2".
        /// </summary>
        public static bool operator ==(TFormulaXferFunction xfun1, TFormulaXferFunction xfun2)
        {
            if (object.Equals(xfun1, null) || object.Equals(xfun2, null))
                return object.Equals(xfun1, xfun2);

            if (xfun1.InputInfo == xfun2.InputInfo
                && xfun1.OutputInfo == xfun2.OutputInfo
                && string.Equals(xfun1.InputFormula ,xfun2.InputFormula, StringComparison.OrdinalIgnoreCase)
                && string.Equals(xfun1.OutputFormula, xfun2.OutputFormula, StringComparison.OrdinalIgnoreCase))
                return true;
            return false;
        }

        public static bool operator !=(TFormulaXferFunction xfun1, TFormulaXferFunction xfun2)
        {
            if (object.Equals(xfun1, null) || object.Equals(xfun2, null))
                return !object.Equals(xfun1, xfun2);

            if (xfun1.InputInfo != xfun2.InputInfo
                || xfun1.OutputInfo != xfun2.OutputInfo
                || !string.Equals(xfun1.InputFormula, xfun2.InputFormula, StringComparison.OrdinalIgnoreCase)
                || !string.Equals(xfun1.OutputFormula, xfun2.OutputFormula, StringComparison.OrdinalIgnoreCase))
                return true;
            return false;
        }
    }
}
