/*
 * Sends data to the Wi-Fi module through WifiModule.Entity on the endpoint held in Endpoint. Both
 * public overloads append Terminator as UTF-8 before passing the result to InternalSend, which
 * drops a null or empty result.
 */
using System.Collections.Generic;
using System.Text;
using VALDENOR.Wlan.WGM110;

namespace VALDENOR.Communication.Comm
{
    public class WGMWlanClient : SelreFen.Comm.Core.IClient
    {
        private byte _endpoint;
        public string Terminator { get; private set; }

        public byte Endpoint
        {
            get { return _endpoint; }
            set { this._endpoint = value; }
        }

        public WGMWlanClient(byte endpoint, string terminator)
        {
            Endpoint = endpoint;
            Terminator = terminator;
        }

        public void Send(string message)
        {
            if (string.IsNullOrEmpty(message)) return;
            byte[] buffer = Encoding.UTF8.GetBytes(message + Terminator);
            InternalSend(buffer);
        }

        void InternalSend (byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0) return;
            WifiModule.Entity.Send(Endpoint, bytes);
        }

        public void Send(byte[] bytes)
        {
            // Example: bytes 0x41 with terminator CR LF go out as 0x41 0x0D 0x0A. An empty array
            // still sends the terminator alone unless Terminator is empty.
            List<byte> list = new List<byte>();
            list.AddRange(bytes);
            list.AddRange(Encoding.UTF8.GetBytes(this.Terminator));

            byte[] buff = list.ToArray();
            InternalSend(buff);
        }
    }
}
