using System;

namespace VALDENOR.FieldBus.HARTDD.Parser.Common
{
    /// <summary>
    /// Define interface for unit converter
    /// </summary>
    public interface IHUnitConverter
    {
        /// <summary>
        /// A parameter type has the same shape as the one in the Common.Unit namespace, but the two
        /// are separate types.
        /// </summary>
        double Convert(double source, HUnit destUnit);
    }
}
