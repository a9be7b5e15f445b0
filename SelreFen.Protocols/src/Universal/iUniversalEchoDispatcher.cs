using System;
using System.Collections.Generic;
using SelreFen.Comm.Core;
using SelreFen.Comm.Dispatcher;

namespace SelreFen.Protocols.Universal
{
    /// <summary>
    /// IDispatcher implements for iUniversalEcho protocol.
    /// </summary>
    public class iUniversalEchoDispatcher : IDispatcher
    {
        private IComm _Client = null;
        /// <summary>
        /// Retrieve client.
        /// </summary>
        public IComm Client { get { return _Client; } }

        private IPolicy _defaultPolicy = new iUniversalPolicy();
        /// <summary>
        /// Gets or sets a default dispatching policy for iUniversalEcho.
        /// </summary>
        public IPolicy DefaultPolicy
        {
            get { return _defaultPolicy; }
            set { _defaultPolicy = value; }
        }

        /// <summary>
        /// Holds completed reply frames. It is shared by all calls on this instance, so concurrent
        /// calls are safe only when they use the same client lock.
        /// </summary>
        private List<byte[]> data = new List<byte[]>(24);

        /// <summary>
        /// Create instance of iUniversalEchoDispatcher.
        /// </summary>
        /// <param name="client">A communication 포트.</param>
        public iUniversalEchoDispatcher(IComm client)
        {
            _Client = client;
        }

        #region Execute communication

        /// <summary>
        /// Execute communication with iUniversalEcho protocol from default client and policy.
        /// </summary>
        /// <param name="command">An iUniversalEcho command to execute.</param>
        /// <returns>responsed data from the device.</returns>
        public IResponse Execute(ICommand command)
        {
            return Execute(_Client, command, 1, DefaultPolicy);
        }

        /// <summary>
        /// Execute communication with iUniversalEcho protocol from default client.
        /// </summary>
        /// <param name="command">An iUniversalEcho command to execute.</param>
        /// <param name="policy">A dispatching policy.</param>
        /// <returns>responsed data from the device.</returns>
        public IResponse Execute(ICommand command, IPolicy policy)
        {
            return Execute(_Client, command, 1, policy);
        }

        /// <summary>
        /// Execute communication with iUniversalEcho protocol.
        /// </summary>
        /// <param name="client">A communication 포트.</param>
        /// <param name="command">An iUniversalEcho command to execute.</param>
        /// <param name="policy">A dispatching policy.</param>
        /// <returns>responsed data from the device.</returns>
        public IResponse Execute(IComm client, ICommand command, IPolicy policy)
        {
            return Execute(client, command, 1, policy);
        }

        /// <summary>
        /// Execute communication with iUniversalEcho protocol from default client and policy.
        /// </summary>
        /// <param name="command">An iUniversalEcho command to execute.</param>
        /// <returns>responsed data from the device.</returns>
        public IResponse Execute(ICommand command, int terminatorCount)
        {
            return Execute(_Client, command, terminatorCount, DefaultPolicy);
        }

        /// <summary>
        /// Execute communication with iUniversalEcho protocol from default client.
        /// </summary>
        /// <param name="command">An iUniversalEcho command to execute.</param>
        /// <param name="policy">A dispatching policy.</param>
        /// <returns>responsed data from the device.</returns>
        public IResponse Execute(ICommand command, int terminatorCount, IPolicy policy)
        {
            return Execute(_Client, command, terminatorCount, policy);
        }

        /// <summary>
        /// Execute communication with iUniversalEcho protocol.
        /// </summary>
        /// <param name="client">A communication 포트.</param>
        /// <param name="command">An iUniversalEcho command to execute.</param>
        /// <param name="policy">A dispatching policy.</param>
        /// <returns>responsed data from the device.</returns>
        public virtual IResponse Execute(IComm client, ICommand command, int terminatorCount, IPolicy policy)
        {
            // A terminator count of zero or below is treated as 1.
            int termCount = terminatorCount > 0 ? terminatorCount : 1;
            if (client == null)
                return iUniversalResponse.Empty;
            // The lock is per client, so two dispatchers sharing one port do not interleave their
            // write and read.
            lock (client.Locker)
            {
                iUniversalCommand c;
                iUniversalPolicy p;

                // Check parameters.
                if ((client == null) || (!client.IsOpen) || ((c = command as iUniversalCommand) == null) || ((p = policy as iUniversalPolicy) == null))
                    return iUniversalResponse.Empty;

                // Clear receive buffer.
                data.Clear();

                // Initialize instance to reading.
                List<byte> bd = new List<byte>();

                // Request data to device.
                try
                {                    
                    // Stale bytes are dropped before writing, so an earlier late reply is not
                    // counted as this response.
                    client.DiscardInputBuffer();

                    // Send command to device.
                    client.Write(c.GetBytes(p.TextStyle));

                    int count;
                    int lastReceivedTime = Environment.TickCount;
                    bool received = false;
                    // Wait for response data from 포트.
                    while (true)
                    {
                        System.Threading.Thread.Sleep(20);

                        // Device's data received?
                        while (!received && (count = client.Available) > 0)
                        {
                            // Receive bytes from 포트.
                            while (count-- > 0)
                            {
                                byte receivedByte = client.ReadByte();
                                bd.Add(receivedByte);

                                lastReceivedTime = Environment.TickCount; // Update last received time.

                                // A single byte never completes a frame, even if it is a
                                // terminator.
                                if (bd.Count > 1)
                                {
                                    if (p.TextStyle == iUniversalTextStyle.Binary)
                                    {
                                        // The byte is compared as a char with ResponseTerminator
                                        // entries, so only terminators up to 0xFF can match.
                                        if (Array.IndexOf(c.ResponseTerminator, (char)receivedByte) != -1)
                                        {
                                            // Received data has completed.
                                            data.Add(bd.ToArray());
                                            bd.Clear();
                                        }
                                    }
                                    else
                                    {
                                        // The whole partial frame is decoded again on every byte
                                        // until a terminator appears, so the cost grows with frame
                                        // length.
                                        string str = GetString(bd.ToArray(), p.TextStyle);
                                        if (str.Contains(c.Terminator))
                                        {
                                            // Received data has completed.
                                            data.Add(bd.ToArray());
                                            bd.Clear();
                                        }
                                    }

                                    // Once termCount frames are in, reading stops. Bytes still
                                    // pending are left in the port and are discarded by the next
                                    // call.
                                    if (data.Count >= termCount)
                                    {
                                        received = true;
                                        break;
                                    }
                                }
                            }
                        }

                        if (received) break;
                                                
                        // Response timeout elapsed?
                        if (Environment.TickCount - lastReceivedTime > p.Timeout) {
                            // Received data has completed.
                            data.Add(bd.ToArray());
                            bd.Clear();
                            break;
                        }
                    }
                }
                catch { }

                // Return.
                return iUniversalEchoResponse.Parse(data, c, p.TextStyle, termCount);
            }
        }

        private static string GetString(byte[] buffer, iUniversalTextStyle style)
        {
            string str = string.Empty;
            switch (style)
            {
                case iUniversalTextStyle.Utf_16:
                    str = System.Text.Encoding.Unicode.GetString(buffer, 0, buffer.Length);
                    break;
                case iUniversalTextStyle.Utf_8:
                    str = System.Text.Encoding.UTF8.GetString(buffer, 0, buffer.Length);
                    break;
                case iUniversalTextStyle.Ascii:
                // Unknown styles decode as ASCII.
                default:
                    str = System.Text.Encoding.ASCII.GetString(buffer, 0, buffer.Length);
                    break;
            }

            return str;
        }
        #endregion
    }
}
