/*
 * Describes HART engineering units, each a byte code plus display, alias and official names, and
 * finds them in an array by code or by a case-insensitive name. The base HUnit cannot convert and
 * returns NaN. HPressureUnit adds a factor that says how many of that unit make one kPa, so kPa
 * itself has factor 1.0. Every pressure conversion divides by the source factor and multiplies by
 * the destination factor, so 100 kPa to psi is 100 * 0.1450377 / 1.0 = 14.50377. The static
 * lookups on HPressureUnit search its private table of pressure units.
 */
using System;

namespace VALDENOR.FieldBus.HART.Common.Unit
{
    /// <summary>
    /// HART單位
    /// </summary>
    public class HUnit : IHUnitConverter
    {
        private Byte _Code;

        public Byte Code
        {
            get { return _Code; }
            set { _Code = value; }
        }

        private String _Name;

        public String Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        private String _Alias;

        public String Alias
        {
            get { return _Alias; }
            set { _Alias = value; }
        }

        private String _Official;

        public String Official
        {
            get { return _Official; }
            set { _Official = value; }
        }

        /// <summary>
        /// New units start enabled; neither lookup below reads this flag, so a disabled unit is
        /// still returned by code or name.
        /// </summary>
        private bool _Enabled = true;

        /// <summary>
        /// 是否啟用此單位
        /// </summary>
        public bool Enabled
        {
            get { return _Enabled; }
            set { _Enabled = value; }
        }

        private HUnit()
        {
        }

        /// <summary>
        /// 建構子
        /// </summary>
        /// <param name="code">代碼</param>
        /// <param name="name">名稱</param>
        /// <param name="alias">別名</param>
        /// <param name="offical">官方名稱</param>
        public HUnit(Byte code, string name, string alias, string offical)
        {
            this.Code = code;
            this.Name = name;
            this.Alias = alias;
            this.Official = offical;
        }

        /// <summary>
        /// Puts the one name into Name, Alias and Official, so a name lookup matches it through any
        /// of the three.
        /// </summary>
        public HUnit(Byte code, string name)
        {
            this.Code = code;
            this.Official = name;
            this.Alias = name;
            this.Name = name;
        }

        /// <summary>
        /// A generic unit has no conversion; callers get NaN for any pair of units that no subclass
        /// knows how to convert.
        /// </summary>
        public virtual double Convert(double source, HUnit destUnit)
        {
            return double.NaN;
        }

        #region Statics

        /// <summary>
        /// Linear scan that returns the first unit with a matching code, or null when none matches;
        /// with duplicate codes the earlier array entry wins.
        /// </summary>
        public static HUnit GetUnitByCode(Byte code, HUnit[] unitCollection)
        {
            foreach (HUnit item in unitCollection)
            {
                if (item.Code == code)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Compares the upper-cased name with each unit's Name, Alias and Official, so "kpa", "KPA"
        /// and "kPa" all find the same entry; the first match in array order is returned, or null.
        /// </summary>
        public static HUnit GetUnitByName(string name, HUnit[] unitCollection)
        {
            foreach (HUnit item in unitCollection)
            {
                if (name.ToUpper() == item.Name.ToUpper()
                    || name.ToUpper() == item.Alias.ToUpper()
                    || name.ToUpper() == item.Official.ToUpper())
                {
                    return item;
                }
            }
            return null;
        }

        #endregion Statics
    }

    [Serializable]
    public class HPressureUnit : HUnit
    {

        /// <summary>
        /// This is a separate instance from the code 12 entry in the table below, so a reference
        /// comparison with a looked-up kPa unit is false; compare Code instead.
        /// </summary>
        private static readonly HPressureUnit _ReferenceUnit = new HPressureUnit(12, "kPa", "KPA", "kPa", 1.0);

        public static HPressureUnit ReferenceUnit
        {
            get { return HPressureUnit._ReferenceUnit; }
        }

        /// <summary>
        /// Units of this type per kPa: bar has 0.01 because 1 kPa = 0.01 bar.
        /// </summary>
        private Double _Factor = 0.0;

        public Double Factor
        {
            get { return _Factor; }
            set { _Factor = value; }
        }

        public HPressureUnit(Byte code, String name, String alias, String offical, double factor)
            : base(code, name, alias, offical)
        {
            this.Factor = factor;
        }

        public HPressureUnit(Byte code, String name, double factor)
            : base(code, name, name, name)
        {
            this.Factor = factor;
        }

        /// <summary>
        /// A destination that is not a pressure unit, including null, gives NaN. Example: 2 bar to
        /// mbar is 2 * (10.0 / 0.01) = 2000.
        /// </summary>
        public override double Convert(double sourceValue, HUnit destUnit)
        {
            if (destUnit is HPressureUnit)
                return sourceValue * (((HPressureUnit)destUnit).Factor / this.Factor);
            else
                return double.NaN;
        }

        /// <summary>
        /// Table searched by the static lookups: codes 1 to 14, then 145 and 170 onward, each with
        /// its per-kPa factor. Codes 9 and 10 use the short constructor, so their one name serves
        /// as alias and official name too.
        /// </summary>
        private static readonly HPressureUnit[] UnitCollection = new HPressureUnit[]
        {
	        new HPressureUnit(1, "inH2O@68°F", "INH2O@68F", "inH2O @ 68°F", 4.02185799382484),
	        new HPressureUnit(2, "inHg@0°C", "INHG", "inHg @ 0°C", 0.295299833),
	        new HPressureUnit(3, "ftH2O@68°F", "FTH2O@68F", "ftH2O @ 68°F", 0.335154529531354),
	        new HPressureUnit(4, "mmH2O@68°F", "MMH2O@68@F", "mmH2O @ 68°F", 102.155100782),
	        new HPressureUnit(5, "mmHg@0°C", "HG", "mmHg @ 0°C", 7.500615758),
	        new HPressureUnit(6, "psi", "PSI", "psi", 0.1450377 ),
	        new HPressureUnit(7, "bar", "BAR", "bar", 0.01),
	        new HPressureUnit(8, "mbar", "MBAR", "mbar", 10.0 ),
	        new HPressureUnit(9, "gf/cm2", 10.1971621),
	        new HPressureUnit(10, "kgf/cm2", 0.0101971621),
	        new HPressureUnit(11, "Pa", "PA", "Pa", 1000.0),
	        new HPressureUnit(12, "kPa", "KPA", "kPa", 1.0),
	        new HPressureUnit(13, "torr", "TORR", "torr", 7.50061682823),
	        new HPressureUnit(14, "atm", "ATM", "atm", 0.0098692),
	        new HPressureUnit(145, "inH2O@60°F", "INH2O@60F", "inH2O @ 60°F", 4.019871740701961),
	        new HPressureUnit(170, "cmH2O@4°C", "CMH2O@4C", "cmH2O @ 4°C", 10.19716213),
	        new HPressureUnit(171, "mH2O@4°C", "MH2O@4C", "mH2O @ 4°C", 0.1019716213),
	        new HPressureUnit(172, "cmHg@0°C", "CMHG@0C", "cmHg @ 0°C", 0.7500615758),
	        new HPressureUnit(173, "psf", "PSF", "psf", 20.8854342),
	        new HPressureUnit(174, "hPa", "HPA", "hPa", 10.0),
	        new HPressureUnit(175, "psia", "PSIA", "psia", 0.1450377),
	        new HPressureUnit(176, "kg/m2", "KGM", "kg/m2", 101.9716213),
	        new HPressureUnit(177, "ftH2O@4°C", "FTH2O@4C", "ftH2O @ 4°C", 0.33455256331297),
	        new HPressureUnit(178, "ftH2O@60°F", "FTH2O@60F", "ftH2O @ 60°F", 0.334989311680276),
	        new HPressureUnit(179, "mHg@0°C", "MHG@0C", "mHg @ 0°C", 0.007500615758),
	        new HPressureUnit(237, "MPa", "MPA", "MPa", 0.001),
	        new HPressureUnit(238, "inH2O@4°C", "INH2O@4C", "inH2O @ 4°C", 4.0146307597556),
	        new HPressureUnit(239, "mmH2O@4°C", "MMH2O@4C", "mmH2O @ 4°C", 101.9716213)
        };

        public double ConvertTokPa(double value)
        {
            return ConvertTokPa(this, value);
        }

        /// <summary>
        /// 把給定的壓力值，轉成Kpa
        /// </summary>
        /// <param name="sourceUnit">單位</param>
        /// <param name="sourceValue">值</param>
        /// <returns>壓力值，以Kpa為計量單位</returns>
        public static double ConvertTokPa(HPressureUnit sourceUnit, double sourceValue)
        {
            // Dividing by the source factor gives kPa directly because kPa's factor is 1.0: 1 bar
            // gives 1 / 0.01 = 100 kPa. A null unit yields NaN.
            if (sourceUnit != null)
                return sourceValue / sourceUnit.Factor;
            else
                return double.NaN;
        }
        
        public static double Convert(
            HPressureUnit sourceUnit,
            double sourceValue,
            HPressureUnit destUnit)
        {
            // Uses the same arithmetic as the instance Convert but returns NaN when either unit is
            // null. Example: 14.7 psi to bar is 14.7 * 0.01 / 0.1450377 ≈ 1.0135.
            if (sourceUnit != null && destUnit != null)
                return sourceValue * destUnit.Factor / sourceUnit.Factor;
            else
                return double.NaN;
        }

        public static HPressureUnit GetUnitByCode(Byte code)
        {
            // The table holds only pressure units, so the cast succeeds; an unknown code gives
            // null.
            return (HPressureUnit)GetUnitByCode(code, UnitCollection);
        }

        public static HPressureUnit GetUnitByName(string name)
        {
            return (HPressureUnit)GetUnitByName(name, UnitCollection);
        }
    }
}
