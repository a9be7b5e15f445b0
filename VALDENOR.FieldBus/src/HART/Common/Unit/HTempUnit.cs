/*
 * Adds a temperature unit type that can carry a pair of conversion delegates to and from Celsius.
 * It keeps its own static table, and its code and name lookups pass that table to HUnit's
 * table-taking overloads.
 */
using System;

namespace VALDENOR.FieldBus.HART.Common.Unit
{
    public class HTempUnit : HUnit
    {
        public delegate Double ConvertFromCelsiusHandler(Double celsius);

        public delegate Double ConvertToCelsiusHandler(Double tempValue);

        public ConvertFromCelsiusHandler ConvertFromeCelsiusHandle = null;
        public ConvertToCelsiusHandler ConvertToCelsiusHandle = null;

        public HTempUnit(Byte code, String name, String alias, String offical, ConvertFromCelsiusHandler convertFrom, ConvertToCelsiusHandler convertTo)
            : base(code, name, alias, offical)
        {
            ConvertFromeCelsiusHandle = convertFrom;
            ConvertToCelsiusHandle = convertTo;
        }

        /// <summary>
        /// Uses name for all three name fields and leaves both conversion delegates null, so
        /// callers must check them before invoking.
        /// </summary>
        public HTempUnit(Byte code, String name)
            : base(code, name, name, name)
        {
        }


        public override Double Convert(Double source, HUnit destUnit)
        {
            if (destUnit is HTempUnit)
            {
                return 0;
            }

            return Double.NaN;
        }

        /// <summary>
        ///常规的温度单位代码列表
        /// </summary>
        private static readonly HTempUnit[] UnitCollection = {
                                                         };

        /// <summary>
        /// Declared new because static calls bind to the type named in the call:
        /// HTempUnit.GetUnitByCode searches this class's table, while HUnit.GetUnitByCode still
        /// searches the base table.
        /// </summary>
        public new static HUnit GetUnitByCode(Byte code)
        {
            return HUnit.GetUnitByCode(code, UnitCollection);
        }

        public new static HUnit GetUnitByName(String name)
        {
            return HUnit.GetUnitByName(name, UnitCollection);
        }
    }
}
