/*
 * Instrument categories as integer codes, the form in which QuickTestResultTable stores them, with
 * Group = 100 meaning every category. Several aliases share a value, so turning a stored int back
 * into a name yields only one of the equal members.
 */
namespace VALDENOR.Documenting.Common
{
    public enum InstrumentCategory
    {
        Unkown = 0,

        PressureDialGauge = 1,

        PressureDigitalGauge = 2,

        PressureTransmitter = 3,        

        PressureSwitch = 4,

        Group = 100,

        // 快速测试用的名称；All 为全部类别（同 Group）
        DialGauge = PressureDialGauge, pressure = PressureDialGauge,
        DigitalGauge = PressureDigitalGauge, pressure_vacuum = PressureDigitalGauge,
        Transmitter = PressureTransmitter, transmitter = PressureTransmitter,
        pressure_switch = PressureSwitch,
        All = Group
    }
}
