/*
 * Result of checking a CSTLoaderV2 response: OK, error code, malformed frame or checksum mismatch.
 */
namespace SelreFen.Protocols.CSTLoaderV2
{
    public enum CSTLoaderV2ResponseStatus
    {
        OK = 0,
        ErrorCode = 1,
        InvalidTelegram = 2,
        CRCError = 3,
    }
}
