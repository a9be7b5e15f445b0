/*
 * Looks up a unit of type T by code or by name through reflection. Both lookups read T's static
 * field named UnitCollection as a T[] and pass it to HUnit's shared search. They return null when
 * the field is absent or any exception is raised. Convert defers to the source unit's own Convert
 * rule.
 */
using System;
using VALDENOR.FieldBus.HARTDD.Parser.Common;

namespace VALDENOR.FieldBus.HART.Common.Unit
{
    public static class HGenericUnit<T> where T : HUnit, IHUnitConverter
    {
        public static T GetUnitByCode(byte code)
        {
            Type genericType = typeof(T);
            try
            {
                // The binding flags include non-public statics, so the table may also be private.
                var fieldInfo = genericType.GetField("UnitCollection", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                if (fieldInfo != null)
                {
                    T[] units = fieldInfo.GetValue(null) as T[];
                    return HUnit.GetUnitByCode(code, units) as T;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        public static T GetUnitByName(string name)
        {
            Type genericType = typeof(T);
            try
            {
                var fieldInfo = genericType.GetField("UnitCollection", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                if (fieldInfo != null)
                {
                    T[] units = fieldInfo.GetValue(null) as T[];
                    return HUnit.GetUnitByName(name, units) as T;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        public static double Convert(double source, T sourceUnit, T destUnit)
        {
            // sourceUnit is used as HUnit, so the virtual Convert applies the subclass's rule, and
            // destUnit is passed through unchanged.
            return (sourceUnit as HUnit).Convert(source, destUnit);
        }
    }
}
