/*
 * Byte offsets within the 12-byte UWP header. Offsets 0-2 and 8-11 are common, and the body starts
 * at 12. Offsets 3-7 have two layouts: reserve, serialize type, message type and message id; or
 * control, to, from and function id, which UWPCPPIPackage uses.
 */
namespace SelreFen.Protocols.UWP
{
    internal class PackageIndex
    {
        public const int MagicNumberIndexHigh = 0;
        public const int MagicNumberIndexLow = 1;

        /// <summary>
        /// This byte holds the frame type in its top 3 bits and the version in its low 5.
        /// </summary>
        public const int FrameTypeAndVersionIndex = 2;

        public const int BodyLengthIndexHigh = 8;
        public const int BodyLengthIndexLow = 9;

        public const int ChecksumIndexHigh = 10;
        public const int ChecksumIndexLow = 11;

        public const int DataIndex = 12;
        //*************************************
        public const int ReserveIndex = 3;
        public const int SerializeTypeIndex = 4;
        public const int MessageTypeIndex = 5;
        public const int MessageIdIndexHigh = 6;
        public const int MessageIdIndexLow = 7;
        //*************************************
        public const int ControlIndex = 3;
        public const int ToIndex = 4;
        public const int FromIndex = 5;
        public const int FunctionIdIndexHigh = 6;
        public const int FunctionIdIndexLow = 7;
    }
}
