/*
 * Cuts UWP frames out of a received byte buffer and wraps each one in a packet object chosen from
 * its header. GetPackage finds the two-byte start marker, checks that the full header and body
 * have arrived and verifies the checksum. It reports through rest where unread or partial data
 * begins. Dispatcher calls GetPackage and returns UWPCPPIPackage, a message package chosen by
 * serialisation type, or a plain UWPBase.
 */
using System;

namespace SelreFen.Protocols.UWP
{
    /// <summary>
    /// UWP数据包过滤器
    /// </summary>
    public class UWPPackageFilter
    {
        /// <summary>
        /// Writing Protocol UWP Dispatcher
        /// </summary>
        public static UWPBase Dispatcher(byte[] buffer, out int rest)
        {
            return Dispatcher(buffer, 0, buffer != null ? buffer.Length : 0, out rest);
        }

        /// <summary>
        /// Writing Protocol UWP Dispatcher
        /// </summary>
        public static UWPBase Dispatcher(byte[] buffer, int length, out int rest)
        {
            return Dispatcher(buffer, 0, length, out rest);
        }

        /// <summary>
        /// Writing Protocol UWP Dispatcher
        /// </summary>
        public static UWPBase Dispatcher(byte[] buffer, int offset, int length, out int rest)
        {
            try
            {
                byte[] pkg = GetPackage(buffer, offset, length, out rest);
                if (pkg != null)
                {
                    // The frame type is the top three bits of that header byte; for messages the
                    // low four bits of the serialisation byte choose XML or JSON.
                    FrameType type = (FrameType)(pkg[PackageIndex.FrameTypeAndVersionIndex] >> 5);

                    switch (type)
                    {
                        case FrameType.Message:
                                return BuildMessagePackage(pkg, (SerializeType)(pkg[PackageIndex.SerializeTypeIndex] & 0x0f));
                        case FrameType.CPPI:
                            return new UWPCPPIPackage(pkg);
                        default:
                            return new UWPBase(pkg);
                    }
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        /// <summary>
        /// Get Package By ByteData(byte[])  UWP Protocol
        /// </summary>
        public static byte[] GetPackage(byte[] buffer, out int rest)
        {
            return GetPackage(buffer, 0, buffer != null ? buffer.Length : 0, out rest);
        }

        /// <summary>
        /// Get Package By ByteData(byte[])  UWP Protocol
        /// </summary>
        public static byte[] GetPackage(byte[] buffer, int length, out int rest)
        {
            return GetPackage(buffer, 0, length, out rest);
        }

        /// <summary>
        /// Get Package By ByteData(byte[])  UWP Protocol
        /// </summary>
        public static byte[] GetPackage(byte[] buffer, int offset , int length, out int rest)
        {
            // rest is an absolute index into buffer, not relative to offset: -1 means nothing
            // needs keeping, otherwise bytes from rest on are to be kept for the next call.
            rest = -1;

            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            // A zero-length buffer fails this check for any offset, so the empty case below is
            // reached only for a non-empty buffer.
            if (offset < 0 || offset >= buffer.Length)
            {
                throw new ArgumentOutOfRangeException("offset");
            }
            if (length < 0 || length > buffer.Length- offset)
            {
                throw new ArgumentOutOfRangeException("length");
            }

            if (length == 0)
                return null;

            bool finded = false;
            int i = 0;
            for (i = offset; i < offset + length - 1; i++)
            {
                if (buffer[i] == PackageConstant.MagicNumHigh && buffer[i + 1] == PackageConstant.MagicNumLow)
                {
                    finded = true;
                    break;
                }
            }

            // With no full marker, a last byte equal to the high marker byte may be the first half
            // of a marker split across reads, so its index is kept in rest.
            if(!finded)//如果数据里没有aa尾部
            {
                // rest 为上一帧结束符
                if (buffer[offset + length - 1] == PackageConstant.MagicNumHigh)
                    rest = offset + length - 1;
                else
                {
                    rest = -1;
                }
                return null;
            }

            // Fewer bytes than a header lie between the marker and the end of the slice, so rest
            // points at the marker and the caller can retry with more data.
            if (length - (i - offset) < PackageConstant.HeadLength)//整个UWPBase头部未完整到达时
            {
                rest = i;
                return null;
            }
            else
            {
                // Body length is big-endian; bytes 0x01 and 0x2C give 300, so the frame needs 300
                // + HeadLength bytes from the marker.
                int len = ((buffer[i + PackageIndex.BodyLengthIndexHigh] << 8) + buffer[i + PackageIndex.BodyLengthIndexLow]);//解析后data长
                int fLen=len + PackageConstant.HeadLength;
                //整帧到达
                if (length - (i - offset) >= fLen)
                {
                    // i ：rest 为起始符
                    if (length - (i - offset) == fLen)
                        rest = -1;
                    else
                        rest = i + fLen;
                    //成功提取content
                    byte[] pkg = new byte[fLen];
                    Array.Copy(buffer, i, pkg, 0, fLen);
                    // When the checksum fails, the search restarts just past this marker, so a
                    // false marker inside data is skipped; rest then comes from that deeper call.
                    return CheckCRC(pkg)?pkg:GetPackage(buffer,i+2,length-(i-offset+2),out rest);
                }
                else // 数据未完
                {
                    rest = i;
                    return null;
                }
            }
            
        }

        /// <summary>
        /// 数据校验
        /// </summary>
        private static bool CheckCRC(byte[] package)
        {
            // The checksum field is read big-endian and accepted if it equals CRCDefault or the
            // CRC16 sum of the body bytes after the header.
            byte[] data = new byte[package.Length - PackageConstant.HeadLength];
            Array.Copy(package, PackageIndex.DataIndex, data, 0, data.Length);
            UInt16 crc = (UInt16)((package[PackageIndex.ChecksumIndexHigh] << 8) + package[PackageIndex.ChecksumIndexLow]);
            return (crc == PackageConstant.CRCDefault || crc == new CRCEntity(CRCCoding.CRC16).Sum(data));
        }

        /// <summary>
        /// build message package
        /// </summary>
        private static UWPBase BuildMessagePackage(byte[] source, SerializeType st)
        {
            // Reserved and unknown serialisation types fall back to the XML message package.
            switch (st)
            {
                case SerializeType.XML:
                    return new UWPMessagePackage(source);
                case SerializeType.JSON:
                    return new UWPMessageJsonPackage(source);
                case SerializeType.Reserved:
                default:
                    return new UWPMessagePackage(source);
            }
        }
    }
}
