/*
 * Transmitter wiring schemes by wire count, including a two-wire loop variant.
 */
namespace VALDENOR.Documenting.Common
{
    public enum TransmitterWireType
    {
        Two_Wire, 

        Two_Wire_Loop,

        Three_Wire,

        Four_Wire
    }
}
