/*
 * Converts between ASCII bytes and packed ASCII, where each character keeps only its low six bits
 * and four characters share three bytes. Encode packs a byte range and pads a short last group.
 * The string overload first uppercases the text and space-pads it to a fixed width. Decode unpacks
 * each three bytes back into four characters. Out-of-range input yields null rather than an
 * exception.
 */
using System;
using System.Text;
using VALDENOR.FieldBus.HARTDD.Parser;

namespace VALDENOR.FieldBus.HART
{
    public class PackedASCII
    {

        public static byte[] Encode(byte[] ascs, int startIndex, int length)
        {
            if (ascs == null) return null;

            int maxLen = ascs.Length - startIndex;
            if (maxLen > length) maxLen = length;
            // At most 32 characters (24 packed bytes) are accepted. A zero or negative length,
            // including a startIndex at or past the end, also returns null.
            if (maxLen <= 0 || maxLen > 32) return null;

            // The size rounds up to whole groups: 10 characters give 3 groups of 3, or 9 bytes.
            byte[] pascs = new byte[(maxLen + 3) / 4 * 3];

            int idx1 = startIndex;
            int idx2 = 0;
            for (int idx = 0; idx < maxLen / 4; ++idx, idx1 = idx1 + 4)
            {
                uint temp = 0;
                for (int i = 0; i < 4; ++i)
                {
                    // Shifting left by 2 and casting to byte keeps the low six bits in bits 7..2.
                    // After four rounds temp holds c0..c3 in bits 31..8, and the top three bytes
                    // are emitted in that order.
                    temp |= (byte)(ascs[idx1 + i] << 2);
                    temp <<= 6;
                }

                for (int j = 0; j < 3; ++j)
                    pascs[idx2++] = (byte)(temp >> (3 - j) * 8);
            }

            if (maxLen % 4 != 0)
            {
                uint temp = 0;

                for (int i = 0; i < 4; ++i)
                {
                    // Missing characters are filled with 0x80, which lands as 0x20 in the six-bit
                    // field; Decode turns that back into a space.
                    if ((idx1 + i) < startIndex + maxLen)
                        temp |= (byte)(ascs[idx1 + i] << 2);
                    else
                        temp |= (byte)0x80;
                    temp <<= 6;
                }

                for (int j = 0; j < 3; ++j)
                    pascs[idx2++] = (byte)(temp >> (3 - j) * 8);
            }
            return pascs;
        }

        public static byte[] Encode(String str, int capacity)
        {
            if (str == null)
                return null;

            StringBuilder strSB = new StringBuilder(capacity);
            // Spaces are appended up to the builder's Capacity, and that sets the encoded width;
            // longer text is cut off.
            for (int i = 0; i < strSB.Capacity; i++)
            {
                strSB.Append(' ');
            }

            // Uppercasing matters because only six bits survive: a lowercase 'a' (0x61) would
            // decode as 0x21.
            string strUpper = str.ToUpper();
            for (int i = 0; i < strUpper.Length && i < strSB.Length; i++)
            {
                strSB[i] = strUpper[i];
            }

            String newstr = strSB.ToString();

            byte[] asc = new byte[new ASCIIEncoding().GetByteCount(newstr)];
            int len = new ASCIIEncoding().GetBytes(newstr, 0, newstr.Length, asc, 0);
            return PackedASCII.Encode(asc, 0, len);
        }

        public static byte[] Decode(byte[] pascs, int startIndex, int length)
        {

            if (pascs == null) return null;

            int maxLen = pascs.Length - startIndex;
            if (maxLen > length) maxLen = length;
            if (maxLen <= 0 || maxLen > 24) return null;

            byte[] ascs = new byte[(maxLen + 2) / 3 * 4];

            int idx1 = startIndex;
            int idx2 = 0;
            for (int idx = 0; idx < maxLen / 3; ++idx, idx1 = idx1 + 3)
            {
                // The bytes are reversed so that BitConverter on a little-endian host gives temp =
                // b0<<16 | b1<<8 | b2, with the first character in bits 23..18.
                byte[] buff = new byte[4] { pascs[idx1 + 2], pascs[idx1 + 1], pascs[idx1], 0 };
                uint temp = BitConverter.ToUInt32(buff, 0);
                for (int j = 0; j < 4; ++j, ++idx2)
                {
                    ascs[idx2] = (byte)((temp >> ((3 - j) * 6)) & 0x3f);
                    // Six-bit codes 0x00-0x1F become 0x40-0x5F ('@' to '_'), while codes 0x20-0x3F
                    // are already ASCII (space to '?').
                    if ((ascs[idx2] & 0x20) == 0)
                        ascs[idx2] += 0x40;
                    ascs[idx2] &= 0x7f;
                }
            }

            if (maxLen % 3 != 0)
            {
                byte[] buff;
                uint temp;
                // A trailing one or two bytes are completed with 0xFF. The output is therefore
                // always a multiple of four characters, and the filler fields decode to 0x3F.
                if (maxLen % 3 == 1)
                {
                    buff = new byte[4] { 0xff, 0xff, pascs[idx1], 0 };
                    temp = BitConverter.ToUInt32(buff, 0);
                }
                else
                {
                    buff = new byte[4] { 0xff, pascs[idx1 + 1], pascs[idx1], 0 };
                    temp = BitConverter.ToUInt32(buff, 0);
                }

                for (int j = 0; j < 4; ++j, ++idx2)
                {
                    ascs[idx2] = (byte)((temp >> ((3 - j) * 6)) & 0x3f);
                    if ((ascs[idx2] & 0x20) == 0)
                        ascs[idx2] += 0x40;
                    ascs[idx2] &= 0x7f;
                }
            }

            return ascs;
        }
    }
}
