using System;

namespace SelreFen.Application.Core
{
    /// <summary>
    /// 单位表: finds units by id or name and converts between them.
    /// </summary>
    public static class Units
    {
        /// <summary>
        /// The unit with the id; 2000 gives a new TextualUnit each time (its name is the caller's),
        /// 65535 Unit.Empty, an unknown id null.
        /// </summary>
        public static Unit GetUnitById(int id)
        {
            if (id == TextualUnit.TextualUnitId)
                return new TextualUnit(string.Empty);
            if (id == Unit.Empty.Id)
                return Unit.Empty;
            foreach (Unit unit in AllUnits())
            {
                if (unit.Id == id)
                    return unit;
            }
            return null;
        }

        /// <summary>
        /// The unit whose name, alias or official name equals name, case ignored; null if none.
        /// </summary>
        public static Unit GetUnitByName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            foreach (Unit unit in AllUnits())
            {
                if (string.Equals(name, unit.Name, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(name, unit.Alias, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(name, unit.Official, StringComparison.OrdinalIgnoreCase))
                    return unit;
            }
            return null;
        }

        public static double Convert(double value, Unit srcUnit, Unit destUnit)
        {
            return Unit.Convert(value, srcUnit, destUnit);
        }

        public static float Convert(float value, Unit srcUnit, Unit destUnit)
        {
            return Unit.Convert(value, srcUnit, destUnit);
        }

        private static Unit[] AllUnits()
        {
            PressureUnit[] pressure = PressureUnit.Collection;
            Unit[] all = new Unit[pressure.Length + TemperatureUnit.Collection.Length + ElectricUnit.Collection.Length];
            pressure.CopyTo(all, 0);
            TemperatureUnit.Collection.CopyTo(all, pressure.Length);
            ElectricUnit.Collection.CopyTo(all, pressure.Length + TemperatureUnit.Collection.Length);
            return all;
        }
    }
}
