using System;

namespace VALDENOR.FieldBus.HART.Common.Unit
{
    /// <summary>
    /// Define interface for unit converter
    /// </summary>
    public interface IHUnitConverter
    {
        /// <summary>
        /// A different type from the HARTDD.Parser.Common interface with the same name; the using
        /// directives decide which one you get.
        /// </summary>
        double Convert(double source, HUnit destUnit);
    }
}
