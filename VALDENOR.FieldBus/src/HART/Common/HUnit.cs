/*
 * Maps one-byte unit codes to display names through a fixed static table, with static lookups in
 * either direction. Each HUnit holds a code and a name, and GetUnitByCode and GetUnitByName scan
 * the private UnitCollection table in declaration order and return the table's own instance, or
 * null when nothing matches.
 */
using System;

namespace VALDENOR.FieldBus.HART.Common
{
    /// <summary>
    /// Outside code can create units with the public constructor, but the lookups only ever find
    /// entries listed in UnitCollection.
    /// </summary>
    public class HUnit
    {
        public Byte Code
        {
            get { return _Code; }
            set { _Code = value; }
        }

        public String Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        private Byte _Code;
        private String _Name;
        public HUnit(Byte code, String name)
        {
            _Code = code;
            _Name = name;
        }

        /// <summary>
        /// Linear scan in which the first entry whose Code equals code wins, so with a duplicated
        /// code the later entries are never reached. The result is the shared table object, not a
        /// copy, so setting its Code or Name changes what every later lookup sees. For example, 7
        /// returns the "bar" entry, and a code missing from the table, such as 0, returns null.
        /// </summary>
        public static HUnit GetUnitByCode(Byte code)
        {
            foreach (HUnit u in UnitCollection)
            {
                if (u.Code == code)
                {
                    return u;
                }
            }

            return null;
        }

        /// <summary>
        /// Matches without regard to case by upper-casing both sides, so "KPA" finds the "kPa"
        /// entry. name must not be null, because name.ToUpper() runs before any comparison. ToUpper
        /// uses the current culture, so letters with special casing rules can compare differently
        /// from one culture to another. The whole name must match, including suffixes such as " @
        /// 68°F", so "inH2O" alone finds nothing.
        /// </summary>
        public static HUnit GetUnitByName(String name)
        {
            foreach (HUnit u in UnitCollection)
            {
                if (name.ToUpper() == u.Name.ToUpper())
                {
                    return u;
                }
            }

            return null;
        }

        /// <summary>
        ///多个设备支持的单位代码列表
        /// </summary>
        private static readonly HUnit[] UnitCollection = {
                                                             new HUnit(32, "°C"),
                                                             new HUnit(33, "°F"),
                                                             new HUnit(34, "°R"),
                                                             new HUnit(35, "K"),
                                                             new HUnit(57, "%"),

                                                             new HUnit(1, "inH2O @ 68°F"),
                                                             new HUnit(2, "inHg @ 0°C"),
                                                             new HUnit(3, "ftH2O @ 68°F"),
                                                             new HUnit(4, "mmH2O @ 68°F"),
                                                             new HUnit(5, "mmHg @ 0°C"),
                                                             new HUnit(6, "psi"),
                                                             new HUnit(7, "bar"),
                                                             new HUnit(8, "mbar"),
                                                             new HUnit(9, "gf/cm2"),
                                                             new HUnit(10, "kgf/cm2"),
                                                             new HUnit(11, "Pa"),
                                                             new HUnit(12, "kPa"),
                                                             new HUnit(13, "torr"),
                                                             new HUnit(14, "atm"),
                                                             new HUnit(145, "inH2O @ 60°F"),
                                                             new HUnit(170, "cmH2O @ 4°C"),
                                                             new HUnit(171, "mH2O @ 4°C"),
                                                             new HUnit(172, "cmHg @ 0°C"),
                                                             new HUnit(173, "psf"),
                                                             new HUnit(174, "hPa"),
                                                             new HUnit(175, "psia"),
                                                             new HUnit(176, "kg/m2"),
                                                             new HUnit(177, "ftH2O @ 4°C"),
                                                             new HUnit(178, "ftH2O @ 60°F"),
                                                             new HUnit(179, "mHg @ 0°C"),
                                                             new HUnit(237, "MPa"),
                                                             new HUnit(238, "inH2O @ 4°C"),
                                                             new HUnit(239, "mmH2O @ 4°C"),

                                                             new HUnit(36, "mV"),
                                                             new HUnit(58, "V"),
                                                             new HUnit(39, "mA"),
                                                             new HUnit(37, "Ω"),
                                                             new HUnit(163, "kΩ")
                                                         };

    }
}
