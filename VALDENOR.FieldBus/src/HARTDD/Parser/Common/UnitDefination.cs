/*
 * Defines pressure units, each with a factor equal to how many of that unit make one kPa.
 * Converting multiplies by the destination factor over the source factor, and a static table keyed
 * by code supports lookup by code or name through HUnit's helpers. UInt16Param stores a 2-byte
 * unsigned value in big-endian wire order. An optional RealValue takes its place in some ToString
 * overloads.
 */
using System;

namespace VALDENOR.FieldBus.HARTDD.Parser.Common
{
    // 压力单位类
    public class HPressureUnit : HUnit
    {
        // 参考单位：kPa
        private readonly static HPressureUnit _ReferenceUnit = new HPressureUnit(12, "kPa", "KPA", "kPa", 1);

        /// <summary>
        /// This object is distinct from the code-12 entry in UnitCollection, although both hold the
        /// same values.
        /// </summary>
        public static HPressureUnit ReferenceUnit
        {
            get { return _ReferenceUnit; }
        }

        /// <summary>
        /// Examples: Pa is 1000 and bar is 0.01, because 1 kPa equals 1000 Pa and 0.01 bar.
        /// </summary>
        private double _Factor = 0;

        public double Factor
        {
            get { return _Factor; }
            set { _Factor = value; }
        }
        public HPressureUnit(ushort code, string name, string alias, string offical, double factor)
            : base(code, name, alias, offical)
        {
            this.Factor = factor;
        }

        public HPressureUnit(ushort code, string name, double factor)
            : base(code, name, name, name)
        {
            this.Factor = factor;
        }

        /// <summary>
        /// For 2 bar to psi: 2 * 0.1450377 / 0.01 = 29.00754. A destination that is not a pressure
        /// unit, including null, gives NaN.
        /// </summary>
        public override double Convert(double sourceValue, HUnit destUnit)
        {
            if (destUnit is HPressureUnit)
                return sourceValue * (((HPressureUnit)destUnit).Factor / this.Factor);
            else
                return double.NaN;
        }

        /// <summary>
        /// This static form applies the same ratio and returns NaN when either unit is null.
        /// </summary>
        public static double Convert(HPressureUnit sourceUnit, double sourceValue, HPressureUnit destUnit)
        {
            if (sourceUnit != null && destUnit != null)
                return sourceValue * destUnit.Factor / sourceUnit.Factor;

            return double.NaN;
        }

        public double ConvertTokPa(double value)
        {
            return HPressureUnit.ConvertTokPa(this, value);
        }

        public static double ConvertTokPa(HPressureUnit sourceUnit, double sourceValue)
        {
            // Dividing by the factor yields kPa: 500 Pa / 1000 = 0.5 kPa.
            if (sourceUnit != null)
                return sourceValue / sourceUnit.Factor;

            return double.NaN;
        }

        public static HPressureUnit GetUnitByCode(ushort code)
        {
            // The `as` cast yields null if the shared lookup returns nothing or a non-pressure
            // unit.
            return HUnit.GetUnitByCode(code, UnitCollection) as HPressureUnit;
        }

        // 根据单位名称获取单位
        public static HPressureUnit GetUnitByName(string name)
        {
            return HUnit.GetUnitByName(name, UnitCollection) as HPressureUnit;
        }

        /// <summary>
        /// Any lookup that finds the table by reflection on the name UnitCollection, as
        /// HGenericUnit does, depends on this field keeping its name. Entries built with the
        /// three-argument constructor reuse the name as alias and official name. psi (6) and psia
        /// (175) share one factor, so converting between them leaves the number unchanged.
        /// </summary>
        public static readonly HPressureUnit[] UnitCollection = new HPressureUnit[]{
            new HPressureUnit(1, "inH2O@68°F", "INH2O@68F", "inH2O @ 68°F", 4.02185799382484),
            new HPressureUnit(2, "inHg@0°C", "INHG", "inHg @ 0°C", 0.295299833),
            new HPressureUnit(3, "ftH2O@68°F", "FTH2O@68F", "ftH2O @ 68°F", 0.335154529531354),
            new HPressureUnit(4, "mmH2O@68°F", "MMH2O@68@F", "mmH2O @ 68°F", 102.155100782),
            new HPressureUnit(5, "mmHg@0°C", "HG", "mmHg @ 0°C", 7.500615758),
            new HPressureUnit(6, "psi", "PSI", "psi", 0.1450377),
            new HPressureUnit(7, "bar", "BAR", "bar", 0.01),
            new HPressureUnit(8, "mbar", "MBAR", "mbar", 10),
            new HPressureUnit(9, "gf/cm2", 10.1971621),
            new HPressureUnit(10, "kgf/cm2", 0.0101971621),
            new HPressureUnit(11, "Pa", "PA", "Pa", 1000),
            new HPressureUnit(12, "kPa", "KPA", "kPa", 1),
            new HPressureUnit(13, "torr", "TORR", "torr", 7.50061682823),
            new HPressureUnit(14, "atm", "ATM", "atm", 0.0098692),
            new HPressureUnit(145, "inH2O@60°F", "INH2O@60F", "inH2O @ 60°F", 4.019871740701961),
            new HPressureUnit(170, "cmH2O@4°C", "CMH2O@4C", "cmH2O @ 4°C", 10.19716213),
            new HPressureUnit(171, "mH2O@4°C", "MH2O@4C", "mH2O @ 4°C", 0.1019716213),
            new HPressureUnit(172, "cmHg@0°C", "CMHG@0C", "cmHg @ 0°C", 0.7500615758),
            new HPressureUnit(173, "psf", "PSF", "psf", 20.8854342),
            new HPressureUnit(174, "hPa", "HPA", "hPa", 10),
            new HPressureUnit(175, "psia", "PSIA", "psia", 0.1450377),
            new HPressureUnit(176, "kg/m2", "KGM", "kg/m2", 101.9716213),
            new HPressureUnit(177, "ftH2O@4°C", "FTH2O@4C","ftH2O @ 4°C", 0.33455256331297),
            new HPressureUnit(178, "ftH2O@60°F", "FTH2O@60F", "ftH2O @ 60°F", 0.334989311680276),
            new HPressureUnit(179, "mHg@0°C", "MHG@0C","mHg @ 0°C", 0.007500615758),
            new HPressureUnit(237, "MPa", "MPA", "MPa", 0.001),
            new HPressureUnit(238, "inH2O@4°C", "INH2O@4C","inH2O @ 4°C", 4.0146307597556),
            new HPressureUnit(239, "mmH2O@4°C", "MMH2O@4C","mmH2O @ 4°C", 101.9716213)};
    }

    // 16位无符号整数型参数
    public class UInt16Param : Param
    {
        private ushort value;
        /// <summary>
        /// When non-null, ToString() and ToString(format, provider) show this value instead of the
        /// raw number; ToString(format) always uses the raw number.
        /// </summary>
        private object realValue;

        public ushort Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public override object RealValue
        {
            get { return realValue; }
            set { realValue = value; }
        }

        /// <summary>
        /// The size argument is ignored; the base always receives 2.
        /// </summary>
        public UInt16Param(string name, string label, ushort size, StoreType storeage)
            : base(name, label, 2, storeage)
        {
            this.value = 0;
        }

        public override byte[] ToBigEndianBytes()
        {
            byte[] vb = BitConverter.GetBytes(value);
            Array.Reverse(vb);
            return vb;
        }

        /// <summary>
        /// Strings may be decimal or carry a 0x prefix for hex, so "0x1F" gives 31, sent as 00 1F.
        /// Out-of-range or unparsable input returns null. A null object converts to 0 through
        /// Convert.ToUInt16.
        /// </summary>
        public override byte[] ToBigEndianBytes(object valObj)
        {
            ushort val = 0;
            try
            {
                if (valObj is String)
                {
                    int fromBase = 10;
                    string valstr = valObj as string;
                    if (valstr != null)
                    {
                        // An empty trim set makes TrimStart remove leading white space, so the
                        // prefix test sees the first real characters.
                        valstr = valstr.TrimStart(new char[] { });
                        if (valstr.StartsWith("0x") || valstr.StartsWith("0X"))
                            fromBase = 16;
                    }
                    val = Convert.ToUInt16(valstr, fromBase);
                }
                else
                    val = Convert.ToUInt16(valObj);
                byte[] vb = BitConverter.GetBytes(val);
                Array.Reverse(vb);
                return vb;
            }
            catch
            {
                return null;
            }
        }

        public override int SetValue(byte[] bigEndianBytes, int startIndex)
        {
            if (bigEndianBytes == null || bigEndianBytes.Length == 0)
                return 0;

            if (startIndex + 2 > bigEndianBytes.Length)
                return 0;

            if (this.Equals(bigEndianBytes, startIndex))
                return -1;

            // The wire order is reversed for BitConverter: 01 2C decodes to 300.
            byte[] valueBytes = new byte[2] 
                { bigEndianBytes[startIndex + 1],
                    bigEndianBytes[startIndex]};
            this.value = BitConverter.ToUInt16(valueBytes, 0);
            return 1;
        }

        public override string ToString()
        {
            if (realValue == null)
                return this.value.ToString();
            else
                return this.realValue.ToString();
        }

        public override string ToString(string format)
        {
            return this.value.ToString(format);
        }

        public override string ToString(string format, IFormatProvider formatProvider)
        {
            if (realValue == null)
                return this.value.ToString(format, formatProvider);
            else
                return Convert.ToString(realValue, formatProvider);
        }
    }
}
