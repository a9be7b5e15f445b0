using System;
using VALDENOR.Documenting.Common;

namespace SelreFen.Application.Core
{
    /// <summary>
    /// 电学单位: current, voltage and resistance. Units of one quantity convert by their factor to
    /// the base unit of that quantity (A, V, ohm).
    /// </summary>
    public class ElectricUnit : Unit
    {
        public static readonly ElectricUnit mA = new ElectricUnit(1201, "mA", "MA", "mA", DIUnitType.Current, 0.001);
        public static readonly ElectricUnit V = new ElectricUnit(1202, "V", "V", "V", DIUnitType.Voltage, 1.0);
        public static readonly ElectricUnit ohm = new ElectricUnit(1203, "Ω", "OHM", "ohm", DIUnitType.Resistance, 1.0);

        internal static readonly ElectricUnit[] Collection = new ElectricUnit[] { mA, V, ohm };

        private double _Factor;

        private ElectricUnit(int id, string name, string alias, string official, DIUnitType unitType, double factor)
            : base(id, name, alias, official, unitType)
        {
            _Factor = factor;
        }

        protected override double ConvertTo(double value, Unit destUnit)
        {
            ElectricUnit dest = destUnit as ElectricUnit;
            if (dest == null || dest.UnitType != this.UnitType)
                return double.NaN;
            return value * this._Factor / dest._Factor;
        }
    }
}
