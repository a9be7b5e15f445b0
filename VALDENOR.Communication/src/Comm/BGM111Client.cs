/*
 * Forwards outgoing data to the Bluetooth module through the BLEService singleton. The text
 * overload appends Terminator, encodes the result as UTF-8 and passes it to the byte overload. The
 * byte overload hands bytes to BLEService.Instance.SendData unchanged and adds no terminator of
 * its own. Both overloads drop null or empty input. Connection and Attribute are only stored here
 * and are not passed to the send call.
 */
using VALDENOR.BGM111;
using System;
using System.Text;
using SelreFen.Comm.Core;

namespace VALDENOR.Communication.Comm
{
    public class BGM111Client : SelreFen.Comm.Core.IClient
    {
        private byte _connection;
        private ushort _attribute;
        public string Terminator { get; private set; }

        public byte Connection
        {
            get { return _connection; }
            set { this._connection = value; }
        }

        public ushort Attribute
        {
            get { return _attribute; }
            set { _attribute = value; }
        }

        public BGM111Client(byte connection, ushort attribute, string terminator)
        {
            this._connection = connection;
            this._attribute = attribute;
            Terminator = terminator;
        }

        public void Send(string message)
        {
            if (string.IsNullOrEmpty(message)) return;
            byte[] buffer = Encoding.UTF8.GetBytes(message + Terminator);
            Send(buffer);
        }

        public void Send(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0) return;
            BLEService.Instance.SendData(bytes);
        }
    }
}
