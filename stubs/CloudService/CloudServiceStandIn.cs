using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using ProtoBuf;
using uPLibrary.Networking.M2Mqtt;
using uPLibrary.Networking.M2Mqtt.Messages;
using uPLibrary.Networking.M2Mqtt.Net;
using VALDENOR.CloudClient;
using VALDENOR.CloudClient.LinkToServer;
using VALDENOR.CloudClient.LinkToServer.MqttPubModel;
using VALDENOR.CloudClient.MqttR.Serialization;

namespace VALDENOR.Stubs.CloudService
{
    /// <summary>
    /// Stand-in for the cloud service that the cloud client (022) reaches through an MQTT broker (e.g.
    /// Debian's mosquitto on 127.0.0.1). It is a client of the broker, its will "Exchanger" on ES/LW.
    /// It answers the devices' requests on @/ES ([device type, device id, request id, hub, method,
    /// arguments...]) on @@/&lt;type&gt;/&lt;id&gt;/200 with [request id, MQResponse], from what they
    /// carry: DeviceRegister registers the device that its DeviceInfo names (its reset flag drops the
    /// device's followers); Online, RefreshFollowInfo (the organization and the users following the
    /// device), Reset (drops them) and SetInterval answer a registered device, any other with Error;
    /// QRCodeAddDeviceResponse takes a pairing request it sent: allowed, the user follows the device.
    /// For the users it sends a command line as SCPI to a device (SER/DEV/&lt;id&gt;/IO) and prints
    /// the answer (DEV/&lt;type&gt;/IO/ES, naming the device), sends a pairing request as a user's scan of the
    /// device's QR code does, and prints each device's live pressure (DEV/&lt;type&gt;/LD/...) when
    /// it changes. A device's will (DEV/&lt;type&gt;/LW/&lt;id&gt;) takes it offline.
    /// </summary>
    public class CloudServiceStandIn
    {
        private class Device
        {
            public bool Online;
            public string Organization = string.Empty;
            public readonly List<DeviceFollowedInfo> Followers = new List<DeviceFollowedInfo>();
        }

        private readonly string host;
        private readonly int port;
        private readonly ISerializer serializer = new ProtobufSerializer();
        private readonly Dictionary<string, Device> devices = new Dictionary<string, Device>();
        private readonly Dictionary<string, QRCodeAddDeviceModel> pairings = new Dictionary<string, QRCodeAddDeviceModel>();
        private readonly Dictionary<string, string> livePressure = new Dictionary<string, string>();
        private MqttClient client;

        public CloudServiceStandIn(string host, int port)
        {
            this.host = host;
            this.port = port;
            Connect();
        }

        /// <summary>Connects to the broker, retrying until it answers, and again whenever the connection ends.</summary>
        private void Connect()
        {
            while (true)
            {
                try
                {
                    TcpClient tcp = null;
                    WGM110MqttChannel channel = new WGM110MqttChannel(host, port, (string ip, int p, out byte endpoint) => {
                        endpoint = 1;
                        tcp = new TcpClient(ip, p);
                        return true;
                    }, (endpoint, data) => { tcp.GetStream().Write(data, 0, data.Length); return true; }, endpoint => { tcp.Close(); return true; });
                    channel.Connect();
                    new Thread(() => {
                        byte[] buffer = new byte[4096];
                        int n;
                        try { while ((n = tcp.GetStream().Read(buffer, 0, buffer.Length)) > 0) channel.OnWIFIDataReceived(1, buffer.Take(n).ToArray()); }
                        catch (Exception) { }
                        channel.Close();
                    }) { IsBackground = true }.Start();
                    client = new MqttClient(channel);
                    client.MqttMsgPublishReceived += Received;
                    client.Subscribe(new[] { "@/ES", "DEV/+/IO/ES", "DEV/+/LD/+", "DEV/+/LW/+" }, new byte[] { 0, 0, 0, 0 });
                    if (client.WGM110Connect("ES", null, null, false, 0, true, "ES/LW", "Exchanger", true, 10) == MqttMsgConnack.CONN_ACCEPTED)
                    {
                        client.ConnectionClosed += (s, e) => new Thread(Connect) { IsBackground = true }.Start();
                        Console.WriteLine("Cloud service on " + host + ":" + port);
                        return;
                    }
                    tcp.Close();
                }
                catch (Exception e) { Console.Error.WriteLine("Cloud service: " + e.Message); }
                Thread.Sleep(2000);
            }
        }

        private void Received(object sender, MqttMsgPublishEventArgs e)
        {
            try
            {
                string[] topic = e.Topic.Split('/');
                Device device;
                lock (devices)
                {
                    if (topic[0] == "@")
                        Answer(e.Message);
                    else if (topic[2] == "IO")
                    {
                        CommandResponse reply = serializer.Deserialize<CommandResponse>(e.Message);
                        Console.WriteLine(reply.ClientID + ": " + Encoding.UTF8.GetString(reply.Message).TrimEnd());
                    }
                    else if (topic[2] == "LW" && e.Message.Length > 0 && devices.TryGetValue(topic[3], out device))
                        device.Online = false;
                    else if (topic[2] == "LD")
                        SeeLiveData(serializer.Deserialize<LiveDataSeen>(e.Message));
                }
            }
            catch (Exception ex) { Console.Error.WriteLine("Cloud service: " + ex.Message); }
        }

        /// <summary>Answers one request on @/ES.</summary>
        private void Answer(byte[] message)
        {
            Type[] head = { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) };
            object[] request = serializer.Deserialize(message, head);
            string type = (string)request[0], id = (string)request[1], method = (string)request[4];
            Type[] arguments = method == ClientWrapper.MQ_METHOD_NAME_REGISTER ? new[] { typeof(DeviceInfo), typeof(bool) }
                : method == ClientWrapper.MQ_METHOD_NAME_QRCODE ? new[] { typeof(QRCodeAddDeviceResponseModel) }
                : method == ClientWrapper.MQ_METHOD_NAME_SETINTERVAL ? new[] { typeof(string), typeof(int) } : new[] { typeof(string) };
            request = serializer.Deserialize(message, head.Concat(arguments).ToArray());
            Device device;
            devices.TryGetValue(id, out device);
            bool done = device != null;
            object response = null;
            if (method == ClientWrapper.MQ_METHOD_NAME_REGISTER)
            {
                DeviceInfo info = (DeviceInfo)request[5];
                done = info != null && info.DeviceID == id;
                if (done && device == null) devices[id] = device = new Device();
                if (done && Equals(request[6], true)) device.Followers.Clear();
            }
            else if (method == ClientWrapper.MQ_METHOD_NAME_ONLINE && done)
                device.Online = true;
            else if (method == ClientWrapper.MQ_METHOD_NAME_REFRESH && done)
                response = new MQResponse<OnlineData>(new OnlineData { OrganizationName = device.Organization, FollowInfo = device.Followers.ToList() });
            else if (method == ClientWrapper.MQ_METHOD_NAME_RESET && done)
            {
                device.Followers.Clear();
                device.Organization = string.Empty;
            }
            else if (method == ClientWrapper.MQ_METHOD_NAME_QRCODE)
            {
                QRCodeAddDeviceResponseModel reply = (QRCodeAddDeviceResponseModel)request[5];
                QRCodeAddDeviceModel pairing = null;
                done = done && reply != null && pairings.TryGetValue(reply.RequestID ?? string.Empty, out pairing) && pairings.Remove(reply.RequestID);
                if (done && reply.IsAllowed)
                {
                    device.Followers.Add(new DeviceFollowedInfo { UserName = reply.UserAccount, Email = reply.UserAccount, Follow = true, UserID = reply.SourceID });
                    device.Organization = pairing.OrganizationName;
                    Console.WriteLine(id + ": followed by " + reply.UserAccount);
                }
            }
            Console.WriteLine(id + ": " + method + (done ? string.Empty : " refused"));
            if (response == null) response = new MQResponse<bool>(done, done ? ResponseCode._200 : ResponseCode.Error);
            client.Publish(string.Format("@@/{0}/{1}/200", type, id), serializer.Serialize(request[2], response), 0, false);
            // The relation changes once the device has its answer: a refresh it asks for while it still waits would take that answer.
            if (method == ClientWrapper.MQ_METHOD_NAME_QRCODE && done && ((QRCodeAddDeviceResponseModel)request[5]).IsAllowed)
                Send(id, MessageType.Relation, serializer.Serialize(new RelationChangeModel { Refresh = true }));
        }

        private void SeeLiveData(LiveDataSeen live)
        {
            if (live.DeviceID == null || live.PressureData == null || live.PressureData.Data == null || live.PressureData.Data.Pressure == null) return;
            PressureSeen pressure = live.PressureData.Data.Pressure;
            string text = pressure.Value == null ? "-" : pressure.Value.Value.ToString("F" + pressure.Value.Decimals, CultureInfo.InvariantCulture) + " " + pressure.UnitName;
            string last;
            if (!livePressure.TryGetValue(live.DeviceID, out last) || last != text) Console.WriteLine(live.DeviceID + " live: " + text);
            livePressure[live.DeviceID] = text;
        }

        private void Send(string id, MessageType type, byte[] content)
        {
            MessageModel message = new MessageModel { Source = ClientWrapper.TARGET_ES, MessageType = type, Content = content };
            client.Publish(string.Format("SER/DEV/{0}/IO", id), serializer.Serialize(message), 0, false);
        }

        /// <summary>The devices that are online.</summary>
        private string[] Online()
        {
            lock (devices) return devices.Where(d => d.Value.Online).Select(d => d.Key).ToArray();
        }

        /// <summary>Asks the device to let the user follow it, as the user's scan of its QR code does.</summary>
        private void Pair(string id, string account, string organization)
        {
            QRCodeAddDeviceModel pairing = new QRCodeAddDeviceModel { SourceID = Guid.NewGuid().ToString("N"), UserAccount = account,
                DeviceID = id, OrganizationName = organization, RequestID = Guid.NewGuid().ToString("N"), TimeLimit = 60 };
            lock (devices) pairings[pairing.RequestID] = pairing;
            Send(id, MessageType.QRCode, serializer.Serialize(pairing));
        }

        /// <summary>A line typed at the service: "PAIR account [organization]" or a SCPI command, for every device online.</summary>
        public void Command(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 3);
            foreach (string id in Online())
            {
                if (words[0].ToUpperInvariant() == "PAIR" && words.Length > 1) Pair(id, words[1], words.Length > 2 ? words[2] : string.Empty);
                else if (line.Trim().Length > 0) Send(id, MessageType.SCPI, Encoding.UTF8.GetBytes(line.Trim() + "\r\n"));
            }
        }

        // The parts of the live data (LiveData, 022) that the service reads: its device, and the
        // pressure channel's value (LivedataChannel.Data, whose subtype PressureLD is BaseData's field 3).
        [ProtoContract] public class LiveDataSeen { [ProtoMember(2)] public string DeviceID { get; set; } [ProtoMember(6)] public ChannelSeen PressureData { get; set; } }
        [ProtoContract] public class ChannelSeen { [ProtoMember(2)] public DataSeen Data { get; set; } }
        [ProtoContract] public class DataSeen { [ProtoMember(3)] public PressureSeen Pressure { get; set; } }
        [ProtoContract] public class PressureSeen { [ProtoMember(1)] public LDValue Value { get; set; } [ProtoMember(6)] public string UnitName { get; set; } }
    }
}
