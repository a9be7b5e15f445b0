/*
 * Builds and parses UWP packets made of a 12-byte header and a body. The building constructor
 * writes the magic bytes, the frame-type/version byte, the big-endian body length and the CRC16 of
 * the body, or 0 when CRC is off or the body is empty. The parsing constructor checks the magic
 * bytes, the declared length and any nonzero checksum. Protocol errors set PackageState instead of
 * throwing, so callers check IsValid; any other exception is rethrown.
 */
using System;
using System.Collections.Generic;
using SelreFen.CRC;
using SelreFen.Comm.Core;

namespace SelreFen.Protocols.UWP
{
    public class UWPBase
    {
        /// <summary>
        /// The two magic bytes that open every packet header.
        /// </summary>
        public readonly byte[] MagicNumber = { PackageConstant.MagicNumHigh, PackageConstant.MagicNumLow };

        private byte[] body;
        private byte[] header;
        private PackageState packageState;
        private string exceptionMessage;

        internal UWPBase()
        {
            this.Body = new byte[0];
            this.Header = new byte[PackageConstant.HeadLength];
            this.PackageState = PackageState.Normal;
            this.ExceptionMessage = string.Empty;
        }

        /// <summary>
        /// E.g. a byte of 0x45 gives frame type 2 and version 5.
        /// </summary>
        public FrameType FrameType { get { return (FrameType)(Header[PackageIndex.FrameTypeAndVersionIndex] >> 5); } }
        public byte VersionCode { get { return (byte)(Header[PackageIndex.FrameTypeAndVersionIndex] & 0x1F); } }
        /// <summary>
        /// Big-endian: bytes 0x01 0x02 give 258.
        /// </summary>
        public ushort BodyLength { get { return (ushort)((Header[PackageIndex.BodyLengthIndexHigh] << 8) + Header[PackageIndex.BodyLengthIndexLow]); } }
        public ushort Checksum { get { return (ushort)((Header[PackageIndex.ChecksumIndexHigh] << 8) + Header[PackageIndex.ChecksumIndexLow]); } }

        /// <summary>
        /// 包体
        /// </summary>
        public byte[] Body
        {
            get { return this.body; }
            protected set { this.body = value; }
        }
        /// <summary>
        /// 包头
        /// </summary>
        public byte[] Header
        {
            get { return this.header; }
            protected set { this.header = value; }
        }
        /// <summary>
        /// 整个包内容（包头+包体)
        /// </summary>
        public byte[] Package
        {
            // A new array is built on every read, so changing it does not change the packet.
            get
            {
                byte[] result = new byte[this.Header.Length + this.Body.Length];
                this.Header.CopyTo(result, 0);
                this.Body.CopyTo(result, this.Header.Length);
                return result;
            }
        }

        public bool IsValid { get { return this.PackageState == SelreFen.Protocols.UWP.PackageState.Normal; } }

        /// <summary>
        /// 对象实体状态
        /// </summary>
        public PackageState PackageState 
        {
            get { return this.packageState; }
            protected set { this.packageState = value; }
        }
        /// <summary>
        /// packageState为Exception时，异常信息
        /// </summary>
        public string ExceptionMessage
        {
            get { return this.exceptionMessage; }
            protected set { this.exceptionMessage = value; }
        }

        /// <summary>
        /// Derived classes fill their own header bytes after this runs. If the version is out of
        /// range, the state is set and building stops, leaving only the body and magic bytes in
        /// place.
        /// </summary>
        public UWPBase(FrameType frameType, byte version, byte[] body, bool enableCRC)
            : this()
        {
            try
            { 
                #region Body
                // A null body is stored as an empty one, so BodyLength and Package never see null.
                this.Body = body == null ? new byte[0] : body;
                #endregion
                #region Header
                this.MagicNumber.CopyTo(this.Header, 0);

                // version is a byte, so only the upper bound 0x1F can fail here.
                if (version < PackageConstant.VersionMinValue || version > PackageConstant.VersionMaxValue)
                {
                    throw new PackageException(SelreFen.Protocols.UWP.PackageState.VersionCodeOutOfRange);
                }
                // Only the low 8 bits of the shifted frame type are kept, so frame types above 7
                // lose their high bits.
                byte[] bFrameType = new byte[] { (byte)(((int)frameType << 5) + (version & 0x1F)) };
                bFrameType.CopyTo(this.Header, PackageIndex.FrameTypeAndVersionIndex);

                // The length is stored in 16 bits; bodies longer than 65535 bytes keep only the
                // low 16 bits.
                byte[] bBodyLength = new byte[] { (byte)(this.Body.Length >> 8), (byte)(this.Body.Length) };
                bBodyLength.CopyTo(this.Header, PackageIndex.BodyLengthIndexHigh);

                ushort crcValue = 0;
                // An empty body always gets checksum 0, the same value that tells the parser to
                // skip the CRC check.
                if (this.Body.Length > 0)
                {
                    crcValue = enableCRC ? (ushort)new CRCEntity(CRCCoding.CRC16).Sum(this.Body) : PackageConstant.CRCDefault;
                }

                byte[] bChecksum = new byte[] { (byte)(crcValue >> 8), (byte)crcValue };
                bChecksum.CopyTo(this.Header, PackageIndex.ChecksumIndexHigh);
                #endregion
            }
            catch (PackageException ex)
            {
                // Known packet errors are recorded in PackageState and the object is still
                // returned.
                this.PackageState = ex.PackageState;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Expects exactly one whole packet: every byte after the header is taken as body, so
        /// trailing bytes cause ErrorBodyLength.
        /// </summary>
        internal UWPBase(byte[] package)
            : this()
        {
            // A null buffer is treated as empty and ends with ErrorPackageLength.
            byte[] buffer = package == null ? new byte[0] : package;
            try
            { 
                // A header-only packet with an empty body passes this check.
                if (buffer.Length >= PackageConstant.HeadLength)
                {
                    if (buffer[0] == PackageConstant.MagicNumHigh && buffer[1] == PackageConstant.MagicNumLow)
                    {
                        this.Body = new byte[buffer.Length - PackageConstant.HeadLength];
                        Array.Copy(buffer, 0, this.Header, 0, this.Header.Length);
                        if (this.Body.Length > 0)
                        {
                            Array.Copy(buffer, PackageConstant.HeadLength, this.Body, 0, this.Body.Length);
                        }
                        // The declared length must equal the actual body size, e.g. a header that
                        // says 4 with 6 bytes following fails.
                        if (this.BodyLength != this.Body.Length)
                        {
                            throw new PackageException(SelreFen.Protocols.UWP.PackageState.ErrorBodyLength);
                        }
                        // A stored checksum of 0 means no CRC was written, so the body is not
                        // checked.
                        if (this.Checksum != PackageConstant.CRCDefault)
                        {
                            if (this.Checksum != new CRCEntity(CRCCoding.CRC16).Sum(this.Body))
                            {
                                throw new PackageException(SelreFen.Protocols.UWP.PackageState.ErrorCRCCheckSum);
                            }
                        }
                    }
                    else
                    {
                        throw new PackageException(SelreFen.Protocols.UWP.PackageState.ErrorMagicNum);
                    }
                }
                else
                {
                    throw new PackageException(SelreFen.Protocols.UWP.PackageState.ErrorPackageLength);
                }
            }
            catch (PackageException ex)
            {
                // On failure, Header and Body keep whatever was copied before the check failed.
                this.PackageState = ex.PackageState;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Lists the whole packet as space-separated two-digit hex bytes, e.g. "AA BA ...".
        /// </summary>
        public override string ToString()
        {
            byte[] buffer = this.Package;
            string[] strRes = new string[buffer.Length];
            for (int i = 0; i < buffer.Length; i++)
            {
                strRes[i] = buffer[i].ToString("X2");
            }
            return string.Join(" ", strRes);
        }
    }
}
