/*
 * Holds one TCP/IP connection record: an endpoint handle byte with the local and remote address
 * strings and ports. Every value is fixed by the constructor, since each setter is private and
 * nothing else in the class writes the fields.
 */
namespace VALDENOR.Wlan.WGM110
{
    public class tcpip_endpoint
    {
        private byte _Endpoint;
        public byte Endpoint
        {
            get => _Endpoint;
            private set => _Endpoint = value;
        }

        private string _LocalIP;
        public string LocalIP
        {
            get => _LocalIP;
            private set => _LocalIP = value;
        }

        private ushort _LocalPort;
        public ushort LocalPort
        {
            get => _LocalPort;
            private set => _LocalPort = value;
        }

        private string _RemoteIP;
        public string RemoteIP
        {
            get => _RemoteIP;
            private set => _RemoteIP = value;
        }

        private ushort _RemotePort;
        public ushort RemotePort
        {
            get => _RemotePort;
            private set => _RemotePort = value;
        }

        /// <summary>
        /// Values are stored exactly as passed, with no checks, so null or empty addresses and port
        /// 0 are kept as given.
        /// </summary>
        public tcpip_endpoint(byte point, string localIP, ushort localPort, string remoteIP, ushort remotePort)
        {
            Endpoint = point;
            LocalIP = localIP;
            LocalPort = localPort;
            RemoteIP = remoteIP;
            RemotePort = remotePort;
        }
    }
}
