/*
 * Turns a sensor's raw calibration bytes into floating-point coefficients, then uses them to
 * convert raw pressure and temperature readings into kPa and degrees Celsius. Parse is the only
 * way to get an instance, since the constructor is private. It reads 21 little-endian bytes,
 * scales each value by a power of two and fills the public fields. ConvertADToValue only reads
 * those fields, so one parsed object can convert every sample. It works out temperature first and
 * feeds that result into the pressure polynomial.
 */
using System;

namespace VALDENOR.Core.Platform.BMP
{
    /// <summary>
    /// 气压计系数
    /// </summary>
    public class BMP388_Cali_Coeff
    {
        #region 变量
        /// <summary>
        /// 温度校准系数 PAR_T1 
        /// 定义处理房间AD示值的因子。
        /// </summary>
        public Double PAR_T1;
        /// <summary>
        /// 温度校准系数 PAR_T2 
        /// 定义转化因子未校准的房间数据的线性因子。
        /// </summary>
        public Double PAR_T2;

        /// <summary>
        /// 温度校准系数 PAR_T3
        /// 为常规的房间温度定义二阶的未校准的房间数据的补偿的因子。
        /// </summary>
        public Double PAR_T3;

        /// <summary>
        /// 压力校准系数PAR_P1
        /// 定义用于处理未校准压力数据的线性因子。
        /// </summary>
        public Double PAR_P1;

        /// <summary>
        /// 压力校准系数PAR_P2 
        /// 定义用于处理未校准压力数据的常量因子。
        /// </summary>
        public Double PAR_P2;

        /// <summary>
        /// 压力校准系数PAR_P3 
        /// 定义为压力数据使用的三次项未校准的压力数据的常量因子。
        /// </summary>
        public Double PAR_P3;

        /// <summary>
        /// 压力校准系数PAR_P4
        /// 定义用于处理未校准数据的常量因子的压力。
        /// </summary>
        public Double PAR_P4;

        /// <summary>
        /// 压力校准系数PAR_P5 
        /// 用于缩放G3
        /// </summary>
        public Double PAR_P5;

        /// <summary>
        /// 压力校准系数PAR_P6
        /// 用于缩放G3
        /// </summary>
        public Double PAR_P6;

        /// <summary>
        /// 压力校准系数PAR_P7 
        /// 用于缩放对数值X2
        /// </summary>
        public Double PAR_P7;

        /// <summary>
        /// 压力校准系数PAR_P8 
        /// 用于缩放对数值X3
        /// </summary>
        public Double PAR_P8;

        /// <summary>
        /// 压力校准系数PAR_P9
        /// 常量系数。 扩大对数值X1.
        /// </summary>
        public Double PAR_P9;

        /// <summary>
        /// 压力校准系数PAR_P10
        /// 常数 减小对数值X2
        /// </summary>
        public Double PAR_P10;

        /// <summary>
        /// 压力校准系数PAR_P11
        /// 常数 减小对数值X3
        /// </summary>
        public Double PAR_P11;
        #endregion
        /// <summary>
        /// Private, so every instance comes from Parse with all coefficient fields set.
        /// </summary>
        private BMP388_Cali_Coeff()
        {
        }
        /// <summary>
        /// 转换,
        /// </summary>
        /// <param name="pressureAD">气压传感器采集数据</param>
        /// <param name="temperatureAD">温度传感器采集数据</param>
        /// <param name="kPa">输出：大气压  K帕</param>
        /// <param name="celsius">输出：当前温度 摄氏度</param>
        public void ConvertADToValue(uint pressureAD, uint temperatureAD, out float kPa, out float celsius)
        {
            Double var1, var2;
            Double var3;
            Double xx;
            Double val;
            Double sens;
            Double res;

            // Temperature is a second-order polynomial in the offset of the raw reading from
            // PAR_T1. var3 keeps that compensated temperature for the pressure steps below.
            var1 = (Double)temperatureAD - PAR_T1;
            var2 = var1 * PAR_T2;
            var3 = var2 + var1 * var1 * PAR_T3;
            celsius = (float)var3;

            // val is the pressure offset term, a cubic in the compensated temperature.
            var1 = PAR_P6 * var3;
            var2 = PAR_P7 * (var3 * var3);
            xx = PAR_P8 * (var3 * var3 * var3);
            val = PAR_P5 + var1 + var2 + xx;

            // sens multiplies the raw pressure by a sensitivity that is itself a cubic in the
            // compensated temperature.
            var1 = PAR_P2 * var3;
            var2 = PAR_P3 * (var3 * var3);
            xx = PAR_P4 * (var3 * var3 * var3);
            sens = pressureAD * (PAR_P1 + var1 + var2 + xx);
            // The operands are cast to Double before squaring and cubing, so the products can't
            // wrap the way uint multiplication would.
            var2 = (Double)pressureAD * (Double)pressureAD;
            // From here var3 no longer holds the temperature; it becomes the coefficient of the
            // squared raw pressure. This step must stay after every use of the temperature above.
            var3 = PAR_P9 + PAR_P10 * var3;
            xx = var2 * var3;
            res = xx + (Double)pressureAD * (Double)pressureAD * pressureAD * PAR_P11;

            res = val + sens + res;

            // Dividing by 1000 gives the kPa value returned; for example, a sum of 101325 becomes
            // 101.325.
            res = res / 1000f;

            kPa = (float)res;
        }

        /// <summary>
        /// 解析
        /// </summary>
        public static BMP388_Cali_Coeff Parse(byte[] regBuff)
        {
            // Parse reads indices 0 through 20. A null or shorter buffer returns null rather than
            // throwing, so callers must check the result.
            if (regBuff == null || regBuff.Length < 21) return null;
            BMP388_Cali_Coeff coeffobj = new BMP388_Cali_Coeff();
            BMP388CaliReg regs = new BMP388CaliReg();
            // Each 16-bit value is little-endian, low byte first. Bytes 0x10 and 0x6B give 0x6B10
            // = 27408, and PAR_T1 later becomes 27408 * 256 = 7016448.
            regs.dig_T1 = (UInt16)(regBuff[1] << 8 | regBuff[0]);
            regs.dig_T2 = (UInt16)(regBuff[3] << 8 | regBuff[2]);
            // Casting a single byte to sbyte makes it signed, so 0xF6 becomes -10.
            regs.dig_T3 = (sbyte)regBuff[4];
            // The P1, P2 and P9 words are cast to Int16 and so read as signed. The T1, T2, P5 and
            // P6 words are cast to UInt16 and stay unsigned.
            regs.dig_P1 = (Int16)(regBuff[6] << 8 | regBuff[5]);
            regs.dig_P2 = (Int16)(regBuff[8] << 8 | regBuff[7]);
            regs.dig_P3 = (sbyte)regBuff[9];
            regs.dig_P4 = (sbyte)regBuff[10];
            regs.dig_P5 = (UInt16)(regBuff[12] << 8 | regBuff[11]);
            regs.dig_P6 = (UInt16)(regBuff[14] << 8 | regBuff[13]);
            regs.dig_P7 = (sbyte)regBuff[15];
            regs.dig_P8 = (sbyte)regBuff[16];
            regs.dig_P9 = (Int16)(regBuff[18] << 8 | regBuff[17]);
            regs.dig_P10 = (sbyte)regBuff[19];
            regs.dig_P11 = (sbyte)regBuff[20];


            // Each raw value is scaled by a fixed power of two into its coefficient.
            coeffobj.PAR_T1 = regs.dig_T1 * 256d;
            coeffobj.PAR_T2 = regs.dig_T2 / (Math.Pow(2, 30));
            coeffobj.PAR_T3 = regs.dig_T3 / (Math.Pow(2, 48));

            // P1 and P2 are first lowered by 2^14, so mid-range raw values give coefficients near
            // zero or below it.
            coeffobj.PAR_P1 = (regs.dig_P1 - (Math.Pow(2, 14))) / (Math.Pow(2, 20));
            coeffobj.PAR_P2 = (regs.dig_P2 - (Math.Pow(2, 14))) / (Math.Pow(2, 29));
            coeffobj.PAR_P3 = regs.dig_P3 / (Math.Pow(2, 32));
            coeffobj.PAR_P4 = regs.dig_P4 / (Math.Pow(2, 37));
            coeffobj.PAR_P5 = regs.dig_P5 * (Math.Pow(2, 3));
            coeffobj.PAR_P6 = regs.dig_P6 / (Math.Pow(2, 6));
            coeffobj.PAR_P7 = regs.dig_P7 / (Math.Pow(2, 8));
            coeffobj.PAR_P8 = regs.dig_P8 / (Math.Pow(2, 15));
            coeffobj.PAR_P9 = regs.dig_P9 / (Math.Pow(2, 48));
            coeffobj.PAR_P10 = regs.dig_P10 / (Math.Pow(2, 48));
            // PAR_P11 is divided by 2^32 and then by 2^33, a total of 2^65.
            coeffobj.PAR_P11 = (regs.dig_P11 / (Math.Pow(2, 32))) / (Math.Pow(2, 33));
            return coeffobj;
        }
    }
}
