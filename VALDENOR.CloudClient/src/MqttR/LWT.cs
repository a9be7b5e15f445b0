/*
 * Plain holder for an MQTT last-will message: topic, payload text, QoS level, retain flag and an
 * on/off flag. Defaults are enabled, retained, QoS 0, and an empty topic and message.
 */
namespace VALDENOR.CloudClient.MqttR
{
    public class LWT
    {
        private bool flag = true;
        private string topic = string.Empty;
        private string message = string.Empty;
        private byte qosLevel = 0;
        private bool isRetained = true;

        public string Topic { get { return topic; } set { topic = value; } }

        /// <summary>
        /// 是否保留，服务器只保留一次，并且最后的消息
        /// false:省电
        /// </summary>
        public bool IsRetained { get { return isRetained; } set { isRetained = value; } }

        public bool Flag { get { return flag; } set { flag = value; } }

        public byte QosLevel { get { return qosLevel; } set { qosLevel = value; } }

        public string Message { get { return message; } set { message = value; } }
    }
}
