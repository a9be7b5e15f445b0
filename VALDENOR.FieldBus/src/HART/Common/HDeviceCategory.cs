/*
 * Names device categories as numeric codes: zero for Unknown, one for Pressure, two for
 * Temperature.
 */
using VALDENOR.FieldBus.HART.Device;
using VALDENOR.FieldBus.HART.DataLink;
using VALDENOR.FieldBus.HART.Common.Unit;
using VALDENOR.FieldBus.HARTDD;
using VALDENOR.FieldBus.HARTDD.Parser.Common;
using HUnit = VALDENOR.FieldBus.HARTDD.Parser.Common.HUnit;

namespace VALDENOR.FieldBus.HART.Common
{
    public enum HDeviceCategory
    {
        Unknown = 0x00,
        Pressure = 0x01,
        Temperature = 0x02,
    }
}
