// Stand-in for the M2Mqtt package (not served by the registry; the served MQTT packages do not load on
// net48): a plain MQTT 3.1.1 client over the WGM110 Wi-Fi channel, with only the members the cloud client
// calls. Written from the protocol and from its callers.
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using uPLibrary.Networking.M2Mqtt.Messages;
using uPLibrary.Networking.M2Mqtt.Net;

namespace uPLibrary.Networking.M2Mqtt
{
    /// <summary>
    /// An MQTT 3.1.1 client that writes and reads its packets through a WGM110MqttChannel instead
    /// of M2Mqtt's own socket channel, and whose SSL protocol enum holds only None, where M2Mqtt's
    /// also lists SSLv3 and TLS versions.
    /// </summary>
    public enum MqttSslProtocols
    {
        None
    }

    public class MqttClient
    {
        public delegate void ConnectionClosedEventHandler(object sender, EventArgs e);
        public delegate void MqttMsgPublishEventHandler(object sender, MqttMsgPublishEventArgs e);

        /// <summary>
        /// Raised once when an accepted connection ends: by Disconnect, by the broker, or when a
        /// keep-alive ping goes unanswered.
        /// </summary>
        public event ConnectionClosedEventHandler ConnectionClosed;
        public event MqttMsgPublishEventHandler MqttMsgPublishReceived;

        private const byte CONNECT = 1, CONNACK = 2, PUBLISH = 3, PUBACK = 4, PUBREC = 5, PUBREL = 6, PUBCOMP = 7,
            SUBSCRIBE = 8, UNSUBSCRIBE = 10, PINGREQ = 12, DISCONNECT = 14;
        private const int CONNACK_TIMEOUT = 30000;

        private readonly WGM110MqttChannel channel;
        private readonly object sendLock = new object();
        private readonly object closeLock = new object();
        private readonly List<string> pendingTopics = new List<string>();
        private readonly List<byte> pendingQos = new List<byte>();
        private readonly ManualResetEvent connackEvent = new ManualResetEvent(false);
        private readonly AutoResetEvent keepAliveEvent = new AutoResetEvent(false);
        private volatile bool isConnected = false;
        private bool closed = false;
        private byte connackCode;
        private int keepAliveMs;
        private int lastReceive;
        private int messageId = 0;

        public MqttClient(WGM110MqttChannel channel)
        {
            this.channel = channel;
        }

        public bool IsConnected { get { return isConnected; } }

        /// <summary>
        /// Sends CONNECT over the already opened channel and returns the broker's CONNACK code.
        /// Topics subscribed before this are subscribed once the broker accepts.
        /// </summary>
        public byte WGM110Connect(string clientId, string username, string password, bool willRetain, byte willQosLevel, bool willFlag, string willTopic, string willMessage, bool cleanSession, ushort keepAlivePeriod)
        {
            bool hasUser = !string.IsNullOrEmpty(username);
            bool hasPassword = hasUser && !string.IsNullOrEmpty(password);
            var body = new List<byte>();
            AddString(body, "MQTT");
            body.Add(4); // protocol level 3.1.1
            int flags = (hasUser ? 0x80 : 0) | (hasPassword ? 0x40 : 0) | (cleanSession ? 0x02 : 0);
            if (willFlag) flags |= (willRetain ? 0x20 : 0) | ((willQosLevel & 0x03) << 3) | 0x04;
            body.Add((byte)flags);
            body.Add((byte)(keepAlivePeriod >> 8));
            body.Add((byte)keepAlivePeriod);
            AddString(body, clientId);
            if (willFlag)
            {
                AddString(body, willTopic);
                AddString(body, willMessage);
            }
            if (hasUser) AddString(body, username);
            if (hasPassword) AddString(body, password);

            lastReceive = Environment.TickCount;
            new Thread(ReceiveThread) { IsBackground = true }.Start();
            Send(CONNECT, 0, body);
            if (!connackEvent.WaitOne(CONNACK_TIMEOUT, false))
            {
                Close();
                throw new Exception("The broker sent no CONNACK");
            }
            if (connackCode == MqttMsgConnack.CONN_ACCEPTED)
            {
                isConnected = true;
                keepAliveMs = keepAlivePeriod * 1000;
                if (keepAliveMs > 0) new Thread(KeepAliveThread) { IsBackground = true }.Start();
                lock (pendingTopics)
                {
                    if (pendingTopics.Count > 0) Subscribe(pendingTopics.ToArray(), pendingQos.ToArray());
                    pendingTopics.Clear();
                    pendingQos.Clear();
                }
            }
            return connackCode;
        }

        public void Disconnect()
        {
            try
            {
                Send(DISCONNECT, 0, null);
            }
            catch { }
            Close();
        }

        public ushort Publish(string topic, byte[] message)
        {
            return Publish(topic, message, 0, false);
        }

        /// <summary>
        /// A QoS 1 or 2 message is sent once and is not kept for resending, and no published event
        /// follows its acknowledgement, whereas M2Mqtt holds it in its inflight queue, retries it
        /// and raises MqttMsgPublished.
        /// </summary>
        public ushort Publish(string topic, byte[] message, byte qosLevel, bool retain)
        {
            var body = new List<byte>();
            AddString(body, topic);
            ushort id = 0;
            if (qosLevel > 0)
            {
                id = NextId();
                AddId(body, id);
            }
            body.AddRange(message);
            Send(PUBLISH, (byte)(((qosLevel & 0x03) << 1) | (retain ? 1 : 0)), body);
            return id;
        }

        /// <summary>
        /// Before the connection is accepted the topics are kept and subscribed on acceptance.
        /// </summary>
        public ushort Subscribe(string[] topics, byte[] qosLevels)
        {
            if (!isConnected)
            {
                lock (pendingTopics)
                {
                    pendingTopics.AddRange(topics);
                    pendingQos.AddRange(qosLevels);
                }
                return 0;
            }
            var body = new List<byte>();
            ushort id = NextId();
            AddId(body, id);
            for (int i = 0; i < topics.Length; i++)
            {
                AddString(body, topics[i]);
                body.Add(qosLevels[i]);
            }
            Send(SUBSCRIBE, 0x02, body);
            return id;
        }

        public ushort Unsubscribe(string[] topics)
        {
            var body = new List<byte>();
            ushort id = NextId();
            AddId(body, id);
            foreach (string topic in topics) AddString(body, topic);
            Send(UNSUBSCRIBE, 0x02, body);
            return id;
        }

        private ushort NextId()
        {
            int id = Interlocked.Increment(ref messageId) & 0xFFFF;
            return (ushort)(id == 0 ? Interlocked.Increment(ref messageId) & 0xFFFF : id);
        }

        private static void AddId(List<byte> body, ushort id)
        {
            body.Add((byte)(id >> 8));
            body.Add((byte)id);
        }

        private static void AddString(List<byte> body, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
            body.Add((byte)(bytes.Length >> 8));
            body.Add((byte)bytes.Length);
            body.AddRange(bytes);
        }

        private void Send(byte type, byte flags, List<byte> body)
        {
            int length = body == null ? 0 : body.Count;
            var packet = new List<byte>(length + 5);
            packet.Add((byte)((type << 4) | flags));
            do
            {
                byte digit = (byte)(length % 128);
                length /= 128;
                packet.Add(length > 0 ? (byte)(digit | 0x80) : digit);
            } while (length > 0);
            if (body != null) packet.AddRange(body);
            lock (sendLock)
            {
                channel.Send(packet.ToArray());
            }
        }

        private void ReceiveThread()
        {
            byte[] one = new byte[1];
            while (!closed)
            {
                if (!channel.Receive(one, 1, 1000))
                {
                    if (channel.IsClosed) break;
                    continue;
                }
                byte header = one[0];
                int length = 0, shift = 0;
                bool ok;
                do
                {
                    ok = channel.Receive(one, 1, Timeout.Infinite);
                    length |= (one[0] & 0x7F) << shift;
                    shift += 7;
                } while (ok && (one[0] & 0x80) != 0);
                byte[] body = new byte[length];
                if (!ok || (length > 0 && !channel.Receive(body, length, Timeout.Infinite))) break;
                lastReceive = Environment.TickCount;
                try
                {
                    Handle(header, body);
                }
                catch { }
            }
            Close();
        }

        private void Handle(byte header, byte[] body)
        {
            // SUBACK, UNSUBACK, PUBACK, PUBCOMP and PINGRESP fall through here and only refresh
            // lastReceive, whereas M2Mqtt raises MqttMsgSubscribed, MqttMsgUnsubscribed and
            // MqttMsgPublished for them, events this stub does not declare.
            switch (header >> 4)
            {
                case CONNACK:
                    connackCode = body[1];
                    connackEvent.Set();
                    break;
                case PUBLISH:
                    int qos = (header >> 1) & 0x03;
                    int pos = 2 + ((body[0] << 8) | body[1]);
                    string topic = Encoding.UTF8.GetString(body, 2, pos - 2);
                    if (qos > 0)
                    {
                        Send(qos == 1 ? PUBACK : PUBREC, 0, new List<byte> { body[pos], body[pos + 1] });
                        pos += 2;
                    }
                    byte[] message = new byte[body.Length - pos];
                    Array.Copy(body, pos, message, 0, message.Length);
                    if (MqttMsgPublishReceived != null)
                        MqttMsgPublishReceived(this, new MqttMsgPublishEventArgs(topic, message));
                    break;
                case PUBREC:
                    Send(PUBREL, 0x02, new List<byte>(body));
                    break;
                case PUBREL:
                    Send(PUBCOMP, 0, new List<byte>(body));
                    break;
            }
        }

        /// <summary>
        /// Pings once per keep-alive period; when nothing has come back for two periods the
        /// connection counts as lost.
        /// </summary>
        private void KeepAliveThread()
        {
            while (!closed)
            {
                keepAliveEvent.WaitOne(keepAliveMs, false);
                if (closed) break;
                if (Environment.TickCount - lastReceive >= 2 * keepAliveMs)
                {
                    Close();
                    break;
                }
                try
                {
                    Send(PINGREQ, 0, null);
                }
                catch
                {
                    Close();
                    break;
                }
            }
        }

        private void Close()
        {
            bool wasConnected;
            lock (closeLock)
            {
                if (closed) return;
                closed = true;
                wasConnected = isConnected;
                isConnected = false;
            }
            channel.Close();
            keepAliveEvent.Set();
            if (wasConnected && ConnectionClosed != null)
                ConnectionClosed(this, EventArgs.Empty);
        }
    }
}
