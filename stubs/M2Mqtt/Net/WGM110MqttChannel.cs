// Stand-in for the M2Mqtt package (not served by the registry): the network channel that carries MQTT
// through the WGM110 Wi-Fi module. It opens, writes and closes a module endpoint through the module's
// own calls, and buffers what the module reports as received on that endpoint. Written from its callers.
using System;
using System.Collections.Generic;
using System.Threading;

namespace uPLibrary.Networking.M2Mqtt.Net
{
    public delegate bool ConnectToServerHandler(string serverIP, int serverPort, out byte endpoint);
    public delegate bool SendHandler(byte endpoint, byte[] data);
    public delegate bool CloseEndpointHandler(byte endpoint);

    public class WGM110MqttChannel
    {
        private readonly string remoteHostName;
        private readonly int remotePort;
        private readonly ConnectToServerHandler connectToServer;
        private readonly SendHandler send;
        private readonly CloseEndpointHandler closeEndpoint;
        private readonly Queue<byte> received = new Queue<byte>();
        private byte endpoint = 0xFF;
        private bool closed = true;

        public WGM110MqttChannel(string remoteHostName, int remotePort, ConnectToServerHandler connectToServer, SendHandler send, CloseEndpointHandler closeEndpoint)
        {
            this.remoteHostName = remoteHostName;
            this.remotePort = remotePort;
            this.connectToServer = connectToServer;
            this.send = send;
            this.closeEndpoint = closeEndpoint;
        }

        /// <summary>
        /// 模块分配的通道号，未连接时为0xFF
        /// </summary>
        public byte Endpoint { get { return endpoint; } }

        internal bool IsClosed { get { return closed; } }

        public void Connect()
        {
            byte ep;
            if (!connectToServer(remoteHostName, remotePort, out ep) || ep == 0xFF)
                throw new Exception(string.Format("Cannot open a connection to {0}:{1}", remoteHostName, remotePort));
            lock (received)
            {
                endpoint = ep;
                received.Clear();
                closed = false;
            }
        }

        internal void Send(byte[] data)
        {
            if (closed || !send(endpoint, data))
                throw new Exception("Sending through the WLAN endpoint failed");
        }

        /// <summary>
        /// Reads exactly count bytes. Returns false when the channel is closed, or when timeout
        /// milliseconds pass before the first byte (a packet once begun is awaited to its end).
        /// </summary>
        internal bool Receive(byte[] buffer, int count, int timeout)
        {
            lock (received)
            {
                for (int i = 0; i < count; i++)
                {
                    while (received.Count == 0)
                    {
                        if (closed) return false;
                        if (!Monitor.Wait(received, i == 0 ? timeout : Timeout.Infinite) && i == 0) return false;
                    }
                    buffer[i] = received.Dequeue();
                }
                return true;
            }
        }

        /// <summary>
        /// Handed every packet the module receives; keeps those of this channel's endpoint.
        /// </summary>
        public void OnWIFIDataReceived(byte endpoint, byte[] data)
        {
            lock (received)
            {
                if (closed || endpoint != this.endpoint || data == null) return;
                foreach (byte b in data) received.Enqueue(b);
                Monitor.PulseAll(received);
            }
        }

        public void Close()
        {
            lock (received)
            {
                if (closed) return;
                closed = true;
                Monitor.PulseAll(received);
            }
            try { closeEndpoint(endpoint); }
            catch { }
        }
    }
}
