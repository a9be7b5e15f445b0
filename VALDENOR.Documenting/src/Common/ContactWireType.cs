/*
 * Names the two contact wiring modes: one-time wiring and alternate wiring.
 */
namespace VALDENOR.Documenting.Common
{
    public enum ContactWireType
    {
        OneTimeWiring,

        AlternateWiring
    }
}
