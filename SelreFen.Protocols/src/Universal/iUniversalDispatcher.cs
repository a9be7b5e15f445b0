/*
 * Sends an iUniversalCommand encoded in the policy's text style and reads the reply until a byte
 * from the command's ResponseTerminator arrives or the line stays idle past the policy timeout.
 * Whatever bytes were collected, even none, are then handed to iUniversalResponse.Parse. The
 * exchange holds the client's Locker, so exchanges on the same client run one at a time.
 */
using System;
using System.Collections.Generic;
using SelreFen.Comm.Core;
using SelreFen.Comm.Dispatcher;

namespace SelreFen.Protocols.Universal
{
    public class iUniversalDispatcher : IDispatcher
    {
        readonly private IComm _Client = null;
        private IPolicy _defaultPolicy = new iUniversalPolicy();
        /// <summary>
        /// Reply buffer reused by every call on this instance and cleared at the start of each
        /// exchange.
        /// </summary>
        List<Byte> data = new List<byte>(24);

        public IComm Client
        {
            get { return _Client; }
        }

        public IPolicy DefaultPolicy
        {
            get { return _defaultPolicy; }
            set { _defaultPolicy = value; }
        }

        public iUniversalDispatcher(IComm client)
        {
            _Client = client;
        }

        #region IDispatcher Members


        public IResponse Execute(ICommand command)
        {
            return Execute(_Client, command, DefaultPolicy);
        }

        public IResponse Execute(ICommand command, IPolicy policy)
        {
            return Execute(_Client, command, policy);
        }

        /// <summary>
        /// Virtual, so a derived dispatcher can replace the whole exchange. A null client returns
        /// Empty before the lock, because locking needs client.Locker.
        /// </summary>
        public virtual IResponse Execute(IComm client, ICommand command, IPolicy policy)
        {
            if (client == null)
                return iUniversalResponse.Empty;

            lock (client.Locker)
            {
                iUniversalCommand iuniCmd = command as iUniversalCommand;
                iUniversalPolicy	cmdPolicy = policy as iUniversalPolicy;

                if (client == null || !client.IsOpen || iuniCmd == null || cmdPolicy == null)
                    return iUniversalResponse.Empty;

                data.Clear();

                try
                {
                    client.DiscardInputBuffer();
                    // The text style is used both to encode the request here and to decode the
                    // reply in Parse.
                    client.Write(iuniCmd.GetBytes(cmdPolicy.TextStyle));

                    var count = 0;
                    var tick = Environment.TickCount;
                    while (true)
                    {
                        System.Threading.Thread.Sleep(20);

                        while ((count = client.Available) > 0)
                        {
                            while (count-- > 0)
                            {
                                byte tb = (byte)client.ReadByte();
                                data.Add(tb);

                                // The idle timer restarts on every byte, so Timeout limits the gap
                                // between bytes.
                                tick = Environment.TickCount;

                                // The Count > 1 test means a terminator as the first byte does not
                                // end the read. Example: reply "OK\r" with terminator '\r' ends
                                // when '\r' arrives as the third byte.
                                if (data.Count > 1 && Array.IndexOf(iuniCmd.ResponseTerminator, (char)tb) != -1)
                                    goto findTerminator;
                            }
                        }

                        if (Environment.TickCount - tick > cmdPolicy.Timeout)
                        {
                            break;
                        }
                    }
                }
                catch { }

            findTerminator:

                return iUniversalResponse.Parse(data.ToArray(), iuniCmd, cmdPolicy.TextStyle);
            }
        }

        #endregion
    }
}
