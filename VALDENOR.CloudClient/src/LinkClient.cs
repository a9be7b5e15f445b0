/*
 * Wraps text or raw bytes in a CommandResponse stamped with the MQTT client's id, serializes it
 * with protobuf and publishes it on a topic built from the client's device type and id. Both Send
 * overloads reuse the one CommandResponse held in the field, replacing its Message before each
 * publish. Null or empty input returns without publishing anything.
 */
using System.Text;
using SelreFen.Comm.Core;
using VALDENOR.CloudClient.MqttR;
using VALDENOR.CloudClient.MqttR.Serialization;

namespace VALDENOR.CloudClient
{
    public class LinkClient : IClient
    {
        public string topic;//主题
        private ISerializer serializer = new ProtobufSerializer();
        private CommandResponse MqMessage = new CommandResponse();
        public MqttRClient _client = null;

        public LinkClient(MqttRClient client)
        {
            _client = client;
            MqMessage.ClientID = client.ClientId;
            // Every message from this instance goes to this one topic, e.g. DeviceType "X" and
            // ClientId "7" give "DEV/X/7".
            topic = string.Format("DEV/{0}/{1}",client.DeviceType,client.ClientId );
        }

        public void Send(string message)
        {
            if (string.IsNullOrEmpty(message)) return;
            MqMessage.Message = Encoding.UTF8.GetBytes(message);
            var bytes = serializer.Serialize<CommandResponse>(MqMessage);
            _client.Publish(topic, bytes);
        }

        public void Send(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0) return;
            MqMessage.Message = bytes;
            var bys = serializer.Serialize<CommandResponse>(MqMessage);
            _client.Publish(topic, bys);
        }
    }
}
