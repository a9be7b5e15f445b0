/*
 * Result of decoding a package: Normal (0), or which check failed, from length and magic number
 * through CRC and serialize type.
 */
namespace SelreFen.Protocols.UWP
{
    public enum PackageState
    {
        Normal=0,
        ErrorPackageLength=1,
        ErrorMagicNum= 2,
        ErrorFrameType=3,
        VersionCodeOutOfRange=4,
        ErrorBodyLength=5,
        ErrorCRCCheckSum=6,
        ErrorSerializeType=7,
        LinkError=8,
        NotMeetProtocol=9,
        ProtocolError=10
    }
}
