/*
 * Open or closed state of a switch contact.
 */
namespace VALDENOR.Documenting.Common
{
    public enum DISwitchStatus
    {
        Open,

        Closed
    }
}
