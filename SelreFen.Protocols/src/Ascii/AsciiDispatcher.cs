/*
 * Sends one ASCII command over a shared IComm link and blocks until the reply ends with one of the
 * command's terminator characters or the policy timeout passes. The two shorter Execute overloads
 * supply the stored client and DefaultPolicy and pass to the three-argument overload. That
 * overload holds the client's Locker for the whole exchange, so replies to concurrent callers
 * cannot mix. The bytes it gathers go to AsciiResponse.Parse along with the command name and
 * terminators.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SelreFen.Comm.Core;
using SelreFen.Comm.Dispatcher;

namespace SelreFen.Protocols.Ascii
{
    /// <summary>
    /// Light Query Dispatcher.
    /// Under Distinct Commands Strategy, may be it can plays a good role
    /// </summary>
    public class AsciiDispatcher : IDispatcher
    {
        #region Data

        private IComm _Client = null;

        /// <summary>
        /// Used whenever Execute is called without a policy; Execute returns AsciiResponse.Empty if
        /// this is replaced by something that is not an AsciiPolicy.
        /// </summary>
        private IPolicy _defaultPolicy = new AsciiPolicy();

        #endregion

        #region Construction
        public AsciiDispatcher(IComm client)
        {
            _Client = client;
        }

        #endregion

        #region Public Properties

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

        #endregion
        #region SyncMethod
        /// <summary>
        /// Not used by Execute; each exchange gathers its reply in a buffer of its own.
        /// </summary>
        List<byte> data =new List<byte>(64);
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

                List<byte> data = new List<byte>(64);

                // Bytes left from earlier traffic are dropped before sending, so they are not read
                // as part of this reply.
                client.DiscardInputBuffer();//clear receive buffer

                client.Write(cmd.GetBytes());//send command bytes

                string rspText = null;

                int count = 0;
                int t0 = Environment.TickCount;
                while (true)
                {
                    // Each pass waits 20 ms, then drains what Available reports; reading stops at
                    // the first terminator byte, leaving any later bytes in the port until the
                    // next DiscardInputBuffer.
                    System.Threading.Thread.Sleep(20);//Notice buffer time
                    bool responded = false;
                    //GetResponse
                    while(!responded && (count=client.Available)>0)//so Core must implement "Available"
                    {
                        while(count-->0)
                        {
                            byte b= client.ReadByte();
                            // Zero bytes before the first real byte are dropped; once data holds a
                            // byte, later zeros are kept.
                            if (data.Count == 0 && b == 0)//skip leading null char
                            {
                                continue;
                            }

                            data.Add(b);

                            // Only bytes below 128 are compared, as chars, against
                            // ResponseTerminator.
                            if (b< 128 && Array.IndexOf(cmd.ResponseTerminator, (char)b) != -1)
                            {
                                responded = true;
                                break;
                            }
                        }

                        // t0 is reset after each batch, so Timeout limits the silence since the
                        // last byte, not the whole exchange; a steady trickle without a terminator
                        // keeps the loop going.
                        t0 = Environment.TickCount;
                    }

                    if (responded)
                        break;

                    int dt= Environment.TickCount - t0;
                    if (dt > p.Timeout)//超时设置
                    {
                        break;
                    }
                }

                // On timeout this is whatever arrived so far, possibly nothing, and it is still
                // parsed.
                rspText = System.Text.Encoding.ASCII.GetString(data.ToArray(),0,data.Count);

                return AsciiResponse.Parse(rspText,cmd.Command,cmd.ResponseTerminator);
            }
        }
        #endregion
    }
}
