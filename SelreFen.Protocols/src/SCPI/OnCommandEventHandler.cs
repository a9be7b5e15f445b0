/*
 * Callback that takes a command's details and returns a bool.
 */
namespace SelreFen.Protocols.SCPI
{
    public delegate bool OnCommandEventHandler(CommandInfo commandInfo);
}
