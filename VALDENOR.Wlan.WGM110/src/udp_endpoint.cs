/*
 * Holds one UDP endpoint record: a handle byte with the remote address string and port, all fixed
 * by the constructor because every setter is private. Unlike tcpip_endpoint it keeps no local
 * address or port.
 */
namespace VALDENOR.Wlan.WGM110
{
    public class udp_endpoint
    {
        private byte _Endpoint;
        public byte Endpoint
        {
            get => _Endpoint;
            private set => _Endpoint = value;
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

        public udp_endpoint(byte point, string remoteIP, ushort remotePort)
        {
            Endpoint = point;
            RemoteIP = remoteIP;
            RemotePort = remotePort;
        }
    }
}
