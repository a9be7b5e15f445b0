/*
 * Defines parameter types that move a value to and from big-endian wire bytes: a 4-byte float, a
 * 3-byte day/month/year date and an opaque byte block. It also defines a menu tree node.
 * ToBigEndianBytes serializes either the current value or a supplied object and returns null when
 * conversion fails. The float and date SetValue methods return 0 for missing or short input, -1
 * when Equals reports the bytes match the current value, and 1 after storing. HartMenu keeps a
 * name, label, type and child list, with case-insensitive child lookup by name.
 */
using System;
using System.Collections.Generic;
using System.Text;
using VALDENOR.FieldBus.HARTDD.Parser.Common;

namespace VALDENOR.FieldBus.HARTDD.Parser.Common
{
    // 单精度浮点型参数
    public class SingleParam : Param
    {
        /// <summary>
        /// Holds NaN until a value is set or decoded.
        /// </summary>
        private float value;

        public float Value
        {
            get { return value; }
            set { this.value = value; }
        }

        /// <summary>
        /// The size argument is ignored; the base always receives 4. Resolution 6 is the total
        /// digit budget that ToString() spreads between the integer part and the fraction.
        /// </summary>
        public SingleParam(string name, string label, ushort size, StoreType storeage)
            : base(name, label, 4, storeage)
        {
            this.value = float.NaN;
            this.Resolution = 6;
        }

        public override byte[] ToBigEndianBytes()
        {
            // BitConverter follows host order, so reversing on a little-endian host gives IEEE 754
            // big-endian bytes, e.g. 3.1415927 becomes 40 49 0F DB.
            byte[] vb = BitConverter.GetBytes(value);
            Array.Reverse(vb);
            return vb;
        }

        /// <summary>
        /// Strings go through Convert.ToSingle with the current culture. Any parse or conversion
        /// failure returns null instead of throwing.
        /// </summary>
        public override byte[] ToBigEndianBytes(object valObj)
        {
            try
            {
                float val = 0f;
                if (valObj is string)
                {
                    string valstr = valObj as string;
                    if (valstr == null)
                    {
                        return null;
                    }

                    val = Convert.ToSingle(valstr);
                }
                else
                {
                    val = Convert.ToSingle(valObj);
                }
                byte[] vb = BitConverter.GetBytes(val);
                Array.Reverse(vb);
                return vb;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public override int SetValue(byte[] bigEndianBytes, int startIndex)
        {
            if (bigEndianBytes == null || bigEndianBytes.Length == 0)
                return 0;

            if (startIndex + 4 > bigEndianBytes.Length)
                return 0;

            // -1 tells the caller the bytes at startIndex already match, so the stored value is
            // left alone.
            if (this.Equals(bigEndianBytes, startIndex))
                return -1;

            // The wire order is reversed for BitConverter, so 40 49 0F DB decodes to about
            // 3.1415927.
            byte[] valueBytes = new byte[4] 
                { bigEndianBytes[startIndex + 3],
                    bigEndianBytes[startIndex + 2],
                    bigEndianBytes[startIndex + 1],
                    bigEndianBytes[startIndex]};
            this.value = BitConverter.ToSingle(valueBytes, 0);
            return 1;
        }

        public override string ToString()
        {
            // If Integerbits reports 3 digits for 123.456, fractionlen is 6 - 3 = 3 and the format
            // is F3, giving "123.456". With 6 or more integer digits the format is F0.
            int integerlen = Param.Integerbits((long)this.value);
            int fractionlen = 0;
            if (integerlen < Resolution)
                fractionlen = Resolution - integerlen;
            if (Resolution > 0)
                return this.value.ToString(string.Format("F{0}", fractionlen));
            else
                return this.value.ToString();
        }

        public override string ToString(string format)
        {
            return this.value.ToString(format);
        }

        public override string ToString(string format, IFormatProvider formatProvider)
        {
            return this.value.ToString(format, formatProvider);
        }
    }

    // 日期型参数
    public class DateParam : Param
    {
        private DateTime date;

        public DateTime Date
        {
            get { return date; }
            set { date = value; }
        }

        public DateParam(string name, string label, ushort size, StoreType storeage)
            : base(name, label, 3, storeage)
        {
            // Defaults to the zero point of the wire format, which encodes as 01 01 00.
            this.date = new DateTime(1900, 1, 1);
        }

        public override byte[] ToBigEndianBytes()
        {

            // The layout is day, month, then the year minus 1900 in one byte; day 15, month 3,
            // year offset 124 gives 0F 03 7C.
            return new byte[3] { (byte)this.Date.Day, (byte)this.Date.Month, (byte)(this.Date.Year - 1900) };
        }

        /// <summary>
        /// Accepts a DateTime, or a string parsed by DateTime.Parse under the current culture.
        /// Other types and parse failures return null.
        /// </summary>
        public override byte[] ToBigEndianBytes(object valObj)
        {
            try
            {
                if (valObj is DateTime)
                {
                    DateTime date = (DateTime)valObj;
                    return new byte[3] { (byte)date.Day, (byte)date.Month, (byte)(date.Year - 1900) };
                }
                else if (valObj is string)
                {
                    string valstr = valObj as string;
                    DateTime date = DateTime.Parse(valstr);
                    return new byte[3] { (byte)date.Day, (byte)date.Month, (byte)(date.Year - 1900) };
                }
            }
            catch
            {
            }
            return null;
        }

        public override int SetValue(byte[] bigEndianBytes, int startIndex)
        {
            if (bigEndianBytes == null || bigEndianBytes.Length == 0)
                return 0;

            if (startIndex + this.Size > bigEndianBytes.Length)
                return 0;

            if (this.Equals(bigEndianBytes, startIndex))
            {
                return -1;
            }
            else
            {
                try
                {
                    // Bytes that form no valid date, such as month 0, make the constructor throw.
                    // The catch then resets to the default date, and the method still reports 1.
                    this.date = new DateTime(bigEndianBytes[startIndex + 2] + 1900, bigEndianBytes[startIndex + 1], bigEndianBytes[startIndex]);
                }
                catch
                {
                    this.date = new DateTime(1900, 1, 1);
                }
                return 1;
            }
        }

        /// <summary>
        /// Compares only day, month and year, so any time-of-day part of the stored date is
        /// ignored.
        /// </summary>
        public override bool Equals(byte[] bigEndianBytes, int startIndex)
        {
            if (bigEndianBytes == null || bigEndianBytes.Length == 0)
                return false;

            if (startIndex + this.Size > bigEndianBytes.Length)
                return false;

            int year = bigEndianBytes[startIndex + 2] + 1900;
            int month = bigEndianBytes[startIndex + 1];
            int day = bigEndianBytes[startIndex];
            if (this.date.Year == year && this.date.Month == month && this.date.Day == day)
                return true;
            else
                return false;
        }

        public override string ToString()
        {
            // "d" is the current culture's short date pattern.
            return this.date.ToString("d");
        }

        public override string ToString(string format)
        {
            return this.date.ToString(format);
        }

        public override string ToString(string format, IFormatProvider formatProvider)
        {
            return this.date.ToString(format, formatProvider);
        }
    }

    // 菜单
    public class HartMenu
    {
        #region Dispose Method
        /// <summary>
        /// No resources are held; Dispose only sets the flag and stops the finalizer from running
        /// again.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~HartMenu()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (this.isDisposed)
                return;

            if (disposing)
            {
            }

            this.isDisposed = true;
        }
        private bool isDisposed = false;
        #endregion

        private string name = string.Empty;
        private string label;
        private MenuType menuType = MenuType.Menu;
        /// <summary>
        /// Stays 0 unless set from within this assembly.
        /// </summary>
        private ushort commandNumber;
        /// <summary>
        /// With the four-argument constructor, the caller's list object is stored as given,
        /// possibly null, which is why the finders check for null.
        /// </summary>
        private List<HartMenu> childMenuList = new List<HartMenu>();
        /// <summary>
        /// A free slot for callers; nothing here reads it.
        /// </summary>
        private object tag = null;
        public HartMenu(string name, string label, MenuType menuType)
        {
            this.name = name;
            this.label = label;
            this.menuType = menuType;
        }

        public HartMenu(string name, string label, MenuType menuType, List<HartMenu> childItems)
        {
            this.name = name;
            this.label = label;
            this.menuType = menuType;
            this.childMenuList = childItems;
        }

        public string Label
        {
            get { return this.label; }
        }

        public string Name
        {
            get { return this.name; }
        }

        public MenuType MenuType
        {
            get { return this.menuType; }
        }

        public ushort CommandNumber
        {
            get { return commandNumber; }
            internal set { commandNumber = value; }
        }

        public List<HartMenu> ChildMenuList
        {
            get { return this.childMenuList; }
        }

        public Object Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        /// <summary>
        /// Returns the first child whose name matches the trimmed name, ignoring case under the
        /// current culture. A null menu or child list gives null, and a null name throws once there
        /// is a child to compare.
        /// </summary>
        public static HartMenu FindChildMenu(String name, HartMenu menu)
        {
            if (menu == null || menu.childMenuList == null)
                return null;

            foreach (HartMenu m in menu.childMenuList)
            {
                if (m.name.Equals(name.Trim(), StringComparison.CurrentCultureIgnoreCase))
                {
                    return m;
                }
            }

            return null;
        }

        /// <summary>
        /// Uses the same matching as FindChildMenu but returns the position, or -1 when none
        /// matches.
        /// </summary>
        public static int FindChildMenuIndex(String name, HartMenu menu)
        {
            if (menu == null || menu.childMenuList == null)
                return -1;

            int i = 0;
            foreach (HartMenu m in menu.childMenuList)
            {
                if (m.name.Equals(name.Trim(), StringComparison.CurrentCultureIgnoreCase))
                {
                    return i;
                }
                i++;
            }
            return -1;
        }

        /// <summary>
        /// The clone shares the same child list object, so changes to the children show in both
        /// nodes. Tag and CommandNumber are not carried over.
        /// </summary>
        public HartMenu Clone()
        {
            HartMenu clone = new HartMenu(this.Name, this.Label, this.menuType, this.childMenuList);
            return clone;
        }

        /// <summary>
        /// The format is ignored, and the label is returned.
        /// </summary>
        public string ToString(string format)
        {
            return this.label;
        }
    }

    // 信息参数类
    public class InfoParam : Param
    {
        /// <summary>
        /// Null until assigned through Data; the class itself never fills it.
        /// </summary>
        private byte[] data;

        public byte[] Data
        {
            get { return data; }
            set { data = value; }
        }

        /// <summary>
        /// Has no name, uses the label "Info" and local storage; size is passed to the base
        /// unchanged.
        /// </summary>
        public InfoParam(ushort size)
            : base(null, "Info", size, StoreType.Local)
        {
            data = null;
        }

        public override byte[] ToBigEndianBytes()
        {
            return data;
        }

        /// <summary>
        /// valObj is ignored, and the stored array itself is returned.
        /// </summary>
        public override byte[] ToBigEndianBytes(object valObj)
        {
            return data;
        }

        public override int SetValue(byte[] bigEndianBytes, int startIndex)
        {
            // Reads no bytes and always reports 1.
            return 1;
        }

        public override string ToString()
        {
            // Produces hyphen-separated hex such as "01-AB"; BitConverter.ToString throws when
            // data is still null.
            return BitConverter.ToString(this.data);
        }

        public override string ToString(string format)
        {
            return BitConverter.ToString(this.data);
        }

        public override string ToString(string format, IFormatProvider formatProvider)
        {
            return BitConverter.ToString(this.data);
        }
    }
}
