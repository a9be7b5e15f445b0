/*
 * Lists the digital barometer communication options, starting with None.
 */
namespace VALDENOR.Documenting.Common
{
    public enum DigitalBarometerCommType
    {
        None,

        VAISALA
    }
}
