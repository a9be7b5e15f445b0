/*
 * Keeps a text parameter that travels in packed-ASCII form. ToBigEndianBytes encodes the string
 * with PackedASCII.Encode, and SetValue decodes RealSize bytes from a received buffer back into
 * the string that every ToString overload returns.
 */
using System;
using System.Text;
using VALDENOR.FieldBus.HARTDD.Parser.Xml;

namespace VALDENOR.FieldBus.HARTDD.Parser.Common
{
    /// <summary>
    /// 表示一个压缩编码参数
    /// </summary>
    public class PAsciiParam : Param
    {
        private string value = null;
        private object realValue;

        public string Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public override ushort RealSize
        {
            // i is rounded up to a multiple of four and three quarters of that is taken; e.g. for
            // i = 8, ((8 + 3) / 4) * 3 = 2 * 3 = 6 bytes.
            get { return (ushort)(((i + 3) / 4) * 3); }
        }

        /// <summary>
        /// 获取或设置一个对象，该对象表示Param的最终（真实）值，如（100L）
        /// </summary>
        public override object RealValue
        {
            get { return realValue; }
            set { realValue = value; }
        }

        public PAsciiParam(string name, string label, ushort size, StoreType storeage) : base(name, label, size, storeage) { }

        public override byte[] ToBigEndianBytes()
        {
            // Null or empty text yields null, not an empty array.
            if (string.IsNullOrEmpty(value)) return null;
            return PackedASCII.Encode(value, i);
        }

        public override byte[] ToBigEndianBytes(object valObj)
        {
            string x = valObj as string;
            if (string.IsNullOrEmpty(x)) return null;
            // Only realValue is updated; the string returned by Value and ToString stays as it
            // was.
            realValue = valObj;
            return PackedASCII.Encode(x, i);
        }

        public override int SetValue(byte[] bigEndianBytes, int startIndex)
        {
            // Returning 0 means nothing was read: no bytes, a start past the end, or a failed
            // decode.
            if (bigEndianBytes == null || bigEndianBytes.Length == 0) return 0;
            if (startIndex >= bigEndianBytes.Length) return 0;

            // When Equals reports the bytes at startIndex as matching, -1 is returned and nothing
            // is decoded.
            if (this.Equals(bigEndianBytes, startIndex)) return -1;

            byte[] decodedBytes = PackedASCII.Decode(bigEndianBytes, startIndex, this.RealSize);
            if (decodedBytes == null)
                return 0;
            value = new string((new System.Text.ASCIIEncoding()).GetChars(decodedBytes));
            // Returning 1 signals that the stored string was replaced.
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
