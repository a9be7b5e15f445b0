/*
 * Transmitter communication kinds: analog, HART or PA.
 */
namespace VALDENOR.Documenting.Common
{
    public enum TransmitterType
    {
        Analog, 

        HART, 

        PA
    }
}
