/*
 * A one-byte unsigned parameter whose size is always 1, whatever size is requested.
 * ToBigEndianBytes(object) reads strings as decimal, or as hex when they start with 0x or 0X.
 * Other objects go through Convert.ToByte, and any conversion failure gives null. SetValue and
 * Equals work on the single byte at startIndex, with the same 0, −1 and 1 results as the base
 * class.
 */
using System;

namespace VALDENOR.FieldBus.HARTDD.Parser.Common
{
	/// <summary>
	/// Unsigned integer(1 Bytes) parameter type
	/// </summary>
	public class UInt8Param : Param
	{
        public Byte Value
        {
            get { return this.value; }
            set { this.value = value; }
        }

        private Byte value;

		/// <summary>
        /// Initialize
		/// </summary>
		/// <param name="name">Variable name</param>
		/// <param name="label">Variable display name</param>
		/// <param name="size">Occupies the number of bytes</param>
        public UInt8Param(String name, String label, UInt16 size, StoreType storeage)
            : base(name, label, 1, storeage)
		{
            // The size argument is ignored because the base always receives 1.
            this.value = 0;
		}

		/// <summary>
		/// UInt8Param variables converted into Big-Endian Byte
		/// </summary>
		/// <returns></returns>
        public override Byte[] ToBigEndianBytes()
        {
            Byte[] bytes = new Byte[1];
            bytes[0] = this.value;
            return bytes;
        }

        public override Byte[] ToBigEndianBytes(Object valObj)
        {
            try
            {
                byte val = 0;
                if (valObj is String)
                {
                    // The hex check happens after leading whitespace is trimmed; "0x1F" parses as
                    // 31, while "256" or "-1" overflow and return null.
                    int sType = 10;
                    String str = valObj as String;
                    if (str != null)
                    {
                        str = str.TrimStart();
                        if (str.StartsWith("0x") || str.StartsWith("0X"))
                            sType = 16;
                    }
                    val = Convert.ToByte(str, sType);
                }
                else
                    val = Convert.ToByte(valObj);

                byte[] buffer = new byte[1];
                buffer[0] = val;
                return buffer;
            }
            catch
            {
                return null;
            }
        }

		/// <summary>
		/// 
		/// </summary>
        /// <param name="bigEndianBytes">Source data bytes that are in Big-Endian order</param>
		/// <param name="startIndex"></param>
        public override Int32 SetValue(Byte[] bigEndianBytes, int startIndex)
		{
            // 数据参数非法,什么都不做
            if (bigEndianBytes == null || bigEndianBytes.Length == 0)
                return 0;

            // 数据长度非法,什么都不做
            if ((startIndex + 1) > bigEndianBytes.Length)
                return 0;

            // 数据没变
            if (Equals(bigEndianBytes, startIndex))
                return -1;

            // 修改数据
            this.value = bigEndianBytes[startIndex];
            return 1;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="bigEndianBytes"></param>
		/// <param name="startIndex"></param>
		/// <returns></returns>
        public override Boolean Equals(byte[] bigEndianBytes, int startIndex)
		{
            // 检查数据一致性
            if (bigEndianBytes == null || bigEndianBytes.Length == 0)
                return false;
            if ((startIndex + 1) > bigEndianBytes.Length)
                return false;
            // Compares just the byte at startIndex; the checks above return false for empty input
            // or an index past the end.
            if (this.Value == bigEndianBytes[startIndex])
                return true;
            return false;
		}

        public override string ToString()
        {
            // Always the plain number; this type has no lookup table.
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
