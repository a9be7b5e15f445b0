/*
 * Runs one CPPI request-reply exchange on a serial-style client without a receive event. It
 * empties the input buffer, writes the telegram and polls every 20 ms, reading one byte at a time.
 * It stops once the header matches and the byte count equals the length field plus MIN_LENGTH_CRC.
 * The timeout counts from the last time data arrived. The reply telegram is built from whatever
 * bytes were collected, with or without a function-code check as the policy says.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using SelreFen.Comm.Core;
using SelreFen.Comm.Dispatcher;

namespace SelreFen.Protocols.Cppi
{
    /// <summary>
    /// CPPI通讯调度器
    /// </summary>
    public class iCppiDispatcher : IDispatcher
    {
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
        private IComm _Client = null;
        private IPolicy _defaultPolicy = new iCppiPolicy();
        /// <summary>
        /// Execute keeps its receive buffer in a local list, so calls on different clients never
        /// share it.
        /// </summary>
        private List<Byte> data = new List<Byte>(64);
        public iCppiDispatcher()
        {
        }
        public iCppiDispatcher(IComm client)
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
        /// <summary>
        /// Returns an empty telegram without sending if the client is closed or the command or
        /// policy has the wrong type. Otherwise the collected bytes, complete or not, become the
        /// reply; if IsFunctionCodeCheck is set, the command's Code is passed so the reply can be
        /// checked against it.
        /// </summary>
        public IResponse Execute(IComm client, ICommand command, IPolicy policy)
        {
            lock (client.Locker)
            {
                iCppiTelegram telegram = command as iCppiTelegram;
                iCppiPolicy cppiPolicy = policy as iCppiPolicy;

                if (!client.IsOpen || telegram == null || cppiPolicy == null) return new iCppiTelegram();

                List<Byte> data = new List<Byte>(64);
                //放弃以前的接收内容
                client.DiscardInputBuffer();

                //发送命令报文
                client.Write(telegram.Telegram);
                
                int current;
                bool bHeaderMatchOK = false;
                bool iOK = false;
                int iIndex = 0, i;
                int start = Environment.TickCount;

                //循环接收，直到得到一个完整的响应报文
                while (true)
                {
                    // The pause lets several bytes build up between polls.
                    Thread.Sleep(20); // 以便获得最多的数据
                    //读取数据
                    if (client.Available > 0)
                    {
                        while (client.Available > 0)
                        {
                            // Bytes are taken one at a time so the completeness test runs after
                            // each byte and reading stops exactly at the frame end.
                            data.Add(client.ReadByte());

                            //检查响应报文头格式
                            iIndex = data.Count;
                            // The header is compared only once, when exactly HEADER.Length bytes
                            // are buffered. A mismatch leaves the match flag false for the rest of
                            // the call, which then ends only on timeout.
                            if (iIndex == iCppiTelegram.HEADER.Length)
                            {
                                i = 0;
                                for (i = 0; i < iIndex; i++)
                                {
                                    if (data[i] != iCppiTelegram.HEADER[i])
                                    {
                                        break;
                                    }
                                }
                                if (iIndex == i) bHeaderMatchOK = true;
                            }
                            //响应报文头格式匹配成功，至少收到10个字节后，才开始匹配报文长度，如果匹配成功则退出匹配循环
                            if (bHeaderMatchOK && iIndex >= 10 && iIndex == (ushort)((data[8] << 8) | data[9]) + iCppiTelegram.MIN_LENGTH_CRC)
                            {
                                // Complete when the count equals the big-endian length in bytes
                                // 8-9 plus MIN_LENGTH_CRC, e.g. 0x00 0x05 means 5 + MIN_LENGTH_CRC
                                // bytes. Any later bytes stay in the client and are discarded by
                                // the next call.
                                iOK = true;
                                break;
                            }
                        }
                        // Restarting the clock after each burst of data makes the policy timeout
                        // an idle timeout, not a limit on the whole exchange.
                        start = Environment.TickCount;
                    }
                    //已经匹配成功则退出接收和匹配等待循环
                    if (iOK) break;

                    //检查是否已经超时
                    current = Environment.TickCount - start;
                    // The elapsed time is computed as in the V2 dispatcher; unchecked subtraction
                    // stays correct across a TickCount wrap.
                    if (current >= 0)//计时未溢出情况
                    {
                        if (current > cppiPolicy.Timeout)
                        {
                            break;
                        }
                    }
                    else//计时器溢出情况
                    {
                        if ((current + int.MaxValue - int.MinValue) > cppiPolicy.Timeout)
                        {
                            break;
                        }
                    }
                }

                //创建响应内容对象
                return cppiPolicy.IsFunctionCodeCheck ? new iCppiTelegram(data, telegram.Code) : new iCppiTelegram(data);
            }
        }
    }
}
