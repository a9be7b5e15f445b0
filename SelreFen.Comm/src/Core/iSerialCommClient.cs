/*
 * Adapts an iSerialPort to IComm, forwarding reads, writes, buffer discards and open/close to it
 * and reporting open failures as false. The port is created lazily through Client, which the
 * constructor touches, so the instance exists from construction on. Data-received notifications
 * from the port are relayed as IComm events: the first handler added subscribes to the port's
 * event, and removing the last one unsubscribes it.
 */
using System.Net.Sockets;
using System.ComponentModel.Design;

namespace SelreFen.Comm.Core
{
    public class iSerialCommClient : IComm
    { 
        /// <summary>
        /// Double-checked creation under Locker keeps a single port instance even if it is first
        /// accessed from several threads.
        /// </summary>
        public iSerialPort Client
        {
            get
            {
                if (_Client == null)
                {
                    lock (Locker)
                    {
                        if (_Client == null)
                            _Client = new iSerialPort();
                    }
                }
                return _Client;
            }
        }
        private iSerialPort _Client = null;

        #region 构造函数
         
        public iSerialCommClient(string portName, int baudRate, System.IO.Ports.Parity parity, int dataBits, System.IO.Ports.StopBits stopBits)
        {
            Client.PortName = portName;
            Client.BaudRate = baudRate;
            Client.Parity = parity;
            Client.DataBits = dataBits;
            Client.StopBits = stopBits;
        }

        #endregion
         
        private object _Locker = new object();

        public object Locker
        {
            get { return _Locker; }
        }
         
        public bool IsOpen
        {
            get { return Client.IsOpen; }
        }
          
        public int Available
        {
            get
            {
                return Client.BytesToRead;
            }
        }
         
        public bool Connect()
        {
            try
            {
                // An already open port is closed before it is opened again, so repeated calls
                // reopen instead of failing; Open below skips this close.
                if (Client.IsOpen)
                    Client.Close();

                return Client.Open();
            }
            catch
            {
                return false;
            }
        }
         
        public bool Open()
        {
            try
            {
                return Client.Open();
            }
            catch
            {
                return false;
            }
        }
         
        public void Close()
        {
            Client.Close();
        }
         
        public void DiscardInputBuffer()
        {
            Client.DiscardInBuffer();
        }
         
        public void DiscardOutputBuffer()
        {
            Client.DiscardOutBuffer();
        }
         
        public int Read(byte[] buffer)
        {
            // The buffer must be at least BytesToRead long, since that full count is requested at
            // offset 0.
            return Client.Read(buffer, 0, Client.BytesToRead);
        }
         
        public byte ReadByte()
        {
            return (byte)Client.ReadByte();
        }
         
        public int Read(byte[] buffer, int size)
        {
            return Client.Read(buffer, 0, size);
        }
         
        public int Read(byte[] buffer, int offset, int size)
        {
            return Client.Read(buffer, offset, size);
        }
         
        public void Write(byte[] buffer)
        {
            Client.Write(buffer, 0, buffer.Length);
        }
         
        public void Write(byte[] buffer, int size)
        {
            Client.Write(buffer, 0, size);
        }
         
        public void Write(byte[] buffer, int offset, int size)
        {
            Client.Write(buffer, offset, size);
        }
         
        public void Write(string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                byte[] buffer = System.Text.Encoding.UTF8.GetBytes(str);
                Write(buffer);
            }
        }

        private object syncLocker = new object();

        public event DataReceivedEventHandler OnDataReceived
        {
            add
            {
                // Uses _Client directly, which is non-null because the constructor already went
                // through Client. The port's event is subscribed only while no handler is
                // registered, so it is hooked once however many handlers are added.
                if (_dataReceivedEventHandler == null)
                {
                    lock (syncLocker)
                    {
                        if (_dataReceivedEventHandler == null)
                        {
                            _Client.OnDataReceived += new iSerialDataReceivedEventHandler(_Client_OnDataReceived);
                        }
                    }
                }
                _dataReceivedEventHandler += value;
            }
            remove
            {
                _dataReceivedEventHandler -= value; ;
                if (_dataReceivedEventHandler == null)
                {
                    lock (syncLocker)
                    {
                        if (_dataReceivedEventHandler == null)
                        {
                            // A new delegate for the same method and target compares equal, so
                            // this removes the subscription made in add.
                            _Client.OnDataReceived -= new iSerialDataReceivedEventHandler(_Client_OnDataReceived);
                        }
                    }
                }
            }
        }

        private DataReceivedEventHandler _dataReceivedEventHandler;

        /// <summary>
        /// Ignores which port raised the event and passes this wrapper as the sender, so handlers
        /// see the IComm and not the port.
        /// </summary>
        private void _Client_OnDataReceived(iSerialPort sp)
        {
            if (_dataReceivedEventHandler != null)
                _dataReceivedEventHandler(this);
        }
    }
}
