/*
 * Unit kinds with explicit codes, plus readout format and as-found/as-left result choices. The
 * unit codes jump from 2 to 11 and then to 100, so they cannot be used as a dense index.
 */
namespace VALDENOR.Documenting.Common
{
    public enum DIUnitType
    {
        Undefined = 0,

        Pressure = 0x0001,

        Temperature = 0x0002,

        Current = 11,

        Voltage = 12,

        Resistance = 13,

        Textual = 100
    }


    public enum ReadoutFormatType
    {
        Value = 0,
        Scale = 1
    }

    public enum ResultType
    {
        AsFound = 0,
        AsLeft = 1
    }
}
