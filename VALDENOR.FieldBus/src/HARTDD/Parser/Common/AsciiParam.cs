/*
 * Holds a fixed-size text parameter and converts it to and from its byte image, one Latin-1 byte
 * per character.
 */
using System;
using System.Text;

namespace VALDENOR.FieldBus.HARTDD.Parser.Common
{
    /// <summary>
    /// A text parameter sent as one byte per character (Latin-1), padded with zero bytes to its size.
    /// </summary>
    public class AsciiParam : Param
    {
        /// <summary>
        /// Characters above U+00FF have no Latin-1 byte and become '?' under the encoding's default
        /// replacement fallback.
        /// </summary>
        private static readonly Encoding Latin1 = Encoding.GetEncoding("iso-8859-1");
        private string value = null;

        public AsciiParam(string name, string label, ushort size, StoreType storeage)
            : base(name, label, size, storeage)
        {
        }

        public string Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public override byte[] ToBigEndianBytes()
        {
            return ToBigEndianBytes(value);
        }

        public override byte[] ToBigEndianBytes(object valObj)
        {
            string x = valObj as string;
            if (x == null) return null;
            byte[] buf = new byte[Size];
            byte[] text = Latin1.GetBytes(x);
            // Longer text is cut to Size and shorter text keeps zero padding: Size 8 with "PT100"
            // gives five letters then three zero bytes.
            Array.Copy(text, buf, Math.Min(text.Length, buf.Length));
            return buf;
        }

        public override int SetValue(byte[] bigEndianBytes, int startIndex)
        {
            // Returns 0 for a null or too short buffer, -1 when Equals matches the held bytes, and
            // 1 after decoding.
            if (bigEndianBytes == null || startIndex + Size > bigEndianBytes.Length) return 0;
            if (this.Equals(bigEndianBytes, startIndex)) return -1;
            // Trailing zeros and spaces are trimmed, so the padded "PT100" reads back as "PT100".
            value = Latin1.GetString(bigEndianBytes, startIndex, Size).TrimEnd('\0', ' ');
            return 1;
        }

        public override string ToString()
        {
            return value;
        }

        public override string ToString(string format)
        {
            return value;
        }

        public override string ToString(string format, IFormatProvider formatProvider)
        {
            return value;
        }
    }
}
