/*
 * Choices of update channel, USB or NET, and mode, UDisk or Remote.
 */
namespace VALDENOR.UI.Setup.Service.Update
{
    public enum UpdateType
    {
        USB, NET
    }

    public enum UpdateMode
    {
        UDisk, Remote
    }
}
