using System;

namespace SelreFen.Conversion {
    public class NumericConverter {
        public static float DoubleToFloat(double value) {           
            if (value != 0.0) {
                // The nudge starts at 10^-9 and loses one place for each integer digit. For
                // example 3170.2 gives num 5, with a floor of 2.
                int num = 9; //9位内的小数舍去
                if (Math.Abs(value) >= 1.0)
                    num = num - ((int)Math.Log10(Math.Abs(value))) - 1;// 整数位数  e.g: Abs(3170.222)= 3；Abs(0.0234 = 0, Abs(0.1)=0, 

                if (num < 2)
                    num = 2; //至少2位小数舍去

                // num grows until the nudge is at most 1e-8 of the magnitude of value, for
                // negative and positive values alike.
                while (Math.Pow(10, -1 * num) / Math.Abs(value) > 0.00000001) {// 判断到小数点后8位
                    num++;
                }

                // The nudge moves away from zero before the cast to float, so truncation in the
                // cast does not pull the value toward zero.
                double value2 = value > 0 ? (value + Math.Pow(10, -1 * num)) : (value - Math.Pow(10, -1 * num));
                return (float)value2;
            } else {
                // value == 0
                return (float)Math.Round(value, 9);
            }
        }

        public static double ConvertToDouble(float fValue) {
            // 逻辑：直接ToString转换，less then 1 的数会变成1.1754948E-38格式的string,需要特殊处理
            double dbValue;
            if (float.IsNaN(fValue)) {
                dbValue = double.NaN;
            } else if (float.IsNegativeInfinity(fValue)) {
                dbValue = double.NegativeInfinity;
            } else if (float.IsPositiveInfinity(fValue)) {
                dbValue = double.PositiveInfinity;
            } else {
                // The value goes through text so that the double holds the float's short decimal
                // form, for example 0.1f gives 0.1, instead of its exact binary value. Both the
                // formatting and the parsing use the current culture.
                dbValue = double.Parse(fValue.ToString());
            }
            return dbValue;
        }
        ///<retruns>Single.NaN 转换异常</retruns>
        public static float ConvertToFloat(double dValue) {
            float fValue;
            if (double.IsNaN(dValue)) {
                fValue = float.NaN;
            } else if (double.IsNegativeInfinity(dValue)) {
                fValue = float.NegativeInfinity;
            } else if (double.IsPositiveInfinity(dValue)) {
                fValue = float.PositiveInfinity;
            } else {
                // A finite double beyond float range parses to infinity or fails, depending on
                // the framework. A failed parse gives NaN.
                float fTryParseResult;
                if (!float.TryParse(dValue.ToString(), out fTryParseResult))
                    fTryParseResult = float.NaN;
                fValue = fTryParseResult;
            }
            return fValue;
        }
    }
}
