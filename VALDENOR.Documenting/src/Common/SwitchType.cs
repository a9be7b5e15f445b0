/*
 * Switch contact type: NC, NO or Unknown.
 */
namespace VALDENOR.Documenting.Common
{
    public enum SwitchType
    {
        NC, 

        NO,

        Unknown
    }
}
