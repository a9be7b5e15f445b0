/*
 * Wraps a System.IO.Ports.SerialPort behind IComm, forwarding each read, write, buffer and
 * open/close call straight to the port. The port is created lazily on first access to Client, and
 * the constructor sets its settings before anything can open it. Subscribing to OnDataReceived
 * starts a background thread when no handler is registered yet.
 */
using System.IO.Ports;
using System.ComponentModel.Design;


namespace SelreFen.Comm.Core
{
    public class SerialClient : IComm
    {
        /// <summary>
        /// The port is created once under Locker with a double check, so concurrent first accesses
        /// share one instance. Its Encoding is set to UTF-8, which governs the port's own string
        /// operations.
        /// </summary>
        public SerialPort Client
        {
            get
            {
                if (_Client == null)
                {
                    lock (Locker)
                    {
                        if (_Client == null)
                        {
                            _Client = new SerialPort();
                            _Client.Encoding = System.Text.Encoding.UTF8;
                        }
                    }
                }
                return _Client;
            }
        }
        private SerialPort _Client = null;

        #region 构造函数

        /// <summary>
        /// Only applies the settings; the port stays closed until Connect is called.
        /// </summary>
        public SerialClient(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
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
            get
            {
                return Client.IsOpen;
            }
        }
          
        public int Available
        {
            get
            {
                return Client.BytesToRead;
            }
        }
         
        /// <summary>
        /// Any failure from Open is caught and reported as false, including calling this on a port
        /// that is already open.
        /// </summary>
        public bool Connect()
        {
            try
            {
                Client.Open();
                return true;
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

        /// <summary>
        /// Requests exactly the count in BytesToRead at offset 0, so the buffer must hold at least
        /// that many bytes.
        /// </summary>
        public int Read(byte[] buffer)
        {
            return Client.Read(buffer, 0, Client.BytesToRead);
        }

        public byte ReadByte()
        {
            // SerialPort.ReadByte returns an int and blocks until a byte arrives or the read
            // timeout elapses.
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

        /// <summary>
        /// Sends the first size bytes, always starting at offset 0.
        /// </summary>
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
            // Null or empty strings send nothing; others are UTF-8 encoded, so a character such as
            // é becomes 2 bytes.
            if (!string.IsNullOrEmpty(str))
            {
                byte[] buffer = System.Text.Encoding.UTF8.GetBytes(str);
                Write(buffer);
            }
        }

        public override string ToString()
        {
            return Client.ToString();
        }

        #region 事件

        public event DataReceivedEventHandler OnDataReceived
        {
            add
            {
                // The thread starts only when the handler list is empty at the time of the add, so
                // adding again after every handler was removed starts another thread.
                lock (syncLocker)
                {
                    if (_dataReceivedEventHandler == null)
                    {
                        _DataReceivedThread = new System.Threading.Thread(Listening);
                        _DataReceivedThread.IsBackground = true;
                        _DataReceivedThread.Start();
                    }
                }
                _dataReceivedEventHandler += value;
            }
            remove
            {
                _dataReceivedEventHandler -= value; ;
            }
        }

        private object syncLocker = new object();

        private System.Threading.Thread _DataReceivedThread;

        private DataReceivedEventHandler _dataReceivedEventHandler;


        private void Listening()
        { }
        #endregion
    }
}
