/*
 * Holds an SCPI command string together with the client it is to be sent through; both can be
 * replaced after construction.
 */
using SelreFen.Comm.Core;

namespace SelreFen.Protocols.SCPI
{
    public class CommandBuffer
    {
        private string command = string.Empty;
        private IClient client = null;

        public CommandBuffer(string cmd, IClient client)
        {
            this.command = cmd;
            this.client = client;
        }

        /// <summary>
        /// commandstring
        /// </summary>
        public string Command
        {
            get { return this.command; }
            set { this.command = value; }
        }

        /// <summary>
        /// 通讯客户端
        /// </summary>
        public IClient Client
        {
            get { return this.client; }
            set { this.client = value; }
        }
    }
}
