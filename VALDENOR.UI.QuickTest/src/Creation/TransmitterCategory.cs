/*
 * Enum of three transmitter kinds, valued 0, 1 and 2 in declaration order.
 */
namespace VALDENOR.UI.QuickTest.Creation
{
    public enum TransmitterCategory
    {
        Analog_mA,
        Analog_V,
        HART
    }
}
