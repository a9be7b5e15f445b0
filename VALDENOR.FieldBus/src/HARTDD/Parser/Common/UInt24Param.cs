/*
 * Holds a 3-byte unsigned integer and converts it to and from its big-endian byte image, parsing
 * decimal or hex text.
 */
using System;

namespace VALDENOR.FieldBus.HARTDD.Parser.Common
{
    /// <summary>
    /// A 3-byte unsigned integer parameter (such as a device ID).
    /// </summary>
    public class UInt24Param : Param
    {
        private uint value;

        /// <summary>
        /// Size is always 3, whatever size is passed.
        /// </summary>
        public UInt24Param(string name, string label, ushort size, StoreType storeage)
            : base(name, label, 3, storeage)
        {
        }

        public uint Value
        {
            get { return value; }
        }

        public override byte[] ToBigEndianBytes()
        {
            // value is only set from three bytes in SetValue, so it never exceeds 0xFFFFFF and
            // dropping the top byte loses nothing.
            return new byte[] { (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }

        /// <summary>
        /// A string may be decimal or "0x" hex; a value above 0xFFFFFF or bad text gives null.
        /// </summary>
        public override byte[] ToBigEndianBytes(object valObj)
        {
            try
            {
                uint v;
                string s = valObj as string;
                if (s != null)
                {
                    s = s.Trim();
                    // Convert.ToUInt32 with base 16 accepts the 0x prefix, so "0x1A2B3C" and
                    // "1715004" both give 1A 2B 3C. Negative or malformed text throws, and the
                    // catch returns null.
                    v = (s.StartsWith("0x") || s.StartsWith("0X")) ? Convert.ToUInt32(s, 16) : Convert.ToUInt32(s, 10);
                }
                else
                    v = Convert.ToUInt32(valObj);
                // 16777216 (0x1000000) is refused because it cannot fit in three bytes; this
                // overload never changes value.
                if (v > 0xFFFFFF) return null;
                return new byte[] { (byte)(v >> 16), (byte)(v >> 8), (byte)v };
            }
            catch
            {
                return null;
            }
        }

        public override int SetValue(byte[] bigEndianBytes, int startIndex)
        {
            // Returns 0 for a null or short buffer, -1 when Equals matches the held bytes, and 1
            // after reading three bytes most significant first.
            if (bigEndianBytes == null || startIndex + 3 > bigEndianBytes.Length) return 0;
            if (this.Equals(bigEndianBytes, startIndex)) return -1;
            value = (uint)((bigEndianBytes[startIndex] << 16) | (bigEndianBytes[startIndex + 1] << 8) | bigEndianBytes[startIndex + 2]);
            return 1;
        }

        public override string ToString()
        {
            return value.ToString();
        }

        public override string ToString(string format)
        {
            return value.ToString(format);
        }

        public override string ToString(string format, IFormatProvider formatProvider)
        {
            return value.ToString(format, formatProvider);
        }
    }
}
