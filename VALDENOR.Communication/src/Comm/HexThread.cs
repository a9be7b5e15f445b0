/*
 * Serializes hex-addressed commands from all transports onto one worker thread. AddCommand appends
 * to the shared Commands list under its lock and signals an AutoResetEvent. The worker takes the
 * head, runs CommClients.ProcessForwardAsciiCommandWithHexAddressCommandHandle outside the lock,
 * and then removes it, so commands run one at a time in arrival order. The first read of Entity
 * creates the instance and starts the worker.
 */
using System.Collections.Generic;
using System.Threading;
using SelreFen.Comm.Core;
using SelreFen.Protocols.SCPI;
using VALDENOR.BGM111;
using VALDENOR.Core;

namespace VALDENOR.Communication.Comm
{
    /// <summary>
    /// 解析Hex命令调用线程
    /// </summary>
    public class HexThread
    {
        /// <summary>
        /// 解析命令缓冲区
        /// </summary>
        public class CommandBuffer
        {
            private string command = null;
            private IClient client = null;
            private byte address = 0x00;

            /// <summary>
            /// Holds one parsed command: the address byte, the ASCII text after the ':', and the
            /// client that should receive the reply.
            /// </summary>
            public CommandBuffer(byte address, string cmd, IClient client)
            {
                this.Address = address;
                this.command = cmd;
                this.client = client;
            }

            public string Command
            {
                get { return command; }
                set { command = value; }
            }

            public IClient Client
            {
                get { return client; }
                set { client = value; }
            }

            public byte Address
            {
                get { return address; }
                set { address = value; }
            }
        }

        #region 当前类实例的属性定义
        /// <summary>
        /// 获取Embed client类实例（静态）
        /// </summary>
        public static HexThread Entity
        {
            get
            {
                if (_entity == null)
                {
                    _entity = new HexThread();
                }
                return _entity;
            }
        }
        #endregion

        private System.Threading.Thread thread = null;
        private AutoResetEvent listenEvent = new AutoResetEvent(false);

        /// <summary>
        /// Code outside this class that touches the list must lock on the list itself, as
        /// AddCommand and Go do.
        /// </summary>
        public List<CommandBuffer> Commands = new List<CommandBuffer>();

        public HexThread()
        {
            Commands.Clear();

            Thread thread = new Thread(new ThreadStart(this.Go));
            thread.Start();
        }

        /// <summary>
        /// The event is set after the lock is released. Because it is an AutoResetEvent, it stays
        /// signaled if the worker is busy, so the worker's next WaitOne returns at once instead of
        /// missing the command.
        /// </summary>
        public void AddCommand(byte address, string command, IClient client)
        {
            lock (Commands)
            {
                Commands.Add(new CommandBuffer(address, command, client));
            }

            listenEvent.Set();
        }

        private void Go()
        {
            while (true)
            {
                CommandBuffer bufferCommand = null;
                lock (Commands)
                {
                    if (Commands.Count > 0)
                    {
                        // The head is only read here, not removed, so the lock is not held while
                        // the handler runs and new commands can be queued in the meantime.
                        bufferCommand = Commands[0];
                    }
                }
                if (bufferCommand != null)
                {
                    // Handler exceptions are discarded and the head is removed in finally, so a
                    // failing command cannot stall the queue.
                    try
                    {
                        if (CommClients.ProcessForwardAsciiCommandWithHexAddressCommandHandle != null)
                        {
                            CommClients.ProcessForwardAsciiCommandWithHexAddressCommandHandle(bufferCommand.Address, bufferCommand.Command, bufferCommand.Client);
                        }
                    }
                    catch (System.Exception)
                    {
                    }
                    finally
                    {
                        lock (Commands)
                        {
                            Commands.RemoveAt(0);
                        }
                    }
                    System.Threading.Thread.Sleep(10);
                }
                else
                {
                    // The worker waits only when the list was empty at the check; the loop itself
                    // never ends.
                    listenEvent.WaitOne();
                }
            }
        }

        /// <summary>
        /// 类实例静态变量
        /// </summary>
        private volatile static HexThread _entity = null;
    }
}
