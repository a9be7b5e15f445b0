/*
 * Two stroke options with the fixed values 0 and 1.
 */
namespace VALDENOR.Documenting.Common
{
    public enum DIStroke
    {
        NUpNDown = 0,

        NUp = 1
    }
}
