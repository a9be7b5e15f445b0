/*
 * Maps HART device-description parameters between typed values and big-endian byte buffers, and
 * packs ASCII text into six-bit Packed ASCII. Int16Param and DoubleParam each render their value
 * as big-endian bytes and parse user input into such bytes. They also decode a value from a buffer
 * at an offset, returning 0 for a missing or short buffer, -1 when the base Equals check on the
 * buffer matches (value unchanged) and 1 after decoding. DataItem wraps one Param and forwards
 * buffer reads and writes to it. MaskedDataItem packs several Params into one integer of Size
 * bytes, each inside its own bit mask; it writes only for request packets and reads only for reply
 * packets, and GetRequestMaskSize derives that byte count from a command's masks.
 */
using System;
using System.Text;
using SelreFen.Protocols;

namespace VALDENOR.FieldBus.HARTDD.Parser.Common
{
    /// <summary>
    /// 對應於 PARAM 中 Integer 型別
    /// </summary>
    public class Int16Param : Param
    {
        short value;

        /// <summary>
        /// 數值: Int16
        /// </summary>
        public short Value
        {
            get { return this.value; }
            set { this.value = value; }
        }

        //初始化class int16的constructor
        public Int16Param(string name, string label, UInt16 size, StoreType storeage)
            : base(name, label, 2, storeage)
        {
            this.value = 0;
        }

        /// <summary>
        /// 將目前數值轉為 byte[]
        /// </summary>
        /// <returns></returns>
        public override byte[] ToBigEndianBytes()
        {
            // Reversing BitConverter's bytes puts the high byte first, so 300 is sent as {0x01,
            // 0x2C}.
            byte[] buf = BitConverter.GetBytes(value);
            Array.Reverse(buf);
            return buf;
        }

        /// <summary>
        /// 將指定數值轉為 byte[]
        /// </summary>
        /// <param name="valObj">數值或字串(可為 0x 開頭的十六進位)</param>
        /// <returns>若轉換失敗則返回 null</returns>
        public override byte[] ToBigEndianBytes(object valObj)
        {
            short val = 0;
            try
            {
                // After leading spaces are trimmed, a 0x or 0X prefix selects base 16, otherwise
                // base 10. Hex input covers all 16 bits: "0xFFFF" gives -1 and "0x1234" gives
                // {0x12, 0x34}. A null valObj is not a string, so Convert.ToInt16 turns it into 0.
                // Any parse or range failure reaches the catch and returns null.
                if (valObj is string)
                {
                    int fromBase = 10;
                    string str = valObj as string;
                    if (str != null)
                    {
                        str = str.TrimStart();
                        if (str.StartsWith("0x") || str.StartsWith("0X"))
                            fromBase = 16;
                    }
                    val = Convert.ToInt16(str, fromBase);
                }
                else
                    val = Convert.ToInt16(valObj);
                byte[] buf = BitConverter.GetBytes(val);
                Array.Reverse(buf);
                return buf;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 從 byte[] 取得 數值
        /// </summary>
        /// <returns>是否成功</returns>
        public override int SetValue(byte[] bigEndianBytes, int startIndex)
        {
            // 由於累進轉換, 因此先判斷外層轉換是否有問題
            if (bigEndianBytes == null ||
                bigEndianBytes.Length == 0)
                return 0;
            else if (startIndex + 2 > bigEndianBytes.Length)
                return 0;
            // 如果是 Dynamic Params, 反轉回 Little Endian
            else if (this.Equals(bigEndianBytes, startIndex))
            {
                // 由於標準型別與自訂版本回傳值意義不同,
                // 為內一的返回條件決定, 因此需要此寫法
                return -1;
            }
            else
            {
                // Swaps the two big-endian bytes into the order BitConverter reads, so {0xFF,
                // 0x38} at startIndex decodes to -200.
                byte[] buf = new byte[] { bigEndianBytes[startIndex + 1], bigEndianBytes[startIndex] };
                value = BitConverter.ToInt16(buf,0);
                // DataItem.SetValue treats any non-zero result, including -1, as success.
                return 1;
            }
        }

        /// <summary>
        /// 轉換為字串
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return this.value.ToString();
        }

        /// <summary>
        /// 轉換為字串
        /// </summary>
        /// <returns></returns>
        public override string ToString(string format)
        {
            return this.value.ToString(format);
        }

        public override string ToString(string format, IFormatProvider formatProvider)
        {
            return this.value.ToString(format, formatProvider);
        }
    }

    /// <summary>
    /// 對應於 PARAM 中 Float 型別
    /// </summary>
    public class DoubleParam : Param
    {
        double value;

        /// <summary>
        /// 數值: Double
        /// </summary>
        public double Value
        {
            get { return this.value; }
            set { this.value = value; }
        }

        /// <summary>
        /// The base size is fixed at 8 bytes. The value starts as NaN until SetValue or the setter
        /// assigns one, and Resolution 6 drives how many digits ToString shows.
        /// </summary>
        public DoubleParam(string name, string label, UInt16 size, StoreType storeage)
            : base(name, label, 8, storeage)
        {
            value = double.NaN;
            this.Resolution = 6;
        }

        /// <summary>
        /// 將目前數值轉為 byte[]
        /// </summary>
        /// <returns></returns>
        public override byte[] ToBigEndianBytes()
        {
            byte[] buf = BitConverter.GetBytes(value);
            Array.Reverse(buf);
            return buf;
        }

        /// <summary>
        /// 將指定數值轉為 byte[]
        /// </summary>
        /// <param name="valObj">數值或字串</param>
        /// <returns>若轉換失敗則返回 null</returns>
        public override byte[] ToBigEndianBytes(object valObj)
        {
            try
            {
                double val = 0d;
                if (valObj is string)
                {
                    string str = valObj as string;
                    if (str == null)
                        return null;
                    val = Convert.ToDouble(str);
                }
                else
                {
                    val = Convert.ToDouble(valObj);
                }
                byte[] buf = BitConverter.GetBytes(val);
                Array.Reverse(buf);
                return buf;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 從 byte[] 取得 數值
        /// </summary>
        /// <returns>是否成功</returns>
        public override int SetValue(byte[] bigEndianBytes, int startIndex)
        {
            // 由於累進轉換, 因此先判斷外層轉換是否有問題
            if (bigEndianBytes == null ||
                bigEndianBytes.Length == 0)
                return 0;
            else if (startIndex + 8 > bigEndianBytes.Length)
                return 0;
            // 如果是 Dynamic Params, 反轉回 Little Endian
            else if (this.Equals(bigEndianBytes, startIndex))
            {
                // 由於標準型別與自訂版本回傳值意義不同,
                // 為內一的返回條件決定, 因此需要此寫法
                return -1;
            }
            else
            {
                // Copies the 8 big-endian bytes and reverses them for BitConverter, so {0x3F,
                // 0xF0, 0, 0, 0, 0, 0, 0} decodes to 1.0.
                byte[] buf = new byte[8];
                Array.Copy(bigEndianBytes, startIndex, buf, 0, buf.Length);
                Array.Reverse(buf);
                value = BitConverter.ToDouble(buf, 0);
                return 1;
            }
        }

        public override string ToString()
        {
            // Fraction digits are Resolution minus Param.Integerbits of the truncated value, never
            // below zero. With Resolution 6 and a result of 2 the format is F4; once the result
            // reaches 6 it is F0. A Resolution of 0 or less uses default formatting.
            int integerbits = Param.Integerbits((long)value);
            int fractions = 0;
            if (integerbits < this.Resolution)
                fractions = this.Resolution - integerbits;

            if (this.Resolution > 0)
                return this.value.ToString(string.Format("F{0}", fractions));
            else
                return this.value.ToString();
        }

        /// <summary>
        /// 轉換為字串
        /// </summary>
        /// <returns></returns>
        public override string ToString(string format)
        {
            return this.value.ToString(format);
        }

        public override string ToString(string format, IFormatProvider formatProvider)
        {
            return this.value.ToString(format, formatProvider);
        }
    }

    /// <summary>
    /// Packed ASCII 編解碼器
    /// </summary>
    public class PackedASCII
    {
        /// <summary>
        /// 將 ASCII 編碼成 Packed ASCII
        /// </summary>
        /// <param name="ascs">ASCII 字串 bytes</param>
        /// <param name="startIndex">起始位置</param>
        /// <param name="length">長度</param>
        /// <returns>返回編碼後的 Packed ASCII byte[]；若失敗則返回 null</returns>
        public static byte[] Encode(byte[] ascs, int startIndex, int length)
        {
            if (ascs == null)
                return null;
            // act is the number of input bytes used: what remains after startIndex, capped at
            // length. Only 1 to 32 characters are accepted; anything else returns null.
            int act = ascs.Length - startIndex;
            if (act > length)
                act = length;
            if (act <= 0 || act > 32)
                return null;

            // Four characters fill three bytes and a partial group still takes three, so 8
            // characters give 6 bytes and 5 characters also give 6.
            byte[] pascs = new byte[((act + 3) / 4) * 3];    // 解碼 byte[] 的大小
            int inIdx = startIndex;    // ascs 輸入索引
            int outIdx = 0;            // pascs 輸出索引

            // 一次編碼 4 個 ASCII (共 6 bit)
            uint src4;
            for (int i = 0; i < act / 4; i++, inIdx += 4)
            {
                // The byte cast keeps each character's low six bits in bits 2-7, and the shift
                // moves them up by six. After four rounds the first character sits in bits 26-31
                // and the fourth in bits 8-13, and the top three bytes are written out. 'A' (0x41)
                // contributes 0x01.
                src4 = 0;
                for (int j = 0; j < 4; j++)
                {
                    src4 |= (byte)(ascs[inIdx + j] << 2);
                    src4 <<= 6;
                }
                for (int j = 0; j < 3; j++)
                    pascs[outIdx++] = (byte)(src4 >> ((3 - j) * 8));
            }
            // A short last group is padded with 0x80, whose bits 2-7 hold the six-bit value 0x20,
            // which Decode turns back into a space.
            if (act % 4 != 0)
            {
                src4 = 0;
                for (int j = 0; j < 4; j++)
                {
                    if (inIdx + j < startIndex + act)
                        src4 |= (byte)(ascs[inIdx + j] << 2);
                    else
                        src4 |= 0x80;
                    src4 <<= 6;
                }
                for (int j = 0; j < 3; j++)
                    pascs[outIdx++] = (byte)(src4 >> ((3 - j) * 8));
            }

            return pascs;
        }

        public static byte[] Encode(string str, int capacity)
        {
            if (str == null)
                return null;
            // Pads with spaces, or cuts, to the builder's capacity, and upper-cases the text
            // before packing, so "abc" with capacity 8 becomes "ABC     " and packs into 6 bytes.
            // Upper-casing matters because only the low six bits survive: 'a' (0x61) would decode
            // as '!' (0x21).
            StringBuilder sb = new StringBuilder(capacity);
            for (int i = 0; i < sb.Capacity; i++)
            {
                sb.Append(' ');
            }
            string s = str.ToUpper();
            for (int i = 0; i < s.Length && i < sb.Length; i++)
            {
                sb[i] = s[i];
            }
            string t = sb.ToString();
            // ASCIIEncoding replaces characters outside ASCII with '?', so one byte is produced
            // per character.
            byte[] parray = new byte[(new ASCIIEncoding()).GetByteCount(t)];
            int bytesIn = (new ASCIIEncoding()).GetBytes(t, 0, t.Length, parray, 0);
            return Encode(parray, 0, bytesIn);
        }

        /// <summary>
        /// 將 Packed ASCII 解碼為 ASCII
        /// </summary>
        /// <param name="pascs">Packed ASCII byte[]</param>
        /// <param name="startIndex">起始位置</param>
        /// <param name="length">長度</param>
        /// <returns>返回解碼後的 ASCII byte[]; 若解碼失敗則返回 null</returns>
        public static byte[] Decode(byte[] pascs, int startIndex, int length)
        {
            if (pascs == null)
                return null;
            // act is capped the same way as in Encode. Only 1 to 24 input bytes are accepted,
            // giving up to 32 characters: four per three bytes, and four for a partial group too.
            int act = pascs.Length - startIndex;
            if (act > length)
                act = length;
            if (act <= 0 || act > 24)
                return null;

            byte[] src4 = new byte[4];
            byte[] ascs = new byte[((act + 2) / 3) * 4];    // 解碼 byte[] 的大小
            int inIdx = startIndex;    // pascs 輸入索引
            int outIdx = 0;            // ascs 輸出索引

            // 一次解碼 3 個 Packed ASCII (共18 bit)
            uint dest4;
            for (int i = 0; i < act / 3; i++, inIdx += 3)
            {
                // The three bytes go into the low slots in reverse so BitConverter reads them as
                // one 24-bit value with the first byte highest; src4[3] stays 0.
                src4[0] = pascs[inIdx + 2];
                src4[1] = pascs[inIdx + 1];
                src4[2] = pascs[inIdx];
                dest4 = BitConverter.ToUInt32(src4, 0);
                for (int j = 0; j < 4; j++, outIdx++)
                {
                    // Six-bit values without bit 0x20 get 0x40 added, so 0x01 becomes 'A' (0x41),
                    // while 0x20 to 0x3F stay as space through '?'.
                    ascs[outIdx] = (byte)((dest4 >> ((3 - j) * 6)) & 0x3f);
                    if ((ascs[outIdx] & 0x20) == 0)
                        ascs[outIdx] += 0x40;
                    ascs[outIdx] &= 0x7f;
                }
            }

            if (act % 3 != 0)
            {
                // Missing bytes are filled with 0xFF, so output positions built only from filler
                // decode as '?' (0x3F); a group with one real byte still yields four characters.
                if (act % 3 == 1)
                {
                    src4[0] = 0xff;
                    src4[1] = 0xff;
                    src4[2] = pascs[inIdx];
                    dest4 = BitConverter.ToUInt32(src4, 0);
                }
                else
                {
                    src4[0] = 0xff;
                    src4[1] = pascs[inIdx + 1];
                    src4[2] = pascs[inIdx];
                    dest4 = BitConverter.ToUInt32(src4, 0);
                }
                for (int j = 0; j < 4; j++, outIdx++)
                {
                    ascs[outIdx] = (byte)((dest4 >> ((3 - j) * 6)) & 0x3f);
                    if ((ascs[outIdx] & 0x20) == 0)
                        ascs[outIdx] += 0x40;
                    ascs[outIdx] &= 0x7f;
                }
            }

            return ascs;
        }
    }

    /// <summary>
    /// Simple Data Item
    /// </summary>
    public class DataItem
    {
        private Param dataParam;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~DataItem()
        {
            Dispose(false);
        }

        /// <summary>
        /// Repeated calls return at once. Only an explicit Dispose drops the Param reference; the
        /// finalizer path just sets the flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (isDisposed)
                return;
            if (disposing)
            {
                // 釋放受控資源 
                dataParam = null;
            }

            // 釋放非受控資源
            isDisposed = true;
        }

        private bool isDisposed = false;


        /// <summary>
        /// param may be null: Size then reports 0, ToBuffer returns null and SetValue returns
        /// false.
        /// </summary>
        public DataItem(Param param)
        {
            dataParam = param;
        }

        public virtual Param DataParam { get { return this.dataParam; } }

        public virtual int Size
        {
            get
            {
                if (dataParam != null)
                    return dataParam.RealSize;
                else
                    return 0;
            }
        }

        public virtual byte[] ToBuffer()
        {
            if (DataParam != null)
                return DataParam.ToBigEndianBytes();
            else
                return null;
        }

        /// <summary>
        /// 由緩衝區中的指定位置取得參數
        /// </summary>
        /// <param name="bigEndianBytes">緩衝區</param>
        /// <param name="startIndex">指定位置</param>
        public virtual bool SetValue(byte[] bigEndianBytes, int startIndex)
        {
            // Param.SetValue returns 0 when nothing was decoded; any other value (1 or -1 for the
            // params above) is reported as true.
            if (DataParam != null)
            {
                int retval = Param.SetValue(DataParam, bigEndianBytes, startIndex);
                return retval != 0;
            }
            else
                return false;
        }
    }

    /// <summary>
    /// Masked Data Item 的軟體抽象
    /// </summary>
    public class MaskedDataItem : DataItem
    {
        /// <summary>
        /// Params and masks are paired by index, and the surplus entries of the longer array are
        /// ignored.
        /// </summary>
        Param[] paramArray;
        UInt32[] maskValues;
        /// <summary>
        /// Number of bytes the packed integer takes in the packet; SetValue copies it into a 4-byte
        /// buffer, so it must not exceed 4.
        /// </summary>
        int size;

        /// <summary>
        /// The first Param stands for the whole item wherever a single DataParam is read.
        /// </summary>
        public override Param DataParam
        {
            get
            {
                if (paramArray == null ||
                    paramArray.Length == 0)
                    return null;
                else
                    return paramArray[0];
            }
        }

        public override int Size
        {
            get { return this.size; }
        }

        private bool isReplyPacket = false;

        /// <summary>
        /// 遮罩陣列
        /// </summary>
        /// <param name="paramArray">Param 陣列</param>
        /// <param name="maskVals">對應各Param的遮罩值(0xFFFFFFFF以內)</param>
        /// <param name="size">遮罩陣列的長度</param>
        /// <param name="isReplyPacket">
        /// 指示是否為 Command 的回傳封包;
        /// Request 封包與 Reply 封包的處理方式不同
        /// </param>
        public MaskedDataItem(Param[] paramArray, uint[] maskVals, int size, bool isReplyPacket)
            : base(null)
        {
            this.paramArray = paramArray;
            this.maskValues = maskVals;
            this.size = size;
            this.isReplyPacket = isReplyPacket;
        }

        public override byte[] ToBuffer()
        {
            // 如果不是 Request 封包，不可呼叫此方法
            if (this.isReplyPacket)
                return null;

            // Each Param's text is parsed as an unsigned integer, shifted up to its mask, cut to
            // the mask and added in. Example: masks {0x0F, 0xF0} with values "3" and "5" give 0x03
            // + 0x50 = 0x53, sent as {0x53} when Size is 1.
            uint u32val = 0;
            for (int i = 0; i < paramArray.Length && i < maskValues.Length; i++)
            {
                int ntz = GetNumberOfTrailingZero(maskValues[i]);

                if (paramArray[i] != null)
                {
                    string str = paramArray[i].ToString();
                    try
                    {
                        // Text that uint.Parse rejects, such as a negative number, a decimal or
                        // "NaN", is skipped and leaves those bits 0.
                        uint u = uint.Parse(str);
                        u <<= ntz;
                        u &= maskValues[i];
                        u32val += u;
                    }
                    catch { }
                }
            }
            // Keeps the low Size bytes of BitConverter's low-byte-first output and reverses them
            // to big-endian.
            byte[] bufx = BitConverter.GetBytes(u32val);
            byte[] buf = new byte[this.Size];
            Array.Copy(bufx, 0, buf, 0, buf.Length);
            Array.Reverse(buf);
            return buf;
        }

        public override bool SetValue(byte[] bigEndianBytes, int startIndex)
        {
            // 如果不是 Reply 封包，不可呼叫此方法
            if (this.isReplyPacket == false)
                return false;

            byte[] buf = new byte[4];
            // The Size big-endian bytes go to the end of a 4-byte buffer, so with Size 1 the byte
            // 0x53 reads back as 0x00000053.
            Array.Copy(bigEndianBytes, startIndex, buf, 4 - this.Size, this.Size);
            Array.Reverse(buf);
            uint u32val = BitConverter.ToUInt32(buf, 0);

            for (int i = 0; i < paramArray.Length && i < maskValues.Length; i++)
            {
                // Each field is masked and shifted down: 0x53 with mask 0xF0 gives 0x50 >> 4 = 5.
                uint u = u32val & maskValues[i];
                int ntz = GetNumberOfTrailingZero(maskValues[i]);
                u >>= ntz;

                byte[] b1 = BitConverter.GetBytes(u);
                // The field value overwrites the low bytes of the Param's current value, at most
                // Size of them; any higher bytes keep what the Param held before. For an
                // Int16Param holding 0 and Size 1, {0x00, 0x00} becomes {0x00, 0x05}.
                byte[] b2 = this.paramArray[i].ToBigEndianBytes();
                Array.Reverse(b2);

                for (int j = 0; j < b2.Length && j < b1.Length && j < this.Size; j++)
                {
                    b2[j] = b1[j];
                }
                Array.Reverse(b2);

                // The per-Param result is ignored, so a reply packet always reports true.
                int retb = Param.SetValue(this.paramArray[i], b2, 0);
            }
            return true;
        }

        /// <summary>
        /// 取得二進位制低位算起連續為 0 的 bit 數目
        /// </summary>
        /// <param name="maskValue">原始值</param>
        /// <returns>連續為0的bit數目</returns>
        private static int GetNumberOfTrailingZero(uint maskValue)
        {
            // Counts the set low bits of the inverted mask: 0x00F0 inverts to 0xFFFFFF0F, whose
            // bits 0-3 are set and bit 4 is not, giving 4.
            uint u32val = ~maskValue;
            int counter = 0;
            while ((u32val & (1 << counter)) != 0)
            {
                counter++;
            }
            return counter;
        }

        /// <summary>
        /// 給定遮罩陣列，返回應送出封包的實際長度
        /// </summary>
        /// <param name="masks">一個 Command 中所有遮罩的集合</param>
        /// <returns>正確的遮罩陣列長度</returns>
        public static int GetRequestMaskSize(uint[] masks)
        {
            if (masks == null)
                return 0;
            // Adds the masks, shifts right one byte at a time until 255 or less remains and counts
            // the shifts. Only a top byte of exactly 0xFF gives a size. {0x0F, 0xF0} sums to 0xFF
            // and gives 1; {0x00FF, 0xFF00} sums to 0xFFFF and gives 2; {0x0F} gives 0.
            uint sum = 0;
            int n255 = 0;
            foreach (uint mask in masks)
            {
                sum += mask;
            }
            while (sum > 0xff)
            {
                sum >>= 8;
                n255++;
            }

            if (sum == 0xff)
                return (n255 + 1);
            else
                return 0;
        }
    }
}
