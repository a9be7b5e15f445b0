/*
 * Converts numbers to and from byte arrays in a chosen byte order by wrapping BitConverter. Each
 * GetBytes overload takes BitConverter's bytes and, when big-endian output is asked for, passes
 * them through ByteReverse. Each reader either reads the field where it lies or first copies it
 * reversed into a new array and reads that from index 0. The class keeps no state.
 */
namespace SelreFen.Conversion {
    using System;
    using System.Text;

    public class IBitConverter {

        /// <summary>
        /// Returns a new array holding value[startIndex .. startIndex+size-1] in reverse order and
        /// leaves value unchanged; size 0 gives an empty array, and a range past the end of value
        /// throws IndexOutOfRangeException inside the loop.
        /// </summary>
        public static byte[] ByteReverse(byte[] value, int startIndex, int size) {
            byte[] data = new byte[size];
            int startIndexOf_Data = 0;
            // i walks the source field from its last byte down to startIndex while
            // startIndexOf_Data fills data from 0 upward, e.g. value {A,B,C,D,E}, startIndex 1,
            // size 3 gives {D,C,B}.
            for (int i = startIndex + size - 1; i >= startIndex; i--) {
                data[startIndexOf_Data] = value[i];
                startIndexOf_Data++;
            }
            return data;
        }

        #region GetBytes
        /// <summary>
        /// BitConverter.GetBytes returns bytes in the host's order; true hands them back as they
        /// are, false reverses all 8 of them.
        /// </summary>
        public static Byte[] GetBytes(double value, bool isLittleEndian) {
            byte[] t = BitConverter.GetBytes(value);
            if (isLittleEndian) {
                return t;
            } else {
                return IBitConverter.ByteReverse(t, 0, 8);
            }            
        }

        public static Byte[] GetBytes(float value, bool isLittleEndian) {
            byte[] t = BitConverter.GetBytes(value);
            if (isLittleEndian) {
                return t;
            } else {
                return IBitConverter.ByteReverse(t, 0, 4);
            }            
        }

        /// <summary>
        /// Example: 0x01020304 with isLittleEndian false comes from BitConverter as 04 03 02 01 on
        /// a little-endian host and is returned as 01 02 03 04.
        /// </summary>
        public static Byte[] GetBytes( Int32 value, bool isLittleEndian) {
            byte[] t = BitConverter.GetBytes(value);
            if (isLittleEndian) {
                return t;
            } else {
                return IBitConverter.ByteReverse(t, 0, 4);
            }
        }

        public static Byte[] GetBytes(Int64 value, bool isLittleEndian) {
            byte[] t = BitConverter.GetBytes(value);
            if (isLittleEndian) {
                return t;
            } else {
                return IBitConverter.ByteReverse(t, 0, 8);
            }
        }

        public static Byte[] GetBytes(Int16 value, bool isLittleEndian) {
            byte[] t = BitConverter.GetBytes(value);
            if (isLittleEndian) {
                return t;
            } else {
                return IBitConverter.ByteReverse(t, 0, 2);
            }
        }

        public static Byte[] GetBytes(UInt32 value, bool isLittleEndian) {
            byte[] t = BitConverter.GetBytes(value);
            if (isLittleEndian) {
                return t;
            } else {
                return IBitConverter.ByteReverse(t, 0, 4);
            }
        }

        public static Byte[] GetBytes(UInt64 value, bool isLittleEndian) {
            byte[] t = BitConverter.GetBytes(value);
            if (isLittleEndian) {
                return t;
            } else {
                return IBitConverter.ByteReverse(t, 0, 8);
            }
        }

        public static Byte[] GetBytes(UInt16 value, bool isLittleEndian) {
            byte[] t = BitConverter.GetBytes(value);
            if (isLittleEndian) {
                return t;
            } else {
                return IBitConverter.ByteReverse(t, 0, 2);
            }
        }
        #endregion

        #region ToSingle
        /// <summary>
        /// The reversed path needs 4 bytes from startIndex and reads the reversed copy at index 0;
        /// the direct path leaves range checks to BitConverter, which throws when fewer than 4
        /// bytes remain.
        /// </summary>
        public static float ToSingle(byte[] value, int startIndex, bool isLittleEndian) {
            if (isLittleEndian) {
                return BitConverter.ToSingle(value, startIndex);
            } else {
                return BitConverter.ToSingle(IBitConverter.ByteReverse(value, startIndex, 4), 0);
            }            
        }

        public static double ToDouble(byte[] value, int startIndex, bool isLittleEndian) {
            if (isLittleEndian) {
                return BitConverter.ToDouble(value, startIndex);
            } else {
                return BitConverter.ToDouble(IBitConverter.ByteReverse(value, startIndex, 8), 0);
            }            
        }

        public static short ToInt16(byte[] value, int startIndex, bool isLittleEndian) {
            if (isLittleEndian) {
                return BitConverter.ToInt16(value, startIndex);
            } else {
                return BitConverter.ToInt16(IBitConverter.ByteReverse(value, startIndex, 2), 0);
            }
        }

        /// <summary>
        /// Example: bytes 00 00 01 00 at startIndex 0 with isLittleEndian false are reversed to 00
        /// 01 00 00, which BitConverter reads as 256 on a little-endian host.
        /// </summary>
        public static int ToInt32(byte[] value, int startIndex, bool isLittleEndian) {
            if (isLittleEndian) {
                return BitConverter.ToInt32(value, startIndex);
            } else {
                return BitConverter.ToInt32(IBitConverter.ByteReverse(value, startIndex, 4), 0);
            }
        }

        public static long ToInt64(byte[] value, int startIndex, bool isLittleEndian) {
            if (isLittleEndian) {
                return BitConverter.ToInt64(value, startIndex);
            } else {
                return BitConverter.ToInt64(IBitConverter.ByteReverse(value, startIndex, 8), 0);
            }
        }

        public static ushort ToUInt16(byte[] value, int startIndex, bool isLittleEndian) {
            if (isLittleEndian) {
                return BitConverter.ToUInt16(value, startIndex);
            } else {
                return BitConverter.ToUInt16(IBitConverter.ByteReverse(value, startIndex, 2), 0);
            }
        }

        public static uint ToUInt32(byte[] value, int startIndex, bool isLittleEndian) {
            if (isLittleEndian) {
                return BitConverter.ToUInt32(value, startIndex);
            } else {
                return BitConverter.ToUInt32(IBitConverter.ByteReverse(value, startIndex, 4), 0);
            }
        }

        /// <summary>
        /// The unsigned and 64-bit readers follow the same pattern, and only the width passed to
        /// ByteReverse differs (2, 4 or 8 bytes); that width must equal the size of the type being
        /// read.
        /// </summary>
        public static ulong ToUInt64(byte[] value, int startIndex, bool isLittleEndian) {
            if (isLittleEndian) {
                return BitConverter.ToUInt64(value, startIndex);
            } else {
                return BitConverter.ToUInt64(IBitConverter.ByteReverse(value, startIndex, 8), 0);
            }
        }
        #endregion
    }
}
