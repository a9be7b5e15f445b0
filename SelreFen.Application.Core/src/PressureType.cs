using System;

namespace SelreFen.Application.Core
{
    /// <summary>
    /// 压力类型. Gauge 0 and Absolute 1 are the indexes of the type lists ("PressureType_Gauge",
    /// "PressureType_Absolute") and the numbers stored in results; the other names are aliases that
    /// parts of the program use. -1 is left undefined on purpose (callers use it as "not read").
    /// ToString of a value with several names gives the name a binary search over this order meets
    /// first, which the order makes Gauge, Absolute and Undefined (remote replies print them).
    /// </summary>
    public enum PressureType
    {
        Gauge = 0,
        GaugePressure = Gauge,

        Abs = Absolute,
        ABS = Absolute,
        A = Absolute,
        AbsolutePressure = Absolute,
        Absolute = 1,
        /// <summary>
        /// Ranges of this type cannot go below zero, as absolute ones.
        /// </summary>
        Negative = Absolute,

        Differential = 2,

        /// <summary>
        /// Vacuum sensors, which cannot be zeroed.
        /// </summary>
        Vacuum = 3,

        unknown = Undefined,
        Undefined = 0xFF,
        None = Undefined
    }
}
