/*
 * Callback signature that passes one text message about an update.
 */
namespace VALDENOR.UI.Setup.Service.Update
{
    public delegate void UpdateMessageEventHandler(string message);
}
