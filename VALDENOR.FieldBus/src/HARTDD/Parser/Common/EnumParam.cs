/*
 * An unsigned parameter of 1 to 4 bytes, with an optional table mapping values to display text.
 * Its value goes to and from big-endian byte arrays exactly Size bytes long, keeping the low-order
 * bytes. SetValue reports invalid input, no change or an update as 0, −1 or 1. Each ToString form
 * returns the table text for the current value when there is one, and otherwise formats the
 * number.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace VALDENOR.FieldBus.HARTDD.Parser.Common
{
    /// <summary>
    /// Enum Parameter
    /// </summary>
    public class EnumParam : Param
    {
        /// <summary>
        /// Null until set internally; the indexer and every ToString form treat null as "no text".
        /// </summary>
        protected Dictionary<UInt32, String> tables = null;

        public virtual Dictionary<UInt32, String> Tables
        {
            get { return tables; }
            internal set { tables = value; }
        }

        public virtual String this[UInt32 key]
        {
            get
            {
                if (tables != null && tables.ContainsKey(key))
                {
                    return tables[key];
                }
                return null;
            }
        }

        /// <summary>
        /// 参数的值
        /// </summary>
        /// <returns></returns>
        public UInt32 Value
        {
            get { return this.value; }
            set { this.value = value; }
        }

        /// <summary>
        /// The default of 1 is replaced in the constructor by the requested size, capped at 4; for
        /// example, a size of 6 becomes 4.
        /// </summary>
        private UInt16 size = 1;//Byte

        public override UInt16 Size
        {
            get { return size; }
        }

        private UInt32 value;

        public EnumParam(String name, String label, UInt16 size, StoreType storeage)
            : base(name, label, size, storeage)
        {
            this.size = size;
            // The cap keeps every Size-byte copy inside the 4 bytes of a UInt32.
            if (this.size > 4)
                this.size = 4;
        }

        /// <summary>
        /// 返回一个Big Endian序的字节数值
        /// </summary>
        /// <returns></returns>
        public override Byte[] ToBigEndianBytes()
        {
            // Value 0x00012345 with Size 2 reverses to {00, 01, 23, 45}, and the last two bytes
            // are copied, giving {0x23, 0x45}. Higher bytes are dropped without warning.
            Byte[] allBytes = BitConverter.GetBytes(value); // Little Endian
            Array.Reverse(allBytes); // Access the value to convert to Big Endian

            Byte[] bigEndianBytes = new Byte[(int)Size];
            Array.Copy(allBytes, allBytes.Length - bigEndianBytes.Length, bigEndianBytes, 0, bigEndianBytes.Length);
            return bigEndianBytes;
        }

		/// <summary>
		/// 给将枚举参数设置为输入的枚举值
		/// 注意:这里没有验证,调用者应该确保枚举值是有效的!
		/// </summary>
		/// <param name="valObj"></param>
		/// <returns></returns>
        public override Byte[] ToBigEndianBytes(object valObj)
		{
            try
            {
                // Negative, non-numeric or too-large input makes Convert.ToUInt32 throw, which the
                // catch turns into null. An accepted value is still cut to its low Size bytes.
                UInt32 val = Convert.ToUInt32(valObj);

                Byte[] allBytes = BitConverter.GetBytes(val); // Little Endian
                Array.Reverse(allBytes); // 将访问的值转换成Big Endian格式

                Byte[] bigEndianBytes = new Byte[(int)Size];
                Array.Copy(allBytes, allBytes.Length - bigEndianBytes.Length,
                           bigEndianBytes, 0, bigEndianBytes.Length);
                return bigEndianBytes;
            }
            catch
            {
                return null;
            }
		}

        public override int SetValue(byte[] bigEndianBytes, int startIndex)
        {
            // 数据参数非法,什么都不做
            if (bigEndianBytes == null || bigEndianBytes.Length == 0)
                return 0;

            // 数据长度非法,什么都不做
            if ((startIndex + this.Size) > bigEndianBytes.Length)
                return 0;

            // 数据没变
            if (this.Equals(bigEndianBytes, startIndex))
                return -1;

            // 修改数据
            byte[] oldBuf = new byte[4];
            // Right-aligns the Size bytes in a 4-byte buffer and reverses it for BitConverter. For
            // example, {0x01, 0x02} with Size 2 becomes {0,0,1,2}, then {2,1,0,0}, which reads as
            // 0x0102 = 258.
            Array.Copy(bigEndianBytes, startIndex, oldBuf, 4 - Size, Size);
            Array.Reverse(oldBuf);
            this.value = BitConverter.ToUInt32(oldBuf, 0);
            return 1;
        }

		/// <summary>
		/// 将参数以字符串显示(对枚举而言实际上是查表的过程)
		/// </summary>
		public override String ToString()
		{
            // Table text is preferred; a value missing from the table, or a null table, falls back
            // to the plain number.
            string str = this[Value];
            if (str != null)
                return str;
            return this.Value.ToString();
		}

        public override string ToString(string format)
        {
            string str = this[Value];
            if (str != null)
                return str;
            return this.Value.ToString(format);
        }

        public override string ToString(string format, IFormatProvider formatProvider)
        {
            string str = this[Value];
            if (str != null)
                return str;
            return this.Value.ToString(format, formatProvider);
        }
    }
}
