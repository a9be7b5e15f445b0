/*
 * Abstract base for transfer functions that map an input to a nominal output and back; subclasses
 * supply the two conversion methods. It stores the function type and an output decimal count. Its
 * == and != check runtime type and FunType first, then compare the fields of the shown subclasses.
 * OutputDecimal and ChannelSupport are never compared.
 */
using System;
using VALDENOR.Module.Common;

namespace VALDENOR.Module.Functions
{
	public abstract class TXferFunction
	{
		public TXferFunction()
		{
		}

		/// <summary>
		/// Subclasses pass their fixed type here. The parameterless constructor leaves _funType at
		/// the enum's default value.
		/// </summary>
		public TXferFunction(XferFunType functionType)
		{
			_funType = functionType;
		}

		private bool channelSupport = false;
		public bool ChannelSupport { get {return channelSupport;} private set{ channelSupport = value; } }

		protected XferFunType _funType;
		/// <summary>
		/// 获得输出传递函数的类型
		/// </summary>
		public XferFunType FunType { get { return _funType; } set { _funType = value; } }
        protected int outputDecimal;
        /// <summary>
        /// 获得输出数据的小数点后位数
        /// </summary>
        public int OutputDecimal { get { return outputDecimal; } set { outputDecimal = value; } }

		public override string ToString()
		{
			return _funType.ToString();
		}

		/// <summary>
		/// Uses FunType alone, so every function of the same type has the same hash.
		/// </summary>
		public override int GetHashCode()
		{
			return FunType.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			return base.Equals(obj);
		}

        public static bool operator ==(TXferFunction xfun1, TXferFunction xfun2)
        {
            if (object.Equals(xfun1, null) || object.Equals(xfun2, null))
                return object.Equals(xfun1, xfun2);
            // Different runtime classes are unequal even when their FunType values match.
            if (xfun1.GetType() != xfun2.GetType())
                return false;
            if (xfun1.FunType != xfun2.FunType)
                return false;

            // TStandardXferFunction has no operator of its own, so its ends and units are
            // compared here; temp1 == temp2 would call this operator again without end.
            if (xfun1 is TStandardXferFunction && xfun2 is TStandardXferFunction)
            {
                TStandardXferFunction temp1 = xfun1 as TStandardXferFunction;
                TStandardXferFunction temp2 = xfun2 as TStandardXferFunction;
                return temp1.InputLrv == temp2.InputLrv && temp1.InputUrv == temp2.InputUrv && object.Equals(temp1.InputUnit, temp2.InputUnit)
                    && temp1.OutputLrv == temp2.OutputLrv && temp1.OutputUrv == temp2.OutputUrv && object.Equals(temp1.OutputUnit, temp2.OutputUnit);
            }
            // The cast of xfun2 cannot fail: the runtime types were checked equal above.
            if (xfun1 is TFormulaXferFunction)
                return (TFormulaXferFunction)xfun1 == (TFormulaXferFunction)xfun2;
            // Any other subclass is equal once runtime type and FunType match; none of its own
            // fields are compared.
            return true;
        }

        public static bool operator !=(TXferFunction xfun1, TXferFunction xfun2)
        {
            if (object.Equals(xfun1, null) || object.Equals(xfun2, null))
                return !object.Equals(xfun1, xfun2);
            if (xfun1.GetType() != xfun2.GetType())
                return true;
            if (xfun1.FunType != xfun2.FunType)
                return true;
            if (xfun1 is TStandardXferFunction && xfun2 is TStandardXferFunction)
            {
                TStandardXferFunction temp1 = xfun1 as TStandardXferFunction;
                TStandardXferFunction temp2 = xfun2 as TStandardXferFunction;
                // temp1 and temp2 are typed TStandardXferFunction, so this calls the base ==. That
                // operator reaches its standard-function branch and compares ends and units. It
                // does not call !=, so there is no loop.
                return !(temp1 == temp2);
            }
            if (xfun1 is TFormulaXferFunction)
                return (TFormulaXferFunction)xfun1 != (TFormulaXferFunction)xfun2;
            return false;
        }
		/// <summary>
		/// 根据输入值获得标准输出
		/// </summary>
		/// <param name="input"></param>
		/// <returns></returns>
		public abstract double GetNominalOutput(double input);

		/// <summary>
		/// 根据输出值获得标准输入
		/// </summary>
		/// <param name="output"></param>
		/// <returns></returns>
		public abstract double GetNominalInput(double output);
	}
}
