/*
 * Sends one iCppiV2 telegram over a shared IComm and collects the reply byte by byte until
 * iCppiV2Telegram.Parse reports a complete frame or the line stays idle past the policy timeout.
 * The exchange holds the client's Locker, so exchanges on the same client run one at a time. Every
 * failure path returns an empty iCppiV2Telegram instead of null.
 */
using System;
using System.Collections.Generic;
using SelreFen.Comm.Core;
using SelreFen.Comm.Dispatcher;

namespace SelreFen.Protocols.Cppi
{
    public class iCppiV2Dispatcher : IDispatcher
    {
        private IComm _Client = null;
        private IPolicy _defaultPolicy = new iCppiV2Policy();
        /// <summary>
        /// Not used by Execute; each exchange gathers its reply in a buffer of its own.
        /// </summary>
        List<Byte> data = new List<byte>(64);

        public IComm Client
        {
            get { return _Client; }
        }

        public IPolicy DefaultPolicy
        {
            get { return _defaultPolicy; }
            set { _defaultPolicy = value; }
        }

        /// <summary>
        /// This constructor leaves Client null. Both overloads that take no client use it, so
        /// callers must then use the three-argument Execute.
        /// </summary>
        public iCppiV2Dispatcher()
        { }

        public iCppiV2Dispatcher(IComm client)
        {
            _Client = client;
        }

        public IResponse Execute(ICommand command)
        {
            return Execute(_Client, command, DefaultPolicy);
        }

        public IResponse Execute(ICommand command, IPolicy policy)
        {
            return Execute(_Client, command, policy);
        }

        public IResponse Execute(IComm client, ICommand command, IPolicy policy)
        {
            lock (client.Locker)
            {
                iCppiV2Telegram cmd = command as iCppiV2Telegram;
                iCppiV2Policy cmdPolicy = policy as iCppiV2Policy;

                // A closed port or a command or policy of another protocol type gives an empty
                // telegram, and nothing is written.
                if (!client.IsOpen || cmd == null || cmdPolicy == null)
                    return new iCppiV2Telegram();

                List<Byte> data = new List<byte>(64);

                // Stale input is dropped before writing, so leftover bytes are not parsed as part
                // of this reply.
                client.DiscardInputBuffer();
                client.Write(cmd.Telegram);

                if (cmdPolicy.Delay > 0)
                    System.Threading.Thread.Sleep(cmdPolicy.Delay);

                bool done = false;
                var count = 0;
                int tick = Environment.TickCount;

                // Parse updates dataHeader by ref with the offset where the frame starts inside
                // the buffer and sets count to the frame length, so leading bytes can be skipped.
                int dataHeader = 0;

                while (true)
                {
                    // Polls every 20 ms and reads all bytes that are available, calling Parse
                    // again after each added byte.
                    System.Threading.Thread.Sleep(20);

                    Int32 avlble = client.Available;

                    if (avlble > 0)
                    {
                        while (client.Available > 0)
                        {
                            data.Add(client.ReadByte());
                            if (iCppiV2Telegram.Parse(data, ref dataHeader, out count))
                            {
                                done = true;
                                break;
                            }
                        }
                        // The timer restarts whenever bytes arrive, so Timeout limits the silence
                        // between bytes, not the length of the whole exchange.
                        tick = Environment.TickCount;
                    }

                    if (done)
                    {
                        break;
                    }

                    // Elapsed milliseconds since the last received data, taken from the signed
                    // TickCount.
                    var dt = Environment.TickCount - tick;
                    if (dt > -1)
                    {
                        if (dt > cmdPolicy.Timeout)
                        {
                            break;
                        }
                    }
                    else
                    {
                        if (dt + Int32.MaxValue - Int32.MinValue > cmdPolicy.Timeout)
                        {
                            break;
                        }
                    }


                }

                // Only the frame bytes are copied out. With IsFunctionCodeCheck the sent command's
                // Code is also passed, so the reply can be checked against the request.
                if (done)
                    return cmdPolicy.IsFunctionCodeCheck ? new iCppiV2Telegram(data.GetRange(dataHeader, count), cmd.Code) : new iCppiV2Telegram(data.GetRange(dataHeader, count));
                else
                    return new iCppiV2Telegram();
            }
        }
    }
}
