/*
 * Telegram check results, where None marks a telegram not yet checked.
 */
namespace SelreFen.Protocols.Cppi
{
    public enum iCppiTelegramStatus
    {
        None = -1,
        OK = 0,
        CError = 1,
        InvalidTelegram = 2,
        CRCError = 3,
        FunctionCodeMismatched = 4
    }
}
