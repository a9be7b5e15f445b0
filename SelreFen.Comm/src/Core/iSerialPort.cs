using System;
using System.IO.Ports;
using System.Threading;

namespace SelreFen.Comm.Core
{
    /// <summary>
    /// 串口 (serial port) over System.IO.Ports.SerialPort. Open reports success as bool, and
    /// OnDataReceived is raised by a watcher thread that polls BytesToRead, since Mono's SerialPort
    /// never raises DataReceived.
    /// </summary>
    public class iSerialPort
    {
        private readonly SerialPort port = new SerialPort();
        private Thread watcher;
        private iSerialDataReceivedEventHandler dataReceived;

        public string PortName
        {
            get { return port.PortName; }
            set { port.PortName = value; }
        }

        /// <summary>
        /// Can be changed while the port is open; the new rate applies at once.
        /// </summary>
        public int BaudRate
        {
            get { return port.BaudRate; }
            set { port.BaudRate = value; }
        }

        public Parity Parity
        {
            get { return port.Parity; }
            set { port.Parity = value; }
        }

        public int DataBits
        {
            get { return port.DataBits; }
            set { port.DataBits = value; }
        }

        public StopBits StopBits
        {
            get { return port.StopBits; }
            set { port.StopBits = value; }
        }

        public bool IsOpen
        {
            get { return port.IsOpen; }
        }

        public int BytesToRead
        {
            get { return port.IsOpen ? port.BytesToRead : 0; }
        }

        /// <summary>
        /// True when the port is open afterwards; an already open port is left as it is.
        /// </summary>
        public bool Open()
        {
            if (!port.IsOpen)
                port.Open();
            return port.IsOpen;
        }

        public void Close()
        {
            if (port.IsOpen)
                port.Close();
        }

        public void DiscardInBuffer()
        {
            port.DiscardInBuffer();
        }

        public void DiscardOutBuffer()
        {
            port.DiscardOutBuffer();
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            return port.Read(buffer, offset, count);
        }

        public int ReadByte()
        {
            return port.ReadByte();
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            port.Write(buffer, offset, count);
        }

        /// <summary>
        /// Raised, with this port, whenever unread bytes wait in the input buffer.
        /// </summary>
        public event iSerialDataReceivedEventHandler OnDataReceived
        {
            add
            {
                lock (port)
                {
                    dataReceived += value;
                    if (watcher == null)
                    {
                        watcher = new Thread(Watch);
                        watcher.IsBackground = true;
                        watcher.Start();
                    }
                }
            }
            remove
            {
                lock (port)
                {
                    dataReceived -= value;
                }
            }
        }

        private void Watch()
        {
            while (true)
            {
                Thread.Sleep(10);
                iSerialDataReceivedEventHandler handler = dataReceived;
                try
                {
                    if (handler != null && BytesToRead > 0)
                        handler(this);
                }
                catch (Exception)
                {
                    // The port was closed or removed while in use; keep watching for the next open.
                }
            }
        }
    }
}
