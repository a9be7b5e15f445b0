/*
 * Maps values between an input range and an output range along a linear or power-law curve:
 * GetNominalOutput runs forward, GetNominalInput runs in reverse. Range endpoints and units are
 * copied into private fields when the object is built, from either a TRange pair or a ScaleConfig.
 * The curve math reads only those fields, so later changes to InputInfo or OutputInfo do not
 * affect the results. PowerN and AntiPowerN apply inverse exponents to a position normalised to
 * 0..1, and the callers scale the result back and restore the sign below the lower range value.
 */
using System;

using SelreFen.Application.Core;

using VALDENOR.Module.Common;

namespace VALDENOR.Module.Functions
{
    public class TStandardXferFunction : TXferFunction
    {
        /// <summary>
        /// Holds the range reference as passed; only the constructor copies its values into the
        /// fields below.
        /// </summary>
        private TRange _inputInfo;
        private TRange _outputInfo;

        private Unit inputUnit;
        private double inputLrv;           //输入量程下限
        private double inputUrv;           //输入量程上限
        private Unit outputUnit;
        private double outputLrv;          //输出量程下限
        private double outputUrv;           //输出量程上限

        public TRange InputInfo
        {
            get { return _inputInfo; }
            set { _inputInfo = value; }
        }

        public TRange OutputInfo
        {
            get { return _outputInfo; }
            set { _outputInfo = value; }
        }

        public Unit InputUnit
        {
            get { return inputUnit; }
            set { inputUnit = value; }
        }
        public double InputLrv
        {
            get { return inputLrv; }
            set { inputLrv = value; }
        }
        public double InputUrv
        {
            get { return inputUrv; }
            set { inputUrv = value; }
        }
        public Unit OutputUnit
        {
            get { return outputUnit; }
            set { outputUnit = value; }
        }
        public double OutputLrv
        {
            get { return outputLrv; }
            set { outputLrv = value; }
        }
        public double OutputUrv
        {
            get { return outputUrv; }
            set { outputUrv = value; }
        }
       
        /// <summary>
        /// Signed, unlike TRange.Span; an inverted range gives a negative span.
        /// </summary>
        public double InputSpan
        {
            get { return inputUrv - inputLrv; }
        }

        public double OutputSpan
        {
            get { return outputUrv - outputLrv; }
        }

        /// <summary>
        /// Leaves the ranges and units at their default values.
        /// </summary>
        protected TStandardXferFunction(XferFunType functionType) : base(functionType)
        { }

        /// <summary>
        /// Neither range may be null. The output decimals come from outRange.Decimals.
        /// </summary>
        public TStandardXferFunction(XferFunType functionType, TRange inRange, TRange outRange)
            : base(functionType)
        {
            InputInfo = inRange;
            OutputInfo = outRange;

            inputLrv = inRange.LRV;
            inputUrv = inRange.URV;
            inputUnit = inRange.Unit;
            outputLrv = outRange.LRV;
            outputUrv = outRange.URV;
            outputUnit = outRange.Unit;

            OutputDecimal = outRange.Decimals;
        }

        /// <summary>
        /// With a null config, every range field stays zero and both units stay null. For textual
        /// units, the display name is taken from the config.
        /// </summary>
        public TStandardXferFunction(ScaleConfig config)
        {
            if (config != null)
            {
                _funType = config.XferFuncType;
                inputLrv = config.InputLrv;
                inputUrv = config.InputUrv;
                inputUnit = SelreFen.Application.Core.Units.GetUnitById(config.InputUnitID);
            
                if (inputUnit is SelreFen.Application.Core.TextualUnit)
                {
                    inputUnit.Name = config.InputUnitName;
                }
                outputLrv = config.OutputLrv;
                outputUrv = config.OutputUrv;
                outputUnit = SelreFen.Application.Core.Units.GetUnitById(config.OutputUnitID);

                if (outputUnit is SelreFen.Application.Core.TextualUnit)
                {
                    outputUnit.Name = config.OutputUnitName;
                }
            
                outputDecimal = config.OutputDecimals;
            }
        }

        //返回理论的非线性值，没有进行取整
        public override double GetNominalOutput(double input)
        {
            // Passes isTask as false, so SquareRoot inputs outside the input range follow the
            // curve rather than a straight line.
            return GetNominalOutput(input, false);
        }

        /// <summary>
        /// Linear example: input 4..20 and output 0..100, so input 12 gives 0 + 8*100/16 = 50. A
        /// zero input span returns 0, not OutputLrv. Nonlinear types normalise the input, apply
        /// PowerN and scale by the output span. SquareRoot example: input 8 gives x = 0.25, then
        /// sqrt gives 0.5, and the result is 50.
        /// </summary>
        public double GetNominalOutput(double input, bool isTask)
        {
            double value = 0;
            double inputValue = InputUrv - InputLrv;
            double outputValue = OutputUrv - OutputLrv;
            if (_funType == XferFunType.Linear)
            {
                if (inputValue!=0)
                return OutputLrv + (input - InputLrv) * outputValue / inputValue;

                return 0;
            }
            else
            {
                // With isTask set, SquareRoot values outside the input range use linear
                // extrapolation instead of the curve.
                if (isTask && _funType == XferFunType.SquareRoot
                    && (input < InputLrv || input > InputUrv))
                {
                    if (inputValue != 0)
                        return OutputLrv + (input - InputLrv) * outputValue / inputValue;

                    return 0;
                }

                // When the input span is zero, value stays 0, so the result is OutputLrv.
                if (inputValue != 0)
                    value = this.PowerN((input - InputLrv) / (inputValue), _funType);

                double nslope = value * outputValue;
                // Below InputLrv the curve value is negated, so the curve is mirrored around the
                // lower point. For Square, this makes the output fall below OutputLrv instead of
                // rising again.
                return OutputLrv + (input < InputLrv ? -nslope : nslope);
            }
        }

        //返回理论的非线性值，没有进行取整
        public override double GetNominalInput(double output)
        {
            return GetNominalInput(output, false);
        }

        /// <summary>
        /// The inverse of GetNominalOutput, using AntiPowerN. SquareRoot example with the same
        /// ranges: output 50 gives x = 0.5, then x*x gives 0.25, and the result is 4 + 0.25*16 = 8,
        /// which matches the forward trace.
        /// </summary>
        public double GetNominalInput(double output, bool isTask)
        {
            double value = 0;
            double inputValue = InputUrv - InputLrv;
            double outputValue = OutputUrv - OutputLrv;
            if (_funType == XferFunType.Linear)
            {
                if (outputValue!=0)
                return InputLrv + (output - OutputLrv) * inputValue / outputValue;

                return 0;
            }
            else
            {
                if (isTask && _funType == XferFunType.SquareRoot
                    && (output < OutputLrv || output > OutputUrv))
                {
                    if (outputValue != 0)
                        return InputLrv + (output - OutputLrv) * inputValue / outputValue;

                    return 0;
                }

                if (inputValue != 0)
                    value = this.AntiPowerN((output - OutputLrv) / (outputValue), _funType);

                double nslope = value * (inputValue);
                // The sign is restored here because AntiPowerN returns a magnitude for the
                // root-based types.
                return InputLrv + (output < OutputLrv ? -nslope : nslope);
            }
        }

        /// <summary>
        /// The exponents are 1 for Linear, 2 for Square, 0.5 for SquareRoot, 1.5 for Pow3SquareRoot
        /// and 2.5 for Pow5SquareRoot; any other type falls back to the identity. The fractional
        /// powers take Math.Abs, so negative positions give a real magnitude, and callers restore
        /// the sign.
        /// </summary>
        protected double PowerN(double x, XferFunType funcType)
        {
            switch (funcType)
            {
                case XferFunType.Linear:
                    return x;

                case XferFunType.Square:
                    return x * x;

                case XferFunType.SquareRoot:
                    return Math.Sqrt(Math.Abs(x));

                case XferFunType.Pow3SquareRoot:
                    return Math.Pow(Math.Abs(x), 1.5);

                case XferFunType.Pow5SquareRoot:
                    return Math.Pow(Math.Abs(x), 2.5);

                default:
                    return x;
            }
        }


        /// <summary>
        /// Uses the reciprocal exponents of PowerN. Example for Pow3SquareRoot: 0.25^1.5 = 0.125,
        /// and 0.125^(1/1.5) = 0.25.
        /// </summary>
        protected double AntiPowerN(double x, XferFunType funcType)
        {
            switch (funcType)
            {
                case XferFunType.Linear:
                    return x;

                case XferFunType.Square:
                    return Math.Sqrt(Math.Abs(x));

                case XferFunType.SquareRoot:
                    return x * x;

                case XferFunType.Pow3SquareRoot:
                    return Math.Pow(Math.Abs(x), 1 / 1.5);

                case XferFunType.Pow5SquareRoot:
                    return Math.Pow(Math.Abs(x), 1 / 2.5);

                default:
                    return x;
            }
        }

        /// <summary>
        /// 判断两个传输函数是否相等。
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Adds no comparison of this class's ranges or units; the result is whatever
            // TXferFunction.Equals decides.
            return base.Equals(obj);
        }
    }

}
