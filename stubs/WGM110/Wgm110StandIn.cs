using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace VALDENOR.Stubs.WGM110
{
    /// <summary>
    /// Stand-in for the WGM110 Wi-Fi module on the external module port. It listens on a serial
    /// port (one end of a pseudo-terminal pair made with socat; the program's COM port is the other
    /// end, through coredll's VALDENOR_COMn), reads the BGAPI command packets and answers them as
    /// an idle module does: a reset with the boot event, get MAC with its address, Wi-Fi on/off
    /// with their events, a scan with one result event per network in Networks and then the
    /// scanned event; joining one of Networks by its SSID with the connected event, the address
    /// configuration and, when asked, its signal quality (any other SSID fails), reported as the
    /// module does once the network has answered, JoinTime after the command, not with its response;
    /// every other command with a plain success response. The networks are set by whoever uses it.
    /// Its TCP calls are real sockets on this machine, reachable only while a network is joined: a
    /// TCP server listens on 127.0.0.1 at the port asked, each client it takes becomes an endpoint; a
    /// TCP connection is opened to the address asked when that is a loopback one (127.x.x.x); bytes
    /// go both ways as endpoint data.
    /// </summary>
    public class Wgm110StandIn : IDisposable
    {
        public class Network
        {
            public string Ssid;
            public byte[] Bssid = new byte[6];
            public sbyte Channel = 1;
            public short Rssi = -50;
            public sbyte Snr = 30;
            public byte Security = 1;
        }

        public readonly List<Network> Networks = new List<Network>();
        public byte[] Mac = { 0x00, 0x0B, 0x57, 0x11, 0x22, 0x33 };

        private readonly SerialPort port;
        private readonly Thread reader;
        private readonly Dictionary<byte, IDisposable> endpoints = new Dictionary<byte, IDisposable>();
        private byte nextEndpoint = 1;
        private Network joined;
        private int attempt;                  // counts joins and disconnects: only the latest join reports
        private bool listening;
        private readonly List<TcpListener> servers = new List<TcpListener>();
        private const int JoinTime = 1000;    // ms from connect_ssid to the connected (or failed) event
        private readonly List<byte> input = new List<byte>();
        private volatile bool running = true;

        public Wgm110StandIn(string portName)
        {
            port = new SerialPort(portName, 115200, Parity.None, 8, StopBits.One);
            port.ReadTimeout = 100;
            port.Open();
            reader = new Thread(Read) { IsBackground = true };
            reader.Start();
        }

        private void Read()
        {
            byte[] buffer = new byte[512];
            while (running)
            {
                int n;
                try { n = port.Read(buffer, 0, buffer.Length); }
                catch (TimeoutException) { continue; }
                catch (Exception) { if (!running) return; Thread.Sleep(50); continue; }
                for (int i = 0; i < n; i++) input.Add(buffer[i]);
                while (input.Count >= 4)
                {
                    int length = ((input[0] & 0x07) << 8) | input[1];
                    if (input.Count < 4 + length) break;
                    byte cls = input[2], cmd = input[3];
                    byte[] payload = input.GetRange(4, length).ToArray();
                    input.RemoveRange(0, 4 + length);
                    Answer(cls, cmd, payload);
                }
            }
        }

        private void Answer(byte cls, byte cmd, byte[] payload)
        {
            if (cls == 1 && cmd == 1)          // system reset: the module restarts and reports its boot
            {
                List<byte> boot = new List<byte>();
                foreach (ushort v in new ushort[] { 1, 1, 1, 4, 2 }) boot.AddRange(BitConverter.GetBytes(v));
                AddArray(boot, Encoding.UTF8.GetBytes("88"));
                Send(0x88, 1, 0, boot.ToArray());
                return;
            }
            if (cls == 2 && cmd == 0)          // config get_mac (hw interface)
            {
                byte hw = payload.Length > 0 ? payload[0] : (byte)0;
                Send(0x08, 2, 0, new byte[] { 0, 0, hw });
                List<byte> mac = new List<byte> { hw };
                mac.AddRange(Mac);
                Send(0x88, 2, 0, mac.ToArray());
                return;
            }
            if (cls == 3 && (cmd == 0 || cmd == 1))   // sme wifi_on / wifi_off, each with its event
            {
                Send(0x08, cls, cmd, new byte[] { 0, 0 });
                Send(0x88, 3, cmd, new byte[] { 0, 0 });
                return;
            }
            if (cls == 3 && cmd == 3)          // sme start_scan: results, then scanned
            {
                Send(0x08, cls, cmd, new byte[] { 0, 0 });
                List<Network> networks;
                lock (Networks) networks = new List<Network>(Networks);
                foreach (Network net in networks)
                {
                    List<byte> evt = new List<byte>(net.Bssid);
                    evt.Add((byte)net.Channel);
                    evt.AddRange(BitConverter.GetBytes(net.Rssi));
                    evt.Add((byte)net.Snr);
                    evt.Add(net.Security);
                    AddArray(evt, Encoding.UTF8.GetBytes(net.Ssid));
                    Send(0x88, 3, 2, evt.ToArray());
                }
                Send(0x88, 3, 4, new byte[] { 0 });
                return;
            }
            if (cls == 3 && cmd == 7)          // sme connect_ssid: connected and an address, or failed
            {
                string ssid = Encoding.UTF8.GetString(payload, 1, Math.Min(payload[0], payload.Length - 1));
                Send(0x08, cls, cmd, new byte[] { 0, 0, 0 });
                Network net;
                int mine;
                lock (Networks) { net = Networks.Find(n => n.Ssid == ssid); mine = ++attempt; }
                new Thread(() => {
                    Thread.Sleep(JoinTime);
                    lock (Networks) { if (mine != attempt) return; joined = net; }
                    if (net == null) { Send(0x88, 3, 8, new byte[] { 1, 0, 0 }); return; }
                    List<byte> connected = new List<byte> { 0, 0 };
                    connected.AddRange(net.Bssid);
                    Send(0x88, 3, 5, connected.ToArray());
                    Send(0x88, 4, 0, new byte[] { 127, 0, 0, 1, 255, 0, 0, 0, 127, 0, 0, 1, 1 });
                    Listen(true);
                }) { IsBackground = true }.Start();
                return;
            }
            if (cls == 3 && cmd == 8)          // sme disconnect
            {
                Send(0x08, cls, cmd, new byte[] { 0, 0, 0 });
                bool was;
                lock (Networks) { attempt++; was = joined != null; joined = null; }
                Listen(false);
                if (was) Send(0x88, 3, 6, new byte[] { 0, 0, 0 });
                return;
            }
            if (cls == 3 && cmd == 0x13)       // sme get_signal_quality: the joined network's RSSI
            {
                Send(0x08, cls, cmd, new byte[] { 0, 0, 0 });
                Network net = joined;
                if (net != null) Send(0x88, 3, 0x16, new byte[] { (byte)(sbyte)net.Rssi, 0 });
                return;
            }
            if (cls == 4 && cmd == 0)          // tcpip start_tcp_server (port): a listener on 127.0.0.1 while joined
            {
                TcpListener listener = new TcpListener(IPAddress.Loopback, BitConverter.ToUInt16(payload, 0));
                byte server = Open(new Closer(() => { lock (servers) servers.Remove(listener); listener.Stop(); }));
                lock (servers) { servers.Add(listener); if (listening) Start(listener); }
                Send(0x08, cls, cmd, new byte[] { 0, 0, server });
                return;
            }
            if (cls == 4 && cmd == 2)          // tcpip start_udp_server: an endpoint with no socket behind it
            {
                Send(0x08, cls, cmd, new byte[] { 0, 0, Open(new Closer(() => { })) });
                return;
            }
            if (cls == 4 && cmd == 1)          // tcpip tcp_connect (address, port) on this machine only
            {
                TcpClient client = null;
                try { if (payload[0] == 127 && joined != null) client = new TcpClient(new IPAddress(new byte[] { payload[0], payload[1], payload[2], payload[3] }).ToString(), BitConverter.ToUInt16(payload, 4)); }
                catch (SocketException) { }
                if (client == null) { Send(0x08, cls, cmd, new byte[] { 1, 1, 0xFF }); return; }
                byte endpoint = Open(client);
                Send(0x08, cls, cmd, new byte[] { 0, 0, endpoint });
                Connected(endpoint, client);
                return;
            }
            if (cls == 5 && cmd == 0)          // endpoint send (endpoint, data)
            {
                IDisposable target;
                lock (endpoints) endpoints.TryGetValue(payload[0], out target);
                TcpClient client = target as TcpClient;
                try { client.GetStream().Write(payload, 2, Math.Min(payload[1], payload.Length - 2)); }
                catch (Exception) { Send(0x08, cls, cmd, new byte[] { 1, 1, payload[0] }); return; }
                Send(0x08, cls, cmd, new byte[] { 0, 0, payload[0] });
                return;
            }
            if (cls == 5 && cmd == 4)          // endpoint close
            {
                IDisposable target;
                lock (endpoints) if (endpoints.TryGetValue(payload[0], out target)) { endpoints.Remove(payload[0]); target.Dispose(); }
                Send(0x08, cls, cmd, new byte[] { 0, 0, payload[0] });
                return;
            }
            Send(0x08, cls, cmd, new byte[] { 0, 0 });
        }

        private class Closer : IDisposable
        {
            private readonly Action close;
            public Closer(Action close) { this.close = close; }
            public void Dispose() { close(); }
        }

        private byte Open(IDisposable socket)
        {
            lock (endpoints)
            {
                while (endpoints.ContainsKey(nextEndpoint) || nextEndpoint == 0xFF) nextEndpoint++;
                endpoints[nextEndpoint] = socket;
                return nextEndpoint++;
            }
        }

        /// <summary>Opens (on a join) or closes (on a disconnect) the TCP servers to this machine.</summary>
        private void Listen(bool on)
        {
            lock (servers)
            {
                if (listening == on) return;
                listening = on;
                foreach (TcpListener listener in servers)
                    if (on) Start(listener); else listener.Stop();
            }
        }

        private void Start(TcpListener listener)
        {
            try { listener.Start(); }
            catch (SocketException e) { Console.Error.WriteLine("WGM110 stand-in: " + e.Message); return; }
            new Thread(() => Accept(listener)) { IsBackground = true }.Start();
        }

        private void Accept(TcpListener listener)
        {
            try
            {
                while (running)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    Connected(Open(client), client);
                }
            }
            catch (Exception) { }
        }

        /// <summary>Reports a connection's endpoint and addresses, then hands on what it receives until it closes.</summary>
        private void Connected(byte endpoint, TcpClient client)
        {
            List<byte> status = new List<byte> { endpoint };
            foreach (IPEndPoint end in new[] { (IPEndPoint)client.Client.LocalEndPoint, (IPEndPoint)client.Client.RemoteEndPoint })
            {
                status.AddRange(end.Address.MapToIPv4().GetAddressBytes());
                status.AddRange(BitConverter.GetBytes((ushort)end.Port));
            }
            Send(0x88, 4, 2, status.ToArray());
            new Thread(() => {
                byte[] buffer = new byte[255];
                int n;
                try
                {
                    while ((n = client.GetStream().Read(buffer, 0, buffer.Length)) > 0)
                    {
                        List<byte> data = new List<byte> { endpoint };
                        byte[] received = new byte[n];
                        Array.Copy(buffer, received, n);
                        AddArray(data, received);
                        Send(0x88, 5, 1, data.ToArray());
                    }
                }
                catch (Exception) { }
                bool open;
                lock (endpoints) open = endpoints.Remove(endpoint);
                client.Close();
                if (open && running) Send(0x88, 5, 3, new byte[] { 0, 0, endpoint });
            }) { IsBackground = true }.Start();
        }

        private static void AddArray(List<byte> to, byte[] data)
        {
            to.Add((byte)data.Length);
            to.AddRange(data);
        }

        private void Send(byte type, byte cls, byte id, byte[] payload)
        {
            byte[] packet = new byte[4 + payload.Length];
            packet[0] = (byte)(type | ((payload.Length >> 8) & 0x07));
            packet[1] = (byte)(payload.Length & 0xFF);
            packet[2] = cls;
            packet[3] = id;
            Array.Copy(payload, 0, packet, 4, payload.Length);
            lock (port) port.Write(packet, 0, packet.Length);
        }

        public void Dispose()
        {
            running = false;
            reader.Join(1000);
            lock (endpoints) foreach (IDisposable endpoint in endpoints.Values) endpoint.Dispose();
            port.Close();
        }
    }
}
