/*
 * Builds, checks and frames binary telegrams that start with 0xCC 0xDD and use one of two layouts,
 * chosen by bit 0 of the control byte. The standard layout has a one-byte code, a one-byte length
 * and a one-byte CRC_III checksum, 7 bytes plus data. The expanded layout has a two-byte code, a
 * two-byte length and a two-byte CRC_XModem checksum, 10 bytes plus data. The static Parse finds a
 * complete frame in a receive buffer from its header and length fields alone. A telegram built
 * from those bytes works out Status lazily and caches it until Telegram is replaced.
 */
using System.Collections.Generic;
using System;
using SelreFen.Comm.Dispatcher;
using SelreFen.CRC;
using System.Linq;

namespace SelreFen.Protocols.Cppi
{
    /// <summary>
    /// Every constructor leaves Telegram at least 7 bytes long, and at least 10 when control bit 0
    /// is set, so the fixed-index reads in the properties below stay inside the array.
    /// </summary>
    public class iCppiV2Telegram : ICommand, IResponse
    {
        #region Contants

        public static readonly byte[] HEADER = { 0xCC, 0xDD };

        #endregion

        #region Properties

        byte[] _telegram = new byte[0];
        /// <summary>
        /// Gets the buffer of whole telegram. Including header, control, code ...etc.
        /// </summary>
        public byte[] Telegram
        {
            get
            {
                return _telegram;
            }
            private set
            {
                _telegram = value;
                // Resetting the cached status makes the next Status read recompute it from the new
                // bytes; for this reason the list constructor sets FunctionCodeMismatched only
                // after assigning Telegram.
                status= iCppiV2TelegramStatus.None;//rollback
            }
        }

        /// <summary>
        /// Gets the modual address.
        /// </summary>
        public byte Address
        {
            get
            {
                return Telegram[2];
            }
        }

        /// <summary>
        /// Gets the control field of telegram. contains: telegram type, request/response, and correct/c-err.
        /// </summary>
        public byte Control
        {
            get
            {
                return Telegram[3];
            }
        }

        /// <summary>
        /// Gets the flag of telegram is response correct or not.
        /// </summary>
        public bool isCorrect
        {
            get
            {
                // Bit 1 of the control byte is the C-error flag, so a control byte of 0x03 is an
                // expanded telegram with isCorrect false.
                return (Telegram[3] & (byte)0x02) == 0x00;
            }
        }

        /// <summary>
        /// Gets the telgeram type: Standard/Expand
        /// </summary>
        public iCppiV2TelegramType Type
        {
            get { return (iCppiV2TelegramType)(Telegram[3] & 0x01); }
        }

        /// <summary>
        /// Gets the function code.
        /// </summary>
        public ushort Code
        {
            get
            {
                // Expanded codes are big-endian in bytes 4 and 5; bytes 0x81 0x23 read as 0x0123.
                // Standard codes sit in byte 4 alone.
                if (Type == iCppiV2TelegramType.Expand)
                    return (ushort)(((Telegram[4] << 8) | Telegram[5]) & 0x7FFF);//remove the 16bit of function code, because the most left bit must be 0.
                else if (Type == iCppiV2TelegramType.Standard)
                {
                    return Telegram[4];
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Gets the data length.
        /// </summary>
        public ushort Length
        {
            get
            {
                // Length comes from the array size, not from the length field. A standard frame
                // has 7 overhead bytes (header 2, address, control, code, length, CRC) and an
                // expanded one has 10 (header 2, address, control, code 2, length 2, CRC 2), so a
                // 12-byte expanded telegram carries 2 data bytes.
                if (Type == iCppiV2TelegramType.Standard)
                {
                    return (ushort)(Telegram.Length - 7);
                }
                else if (Type == iCppiV2TelegramType.Expand)
                {
                    return (ushort)(Telegram.Length - 10);
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Gets sending data only.
        /// </summary>
        public byte[] Block
        {
            get
            {
                // Each read returns a fresh copy that starts after the length field, at offset 6
                // for standard frames and 8 for expanded ones.
                byte[] data = new byte[Length];

                if (Type == iCppiV2TelegramType.Standard)
                    Array.Copy(Telegram, 6, data, 0, data.Length);
                else if (Type == iCppiV2TelegramType.Expand)
                    Array.Copy(Telegram, 8, data, 0, data.Length);

                return data;
            }
        }

        /// <summary>
        /// Gets the CRC checksum.
        /// </summary>
        public ushort CRC
        {
            get
            {
                if (Type == iCppiV2TelegramType.Standard)
                    return Telegram[Telegram.Length - 1];
                else if (Type == iCppiV2TelegramType.Expand)
                    return (ushort)((Telegram[Telegram.Length - 2] << 8) | Telegram[Telegram.Length - 1]);
                else
                    return 0;
            }
        }

        /// <summary>
        /// Gets the error code, only exists when Status==iCppiV2TelegramStatus.CError
        /// </summary>
        public int ErrorCode { get
            {
                // The first two data bytes form a big-endian code, so data 0x01 0x02 gives 258;
                // any other status, or fewer than 2 data bytes, gives 0.
                if (Status == iCppiV2TelegramStatus.CError && Length >= 2)
                {
                    return (Block[0] << 8) | Block[1];
                }

                return 0;
            }
        }


        iCppiV2TelegramStatus status = iCppiV2TelegramStatus.None;
        /// <summary>
        /// Gets the telegram status.
        /// </summary>
        public iCppiV2TelegramStatus Status
        {
            get
            {
                // The status is computed once and then cached. A status already set, such as
                // FunctionCodeMismatched, is returned as it is, with no header or CRC check.
                if (status == iCppiV2TelegramStatus.None)
                {
                    switch (Type)
                    {
                        case iCppiV2TelegramType.Standard:
                            {
                                if (Telegram.Length >= 7 && ArrayCompare(Telegram, 0, HEADER, 0, HEADER.Length))
                                {
                                    // The checksum covers address, control, code, length and data,
                                    // which is Telegram.Length - 3 bytes from index 2. The CRC_III
                                    // sum is cut to its low byte before it is compared with the
                                    // single stored CRC byte.
                                    byte[] toBeChecked = new byte[Telegram.Length - 3];
                                    Array.Copy(Telegram, 2, toBeChecked, 0, toBeChecked.Length);

                                    ushort CalCRC = (byte)new CRCEntity(CRCCoding.CRC_III).Sum(toBeChecked);

                                    // A matching checksum is split by the C-error bit into OK or
                                    // CError; a mismatch gives CRCError whatever that bit says.
                                    if (CalCRC == Telegram[Telegram.Length - 1])
                                    {
                                        if (isCorrect)
                                            status = iCppiV2TelegramStatus.OK;
                                        else
                                            status = iCppiV2TelegramStatus.CError;
                                    }
                                    else
                                    {
                                        status = iCppiV2TelegramStatus.CRCError;
                                    }
                                }
                                else
                                {
                                    // A wrong header gives InvalidTelegram here; the 7 zero bytes
                                    // of the parameterless constructor end up on this branch.
                                    status = iCppiV2TelegramStatus.InvalidTelegram;
                                }
                            }
                            break;
                        case iCppiV2TelegramType.Expand:
                            {
                                if (Telegram.Length >= 10 && ArrayCompare(Telegram, 0, HEADER, 0, HEADER.Length))
                                {
                                    // Expanded frames drop the header and the two CRC bytes, so
                                    // Length - 4 bytes from index 2 go into the XModem sum, which
                                    // is compared with the big-endian last two bytes.
                                    byte[] toBeChecked = new byte[Telegram.Length - 4];
                                    Array.Copy(Telegram, 2, toBeChecked, 0, toBeChecked.Length);

                                    ushort CalCRC = new CRCEntity(CRCCoding.CRC_XModem).Sum(toBeChecked);

                                    if (CalCRC == ((Telegram[Telegram.Length - 2] << 8) | Telegram[Telegram.Length - 1]))
                                    {
                                        if (isCorrect)
                                            status = iCppiV2TelegramStatus.OK;
                                        else
                                            status = iCppiV2TelegramStatus.CError;
                                    }
                                    else
                                    {
                                        status = iCppiV2TelegramStatus.CRCError;
                                    }
                                }
                                else
                                {
                                    status = iCppiV2TelegramStatus.InvalidTelegram;
                                }
                            }
                            break;
                        default:
                            status = iCppiV2TelegramStatus.InvalidTelegram;
                            break;
                    }
                }

                return status;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Produces 7 zero bytes, a standard-layout frame without the 0xCC 0xDD header, so Status
        /// reads InvalidTelegram and Code reads 0.
        /// </summary>
        public  iCppiV2Telegram()
        {
            Telegram = new byte[7];
        }

        /// <summary>
        /// Overloads without a control byte build a standard frame. Those taking a type map
        /// Standard to control 0 and any other value to 1.
        /// </summary>
        public iCppiV2Telegram(byte address, ushort code)
            : this(address, (byte)0, code, null)
        {

        }

        public iCppiV2Telegram(byte address, ushort code, byte[] data)
            : this(address, (byte)0, code, data)
        {

        }

        public iCppiV2Telegram(byte address, iCppiV2TelegramType type, ushort code)
            : this(address, type == iCppiV2TelegramType.Standard ? (byte)0 : (byte)1, code, null)
        {

        }

        public iCppiV2Telegram(byte address, iCppiV2TelegramType type, ushort code, byte[] data)
            : this(address, type == iCppiV2TelegramType.Standard ? (byte)0 : (byte)1, code, data)
        {

        }

        /// <summary>
        /// Construct a command telegram.
        /// </summary>
        /// <param name="address">Modual address</param>
        /// <param name="control">The control part: 0x00 mean Standard; 0x01 mean Expanded.</param>
        /// <param name="code">Function code</param>
        /// <param name="data">Data. The data can be any length.</param>
        public iCppiV2Telegram(byte address, byte control, ushort code, byte[] data)
            : this(address, control, code, false, data)
        {
        }

        /// <summary>
        /// cError sets bit 1 on top of control before the checksum is taken. The CRC therefore
        /// covers the flagged control byte, and the built telegram's Status reads CError.
        /// </summary>
        public iCppiV2Telegram(byte address, byte control, ushort code, bool cError, byte[] data)
        {
            List<byte> _telegram = new List<byte>();

            int dataLength = data == null ? 0 : data.Length;

            _telegram.AddRange(HEADER);     //Header       
            _telegram.Add(address);         //Modual Address
            if (cError)
                _telegram.Add((byte)(control | 0x02)); //Control + Correct/C-error
            else
                _telegram.Add(control); //Control + Request action

            // Bit 0 of control alone chooses the layout; the other bits are written unchanged into
            // the control byte.
            if ((control & 0x01) == 0b01) //expanded code
            {
                _telegram.Add((byte)(code >> 8));   //Function code (H)
                _telegram.Add((byte)code); //Function code (L)
                _telegram.Add((byte)(dataLength >> 8)); //Data length (H)
                _telegram.Add((byte)dataLength); //Data length (L)

                if (data != null)
                {
                    _telegram.AddRange(data);//Data or Command information.
                }

                //calculate CRC checksum
                byte[] tobeChecked = new byte[dataLength + 6];
                // The checksum input starts past the header and spans address, control, code (2),
                // length (2) and data, which is dataLength + 6 bytes.
                Array.Copy(_telegram.ToArray(), 2, tobeChecked, 0, tobeChecked.Length);

                var crc = new CRCEntity(CRCCoding.CRC_XModem);
                ushort CRCChecksum = crc.Sum(tobeChecked);

                //Write CRC
                _telegram.Add((byte)(CRCChecksum >> 8));
                _telegram.Add((byte)CRCChecksum);
            }
            else
            {
                // Only the low byte of code and of dataLength is written, so code 0x0105 goes out
                // as 0x05.
                _telegram.Add((byte)code); //Function code
                _telegram.Add((byte)dataLength); //Data length

                if (data != null)
                {
                    _telegram.AddRange(data);//Data or Command information.
                }

                //calculate CRC checksum
                byte[] tobeChecked = new byte[dataLength + 4];
                // Here the checksum spans address, control, code, length and data (dataLength + 4
                // bytes), and the CRC_III result is cut to one byte.
                Array.Copy(_telegram.ToArray(), 2, tobeChecked, 0, tobeChecked.Length);

                var crc = new CRCEntity(CRCCoding.CRC_III);
                var CRCChecksum = (byte)crc.Sum(tobeChecked);

                //Write CRC
                _telegram.Add((byte)CRCChecksum);
            }

            Telegram = _telegram.ToArray();
        }

        public iCppiV2Telegram(byte[] buffer)
        {
            // The buffer is copied into a new array. A null or too-short buffer yields the
            // 7-zero-byte telegram instead. Header and CRC are checked only when Status is read.
            if (buffer != null && CheckLength(buffer))
            {
                Telegram = new byte[buffer.Length];
                Array.Copy(buffer, Telegram, buffer.Length);
            }
            else
            {
                Telegram = new byte[7]; //invalid telegram.
            }
        }

        public iCppiV2Telegram(List<byte> buffer)
            : this(buffer, 0, false)
        {

        }

        public iCppiV2Telegram(List<byte> buffer, ushort theSendCommandCode)
            : this(buffer, theSendCommandCode, true)
        {
        }

        public iCppiV2Telegram(List<byte> buffer, ushort theSendCommandCode, bool checkSendCmdCode)
        {
            if (buffer != null && CheckLength(buffer.ToArray()))
            {
                Telegram = new byte[buffer.Count];
                buffer.CopyTo(Telegram);

                // This is set after Telegram because the setter would reset it to None. Once it is
                // set, Status skips the header and CRC checks. The comparison goes through Code,
                // so bit 15 of an expanded code is ignored.
                if (checkSendCmdCode && this.Code != theSendCommandCode)
                    this.status = iCppiV2TelegramStatus.FunctionCodeMismatched;
            }
            else
            {
                Telegram = new byte[7]; //invalid telegram.
            }
        }

        private bool CheckLength(byte[] data)
        {
            // Each length test runs before data[3] is read, so arrays shorter than 7 never index
            // byte 3. Bit 0 of that control byte sets the minimum size at 7 for standard or 10 for
            // expanded.
            return ((data.Length >= 7) && ((data[3] & 0x01) == 0b00)) ||
                    (((data.Length >= 10) && ((data[3] & 0x01) == 0b01)));
        }
        #endregion

        #region Helper method
        /// <summary>
        /// There are no bounds checks here; Status tests the telegram length before comparing the 2
        /// header bytes.
        /// </summary>
        private static bool ArrayCompare(byte[] buffer1, int buffer1StartIndex, byte[] buffer2, int buffer2StartIndex, int size)
        {
            for (int i = 0; i < size; i++)
            {
                if (buffer1[buffer1StartIndex + i] != buffer2[buffer2StartIndex + i])
                    return false;
            }
            return true;
        }
        #endregion

        #region helper method
        /// <summary>
        /// Check the status is OK or not.
        /// </summary>
        /// <param name="gram"></param>
        /// <returns></returns>
        public static bool IsStatusOk(iCppiV2Telegram gram)
        {
            // Reading Status triggers the lazy header and CRC check if it has not run yet; a null
            // telegram is not OK.
            if (gram != null && gram.Status == iCppiV2TelegramStatus.OK) return true;

            return false;
        }

        /// <summary>
        /// Check the status is C-Error or not.
        /// </summary>
        /// <param name="gram"></param>
        /// <returns></returns>
        public static bool IsStatusCError(iCppiV2Telegram gram)
        {
            if (gram != null && gram.Status == iCppiV2TelegramStatus.CError) return true;

            return false;
        }
        #endregion


        #region Parser Method
        /// <summary>
        /// Finds one complete frame from startIndex using only the header, control bit 0 and the
        /// length field; no checksum is checked. On true, startIndex is on the header's 0xCC and
        /// telegramLength is the full frame size. On false, startIndex stays on a partial frame's
        /// header, or moves to the last byte when no header was found, so the caller can drop the
        /// bytes before it and wait for more.
        /// </summary>
        public static bool Parse(List<byte> buffer, ref int startIndex, out int telegramLength)
        {
            var res = false;
            var rcv_state = iCppiV2ReceiveState.RCV_Header;
            telegramLength = 0;

            // In the size sums below, moreByte ends up as the checksum size: 1 for standard, 2 for
            // expanded.
            byte moreByte = 0;//This is for the situation if the control word has expanded code. It contains more 2 bytes.

            var telegramType = iCppiV2TelegramType.None;

            if (buffer != null && buffer.Count > 0)
            {
                for (int i = startIndex; i < buffer.Count; )
                {
                    switch (rcv_state)
                    {
                        case iCppiV2ReceiveState.RCV_Header:
                            //remove unnecessary bytes.
                            var lastHeaderStart = buffer.Count - HEADER.Length;
                            if (lastHeaderStart >= i)
                            {
                                // i and startIndex advance together, so without a match startIndex
                                // ends on the last byte, which may be a lone 0xCC. For 00 11 CC
                                // from index 0, it ends at 2 and the call returns false.
                                for (; i <= lastHeaderStart; i++, startIndex++)
                                {
                                    if (buffer[i] == HEADER[0] && buffer[i + 1] == HEADER[1])
                                    {
                                        rcv_state = iCppiV2ReceiveState.RCV_Control;
                                        startIndex = i;
                                        // This jumps from the header start to the control byte at
                                        // offset 3; the address byte is never inspected.
                                        i += HEADER.Length + 1; //header length + using control byte (just for skip one byte)
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                return res; //not found, keep waiting for coming new bytes.
                            }
                            break;
                        case iCppiV2ReceiveState.RCV_Control:
                            if (i < buffer.Count)
                            {
                                // After the layout is chosen, i moves to the length field: offset
                                // 5 for standard (after one code byte) and offset 6 for expanded
                                // (after two).
                                if ((buffer[i] >> 0 & 0x01) == 0x01)
                                {
                                    telegramType = iCppiV2TelegramType.Expand;
                                    moreByte = 2;
                                    i += 3;//Give address for latter parsing.
                                }
                                else
                                {
                                    telegramType = iCppiV2TelegramType.Standard;
                                    moreByte = 1;
                                    i += 2;//Give address for latter parsing.
                                }

                                rcv_state = iCppiV2ReceiveState.RCV_DataLength;
                            }
                            else
                            {
                                return res;
                            }
                            break;
                        case iCppiV2ReceiveState.RCV_DataLength:
                            // The expanded length takes two bytes, so both must have arrived
                            // before it is read.
                            if ((telegramType == iCppiV2TelegramType.Standard ? i : i + 1) < buffer.Count)
                            {
                                int telegramInfoLength = 0;

                                switch (telegramType)
                                {
                                    case iCppiV2TelegramType.Standard:
                                        // A standard frame is the data length + 7 bytes. For 05 CC
                                        // DD 01 00 10 02 followed by at least 3 more bytes, the
                                        // header is at index 1, the length byte at index 6 is 2,
                                        // and telegramLength is 9.
                                        telegramInfoLength = buffer[i] + HEADER.Length + 4 + moreByte;  //at this stage the data length need add 1 (moreByte).
                                        if (telegramInfoLength <= buffer.Count - startIndex)
                                        {
                                            telegramLength = telegramInfoLength;
                                            return true;
                                        }
                                        else
                                        {
                                            // Not enough bytes yet; startIndex stays on the header
                                            // so that a later call with more data finds it again.
                                            return res;
                                        }
                                    case iCppiV2TelegramType.Expand:
                                        // An expanded frame is the big-endian 16-bit length + 10
                                        // bytes, so a length field of 00 04 needs 14 bytes from
                                        // the header start.
                                        telegramInfoLength = ((ushort)(buffer[i] << 8 | buffer[i + 1])) + HEADER.Length + 6 + moreByte;  //at this stage the data length need add 2 (moreByte).
                                        if (telegramInfoLength <= buffer.Count - startIndex)
                                        {
                                            telegramLength = telegramInfoLength;
                                            return true;
                                        }
                                        else
                                        {
                                            return res;
                                        }
                                    default:
                                        return res;
                                }
                            }
                            else
                            {
                                return res;
                            }
                        default:
                            return res;
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Parses from index 0 and builds the first complete frame without a function-code check.
        /// GetRange copies the bytes, and buffer itself is not modified. For a null buffer or no
        /// complete frame, it returns the 7-zero-byte telegram, whose Status is InvalidTelegram.
        /// </summary>
        public static iCppiV2Telegram Parse(List<byte> buffer)
        {
            if (buffer == null)
                return new iCppiV2Telegram();

            int telegramLength = 0;
            int startIndex = 0;
            if (Parse(buffer, ref startIndex, out telegramLength))
                return new iCppiV2Telegram(buffer.GetRange(startIndex, telegramLength));
            else
                return new iCppiV2Telegram();
        }

        /// <summary>
        /// Check the for bad telegram. If the telegram is bad return true.
        /// </summary>
        /// <param name="gram"></param>
        /// <returns></returns>
        public static bool InvalidTelegram(iCppiV2Telegram gram)
        {
            // Fewer than 7 bytes counts as invalid, so a valid standard frame with no data is
            // accepted here.
            if (gram == null || gram.Code == 0 || gram.Telegram == null || gram.Telegram.Length < 7)
                return true;

            // Only the code and the array size are tested; header and checksum are left to Status.
            // Function code 0 counts as invalid, which also catches the 7-zero-byte telegram.
            return false;
        }
        #endregion
    }
}
