/*
 * Holds MQTT broker connection settings, using M2Mqtt's SSL protocol enum, as plain field wrappers
 * with no validation. The four-argument constructor sets only host, port and credentials. SSL
 * therefore stays None, CleanSession stays true, KeepAlivePeriod stays 5, and Will stays a default
 * LWT.
 */
using uPLibrary.Networking.M2Mqtt;

namespace VALDENOR.CloudClient.MqttR
{
    public class MqttBorkerOptions
    {
        private string hostName = string.Empty;
        /// <summary>
        /// 1883 is the standard unencrypted MQTT port, matching the SSL default of None.
        /// </summary>
        private int port = 1883;
        private MqttSslProtocols mqttSslProtocols = MqttSslProtocols.None;
        private string username = string.Empty;
        private string password = string.Empty;
        private bool cleanSession = true;
        /// <summary>
        /// As a ushort the period is limited to 0 to 65535, so an int value such as
        /// LinkProfile.KeepAlivePeriod needs a cast to be assigned here.
        /// </summary>
        private ushort keepAlivePeriod = 5;
        /// <summary>
        /// Starts non-null, so Will can be read without a check unless a caller assigns null.
        /// </summary>
        private LWT lwt = new LWT(); //遗嘱

        public MqttBorkerOptions()
        {
        }

        public MqttBorkerOptions(string brokerHostName, int brokerPort, string username, string password)
        {
            HostName = brokerHostName;
            Port = brokerPort;
            Username = username;
            Password = password;
        }

        public string HostName { get { return hostName; } set { hostName = value; } }

        public int Port { get { return port; } set { port = value; } }

        public MqttSslProtocols MqttSslProtocols { get { return mqttSslProtocols; } set { mqttSslProtocols = value; } }
        public string Username
        {
            get { return username; }

            set
            {
                username = value;
            }
        }

        public string Password { get { return password; } set { password = value; } }

        /// <summary>
        /// 是否干净的会话
        /// 如果是干净的会话，client断线之后，不保留离线消息
        /// </summary>
        public bool CleanSession { get { return cleanSession; } set { cleanSession = value; } }

        /// <summary>
        /// 保持在线的时间
        /// client在此之间，向broker主动检查是否在线 PING包
        /// </summary>
        public ushort KeepAlivePeriod { get { return keepAlivePeriod; } set { keepAlivePeriod = value; } }

        /// <summary>
        /// 遗嘱 遗言
        /// </summary>
        public LWT Will { get { return lwt; } set { lwt = value; } }
    }
}
