/*
 * Builds and parses HART serial frames. The constructors and ToBuffer turn a request (preamble
 * count, delimiter, short or long address, command, data) into bytes ending in an XOR checksum.
 * Parse scans a received buffer byte by byte with a state machine, looking for a frame that starts
 * with at least two 0xFF preambles. Parse also takes the frame that was sent, so it can check a
 * response to a slave address against that frame's address and command, and so the result inherits
 * its HartCommand. DataCount, IsCommStatus and ResponseCode derive their values from Delimiter,
 * ByteCount and Status.
 */
using System.IO.Ports;
using System.Collections.Generic;

namespace VALDENOR.FieldBus.HART
{
    /// <summary>
    /// The same type holds requests built locally and frames decoded by Parse; Parse sets each
    /// field only when its state machine reaches that part of the frame.
    /// </summary>
    public class HartFrame
    {
        #region Constant Fields
        /// <summary>
        /// Hart数据帧数据域的最大字节数
        /// </summary>
        private const byte MAX_DATA_LEN = 254;
        /// <summary>
        /// Hart数据帧的最大长度
        /// </summary>
        public static readonly int MAX_FRAME_LEN = 348;

        /// <summary>
        /// Hart数据帧的最小长度
        /// </summary>
        public static readonly int MIN_FRAME_LEN = 5; //1+1+1+1+1; 

        /// <summary>
        /// Delimiter域的地址类型位
        /// </summary>
        private static readonly byte DELIMITER_ADDRTYPE_BIT = 0x80;
        /// <summary>
        /// Delimiter域的额外地址字节位
        /// </summary>
        private static readonly byte DELIMITER_EXPBYTES_BIT = 0x60;
        /// <summary>
        /// Delimiter域的通讯帧类型地址位
        /// </summary>
        private static readonly byte DELIMITER_FRAMETYPE_BIT = 0x07;
        /// <summary>
        /// 地址主机位
        /// </summary>
        private static readonly byte ADDR_MASTER_BIT = 0x80;
        /// <summary>
        /// 地址突发位
        /// </summary>
        private static readonly byte ADDR_BURST_BIT = 0x40;
        #endregion

        #region Constructor
        /// <summary>
        /// Every field keeps its default here; Parse uses this constructor and then fills the
        /// fields as bytes arrive.
        /// </summary>
        public HartFrame() { }

        /// <summary>
        /// 构造Hart简短形式的请求帧，它不支持HartDevice寻址
        /// </summary>
        /// <param name="address"></param>
        public HartFrame(byte address)
        {
            // Delimiter 0x02 has the long-address bit (0x80) clear, so ToBuffer sends a single
            // address byte, and only values 0-15 go out unchanged.
            this.Preambles = 6;
            this.Delimiter = 0x02;
            this.Address = new byte[] { address };
            // Command 0 with no data, so ToBuffer writes a byte count of zero followed directly by
            // the checksum.
            this.Command = 0;
            this.Data = null;
            this.ByteCount = 0;
        }

        /// <summary>
        /// 构造Hart数据帧（请求或响应），address 1-5位
        /// </summary>
        /// <param name="num_preamble"></param>
        /// <param name="address"></param>
        /// <param name="command"></param>
        /// <param name="data"></param>
        public HartFrame(byte num_preamble, byte[] address, byte command, byte[] data)
        {
            this.Preambles = num_preamble;
            // Delimiter 0x82 sets the long-address bit with request type 0x02, so ToBuffer reads
            // Address[0] to Address[4]; address must then hold at least five bytes.
            this.Delimiter = 0x82;
            this.Address = address;
            this.Command = command;
            this.Data = data;
            // ByteCount follows the data length; the byte cast wraps lengths above 255, e.g. 300
            // becomes 44.
            if (this.Data == null)
                this.ByteCount = 0;
            else
                this.ByteCount = (byte)data.Length;
        }

        #endregion

        #region Methods
        /// <summary>
        /// 将设备端接收到的数据段，在startIdx开始的字节，解析为Hart数据帧
        /// </summary>
        /// <param name="rcvBuff"></param>
        /// <param name="startIdx"></param>
        /// <param name="rcvBuffLength"></param>
        /// <param name="hart_frame_send"></param>
        /// <returns>Hart数据帧</returns>
        public static HartFrame Parse(byte[] rcvBuff, int startIdx, int rcvBuffLength, HartFrame hart_frame_send)
        {
            int index;
            byte rcvByte, chk, i;
            // Scanning begins by waiting for the first preamble byte.
            RCVState state = RCVState.RCV_PRE;
            // Running XOR of every byte from the delimiter onward; it is compared with the
            // received check byte at the end.
            byte xchk = 0;
            Frame frame = Frame.IS_UNKNOWN;
            // addr_index is reused as the position inside whichever multi-byte field (address,
            // status or data) is being filled.
            byte isValid = 0, addr_index = 0;
            bool isEnd = false;
            HartFrame hartFrame = null;

            // Without the request frame, responses cannot be matched, so nothing is parsed and
            // null is returned.
            if (rcvBuff == null || hart_frame_send == null) return hartFrame;
            // chk counts the 0xFF preambles seen and then every byte consumed by the current
            // candidate frame; it goes back to 0 whenever the candidate is dropped.
            for (index = startIdx, chk = 0; index < rcvBuffLength; index++)
            {
                rcvByte = rcvBuff[index];
                switch (state)
                {
                    case RCVState.RCV_PRE:
                        // A candidate starts only with a 0xFF seen while chk is 0, and each start
                        // allocates a fresh HartFrame, so fields left over from a dropped
                        // candidate are not reused.
                        if (chk == 0 && rcvByte == 0xFF)
                        {// 1前导符
                            chk = 1;
                            state = RCVState.RCV_START;
                            hartFrame = new HartFrame();
                        }
                        break;
                    case RCVState.RCV_START:
                        // Further 0xFF bytes only raise chk at the end of this case; e.g. FF FF FF
                        // FF FF 82 gives chk 5 when 0x82 arrives, so Preambles becomes 5.
                        if (rcvByte != 0xFF)
                        {// 2起始符
                            // A single 0xFF followed by any other byte is rejected, so a frame
                            // needs at least two preambles.
                            if (chk < 2)
                            {
                                state = RCVState.RCV_PRE;
                                chk = 0;
                                // If fewer than MIN_FRAME_LEN bytes remain from here (e.g. index
                                // 16 of a 20-byte buffer: 16 + 5 > 20), no frame can still fit, so
                                // the scan stops.
                                if (index + HartFrame.MIN_FRAME_LEN > rcvBuffLength) isEnd = true;
                                break;
                            }

                            frame = Frame.IS_UNKNOWN;
                            hartFrame.Preambles = chk;
                            // The checksum covers the delimiter and everything after it, not the
                            // preambles.
                            xchk = 0;

                            hartFrame.Delimiter = rcvByte;
                            xchk = (byte)(xchk ^ rcvByte);

                            // Bit 7 (long address) is cleared before the type test, so 0x82 and
                            // 0x02 both count as a request; any value other than 0x01, 0x02 or
                            // 0x06 drops the candidate.
                            rcvByte = (byte)(rcvByte & 0x7F);
                            if (rcvByte == 0x01 || rcvByte == 0x02 || rcvByte == 0x06)
                            {// 有效的帧类型[001, 010, 110]
                                if (rcvByte == 0x01) frame = Frame.IS_BURST;
                                if (rcvByte == 0x02) frame = Frame.IS_REQUEST;
                                if (rcvByte == 0x06) frame = Frame.IS_RESPONSE;

                                state = RCVState.RCV_ADDR;
                                addr_index = 0;
                            }
                            else
                            {
                                state = RCVState.RCV_PRE;
                                chk = 0;
                                if (index + HartFrame.MIN_FRAME_LEN > rcvBuffLength) isEnd = true;
                                break;
                            }
                        }
                        // Counts the preamble or delimiter just read.
                        ++chk;
                        break;
                    case RCVState.RCV_ADDR:
                        // Bit 7 of the delimiter selects a five-byte long address; otherwise one
                        // address byte is taken.
                        if ((hartFrame.Delimiter & DELIMITER_ADDRTYPE_BIT) == 0x80)
                        {// ADDR_MBIT is set: long frame format 
                            if (hartFrame.Address == null)
                                hartFrame.Address = new byte[5];
                            hartFrame.Address[addr_index] = rcvByte;
                            xchk = (byte)(xchk ^ rcvByte);
                            addr_index++;
                            // After the fifth byte, addr_index is reset for the next multi-byte
                            // field.
                            if (addr_index == 5)
                            {
                                if ((hartFrame.Delimiter & DELIMITER_EXPBYTES_BIT) != 0)
                                    state = RCVState.RCV_EXPBYTES;
                                else
                                    state = RCVState.RCV_CMD;
                                addr_index = 0;
                            }
                        }
                        else
                        {// ADDR_MBIT. is not set: short frame format. 
                            if (hartFrame.Address == null)
                                hartFrame.Address = new byte[1];
                            hartFrame.Address[0] = rcvByte; //地址为1字节0-15
                            xchk = (byte)(xchk ^ rcvByte);
                            if ((hartFrame.Delimiter & DELIMITER_EXPBYTES_BIT) != 0)
                                state = RCVState.RCV_EXPBYTES;
                            else
                                state = RCVState.RCV_CMD;
                            addr_index = 0;
                        }
                        ++chk;
                        // Once the address is complete, the basic type from the delimiter is
                        // refined using the master bit (0x80) of Address[0] and, for responses,
                        // the burst bit (0x40).
                        if (state == RCVState.RCV_CMD || state == RCVState.RCV_EXPBYTES)
                        {
                            switch (frame)
                            {
                                case Frame.IS_BURST:
                                    if ((hartFrame.Address[0] & ADDR_MASTER_BIT) == 0x80)
                                    {// 突发地址帧 Master Burst(PMB)
                                        frame = Frame.IS_BTOPM;
                                    }
                                    else
                                    {// 突发地址帧 Slave Burst(PSB)
                                        frame = Frame.IS_BTOSM;
                                    }
                                    break;
                                case Frame.IS_REQUEST:
                                    if ((hartFrame.Address[0] & ADDR_MASTER_BIT) == 0x80)
                                    {// 请求帧，带地址 Primary Master
                                        frame = Frame.IS_PM;
                                    }
                                    else
                                    {// 请求帧，带地址 Secondary Master
                                        frame = Frame.IS_SM;
                                    }
                                    break;
                                case Frame.IS_RESPONSE:
                                    if ((hartFrame.Address[0] & ADDR_MASTER_BIT) == 0x80)  //响应的主机地址,需要做区分
                                    {// 响应帧，带地址 Primary Master
                                        if ((hartFrame.Address[0] & ADDR_BURST_BIT) == 0x40) //突发位是1：响应来自主机突发地址
                                            frame = Frame.IS_REPM_B;
                                        else//突发位是0，主机帧地址
                                            frame = Frame.IS_REPM;
                                    }
                                    else
                                    {// 响应帧，带地址 Slave Station
                                        if ((hartFrame.Address[0] & ADDR_BURST_BIT) == 0x40)//从机突发地址
                                            frame = Frame.IS_RESM_B;
                                        else//响应来自非突发地址
                                            frame = Frame.IS_RESM;

                                        // Only responses whose master bit is clear are checked
                                        // against the request; on a mismatch the candidate is
                                        // dropped and scanning continues with the next byte.
                                        if ((hartFrame.Delimiter & DELIMITER_ADDRTYPE_BIT) == 0x80)
                                        {
                                            // The top two bits of Address[0] (master and burst)
                                            // are masked off before the compare. The request's
                                            // Address[0] is masked the same way, as ToBuffer
                                            // sends it.
                                            if ((hartFrame.Address[0] & 0x3F) != (hart_frame_send.Address[0] & 0x3F)
                                                || hartFrame.Address[1] != hart_frame_send.Address[1]
                                                || hartFrame.Address[2] != hart_frame_send.Address[2]
                                                || hartFrame.Address[3] != hart_frame_send.Address[3]
                                                || hartFrame.Address[4] != hart_frame_send.Address[4])
                                            {// 响应的设备地址与正在处理的设备地址不同
                                                // Dropping rather than ending lets a reply meant for
                                                // another device, earlier in the buffer, be skipped
                                                // over.
                                                state = RCVState.RCV_PRE;
                                                chk = 0;
                                                if (index + HartFrame.MIN_FRAME_LEN > rcvBuffLength) isEnd = true;
                                            }
                                        }
                                        else
                                        {
                                            // Only the received byte is masked; the request's
                                            // Address[0] is compared as stored, e.g. a received
                                            // 0x43 matches a stored 3.
                                            if ((hartFrame.Address[0] & 0x3F) != hart_frame_send.Address[0])
                                            {// 响应的设备地址与正在处理的设备地址不同
                                                state = RCVState.RCV_PRE;
                                                chk = 0;
                                                if (index + HartFrame.MIN_FRAME_LEN > rcvBuffLength) isEnd = true;
                                            }
                                        }
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                        break;
                    case RCVState.RCV_EXPBYTES:
                        byte expnum = (byte)((hartFrame.Delimiter & DELIMITER_EXPBYTES_BIT) >> 5);
                        if (hartFrame.ExpBytes == null)
                            hartFrame.ExpBytes = new byte[expnum];
                        hartFrame.ExpBytes[addr_index] = rcvByte;
                        xchk = (byte)(xchk ^ rcvByte);
                        addr_index++;
                        if (expnum == addr_index)
                        {
                            state = RCVState.RCV_CMD;
                        }
                        ++chk;
                        break;
                    case RCVState.RCV_CMD:
                        hartFrame.Command = rcvByte;
                        xchk = (byte)(xchk ^ rcvByte);
                        state = RCVState.RCV_BCNT;
                        ++chk;
                        // These response kinds must also echo the request's command; a different
                        // command drops the candidate.
                        if (frame == Frame.IS_RESM_B || frame == Frame.IS_RESM)
                        {
                            if (hartFrame.Command != hart_frame_send.Command)
                            {// 响应 Command与正在处理的命令不同
                                state = RCVState.RCV_PRE;
                                chk = 0;
                                if (index + HartFrame.MIN_FRAME_LEN > rcvBuffLength) isEnd = true;
                            }
                        }
                        break;
                    case RCVState.RCV_BCNT:
                        hartFrame.ByteCount = rcvByte;
                        xchk = (byte)(xchk ^ rcvByte);
                        if (hartFrame.ByteCount > 256)
                        {
                            state = RCVState.RCV_PRE;
                            chk = 0;
                            if (index + HartFrame.MIN_FRAME_LEN > rcvBuffLength) isEnd = true;
                        }
                        else
                        {
                            // Request type (low three bits 0x02) carries no status bytes, so a
                            // zero count goes straight to the checksum.
                            if ((hartFrame.Delimiter & DELIMITER_FRAMETYPE_BIT) == 0x02)
                            {// 请求帧 ByteCount=0
                                if (hartFrame.ByteCount == 0)
                                {
                                    state = RCVState.RCV_CHK;
                                }
                                else
                                {
                                    state = RCVState.RCV_DATA;
                                }
                            }
                            else
                            {// 响应帧，等待通讯状态
                                // Every other type must carry two status bytes, so a count below 2
                                // drops the candidate; this also keeps DataCount, which subtracts
                                // 2, from wrapping.
                                if (hartFrame.ByteCount < 2)
                                {// 响应字节数<2
                                    state = RCVState.RCV_PRE;
                                    chk = 0;
                                    if (index + HartFrame.MIN_FRAME_LEN > rcvBuffLength) isEnd = true;
                                }
                                else
                                {
                                    state = RCVState.RCV_STATE;
                                }
                            }
                            ++chk;
                            // addr_index restarts for the status or data bytes.
                            addr_index = 0;
                        }
                        break;
                    case RCVState.RCV_STATE:
                        if (hartFrame.Status == null)
                            hartFrame.Status = new byte[2];
                        hartFrame.Status[addr_index] = rcvByte;
                        xchk = (byte)(xchk ^ rcvByte);
                        addr_index++;
                        if (addr_index == 2)
                        {
                            // ByteCount 2 means status only; e.g. ByteCount 5 leaves 5 - 2 = 3
                            // data bytes through DataCount.
                            if (hartFrame.ByteCount == 2)
                            {
                                state = RCVState.RCV_CHK;
                            }
                            else
                            {
                                addr_index = 0;
                                state = RCVState.RCV_DATA;
                            }
                        }
                        ++chk;
                        break;
                    case RCVState.RCV_DATA:
                        if (hartFrame.Data == null)
                            hartFrame.Data = new byte[hartFrame.DataCount];
                        hartFrame.Data[addr_index] = rcvByte;
                        xchk = (byte)(xchk ^ rcvByte);
                        addr_index++;
                        if (addr_index >= hartFrame.DataCount)
                        {
                            addr_index = 0;
                            state = RCVState.RCV_CHK;
                        }
                        ++chk;
                        break;
                    case RCVState.RCV_CHK:
                        // Any checksum byte ends the scan: the first complete candidate decides
                        // the result, and a mismatch leads to null instead of a further search.
                        hartFrame.Check = rcvByte;
                        state = RCVState.RCV_PRE;
                        if (hartFrame.Check == xchk)
                        {
                            isValid = 1;
                        }
                        else
                        {
                            isValid = 0;
                        }
                        chk = 0;
                        isEnd = true;
                        break;
                    default:
                        state = RCVState.RCV_PRE;
                        frame = Frame.IS_UNKNOWN;
                        chk = 0;
                        break;
                }
                // isEnd also ends the loop early when too few bytes remain; running out of buffer
                // mid-frame leaves isValid at 0.
                if (isEnd)
                {
                    break;
                }
            }
            // Only a frame with a matching checksum is returned, carrying the request's
            // HartCommand; every other outcome gives null.
            if (isValid == 1)
            {
                hartFrame.HartCommand = hart_frame_send.HartCommand;
                return hartFrame;
            }
            else
            {
                return null; //校验错误
            }
        }

        /// <summary>
        /// 获取Hart数据帧的字节数组
        /// </summary>
        /// <returns></returns>
        public byte[] ToBuffer()
        {
            // Returns null when there is no address, or when ByteCount promises data that is
            // absent.
            if (this.Address == null || (this.ByteCount != 0 && this.Data == null)) return null;
            byte chk = 0, i, count;
            int indexAfterDel;
            // MAX_FRAME_LEN serves only as the initial list capacity.
            List<byte> list = new List<byte>(MAX_FRAME_LEN);

            // Preamble counts outside 2-20 are replaced by 20; the default of 6 gives six 0xFF
            // bytes.
            if (Preambles < 2 || Preambles > 20) count = 20;
            else count = Preambles;
            for (i = 0; i < count; i++) list.Add(0xFF);
            list.Add(Delimiter);

            indexAfterDel = list.Count;
            // The long form needs Address to hold five bytes.
            if ((Delimiter & DELIMITER_ADDRTYPE_BIT) == 0x80)
            {//长帧格式
                for (i = 0; i < 5; i++)
                {// Long Format, 5 byte
                    if (i == 0)
                        list.Add((byte)(Address[i] & 0x3F));// first two bits have been defined, and the remaining are SAID
                    else
                        list.Add(Address[i]);
                }
            }
            else
            {//短帧格式
                // Short-form addresses above 15 are sent as 0, e.g. 20 goes out as 0x00.
                if (Address[0] < 16)
                    list.Add(Address[0]);
                else
                    list.Add(0);
            }
            list.Add(Command);
            // ByteCount is written as stored, not recomputed from Data, so the two must agree.
            list.Add(ByteCount);

            // Response delimiters add the two status bytes, which must be set beforehand;
            // ByteCount includes them, as DataCount expects.
            if ((byte)(Delimiter & DELIMITER_FRAMETYPE_BIT) == 0x06) //响应帧
            {
                list.Add(this.Status[0]);
                list.Add(this.Status[1]);
            }

            if (Data != null)
                list.AddRange(Data);

            // The XOR starts at index count, the delimiter, matching the xchk that Parse computes;
            // e.g. bytes 0x02, 0x01, 0x00, 0x00 give 0x03.
            for (int j = count; j < list.Count; j++)
                chk ^= list[j];
            list.Add(chk);

            return list.ToArray();
        }

        #endregion

        #region Properties
        /// <summary>
        /// 前导符字节数[2-20]
        /// </summary>
        public byte Preambles
        {
            get { return _Preambles; }
            set { _Preambles = value; }
        }
        /// <summary>
        /// ToBuffer uses six preambles unless this is changed.
        /// </summary>
        private byte _Preambles = 0x06;

        /// <summary>
        /// Hart数据帧帧类型域（如：from master to slave）
        /// </summary>
        public byte Delimiter
        {
            get { return _Delimiter; }
            set { _Delimiter = value; }
        }
        private byte _Delimiter = 0;

        /// <summary>
        /// Hart数据帧地址域
        /// </summary>
        public byte[] Address
        {
            get { return _Address; }
            set { _Address = value; }
        }
        private byte[] _Address = null;

        /// <summary>
        /// Hart数据帧额外地址域
        /// </summary>
        public byte[] ExpBytes
        {
            get { return _ExpBytes; }
            set { _ExpBytes = value; }
        }
        private byte[] _ExpBytes = null;

        /// <summary>
        /// Hart数据帧命令号域
        /// </summary>
        public byte Command
        {
            get { return _Command; }
            set { _Command = value; }
        }
        private byte _Command = 0;

        /// <summary>
        /// Hart数据帧字节数域
        /// </summary>
        public byte ByteCount
        {
            get { return _ByteCount; }
            set { _ByteCount = value; }
        }
        private byte _ByteCount = 0;

        /// <summary>
        /// 通讯帧数据字段的字节数
        /// </summary>
        public byte DataCount
        {
            get
            {
                // For request delimiters the whole ByteCount is data; for every other type two
                // status bytes are removed, so a ByteCount below 2 would wrap (1 gives 255), which
                // Parse rejects before this is used.
                if ((this.Delimiter & DELIMITER_FRAMETYPE_BIT) == 0x02)
                    return this.ByteCount; //主机端发起的请求帧，没有通讯状态
                else //Response
                    return (byte)(this.ByteCount - 2);//去掉通讯状态的两个字节
            }
        }

        /// <summary>
        /// Hart数据帧通讯状态域
        /// </summary>
        public byte[] Status
        {
            get { return _Status; }
            set { _Status = value; }
        }
        private byte[] _Status = null;

        /// <summary>
        /// 获取一个值，表示是否通讯状态
        /// </summary>
        public bool IsCommStatus
        {
            // Reads bit 7 of Status[0]; Status must be set first, which Parse does only for
            // non-request frames.
            get { return ((_Status[0] & 0x80) == 0x80) ? true : false; }
        }

        /// <summary>
        /// Hart数据帧响应码
        /// </summary>
        public byte ResponseCode
        {
            get
            {
                // With bit 7 clear, the low seven bits are the code, e.g. 0x05 gives 5; with it
                // set the result is 0, e.g. for 0x85.
                return (byte)((_Status[0] & 0x80) == 0 ? (_Status[0] & 0x7F) : 0x00);
            }
        }

        /// <summary>
        /// 一个通讯帧的数据（每一个命令有不同的数据）
        /// </summary>
        public byte[] Data
        {
            get { return _Data; }
            set { _Data = value; }
        }
        private byte[] _Data = null;

        /// <summary>
        /// Hart数据帧校验域
        /// </summary>
        public byte Check
        {
            get { return _Check; }
            set { _Check = value; }
        }
        private byte _Check = 0;

        /// <summary>
        /// 获取一个值，表示Hart数据帧是否是突发流
        /// </summary>
        public bool IsBurst
        {
            // The frame counts as burst when the delimiter's low seven bits equal 0x01, whatever
            // the long-address bit.
            get { return ((this.Delimiter & 0x7F) == 0x01) ? true : false; }
        }

        /// <summary>
        /// Command对象
        /// </summary>
        public ICommand HartCommand
        {
            get { return this._HartCommand; }
            set { this._HartCommand = value; }
        }
        private ICommand _HartCommand = null;
        #endregion
    }
}
