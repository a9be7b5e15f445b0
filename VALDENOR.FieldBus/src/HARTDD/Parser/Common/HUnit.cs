using System;

namespace VALDENOR.FieldBus.HARTDD.Parser.Common
{
    /// <summary>
    /// A unit of the device description: code, name, alias and official name. Base units do not
    /// convert; HPressureUnit overrides Convert.
    /// </summary>
    public class HUnit : IHUnitConverter
    {
        private ushort code;
        private string name;
        private string alias;
        private string official;

        public HUnit(ushort code, string name, string alias, string offical)
        {
            this.code = code;
            this.name = name;
            this.alias = alias;
            this.official = offical;
        }

        public ushort Code
        {
            get { return code; }
        }

        public string Name
        {
            get { return name; }
        }

        public string Alias
        {
            get { return alias; }
        }

        public string Official
        {
            get { return official; }
        }

        public virtual double Convert(double source, HUnit destUnit)
        {
            return double.NaN;
        }

        /// <summary>
        /// The first unit of the collection with the code, or null.
        /// </summary>
        public static HUnit GetUnitByCode(ushort code, HUnit[] unitCollection)
        {
            foreach (HUnit item in unitCollection)
            {
                if (item.Code == code)
                    return item;
            }
            return null;
        }

        /// <summary>
        /// Matches name, alias or official name, ignoring case; no match gives null.
        /// </summary>
        public static HUnit GetUnitByName(string name, HUnit[] unitCollection)
        {
            foreach (HUnit item in unitCollection)
            {
                if (string.Equals(name, item.Name, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(name, item.Alias, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(name, item.Official, StringComparison.OrdinalIgnoreCase))
                    return item;
            }
            return null;
        }
    }

    /// <summary>
    /// Unit lookup over every unit code: the pressure units first, then the common HART unit
    /// table (temperature, percent, electrical).
    /// </summary>
    public static class HUnits
    {
        public static HUnit GetUnitByCode(byte code)
        {
            HUnit unit = HPressureUnit.GetUnitByCode(code);
            if (unit != null)
                return unit;

            VALDENOR.FieldBus.HART.Common.HUnit common = VALDENOR.FieldBus.HART.Common.HUnit.GetUnitByCode(code);
            if (common != null)
                return new HUnit(common.Code, common.Name, common.Name, common.Name);
            return null;
        }
    }
}
