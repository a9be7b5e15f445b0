using System;
using System.Collections.Generic;

namespace VALDENOR.FieldBus.HARTDD.Parser.Common
{
    /// <summary>
    /// A parameter whose value is a property of the device object, not bytes on the bus. Its read
    /// and write commands are HARTPropertyCommand, which get and set the property of the same name.
    /// </summary>
    public class PropertyParam : Param
    {
        private object value;

        public PropertyParam(string name, string label, ushort size, StoreType storeage)
            : base(name, label, size, storeage)
        {
        }

        public object Value
        {
            get { return value; }
        }

        public override int SetValue(object value)
        {
            this.value = value;
            return 1;
        }

        /// <summary>
        /// A property has no byte image; the value set through SetValue(object) stands.
        /// </summary>
        public override int SetValue(byte[] bigEndianBytes, int startIndex)
        {
            return value != null ? 1 : 0;
        }

        public override byte[] ToBigEndianBytes()
        {
            return null;
        }

        public override byte[] ToBigEndianBytes(object valObj)
        {
            return null;
        }

        public override string ToString()
        {
            return value == null ? string.Empty : value.ToString();
        }

        public override string ToString(string format)
        {
            return ToString(format, null);
        }

        public override string ToString(string format, IFormatProvider formatProvider)
        {
            IFormattable f = value as IFormattable;
            if (f != null)
                return f.ToString(format, formatProvider);
            return ToString();
        }
    }

    /// <summary>
    /// A property parameter whose value is one of a table of labelled codes.
    /// </summary>
    public class PropertyEnumParam : PropertyParam
    {
        private Dictionary<UInt32, String> tables = null;

        public PropertyEnumParam(string name, string label, ushort size, StoreType storeage)
            : base(name, label, size, storeage)
        {
        }

        public Dictionary<UInt32, String> Tables
        {
            get { return tables; }
            internal set { tables = value; }
        }

        public override string ToString()
        {
            if (Value != null && tables != null)
            {
                try
                {
                    string label;
                    if (tables.TryGetValue(Convert.ToUInt32(Value), out label))
                        return label;
                }
                catch
                {
                }
            }
            return base.ToString();
        }
    }
}
