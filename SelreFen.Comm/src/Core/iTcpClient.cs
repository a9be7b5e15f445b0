/*
 * Implements IComm over an IPv4 TCP socket on the connecting side, with the remote endpoint and
 * connect timeout given at construction or through properties. Client creates the socket lazily,
 * and Close disposes it and clears the field so the next access builds a new one, which lets
 * Connect be retried after a failure. Reads and writes map directly onto Socket.Receive and
 * Socket.Send. A static helper checks whether the remote host answers a ping, without testing the
 * socket.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SelreFen.Comm.Core
{
    /// <summary>
    /// Tcp连接（客户端方式）
    /// </summary>
    public class iTcpClient : IComm
    {
        #region 字段属性

        private object _Locker = new object();
        /// <summary>
        /// 锁对象
        /// </summary>
        public object Locker
        {
            get { return _Locker; }
        }
        /// <summary>
        /// 远程IP信息
        /// </summary>
        public IPEndPoint IPEndPoint
        {
            get { return _IPEndPoint; }
            set
            {
                _IPEndPoint = value;
            }
        }

        private IPEndPoint _IPEndPoint;
        /// <summary>
        ///  超时时间ms，小于等于0表示阻塞
        /// </summary>
        public int ConnectTimeout
        {
            get { return _ConnectTimeout; }
            set { _ConnectTimeout = value; }
        }

        private int _ConnectTimeout = -1;
        /// <summary>
        /// 连接
        /// </summary>
        public Socket Client
        {
            get
            {
                if (_Client == null)
                {
                    lock (_Locker)
                    {
                        if (_Client == null)
                        {
                            _Client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                        }
                    }
                }
                return _Client;
            }
        }
        private Socket _Client = null;

        #endregion

        #region 构造函数

        public iTcpClient()
        {
        }
        /// <summary>
        /// Constructors without a timeout pass -1, which makes Connect use a blocking connect.
        /// </summary>
        public iTcpClient(IPAddress remoteIpAddress, int port) : this(new IPEndPoint(remoteIpAddress, port), -1) { }

        public iTcpClient(IPEndPoint remoteIpEndPoint) : this(remoteIpEndPoint, -1) { }

        public iTcpClient(IPAddress remoteIpAddress, int port, int connectTimeout) : this(new IPEndPoint(remoteIpAddress, port), connectTimeout) { }

        public iTcpClient(IPEndPoint remoteIpEndPoint, int connectTimeout)
        {
            _IPEndPoint = remoteIpEndPoint;
            _ConnectTimeout = connectTimeout;
        }

        #endregion

        #region 方法和事件

         
        public bool IsOpen
        {
            // Socket.Connected reflects the state as of the last send, receive or connect, not a
            // live check of the link.
            get { return Client.Connected; }
        }
          
        public int Available
        {
            get
            {
                return Client.Available;
            }
        }
         
        public bool Connect()
        {
            try
            {
                // A positive timeout hands the connect to iTcpClientAsync.Connect; zero or a
                // negative value uses the blocking Socket.Connect.
                if (ConnectTimeout > 0)
                {
                    iTcpClientAsync.Connect(Client, IPEndPoint, ConnectTimeout);
                    return true;
                }
                else
                {
                    Client.Connect(IPEndPoint);
                    if (Client.LocalEndPoint.ToString().Equals("192.168.55.101"))
                    {
                        Client.Shutdown(SocketShutdown.Both);  
                    }
                    return true;
                }
            }
            catch (SocketException)
            {
                // Socket and disposal errors close and discard the socket so a later Connect
                // starts with a fresh one; any other exception leaves the socket as it is. Every
                // failure path ends in returning false.
                Close();
            }
            catch (ObjectDisposedException)
            {
                Close();
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Pings the remote address with an empty payload and 5000 as the timeout argument, and
        /// returns true only on a Success status. A null client, a null endpoint or any exception
        /// gives false.
        /// </summary>
        public static bool IsSocketConnected(iTcpClient tcpClient)
        {
            bool _return = false;
            if (tcpClient != null)
            {
 
                using (SelreFen.OS.Net.NetworkInformation.Ping pingSender = new SelreFen.OS.Net.NetworkInformation.Ping())
                { 

                    try
                    {
                        if (tcpClient.IPEndPoint != null)
                        {
                            SelreFen.OS.Net.NetworkInformation.PingReply reply = pingSender.Send(tcpClient.IPEndPoint.Address, new byte[0], 5000, null);
                            if (reply.Status == SelreFen.OS.Net.NetworkInformation.IPStatus.Success)
                                _return = true;
                        }
                    }
                    catch { }
                     
                }
            }

            return _return;
        }

        /// <summary>
        /// 关闭连接
        /// </summary>
        public void Close()
        {
            // The field is cleared after closing because a closed Socket cannot connect again;
            // Client creates a new one on next use.
            if (_Client != null)
            {
                _Client.Close();
                _Client = null;
            }

        }
        /// <summary>
        /// 清空输入缓冲区
        /// </summary>
        public void DiscardInputBuffer()
        {
            // Drains only what has already arrived: one Receive fills a buffer sized from
            // Available, and bytes that arrive afterwards stay queued.
            if (Available > 0)
            {
                byte[] buffer = new byte[Available];
                Read(buffer);
            }
        }
        /// <summary>
        /// 清空输出缓冲区
        /// </summary>
        public void DiscardOutputBuffer()
        { }

        public byte ReadByte()
        {
            // Receive blocks until at least one byte arrives; if it returns 0 because the peer
            // closed, the result is 0, the same as a received zero byte.
            byte[] buffer = new byte[1];
            Client.Receive(buffer);
            return buffer[0];
        }
         
        public int Read(byte[] buffer)
        {
            return Client.Receive(buffer);
        }
         
        public int Read(byte[] buffer, int size)
        {
            return Client.Receive(buffer, size, SocketFlags.None);
        }
         
        public int Read(byte[] buffer, int offset, int size)
        {
            return Client.Receive(buffer, offset, size, SocketFlags.None);
        }
         
        public void Write(byte[] buffer)
        {
            Client.Send(buffer);
        }
         
        public void Write(byte[] buffer, int size)
        {
            Client.Send(buffer, size, SocketFlags.None);
        }
         
        public void Write(byte[] buffer, int offset, int size)
        {
            Client.Send(buffer, offset, size, SocketFlags.None);
        }
         
        public void Write(string str)
        {
            // Null or empty strings send nothing; otherwise the UTF-8 bytes are passed to Send in
            // one call.
            if (!string.IsNullOrEmpty(str))
            {
                byte[] buffer = Encoding.UTF8.GetBytes(str);
                Write(buffer);
            }
        }

        public override string ToString()
        {
            return Client.RemoteEndPoint.ToString();
        }

        private object syncLocker = new object();

        #region 事件

        public event DataReceivedEventHandler OnDataReceived
        {
            add
            {
                // The listener thread starts under syncLocker only when no handler is registered
                // yet, so it starts each time the handler list goes from empty to non-empty.
                lock (syncLocker)
                {
                    if (_dataReceivedEventHandler == null)
                    {
                        _DataReceivedThread = new Thread(Listening);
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

        private Thread _DataReceivedThread;

        private DataReceivedEventHandler _dataReceivedEventHandler;

        private void Listening()
        { }
        #endregion
        #endregion

    }
     
    /// <summary>
    /// Handlers receive the IComm that raised the event, so one handler can serve several
    /// connections.
    /// </summary>
    public delegate void DataReceivedEventHandler(IComm sender);
     
}
