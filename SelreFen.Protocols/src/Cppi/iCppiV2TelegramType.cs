/*
 * Frame layout taken from control bit 0; Type yields only Standard or Expand.
 */
namespace SelreFen.Protocols.Cppi
{
    public enum iCppiV2TelegramType
    {
        None = -1,
        Standard = 0,
        Expand = 1
    }
}
