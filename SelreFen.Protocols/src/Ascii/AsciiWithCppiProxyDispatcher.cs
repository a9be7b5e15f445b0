/*
 * Sends an ASCII command through a proxy device by wrapping the command's bytes as the data block
 * of an iCppiTelegram addressed to a fixed proxy address and function code. It then polls the
 * client under its lock until a whole reply frame has arrived or the policy timeout passes. The
 * reply's data block is decoded as ASCII and parsed into an AsciiResponse. Execute returns
 * AsciiResponse.Empty for a closed client or wrong command or policy types, and null when the
 * reply is missing, fails validation or carries a different function code.
 */
using System;
using System.Collections.Generic;
using System.Text;

using SelreFen.CRC;
using SelreFen.Comm.Core;
using SelreFen.Comm.Dispatcher;
using SelreFen.Protocols.Cppi;
using System.Threading;

namespace SelreFen.Protocols.Ascii
{
    public class AsciiWithCppiProxyDispatcher : AsciiDispatcher
    {
        #region constructors & destructor

        /// <summary>
        /// The proxy address and function code stored here are used for every request this
        /// dispatcher sends.
        /// </summary>
        public AsciiWithCppiProxyDispatcher(IComm client, byte proxyAddress, ushort proxyFunCode)
            : base(client)
        {
            this._ProxyAddress = proxyAddress;
            this._ProxyFunCode = proxyFunCode;
        }

        #endregion

        #region implement IDispatcher interface

        private byte _ProxyAddress;
        private ushort _ProxyFunCode;
        /// <summary>
        /// Not used by Execute; each exchange gathers its reply in a buffer of its own.
        /// </summary>
        private List<byte> data = new List<byte>(64);

        public override IResponse Execute(IComm client, ICommand command, IPolicy policy)
        {
            // Holding the client's lock keeps the discard, write and read of one exchange from
            // interleaving with other users of the same link.
            lock (client.Locker)
            {
                AsciiCommand cmmd = command as AsciiCommand;
                AsciiPolicy policy2 = policy as AsciiPolicy;
                if (!client.IsOpen || cmmd == null || policy2 == null) return AsciiResponse.Empty;

                // Uses the three-argument constructor, so the frame goes out with control byte 2
                // and the error bit cleared.
                iCppiTelegram telegram = new iCppiTelegram(_ProxyAddress, _ProxyFunCode, cmmd.GetBytes());
                List<byte> data = new List<byte>(64);
                // Stale input is dropped before writing so that leftover bytes are not taken as
                // the start of the reply.
                client.DiscardInputBuffer();
                client.Write(telegram.Telegram);
                bool hasfound = false;
                bool finished = false;
                int dataLength = 0;

                int unionStart = Environment.TickCount;
                int unionEnd;
                while (true)
                {
                    // Each pass waits 20 ms before draining whatever bytes have arrived.
                    Thread.Sleep(20);
                    int available = client.Available;
                    if (available > 0)
                    {
                        #region Analyse...
                        while (client.Available > 0)
                        {
                            data.Add(client.ReadByte());
                            dataLength = data.Count;
                            // The header is compared only once, when exactly four bytes have been
                            // collected, so only the first four received bytes can mark a reply as
                            // found.
                            if (dataLength == iCppiTelegram.HEADER.Length)
                            {
                                int i = 0;
                                for (i = 0; i < dataLength; i++)
                                {//检查数据头
                                    if (data[i] != iCppiTelegram.HEADER[i])
                                        break;
                                }
                                if (dataLength == i)
                                    hasfound = true;
                            }
                            // A frame is complete when its byte count equals the big-endian length
                            // in bytes 8-9 plus 16; for a 5-byte data block reading stops at 21
                            // bytes, leaving any later bytes unread.
                            if (hasfound && dataLength >= 10 && dataLength == (ushort)(data[8] << 8 | data[9]) + iCppiTelegram.MIN_LENGTH_CRC)
                            {
                                finished = true;
                                break;
                            }
                        }
                        #endregion
                    }
                    if (finished) break;
                    // Timeout detecting...
                    unionEnd = Environment.TickCount - unionStart;
                    if (unionEnd >= 0)
                    {
                        // Elapsed milliseconds are compared against the policy timeout.
                        if (unionEnd > policy2.Timeout) break;
                    }
                    else
                    {
                        if (unionEnd + int.MaxValue - int.MinValue > policy2.Timeout) break;
                    }
                }

                // Passing the sent code makes a reply with another function code report
                // FunctionCodeMismatched; fewer than 16 bytes give a zero-filled frame whose
                // Status is InvalidTelegram, and both end in null.
                iCppiTelegram gram = new iCppiTelegram(data, telegram.Code);
                if (gram.Status == iCppiTelegramStatus.OK)
                {
                    string content = Encoding.ASCII.GetString(gram.Block, 0, (int)gram.Length);
                    return AsciiResponse.Parse(content, cmmd.Command, cmmd.ResponseTerminator);
                }

                return null;
            }
        }

        #endregion
    }
}
