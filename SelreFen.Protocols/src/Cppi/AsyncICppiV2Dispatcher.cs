/*
 * Splits the byte stream that the client's data-received event delivers into CPPI V2 telegrams and
 * hands each command its reply by code. The receive handler adds bytes to _RcvList and searches
 * for the header. It then reads the type bit and waits for the declared length. Each complete
 * telegram goes either to the burst list, when its code equals ContinousCode, or to
 * _CommandResponses. Execute clears _CommandResponses, writes the command, then polls every 20 ms
 * for a reply with the command's code until the policy timeout. Burst readers copy or take the
 * newest item and empty the list under _syncBurstDataListObj.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using SelreFen.Comm.Core;
using SelreFen.Comm.Dispatcher;

namespace SelreFen.Protocols.Cppi
{
    /// <summary>
    /// CPPI通讯调度器--V2异步调度器
    /// </summary>
    public class AsyncICppiV2Dispatcher : IDispatcher
    {
        /// <summary>
        /// Telegrams whose decoded code equals this value are routed to the burst list instead of
        /// the command response list.
        /// </summary>
        private ushort _continousCode;
        public IComm Client
        {
            get
            {
                return _Client;
            }
        }
        public IPolicy DefaultPolicy
        {
            get
            {
                return _defaultPolicy;
            }
            set
            {
                _defaultPolicy = value;
            }
        }

        public ushort ContinousCode
        {
            get
            {
                return _continousCode;
            }
            set
            {
                _continousCode = value;
            }
        }

        private IComm _Client = null;
        private IPolicy _defaultPolicy = new iCppiV2Policy();

        /// <summary>
        /// Bytes carried over between receive events; a frame that has only partly arrived stays
        /// here until the rest comes in.
        /// </summary>
        private List<byte> _RcvList = new List<byte>();
        /// <summary>
        /// Complete non-burst telegrams; the receive handler adds to it and Execute clears and
        /// searches it, each holding a lock on the list itself.
        /// </summary>
        private List<iCppiV2Telegram> _CommandResponses = new List<iCppiV2Telegram>(8);

        /// <summary>
        /// Guards _BurstDataList in AddBurstData and both burst readers.
        /// </summary>
        private object _syncBurstDataListObj = new object();
        private List<iCppiV2Telegram> _BurstDataList = new List<iCppiV2Telegram>();

        /// <summary>
        /// Compared with the buffer size before new bytes are added, so the buffer can pass this
        /// limit by one read before it is dropped.
        /// </summary>
        private int _RcvBufferMaxLength = 10 * 1024;
        private int _BurstDataListCapactity = 200;

        /// <summary>
        /// The client is used at once to subscribe the receive handler, so it cannot be null here.
        /// </summary>
        public AsyncICppiV2Dispatcher(IComm client, ushort continousCode)
        {
            _Client = client;
            _continousCode = continousCode;
            // Incoming bytes are framed on the event thread. _RcvList is not locked against
            // Execute; _CommandResponses is locked on itself.
            _Client.OnDataReceived += new SelreFen.Comm.Core.DataReceivedEventHandler(_Client_OnDataReceived);
        }

        /// <summary>
        /// 收到的数据长度超过这个值将会丢弃
        /// </summary>
        public int RcvBufferMaxLength
        {
            get
            {
                return _RcvBufferMaxLength;
            }

            set
            {
                _RcvBufferMaxLength = value;
            }
        }

        /// <summary>
        /// 突发数据列表最大容量
        /// </summary>
        public int BurstDataListMaxCapactity
        {
            get
            {
                return _BurstDataListCapactity;
            }

            set
            {
                // Values outside 1..999 are ignored and the current capacity is kept.
                if(value>0&&value<1000)
                    _BurstDataListCapactity = value;
            }
        }

        /// <summary>
        /// Reads what is available, adds it to _RcvList and scans from the buffer start for
        /// complete frames. All complete frames in one pass are dispatched, and only bytes up to
        /// the end of the last complete frame are removed.
        /// </summary>
        private void _Client_OnDataReceived(IComm sender)
        {
            // With the port closed, leftover partial bytes are dropped so they cannot be joined to
            // data from a later session.
            if (!_Client.IsOpen)
            {
                _RcvList.Clear();
            }
            else
            {
                //读取数据
                int available = _Client.Available;
                if (available > 0)
                {
                    byte[] rcv = new byte[available];
                    int count = _Client.Read(rcv, 0, available);
                    // A zero-byte read leaves the buffer untouched and skips the scan.
                    if (count == 0) return;
                    int currentCount = _RcvList.Count;
                    // A backlog larger than the limit is discarded whole before the new bytes go
                    // in, which also throws away any partial frame inside it.
                    if (currentCount > RcvBufferMaxLength)
                    {
                        _RcvList.Clear();
                        currentCount = 0;
                    }
                    _RcvList.AddRange(new ArraySegment<byte>(rcv, 0, count));

                    // startIndex is where the current candidate frame begins; clearIndex is the
                    // end of the last complete frame, both offsets into _RcvList.
                    int startIndex = 0;
                    int clearIndex = 0;
                    ushort code = 0;

                    bool bHeaderMatchOK = false;
                    bool iOK = false;
                    iCppiV2TelegramType type = iCppiV2TelegramType.None;
                    // count2 (i + 1) is the number of bytes examined so far; every length test
                    // below compares it with startIndex plus a frame size.
                    for (int i = 0; i < _RcvList.Count; i++)
                    {
                        int count2 = i + 1;
                        //检查响应报文头格式   
                        if ((count2 >= iCppiV2Telegram.HEADER.Length + startIndex) && !bHeaderMatchOK)
                        {
                            int j = startIndex;
                            for (; j < count2; j++)
                            {
                                if (_RcvList[j] != iCppiV2Telegram.HEADER[j - startIndex])
                                {
                                    startIndex++;
                                    break;
                                }
                            }
                            if (count2 == j) bHeaderMatchOK = true;
                        }

                        //检查报文类型位于index6的bit0为响应报文考虑type占用一个byte
                        if (count2 == iCppiV2Telegram.HEADER.Length + startIndex + 2) type = (iCppiV2TelegramType)(_RcvList[iCppiV2Telegram.HEADER.Length + startIndex + 1] & 0b0000_0001);

                        if (bHeaderMatchOK)
                        {
                            //type=Normal时 检查响应报文长度 
                            if ((type == iCppiV2TelegramType.Standard)
                                && count2 >= 6 + startIndex && count2 == _RcvList[5 + startIndex] + 7 + startIndex)
                            {
                                code = _RcvList[4 + startIndex];
                                iOK = true;
                            }
                            //type=Expand时 检查响应报文长度
                            else if (type == iCppiV2TelegramType.Expand
                                && count2 >= 8 + startIndex && count2 == ((_RcvList[6 + startIndex] << 8) | _RcvList[7 + startIndex]) + 10 + startIndex)
                            {
                                // The expand code is bytes 4-5 big-endian with the top bit
                                // cleared, e.g. 0x81 0x02 gives 0x0102.
                                code = (ushort)((_RcvList[4 + startIndex] << 8 | _RcvList[5 + startIndex]) & 0b0111_1111_1111_1111);
                                iOK = true;
                            }
                        }

                        if (bHeaderMatchOK && iOK)
                        {
                            // The telegram is built from a copy of just this frame's bytes, from
                            // startIndex to count2.
                            iCppiV2Telegram tel = new iCppiV2Telegram(_RcvList.GetRange(startIndex, (count2 - startIndex)));
                            if (code == ContinousCode)
                                AddBurstData(tel);
                            else
                                lock (_CommandResponses) _CommandResponses.Add(tel);

                            bHeaderMatchOK = false;
                            iOK = false;
                            // The search restarts right after this frame, and clearIndex records
                            // how far the buffer can be trimmed.
                            clearIndex = startIndex = count2;
                        }
                    }

                    // Bytes after the last complete frame, including any partial frame, stay for
                    // the next event.
                    if (clearIndex > 0) _RcvList.RemoveRange(0, clearIndex);
                }
            }

        }

        /// <summary>
        /// Keeps the list no longer than BurstDataListMaxCapactity. When it is full the last slot
        /// is overwritten, so the newest telegram is always last; e.g. at 200 entries a new
        /// telegram replaces index 199.
        /// </summary>
        private void AddBurstData(iCppiV2Telegram burstTelegram)
        {
            int count;
            lock (_syncBurstDataListObj)
            {
                count = _BurstDataList.Count;
                if (count < BurstDataListMaxCapactity)
                    _BurstDataList.Add(burstTelegram);
                else
                    _BurstDataList[count - 1] = burstTelegram;
            }
        }

        /// <summary>
        /// 返回缓存中的最后一个突发数据，各方取出后将清空
        /// </summary>
        /// <returns></returns>
        public iCppiV2Telegram ReadLastBurstData()
        {
            // Returns the newest burst telegram and empties the whole burst list.
            return ReadLastBurstData(true);
        }

        /// <summary>
        /// 返回缓存中的最后一个突发数据，isClear控制原始缓存数据是否移除
        /// </summary>
        /// <param name="isClear"></param>
        /// <returns></returns>
        public iCppiV2Telegram ReadLastBurstData(bool isClear)
        {
            lock (_syncBurstDataListObj)
            {
                // With no burst data an empty telegram is returned, never null; with isClear the
                // whole list is emptied, not only the returned item.
                iCppiV2Telegram result = new iCppiV2Telegram();
                if (_BurstDataList.Count > 0)
                {
                    result = _BurstDataList[_BurstDataList.Count - 1];
                    if (isClear)
                        _BurstDataList.Clear();
                }
                return result;
            }
        }

        /// <summary>
        /// Returns a copy of all buffered burst telegrams, oldest first, and empties the list in
        /// the same lock, so a telegram added meanwhile is neither lost nor returned twice.
        /// </summary>
        public List<iCppiV2Telegram> ReadBurstDataList()
        {
            lock (_syncBurstDataListObj)
            {
                List<iCppiV2Telegram> tmp = new List<iCppiV2Telegram>(_BurstDataList);
                _BurstDataList.Clear();
                return tmp;
            }
        }

        /// <summary>
        /// Also drops any half-received frame bytes, so the next frame must begin with a full
        /// header.
        /// </summary>
        public void ClearReceived()
        {
            // The burst and receive list clears race with the receive handler.
            lock (_CommandResponses) _CommandResponses.Clear();
            _BurstDataList.Clear();
            _RcvList.Clear();
        }

        /// <summary>
        /// Searches newest first and returns the most recent telegram with the given code, or null
        /// if none; the caller must hold the lock on _CommandResponses.
        /// </summary>
        private iCppiV2Telegram FindLastResponse(ushort code)
        {
            int count = _CommandResponses.Count;
            for (int i = count - 1; i >= 0; i--)
            {
                iCppiV2Telegram res = _CommandResponses[i];
                if (res.Code == code)
                    return res;
            }
            return null;
        }
        public IResponse Execute(ICommand command)
        {
            return Execute(_Client, command, DefaultPolicy);
        }
        public IResponse Execute(ICommand command, IPolicy policy)
        {
            return Execute(_Client, command, policy);
        }

        /// <summary>
        /// Sends the command and waits for a reply telegram with the same Code from the receive
        /// handler. On a closed client, a wrong command or policy type, or a timeout, it returns an
        /// empty telegram.
        /// </summary>
        public virtual IResponse Execute(IComm client, ICommand command, IPolicy policy)
        {
            // Holding the client's locker serialises commands on the same client, so only one
            // Execute clears and reads _CommandResponses at a time.
            lock (client.Locker)
            {
                iCppiV2Telegram result = new iCppiV2Telegram();

                iCppiV2Telegram telegram = command as iCppiV2Telegram;
                iCppiV2Policy cppiv2Policy = policy as iCppiV2Policy;
                // Invalid input returns the empty telegram without writing anything.
                if (client == null || !client.IsOpen || telegram == null || cppiv2Policy == null) return result;

                // Clearing before the write ensures a reply to an earlier command with the same
                // code cannot be taken as this command's reply.
                lock (_CommandResponses) _CommandResponses.Clear();
                //发送命令报文
                client.Write(telegram.Telegram);

                int start = Environment.TickCount;
                // originCount lets the loop search only when the receive handler has added
                // telegrams since the last check.
                int originCount = _CommandResponses.Count;
                //循环接收，直到得到一个完整的响应报文
                while (true)
                {
                    Thread.Sleep(20);

                    //检查响应报文对象接收缓冲--CommandResponser上对相应报文进行解析并添加到响应缓存种，即_CommandResponses

                    int currentCount = _CommandResponses.Count;
                    // A new telegram with a different code, such as an unrelated reply, only
                    // updates originCount and the wait goes on.
                    if (currentCount != originCount)
                    {
                        iCppiV2Telegram found;
                        lock (_CommandResponses) found = FindLastResponse(telegram.Code);
                        if (found != null)
                        {
                            result = found;
                            break;
                        }
                        originCount = currentCount;
                    }

                    //检查是否已经超时
                    int current = Environment.TickCount - start;
                    // In C#'s default unchecked arithmetic, Environment.TickCount - start gives
                    // the true elapsed milliseconds across a wrap, e.g. start = int.MaxValue - 10
                    // and now = int.MinValue + 10 give 21.
                    if (current >= 0)//计时未溢出情况
                    {
                        if (current > cppiv2Policy.Timeout)
                        {
                            break;
                        }
                    }
                    else//计时器溢出情况
                    {
                        if ((current + int.MaxValue - int.MinValue) > cppiv2Policy.Timeout)
                        {
                            break;
                        }
                    }

                }

                // The result is the matching reply, or the empty telegram created at the start if
                // the timeout passed first.
                return result;
            }
        }
    }
}
