using System;
using System.Collections.Generic;

namespace VALDENOR.FieldBus.HARTDD.Parser.Common
{
    /// <summary>
    /// An enumeration whose table labels single bits; the value may hold several at once.
    /// </summary>
    public class BitEnumParam : EnumParam
    {
        public BitEnumParam(string name, string label, ushort size, StoreType storeage)
            : base(name, label, size, storeage)
        {
        }

        /// <summary>
        /// The labels of the set bits, joined by ", "; without any, the number.
        /// </summary>
        public override string ToString()
        {
            if (tables != null)
            {
                List<string> labels = new List<string>();
                foreach (KeyValuePair<UInt32, String> kvp in tables)
                {
                    if (kvp.Key != 0 && (Value & kvp.Key) == kvp.Key)
                        labels.Add(kvp.Value);
                }
                if (labels.Count > 0)
                    return string.Join(", ", labels.ToArray());
            }
            return base.ToString();
        }
    }
}
