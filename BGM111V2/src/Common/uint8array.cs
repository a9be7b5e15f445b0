using System;

namespace BGM111V2.Common
{
    /// <summary>
    /// Variable-length byte field of a module message: one length byte followed by that many bytes.
    /// </summary>
    public class uint8array
    {
        public byte len { get; private set; }

        public byte[] data { get; private set; }

        public uint8array(byte[] bytes)
        {
            data = bytes ?? new byte[0];
            len = (byte)data.Length;
        }

        /// <summary>
        /// Reads the field starting at its length byte; null when the buffer ends before the data does.
        /// </summary>
        public static byte[] Parse(byte[] bytes, int offset)
        {
            if (bytes == null || bytes.Length <= offset) return null;
            int length = bytes[offset];
            if (bytes.Length < offset + 1 + length) return null;
            byte[] data = new byte[length];
            Array.Copy(bytes, offset + 1, data, 0, length);
            return data;
        }
    }
}
