/*
 * Callback that takes a command's details and returns nothing.
 */
namespace SelreFen.Protocols.SCPI
{
    public delegate void OnResponseEventHandler(CommandInfo commandInfo);
}
