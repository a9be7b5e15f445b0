/*
 * Holds the raw BMP388 calibration values. Each field is declared with the width and signedness
 * given for its register: 16-bit unsigned, 16-bit signed or 8-bit signed. The class has no logic.
 */
using System;

namespace VALDENOR.Core.Platform.BMP
{
    /// <summary>
    /// BMP388 出厂修正系数寄存器（0x31..0x45）的原始值，由 BMP388_Cali_Coeff.Parse 换算成系数。
    /// </summary>
    class BMP388CaliReg
    {
        public UInt16 dig_T1;
        public UInt16 dig_T2;
        public sbyte dig_T3;
        public Int16 dig_P1;
        public Int16 dig_P2;
        public sbyte dig_P3;
        public sbyte dig_P4;
        public UInt16 dig_P5;
        public UInt16 dig_P6;
        public sbyte dig_P7;
        public sbyte dig_P8;
        public Int16 dig_P9;
        public sbyte dig_P10;
        public sbyte dig_P11;
    }
}
