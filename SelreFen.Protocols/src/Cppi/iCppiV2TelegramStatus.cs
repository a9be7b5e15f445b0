/*
 * Values of iCppiV2Telegram.Status; None makes the next read recompute it.
 */
namespace SelreFen.Protocols.Cppi
{
    public enum iCppiV2TelegramStatus
    {
        None = -1,
        OK = 0,
        CError=1,
        InvalidTelegram = 2,
        CRCError = 3,
        FunctionCodeMismatched = 4
    }
}
