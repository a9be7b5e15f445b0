/*
 * Holds a 4-byte unsigned HART time counted in 1/32 ms and converts it between big-endian bytes,
 * milliseconds and TimeSpan text.
 */
using System;

namespace VALDENOR.FieldBus.HARTDD.Parser.Common
{
    /// <summary>
    /// A HART time: 4 bytes, unsigned, counting 1/32 ms.
    /// </summary>
    public class TimeParam : Param
    {
        private uint value;

        /// <summary>
        /// The size argument is ignored; the parameter is always 4 bytes.
        /// </summary>
        public TimeParam(string name, string label, ushort size, StoreType storeage)
            : base(name, label, 4, storeage)
        {
        }

        public double Millisecond
        {
            // 32000 counts give 1000 ms.
            get { return value / 32.0; }
        }

        public override byte[] ToBigEndianBytes()
        {
            return ToBytes(value);
        }

        /// <summary>
        /// Takes a TimeSpan or a raw count of 1/32 ms; anything else gives null.
        /// </summary>
        public override byte[] ToBigEndianBytes(object valObj)
        {
            try
            {
                if (valObj is TimeSpan)
                    return ToBytes((uint)Math.Round(((TimeSpan)valObj).TotalMilliseconds * 32));
                return ToBytes(Convert.ToUInt32(valObj));
            }
            catch
            {
                return null;
            }
        }

        private static byte[] ToBytes(uint v)
        {
            byte[] b = BitConverter.GetBytes(v);
            // Reversing puts the most significant byte first on a little-endian machine.
            Array.Reverse(b);
            return b;
        }

        public override int SetValue(byte[] bigEndianBytes, int startIndex)
        {
            if (bigEndianBytes == null || startIndex + 4 > bigEndianBytes.Length) return 0;
            if (this.Equals(bigEndianBytes, startIndex)) return -1;
            // Shifting a high byte by 24 may give a negative int, but the cast to uint keeps the
            // same bits.
            value = (uint)((bigEndianBytes[startIndex] << 24) | (bigEndianBytes[startIndex + 1] << 16)
                | (bigEndianBytes[startIndex + 2] << 8) | bigEndianBytes[startIndex + 3]);
            return 1;
        }

        public override string ToString()
        {
            // 48000 counts show as 00:00:01.5000000; the format overloads below ignore their
            // arguments.
            return TimeSpan.FromMilliseconds(Millisecond).ToString();
        }

        public override string ToString(string format)
        {
            return ToString();
        }

        public override string ToString(string format, IFormatProvider formatProvider)
        {
            return ToString();
        }
    }
}
