/*
 * Builds and checks binary frames laid out as a 4-byte header, address, control, a 16-bit
 * big-endian code whose top bit flags an error reply, a 16-bit big-endian data length, the data, a
 * 2-byte CRC and a 4-byte trailer, so a frame is 16 bytes plus its data. Field constructors
 * assemble a frame and compute its CRC, while buffer constructors copy received bytes and leave
 * validation to the Status property, which checks the bytes once and caches the result. Parse
 * scans a byte range for consecutive frames and reports through nextOffset where unconsumed bytes
 * begin. Assigning Telegram clears the cached status, so any status preset must follow that
 * assignment.
 */
#region namespace

using System;
using System.Collections.Generic;

using SelreFen.CRC;
using SelreFen.Comm.Core;
using SelreFen.Comm.Dispatcher;

#endregion

namespace SelreFen.Protocols.Cppi
{
    /// <summary>
    /// <para>指令包对象。</para>
    /// </summary>
    public class iCppiTelegram : ICommand, IResponse
    {
        #region constant member

        public static readonly byte[] HEADER = new byte[4] { 0xAA, 0xBB, 0xCC, 0xDD };

        public static readonly byte[] TRAILER = new byte[4] { 0xDD, 0xCC, 0xBB, 0xAA };

        /// <summary>
        /// 14 is the frame length with an empty data block and no CRC bytes.
        /// </summary>
        public const int MIN_LENGTH_NOCRC = 14;

        /// <summary>
        /// 16 is the frame length with an empty data block including the two CRC bytes.
        /// </summary>
        public const int MIN_LENGTH_CRC = 16;

        #endregion

        #region constructor

        public iCppiTelegram()
            : base()
        {
        }

        public iCppiTelegram(byte address, ushort code)
            : this(address, 2, code, null)
        {
        }

        public iCppiTelegram(byte address, ushort code, byte[] data)
            : this(address, 2, code, data)
        {
        }

        public iCppiTelegram(byte address, byte control, ushort code, byte[] data)
            : this(address, control, code, false, data)
        {
        }

        /// <summary>
        /// For 3 data bytes the frame is 19 bytes: header 0-3, address 4, control 5, code 6-7,
        /// length 8-9, data 10-12, CRC 13-14, trailer 15-18.
        /// </summary>
        public iCppiTelegram(byte address, byte control, ushort code, bool cError, byte[] data)
        {
            List<byte> buffer = new List<byte>();
            buffer.AddRange(HEADER);
            buffer.Add(address);
            buffer.Add(control);
            // Bit 7 of the high code byte carries the error flag, so only the low 15 bits of code
            // are kept.
            if (cError)
                buffer.Add((byte)((code >> 8) | 0x80));
            else
                buffer.Add((byte)((code >> 8) & 0x7F));
            buffer.Add((byte)(code));
            int dataLength = (data == null) ? 0 : data.Length;
            // The length is written as two big-endian bytes, so only its low 16 bits are stored.
            buffer.Add((byte)(dataLength >> 8));
            buffer.Add((byte)(dataLength));
            if (data != null)
            {
                buffer.AddRange(data);
            }
            // The CRC covers address, control, code, length and data, which is the data length
            // plus 6 bytes starting at offset 4.
            byte[] crcCheckBuffer = new byte[dataLength + 6];
            Array.Copy(buffer.ToArray(), 4, crcCheckBuffer, 0, crcCheckBuffer.Length);
            ushort crc = new CRCEntity(CRCCoding.Default).Sum(crcCheckBuffer);
            buffer.Add((byte)(crc >> 8));
            buffer.Add((byte)(crc));
            buffer.AddRange(TRAILER);
            this.Telegram = buffer.ToArray();
        }

        /// <summary>
        /// A null buffer or one shorter than 16 bytes yields a zero-filled 16-byte frame, whose
        /// Status evaluates to InvalidTelegram because the header does not match.
        /// </summary>
        public iCppiTelegram(byte[] buffer)
            : this()
        {
            if (buffer != null && buffer.Length >= MIN_LENGTH_CRC)
            {
                this.Telegram = new byte[buffer.Length];
                Array.Copy(buffer, this.Telegram, buffer.Length);
            }
            else
            {
                this.Telegram = new byte[MIN_LENGTH_CRC];
            }
        }

        public iCppiTelegram(List<byte> buffer)
            : this(buffer, 0, false)
        {
        }

        public iCppiTelegram(List<byte> buffer, ushort theSendCommandCode)
            : this(buffer, theSendCommandCode, true)
        {

        }

        /// <summary>
        /// The code comparison uses the masked 15-bit Code; on mismatch the status is set after
        /// Telegram, so Status returns FunctionCodeMismatched without checking header, trailer or
        /// CRC.
        /// </summary>
        public iCppiTelegram(List<byte> buffer, ushort theSendCommandCode, bool checkSendCmdCode)
            : this()
        {
            if (buffer != null && buffer.Count >= MIN_LENGTH_CRC)
            {
                this.Telegram = new byte[buffer.Count];
                buffer.CopyTo(this.Telegram);
                if (checkSendCmdCode && this.Code != theSendCommandCode)
                    status = iCppiTelegramStatus.FunctionCodeMismatched;
            }
            else
            {
                this.Telegram = new byte[MIN_LENGTH_CRC];
            }
        }

        /// <summary>
        /// Used by Parse, which has already checked trailer and CRC and passes the resulting status
        /// so Status does not recompute it.
        /// </summary>
        private iCppiTelegram(byte[] buffer, int offset, int size, iCppiTelegramStatus telegramStatus)
            : this()
        {
            this.Telegram = new byte[size];
            Array.Copy(buffer, offset, this.Telegram, 0, this.Telegram.Length);
            this.status = telegramStatus;
        }

        #endregion

        #region private member

        /// <summary>
        /// Stays empty after the parameterless constructor; Address, Control, Code and Block index
        /// into it directly and need at least ten bytes.
        /// </summary>
        private byte[] _telegram = new byte[0];
        /// <summary>
        /// None means not yet evaluated; the Status getter replaces it with its result.
        /// </summary>
        private iCppiTelegramStatus status = iCppiTelegramStatus.None;

        /// <summary>
        /// No bounds are checked, so callers must make sure both ranges lie inside their arrays.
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

        #region public static method

        public static bool IsStatusOk(iCppiTelegram gram)
        {
            if (gram != null && gram.Status == iCppiTelegramStatus.OK)
                return true;
            else
                return false;
        }

        public static bool IsStatusCError(iCppiTelegram gram)
        {
            if (gram != null && gram.Status == iCppiTelegramStatus.CError)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns null when bytes is null, the range runs past the array, or size is under 14;
        /// otherwise the list may be empty. nextOffset is where unconsumed bytes start, either
        /// after the last frame or at an incomplete frame or trailing partial header, so a caller
        /// can keep bytes from there.
        /// </summary>
        public static List<iCppiTelegram> Parse(byte[] bytes, int offset, int size, out int nextOffset)
        {
            nextOffset = offset;
            if (bytes == null || bytes.Length < offset + size || size < MIN_LENGTH_NOCRC)
                return null;
            List<iCppiTelegram> retList = new List<iCppiTelegram>();
            int end = offset + size;
            ParseStatus parseStatus = ParseStatus.CheckHeader;
            int index = offset;
            bool finished = false;
            int i = offset;
            #region Loop
            while (i < end)
            {
                switch (parseStatus)
                {
                    // Check header
                    default:
                    // Any unknown state is treated as header search.
                    case ParseStatus.CheckHeader:
                        {
                            // Fewer than four bytes remain, so no full header can follow; with 20
                            // bytes and no header, scanning stops at offset+17 and those last
                            // three bytes are reported as unconsumed.
                            if ((i + HEADER.Length - 1) >= end)
                            {
                                index = i;
                                parseStatus = ParseStatus.CheckEnd;
                                break;
                            }
                            // On a match i stays put and index marks the frame start for the
                            // following states.
                            if (ArrayCompare(HEADER, 0, bytes, i, HEADER.Length))
                            {
                                index = i;
                                parseStatus = ParseStatus.CheckMinLength;
                            }
                            else
                            {
                                i++;
                            }
                        }
                        break;
                    // Check min dataLength, min length etc.
                    case ParseStatus.CheckMinLength:
                        {
                            // A header with fewer than 14 bytes after it is an incomplete frame;
                            // parsing stops with index still on that header.
                            if (end - index < MIN_LENGTH_NOCRC)
                                parseStatus = ParseStatus.CheckEnd;
                            else
                                parseStatus = ParseStatus.CheckContentAndTailer;
                        }
                        break;
                    // Find tailer and check telegram CRC
                    case ParseStatus.CheckContentAndTailer:
                        {
                            // Check min telegram length
                            bool crcFlag = (bytes[index + 5] & 2) == 2;
                            // Every frame is built with its two CRC bytes, so even when control
                            // bit 2 is clear it is sized at 16 bytes plus data, matching the
                            // trailer and CRC positions below.
                            int dynamicLength = MIN_LENGTH_CRC;
                            if (crcFlag)
                            {
                                dynamicLength = MIN_LENGTH_CRC;
                            }
                            // Data length is big-endian in the frame's bytes 8 and 9.
                            int dataLength = (bytes[index + 8] << 8) + bytes[index + 9];
                            int totalTelegramLength = dynamicLength + dataLength;
                            // Not enough bytes yet for the whole frame, so parsing stops and
                            // nextOffset points to its header.
                            if (end - index < totalTelegramLength)
                            {
                                parseStatus = ParseStatus.CheckEnd;
                                break;
                            }
                            // Tailer check
                            if (!ArrayCompare(TRAILER, 0, bytes, index + dataLength + 12, TRAILER.Length))
                            {
                                // The trailer sits at index+12+dataLength; on mismatch the search
                                // resumes one byte past this header, so a false header does not
                                // hide a real one that follows.
                                parseStatus = ParseStatus.CheckHeader;
                                i++;
                                break;
                            }
                            // CRC checking
                            ushort crc = new CRCEntity(CRCCoding.Default).Sum(bytes, index + 4, dataLength + 6);
                            // The CRC is computed over dataLength+6 bytes from index+4 and
                            // compared with the big-endian value stored just after the data.
                            if (crc != ((bytes[index + 10 + dataLength] << 8) + bytes[index + 10 + dataLength + 1]))
                            {
                                parseStatus = ParseStatus.CheckHeader;
                                i++;
                                break;
                            }
                            // Status comes from bit 7 of the high code byte: clear gives OK, set
                            // gives CError.
                            retList.Add(new iCppiTelegram(bytes, index, totalTelegramLength,
                                (bytes[index + 6] & 0x80) == 0 ? iCppiTelegramStatus.OK : iCppiTelegramStatus.CError));
                            parseStatus = ParseStatus.CheckHeader;
                            // Both cursors move past the accepted frame, so back-to-back frames
                            // are read without rescanning.
                            index += totalTelegramLength;
                            i += totalTelegramLength;
                        }
                        break;
                    case ParseStatus.CheckEnd:
                        {
                            finished = true;
                        }
                        break;
                }
                // Only the CheckEnd state sets finished; otherwise the loop ends when i reaches
                // end, leaving index at the end of the last frame.
                if (finished)
                {
                    break;
                }
            }
            #endregion
            nextOffset = index;
            return retList;
        }

        private enum ParseStatus
        {
            CheckHeader, CheckMinLength, CheckContentAndTailer, CheckEnd
        }

        #endregion

        #region public property

        public byte[] Telegram
        {
            get { return this._telegram; }
            // Clearing status here forces new bytes to be revalidated on the next Status read.
            private set
            {
                this._telegram = value;
                this.status = iCppiTelegramStatus.None;
            }
        }

        public byte Address
        {
            get { return this.Telegram[4]; }
        }

        public byte Control
        {
            get { return this.Telegram[5]; }
        }

        public ushort Code
        {
            get
            {
                // Masking bit 15 drops the error flag, so an error reply reports the same code as
                // the request.
                return (ushort)((((this.Telegram[6] << 8) | this.Telegram[7]) & 0x7FFF));
            }
        }

        public ushort Length
        {
            get
            {
                // Length is derived from the array size rather than bytes 8-9: a 19-byte frame
                // gives 3, the zero-filled 16-byte frame gives 0.
                return (ushort)(Telegram.Length - MIN_LENGTH_CRC);
            }
        }

        public byte[] Block
        {
            get
            {
                // A new copy of the data, starting at offset 10, is made on every read.
                byte[] buffer = new byte[this.Length];
                Array.Copy(this.Telegram, 10, buffer, 0, buffer.Length);
                return buffer;
            }
        }

        public ushort CRC
        {
            get
            {
                // The CRC is the two big-endian bytes just before the four-byte trailer.
                return (ushort)((this.Telegram[this.Telegram.Length - 6] << 8) | this.Telegram[this.Telegram.Length - 5]);
            }
        }

        public int ErrorCode
        {
            get
            {
                // For an error reply with at least two data bytes, the error number is the first
                // two bytes big-endian; in every other case the result is 0.
                if (Status == iCppiTelegramStatus.CError && Length >= 2)
                {
                    return Block[0] << 8 | Block[1];
                }
                return 0;
            }
        }

        public iCppiTelegramStatus Status
        {
            get
            {
                // The result is computed once and cached until Telegram is reassigned; presets
                // from the constructors skip this check entirely.
                if (status == iCppiTelegramStatus.None)
                {
                    // The star of telegram buffer SHOULD be at position 0.
                    if (this.Telegram.Length >= MIN_LENGTH_CRC
                        && ArrayCompare(this.Telegram, 0, HEADER, 0, HEADER.Length)
                        && ArrayCompare(this.Telegram, this.Telegram.Length - TRAILER.Length, TRAILER, 0, TRAILER.Length))
                    {
                        // The CRC range is everything between header and CRC bytes, the total
                        // length minus 10; for a 19-byte frame that is 9 bytes from offset 4.
                        byte[] crcCheckBuffer = new byte[this.Telegram.Length - 10];
                        Array.Copy(this.Telegram, 4, crcCheckBuffer, 0, crcCheckBuffer.Length);
                        ushort crc = new CRCEntity(CRCCoding.Default).Sum(crcCheckBuffer);
                        if (crc == ((this.Telegram[this.Telegram.Length - 6] << 8) | this.Telegram[this.Telegram.Length - 5]))
                        {
                            // With a valid CRC, bit 7 of byte 6 decides between OK and CError.
                            if ((this.Telegram[6] >> 7) == 0)
                            {
                                status = iCppiTelegramStatus.OK;
                            }
                            else
                            {
                                status = iCppiTelegramStatus.CError;
                            }
                        }
                        else
                        {
                            status = iCppiTelegramStatus.CRCError;
                        }
                    }
                    else
                    {
                        status = iCppiTelegramStatus.InvalidTelegram;
                    }
                }
                return status;
            }
        }

        #endregion
    }
}
