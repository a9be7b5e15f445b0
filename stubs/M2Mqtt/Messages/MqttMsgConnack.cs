// Stand-in for the M2Mqtt package (not served by the registry): the CONNACK return code the cloud client
// compares against. Codes are those of MQTT 3.1.1.
namespace uPLibrary.Networking.M2Mqtt.Messages
{
    public class MqttMsgConnack
    {
        public const byte CONN_ACCEPTED = 0x00;
    }
}
