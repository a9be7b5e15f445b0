/*
 * Event-driven ASCII dispatcher: bytes from the client's OnDataReceived event are buffered and cut
 * into lines at ResponseDelimiter. Lines beginning with "*P" go into a capped burst-data list, and
 * all other lines are parsed into a command-response list. Execute clears the response list,
 * writes a command and polls that list every 20 ms until a response with a matching Command
 * appears or the policy timeout runs out. Burst data is read separately through ReadLastBurstData
 * and ReadBurstDataList, which share one lock and a one-item backup, so the newest line stays
 * readable once after a bulk read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SelreFen.Comm.Core;
using SelreFen.Comm.Dispatcher;
using System.Threading;

namespace SelreFen.Protocols.Ascii
{
    public class AsyncAsciiDispatcher : IDispatcher
    {
        #region Data

        private IComm _Client = null;

        private IPolicy _defaultPolicy = new AsciiPolicy();

        /// <summary>
        /// Common Command Response Delimiter
        /// </summary>
        char[] _ResponseDelimiter = new char[1];

        /// <summary>
        /// Total length for query buffer
        /// </summary>
        private int _RcvBufferMaxLength = 10240;

        /// <summary>
        /// Max capacity for burst data list
        /// </summary>
        private int _BurstDataListCapactity = 200;

        /// <summary>
        /// Parsed non-burst lines; Execute clears it before each command and FindLastResponse
        /// searches it from the newest entry back.
        /// </summary>
        private List<AsciiResponse> _CommandResponses = new List<AsciiResponse>(8);

        private List<string> _BurstDataList = new List<string>();

        private object _syncBurstDataListObj = new object();

        /// <summary>
        /// Newest line from the last ReadBurstDataList drain, returned once by ReadLastBurstData if
        /// the list is empty by then.
        /// </summary>
        string _LastBurstDataTextBackup = string.Empty;

        /// <summary>
        /// Bytes received but not yet ended by a delimiter; kept between events so a line split
        /// over several reads is joined.
        /// </summary>
        List<byte> _RcvList = new List<byte>();

        #endregion

        #region Construction

        public AsyncAsciiDispatcher(IComm client)
        {
            _Client = client;
            // The handler is attached once here, so buffering starts as soon as the dispatcher
            // exists, before any Execute call.
            _Client.OnDataReceived += new DataReceivedEventHandler(_Client_OnDataReceived);
        }

        #endregion

        #region Public Members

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

        public IComm Client
        {
            get { return _Client; }
        }

        /// <summary>
        /// The setter ignores null or empty text, so the delimiter never becomes zero-length; until
        /// set it is a single NUL char.
        /// </summary>
        public string ResponseDelimiter
        {
            get
            {
                return new string(_ResponseDelimiter);
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    _ResponseDelimiter = value.ToCharArray();
                }
            }
        }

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

        public int BurstDataListMaxCapactity
        {
            get
            {
                return _BurstDataListCapactity;
            }
            set
            {
                // Values outside 1 to 999 are ignored and the old capacity is kept.
                if (value > 0 && value < 1000)
                    _BurstDataListCapactity = value;
            }
        }

        /// <summary>
        /// When the list is full the newest line overwrites the last slot, so the first capacity-1
        /// lines and the latest one are kept; with capacity 200 and 200 stored, a new line replaces
        /// index 199.
        /// </summary>
        private void AddBurstData(string dataText)
        {
            int dataCount;
            lock (_syncBurstDataListObj)
            {
                dataCount = _BurstDataList.Count;
                if (dataCount < BurstDataListMaxCapactity) _BurstDataList.Add(dataText);
                else _BurstDataList[dataCount - 1] = dataText;
            }
        }

        public string ReadLastBurstData()
        {
            return ReadLastBurstData(true);
        }

        /// <summary>
        /// Returns the newest burst line, clearing the list when isClear is true; with an empty
        /// list it falls back to the backup from ReadBurstDataList. The backup is emptied on every
        /// call, so after a drain the newest line comes back once and then string.Empty.
        /// </summary>
        public string ReadLastBurstData(bool isClear)
        {
            string dataText;
            lock (_syncBurstDataListObj)
            {
                dataText = string.Empty;
                if (_BurstDataList.Count > 0)
                {
                    dataText = _BurstDataList[_BurstDataList.Count - 1];
                    if (isClear) _BurstDataList.Clear();
                }
                else
                {
                    dataText = _LastBurstDataTextBackup;
                }
                _LastBurstDataTextBackup = string.Empty;
                return dataText;
            }
        }

        /// <summary>
        /// Hands back a copy of all buffered burst lines and empties the list, remembering the
        /// newest line for ReadLastBurstData.
        /// </summary>
        public List<string> ReadBurstDataList()
        {
            List<string> dataListCopy;
            lock (_syncBurstDataListObj)
            {
                dataListCopy = new List<string>(_BurstDataList);

                if (_BurstDataList.Count > 0)
                {
                    _LastBurstDataTextBackup = dataListCopy[dataListCopy.Count - 1];
                }

                _BurstDataList.Clear();

                return dataListCopy;
            }
        }

        /// <summary>
        /// Drops parsed responses, buffered burst lines and any partial line held in _RcvList.
        /// </summary>
        public void ClearReceived()
        {
            lock (_CommandResponses) _CommandResponses.Clear();
            _BurstDataList.Clear();
            _RcvList.Clear();
        }

        #endregion

        #region Private Members

        /// <summary>
        /// find the first position of the delimiters in the list, beginning at startIndex
        /// </summary>
        private int FindDelimeters(List<byte> list, int startIndex,char[] delimeters)
        {
            int de_count = delimeters.Length;
            int count = list.Count;
            // endIndex is the last start at which the whole delimiter still fits, so a match never
            // runs past the list end; a startIndex beyond it returns -1 at once. Bytes are
            // compared to chars by numeric value.
            int endIndex = count - de_count;

            // One- and two-char delimiters get direct comparisons; longer ones use the general
            // inner loop.
            if (de_count == 1)
            {
                for (int i = startIndex; i <= endIndex; i++)
                {
                    if (list[i] == delimeters[0])
                        return i;
                }
            }
            else if (de_count == 2)
            {
                for (int i = startIndex; i <= endIndex; i++)
                {
                    if (list[i] == delimeters[0] && list[i + 1] == delimeters[1])
                        return i;
                }
            }
            else
            {
                for (int i = startIndex; i <= endIndex; i++)
                {
                    int j = 0;
                    for (; j < de_count; j++)
                    {
                        if (list[i + j] != delimeters[j])
                            break;
                    }
                    if (j == de_count)
                        return i;
                }
            }

            return -1;
        }

        private void _Client_OnDataReceived(SelreFen.Comm.Core.IComm sender)
        {
            // When the port is closed, any half-received line is dropped.
            if (!_Client.IsOpen)
            {
                _RcvList.Clear();
                return;
            }

            int count = _Client.Available;
            if (count > 0)
            {
                byte[] buf = new byte[count];

                // get data to Query buffer
                int rcvCount = _Client.Read(buf, 0, count);
                if (rcvCount == 0)
                    return;

                //processing Buffer
                int lastIndex = _RcvList.Count;

                // If leftover bytes without a delimiter already exceed RcvBufferMaxLength, they
                // are thrown away before new bytes are appended, bounding the buffer's growth.
                if (lastIndex > RcvBufferMaxLength)
                {
                    _RcvList.Clear();
                    lastIndex = 0;
                }

                _RcvList.AddRange(new ArraySegment<byte>(buf, 0, rcvCount));

                int start = 0;
                int rcvDataCount = 0;
                // The search restarts one byte before the new data rather than at 0, so scanned
                // bytes are not rescanned. A two-char delimiter split across reads, such as '\r'
                // ending one read and '\n' starting the next, is still found.
                int sIndex = lastIndex>0?lastIndex-1:0;
                int index;

                while ((index = FindDelimeters(_RcvList,sIndex,_ResponseDelimiter)) != -1)
                {
                    // Each match yields the text between the previous delimiter's end and this
                    // one; an empty line from adjacent delimiters is skipped.
                    buf= _RcvList.GetRange(start,index-start).ToArray();
                    string rspText = Encoding.ASCII.GetString(buf, 0, buf.Length);

                    if (!string.IsNullOrEmpty(rspText))
                    {
                        // Lines beginning with "*P" are stored as burst data and never reach
                        // Execute.
                        if (rspText.StartsWith("*P"))
                            AddBurstData(rspText);
                        else
                        {
                            AsciiResponse rsp=AsciiResponse.Parse(rspText,_ResponseDelimiter);
                            lock (_CommandResponses) _CommandResponses.Add(rsp);
                        }
                    }

                    // The whole delimiter is skipped past the match, so the next line starts after it.
                    int pos=index+_ResponseDelimiter.Length;
                    sIndex = pos;
                    rcvDataCount=pos;
                    start=pos;
                }

                // Only complete lines are removed; trailing bytes without a delimiter stay in
                // _RcvList for the next event.
                if (rcvDataCount>0)
                    _RcvList.RemoveRange(0, rcvDataCount);
            }
        }

        /// <summary>
        /// Caller must hold the _CommandResponses lock. When the command splits on
        /// AsciiResponse.Separtor into several parts, only the second part is compared with each
        /// response's Command; a single part is compared whole. The newest matching response wins;
        /// null means none.
        /// </summary>
        private AsciiResponse FindLastResponse(string command)
        {
            if (!string.IsNullOrEmpty(command))
            {
                string[] commands=command.Split(AsciiResponse.Separtor);
                string target = command;
                if (commands.Length == 1)
                {
                    target = commands[0];
                }
                else if(commands.Length >1)
                {
                    target = commands[1];
                }
                int count = _CommandResponses.Count;
                for (int i = count - 1; i >= 0; i--)
                {
                    AsciiResponse rsp = _CommandResponses[i];
                    if (target.Equals(rsp.Command))
                        return rsp;
                }
            }

            return null;
        }

        #endregion

        #region Public Methods

        public IResponse Execute(ICommand command)
        {
            return Execute(_Client, command, DefaultPolicy);
        }

        /// <summary>
        /// execute a command
        /// </summary>
        public IResponse Execute(ICommand command, IPolicy policy)
        {
            return Execute(_Client, command, policy);
        }

        /// <summary>
        /// execute a command
        /// </summary>
        public virtual IResponse Execute(IComm client, ICommand command, IPolicy policy)
        {
            lock (client.Locker)
            {
                AsciiCommand cmd = command as AsciiCommand;
                AsciiPolicy p = policy as AsciiPolicy;

                if (client == null || !client.IsOpen || cmd == null || p== null)
                    return AsciiResponse.Empty;

                //Clear response buffer
                lock (_CommandResponses) _CommandResponses.Clear();

                // Because the response list was cleared just before this write, an older reply
                // with the same Command cannot be returned for this one.
                client.Write(cmd.GetBytes());//send command bytes

                AsciiResponse rsp=null;

                // Unlike AsciiDispatcher, t0 is not reset when data arrives, so Timeout bounds the
                // whole wait from the write.
                int t0 = Environment.TickCount;
                int rspCount = _CommandResponses.Count;

                while (true)
                {
                    Thread.Sleep(20);
                    // The list is searched only when its count changed since the last pass; the
                    // first match ends the wait.
                    int cCount= _CommandResponses.Count;
                    //检查新数据
                    while (cCount!=rspCount)
                    {
                        //check response
                        lock (_CommandResponses) rsp = FindLastResponse(cmd.Command);
                        if (rsp != null)//select first response 
                            return rsp;
                        rspCount = cCount;
                    }

                    //检查超时
                    int dt = Environment.TickCount - t0;
                    if (dt >= 0)
                    {
                        if (dt > p.Timeout)
                        {
                            break;
                        }
                    }
                    else//消除tick循环干扰
                    {
                        if ((dt + int.MaxValue - int.MinValue) > p.Timeout)
                        {
                            break;
                        }
                    }
                }

                // Reached only on timeout, so rsp is null here; invalid arguments instead produced
                // AsciiResponse.Empty above.
                return rsp;
            }
        }
        #endregion
	}
}
