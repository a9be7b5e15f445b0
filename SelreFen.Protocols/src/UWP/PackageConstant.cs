/*
 * Fixed values for UWP packets: a 12-byte header, a 5-bit version range, checksum 0 meaning no CRC
 * was stored, and the two magic bytes.
 */
namespace SelreFen.Protocols.UWP
{
    public class PackageConstant
    {
        /// <summary>
        /// 包头部长度
        /// </summary>
        public const int HeadLength = 12;

        public const int VersionMinValue = 0;
        public const int VersionMaxValue = 0x1F;
        public const ushort CRCDefault = 0;

        public const byte MagicNumHigh = 0xAA;
        public const byte MagicNumLow = 0xBA;
    }

}
