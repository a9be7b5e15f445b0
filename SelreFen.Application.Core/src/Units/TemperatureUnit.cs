using System;
using VALDENOR.Documenting.Common;

namespace SelreFen.Application.Core
{
    /// <summary>
    /// 温度单位. Conversions go through degrees Celsius.
    /// </summary>
    public class TemperatureUnit : Unit
    {
        public static readonly TemperatureUnit C = new TemperatureUnit(1001, "°C", "C", "Celsius");
        public static readonly TemperatureUnit F = new TemperatureUnit(1002, "°F", "F", "Fahrenheit");
        public static readonly TemperatureUnit K = new TemperatureUnit(1003, "K", "K", "Kelvin");

        internal static readonly TemperatureUnit[] Collection = new TemperatureUnit[] { C, F, K };

        private TemperatureUnit(int id, string name, string alias, string official)
            : base(id, name, alias, official, DIUnitType.Temperature)
        {
        }

        /// <summary>
        /// value in unit to °C; an unknown unit gives NaN.
        /// </summary>
        public static double ConvertToCelsius(double value, TemperatureUnit unit)
        {
            if (unit == null)
                return double.NaN;
            switch (unit.Id)
            {
                case 1001: return value;
                case 1002: return (value - 32.0) * 5.0 / 9.0;
                case 1003: return value - 273.15;
            }
            return double.NaN;
        }

        private static double ConvertFromCelsius(double celsius, TemperatureUnit unit)
        {
            switch (unit.Id)
            {
                case 1001: return celsius;
                case 1002: return celsius * 9.0 / 5.0 + 32.0;
                case 1003: return celsius + 273.15;
            }
            return double.NaN;
        }

        protected override double ConvertTo(double value, Unit destUnit)
        {
            TemperatureUnit dest = destUnit as TemperatureUnit;
            if (dest == null)
                return double.NaN;
            return ConvertFromCelsius(ConvertToCelsius(value, this), dest);
        }
    }
}
