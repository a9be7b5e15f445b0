/*
 * Checksum algorithm choices; CCITT is an alias of CRC16CCITT (0).
 */
namespace SelreFen.Protocols.UWP
{
    public enum CRCCoding
    {
        CRC16CCITT=0,
        CRC16=1,
        CRC32=2,
        CCITT=CRC16CCITT
    }
}
