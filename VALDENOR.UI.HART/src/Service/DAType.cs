/*
 * Enumerates three choices, numbered 0 to 2 in declaration order: Loop_Test, DA_Zero and DA_Gain.
 */
namespace VALDENOR.UI.HART.Service
{
    public enum DAType
    {
        Loop_Test,
        DA_Zero,
        DA_Gain
    }
}
