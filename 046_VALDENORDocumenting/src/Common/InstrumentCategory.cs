namespace VALDENOR.Documenting.Common
{
    /// <summary>
    /// Group (100) stands for all categories, for example in the QuickTestResultTable filter.
    /// </summary>
    public enum InstrumentCategory
    {
        Unkown = 0,

        PressureDialGauge = 1,

        PressureDigitalGauge = 2,

        PressureTransmitter = 3,        

        PressureSwitch = 4,

        Group = 100
    }
}
