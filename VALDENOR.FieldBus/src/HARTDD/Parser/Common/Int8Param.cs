/*
 * Holds a one-byte signed parameter and converts between its SByte value and a single raw byte for
 * Param's big-endian byte-array interface. Values come in as raw bytes through SetValue or as user
 * input through ToBigEndianBytes(Object), and go out as a byte array or as formatted text.
 */
using VALDENOR.FieldBus.HARTDD.Parser.Common;
using System;

namespace VALDENOR.FieldBus.HARTDD.Parser.Common
{
    public class Int8Param : Param
    {
        /// <summary>
        /// The size argument is ignored, and the base always receives 1.
        /// </summary>
        public Int8Param(String name, String label, UInt16 size, StoreType storeage)
            : base(name, label, 1, storeage)
        {
            value = 0;
        }

        /// <summary>
        /// The cast keeps the two's-complement bit pattern, so -1 becomes 0xFF and -128 becomes
        /// 0x80.
        /// </summary>
        public override byte[] ToBigEndianBytes()
        {
            return new Byte[] { (Byte)value };
        }

        public override Byte[] ToBigEndianBytes(Object valObj)
        {
            SByte v = 0;
            try
            {
                // After leading whitespace is trimmed, a 0x or 0X prefix selects hex, which
                // Convert reads as two's complement, so "0xFF" gives -1. Other strings are parsed
                // as decimal within -128..127. Any parse or range failure returns null instead of
                // throwing.
                if (valObj is String)
                {
                    int fromBase = 10;
                    String valStr = valObj as String;
                    if (valStr != null)
                    {
                        valStr = valStr.TrimStart();
                        if (valStr.StartsWith("0x") || valStr.StartsWith("0X"))
                            fromBase = 16;
                    }

                    v = Convert.ToSByte(valStr, fromBase);
                }
                else
                {
                    v = Convert.ToSByte(valObj);
                }

                return new Byte[] { (Byte)v };
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the number of bytes consumed: 1 after decoding, 0 when no byte exists at
        /// startIndex, and -1 when the Equals check holds, with value left unchanged.
        /// </summary>
        public override Int32 SetValue(Byte[] bigEndianBytes, Int32 startIndex)
        {
            if (bigEndianBytes == null || bigEndianBytes.Length == 0)
                return 0;
            if (startIndex + 1 > bigEndianBytes.Length)
                return 0;
            if (Equals(bigEndianBytes, startIndex))
                return -1;
            // Bytes above 127 are mapped by subtracting 0x100, so 0xFE gives 254 - 256 = -2.
            if (bigEndianBytes[startIndex] <= 127)
                value = (SByte)bigEndianBytes[startIndex];
            else
                value = (SByte)(bigEndianBytes[startIndex] - 0x100);

            return 1;
        }

        public override String ToString()
        {
            return value.ToString();
        }

        /// <summary>
        /// Formats the SByte itself, so "X2" on -1 gives "FF".
        /// </summary>
        public override String ToString(String format)
        {
            return value.ToString(format);
        }

        #region IFormattable 成员

        public override String ToString(String format, IFormatProvider formatProvider)
        {
            return value.ToString(format, formatProvider);
        }

        #endregion

        public SByte Value
        {
            get { return value; }
            set { this.value = value; }
        }

        private SByte value;
    }
}
