/*
 * Pressure reference kinds as small integer codes, with -1 reserved for an unknown type.
 */
namespace VALDENOR.Documenting.Common
{
    public enum DIPressureType
    {
        Unkown = -1,

        G = 0,

        A = 1,

        D = 2,

        S = 3
    }    
}
