using System;
using System.Collections.Generic;
using System.IO.Ports;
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
    /// scanned event; every other command with a plain success response. The networks are set by
    /// whoever uses it.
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
            if (cls == 4 && (cmd == 0 || cmd == 2))   // tcpip start tcp/udp server: result and endpoint
            {
                Send(0x08, cls, cmd, new byte[] { 0, 0, (byte)(cmd == 0 ? 1 : 2) });
                return;
            }
            Send(0x08, cls, cmd, new byte[] { 0, 0 });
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
            port.Close();
        }
    }
}
