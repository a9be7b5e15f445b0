/*
 * Reads a length-prefixed byte field, one count byte followed by that many data bytes, into a
 * freshly copied array.
 */
namespace VALDENOR.Wlan.WGM110
{
    public class uint8array
    {
        private byte _len;
        public byte len
        {
            get => _len;
            private set => _len = value;
        }

        private byte[] _data;
        public byte[] data
        {
            get => _data;
            private set => _data = value;
        }

        public static uint8array Empty = new uint8array(0, new byte[0]);

        private uint8array(byte length, byte[] bytes)
        {
            len = length;
            data = bytes;
        }

        public static uint8array TryParse(byte[] bytes, int offset)
        {
            if (bytes == null || (bytes.Length <= offset)) return Empty;

            int x = bytes[offset];

            // The last data byte sits at offset + x, so that index must exist; with offset 2 and x
            // 3 the input needs at least 6 bytes, otherwise the shared Empty is returned.
            if ((bytes.Length <= (offset + x))) return Empty;

            byte[] ba = new byte[x];

            System.Buffer.BlockCopy(bytes, offset + 1, ba, 0, x);

            return new uint8array((byte)x, ba);
        }
    }
}
