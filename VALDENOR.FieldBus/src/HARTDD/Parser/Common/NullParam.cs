/*
 * A placeholder Param used for response-code entries that holds no data: serializing gives null,
 * every ToString overload gives an empty string, and SetValue reports one without reading
 * anything.
 */
using System;
using VALDENOR.FieldBus.HARTDD.Parser.Common;

namespace VALDENOR.FieldBus.HARTDD.Parser.Common
{
    /// <summary>
    /// NullParam only for RESPONSE_CODES
    /// </summary>
    public class NullParam : Param
    {
        #region Constructor

        /// <summary>
        /// The size argument is ignored, and the base always receives a size of 1.
        /// </summary>
        public NullParam(string name, string label, ushort size, StoreType storeage)
            : base(name, label, 1, storeage)
        {
            // set the init value of i to "0".
            this.i = 0;
        }

        #endregion // Constructor

        #region Param

        /// <summary>
        /// Returns null rather than an empty array, so callers must handle a null result.
        /// </summary>
        public override byte[] ToBigEndianBytes()
        {
            return null;
        }

        public override byte[] ToBigEndianBytes(object valObj)
        {
            return null;
        }

        /// <summary>
        /// it's null method.
        /// always 1.
        /// </summary>
        /// <param name="bigEndianBytes"></param>
        /// <param name="startIndex"></param>
        /// <returns></returns>
        public override int SetValue(byte[] bigEndianBytes, int startIndex)
        {
            // Returns 1 without touching bigEndianBytes or startIndex, even when the array is null
            // or empty.
            return 1;
        }

        public override string ToString()
        {
            return string.Empty;
        }

        public override string ToString(string format)
        {
            return string.Empty;
        }

        public override string ToString(string format, IFormatProvider formatProvider)
        {
            return string.Empty;
        }

        #endregion // Param
    }
}
