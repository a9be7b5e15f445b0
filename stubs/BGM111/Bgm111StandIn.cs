using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;
using BGM111V2.Common;

namespace VALDENOR.Stubs.BGM111
{
    /// <summary>
    /// Stand-in for the BGM111 Bluetooth module on COM4, with one phone in reach. On the module's
    /// serial line (the device end of a socat pseudo-terminal whose other end the program opens as
    /// COM4) it reads the binary command packets of BGM111V2's host driver (NcpHostCommon) and answers
    /// those that BLEService sends, from its own state: firmware version and identity address,
    /// advertising set, advertising data, start and stop advertising, close connection and
    /// notifications. The phone is a second serial line: bytes written to it wait there until the
    /// module advertises; then the phone connects (connection opened and MTU exchanged events) and
    /// each line (up to its last CR or LF) is written to the SCPI attribute, in pieces that fit the
    /// MTU, as attribute value events; what the program notifies on that attribute comes out on
    /// the phone's line. A connected phone ends the advertising, as a connectable advertiser does.
    /// </summary>
    public class Bgm111StandIn : IDisposable
    {
        public ushort Major = 1, Minor = 0, Patch = 0, Build = 1;
        public uint Bootloader = 0;
        public uint Hash = 0;
        /// <summary>The module's address, least significant byte first.</summary>
        public byte[] Address = { 0x01, 0x00, 0x00, 0x00, 0x00, 0x02 };
        public AddressType AddressType = AddressType.PublicAddress;
        public byte[] PhoneAddress = { 0x02, 0x00, 0x00, 0x00, 0x00, 0x02 };
        /// <summary>The MTU the phone asks for when it connects.</summary>
        public ushort PhoneMtu = 247;
        /// <summary>The handle of the characteristic that carries SCPI both ways.</summary>
        public ushort ScpiAttribute = 21;
        /// <summary>How long the phone takes to find the advertising and connect.</summary>
        public int ScanMilliseconds = 200;

        private readonly object locker = new object();
        private readonly List<byte> phoneInput = new List<byte>();
        private readonly Dictionary<byte, byte[]> advertisingData = new Dictionary<byte, byte[]>();
        private SerialPort port;
        private SerialPort phone;
        private Thread moduleReader;
        private Thread phoneReader;
        private volatile bool running;
        private int advertising = -1;
        private DateTime advertisingSince;
        private byte connection;
        private ushort mtu = 23;

        /// <summary>Answers on the serial line modulePort and plays the phone on phonePort, until disposed.</summary>
        public Bgm111StandIn Serve(string modulePort, string phonePort)
        {
            port = new SerialPort(modulePort, 115200, Parity.None, 8, StopBits.One) { ReadTimeout = 100 };
            port.Open();
            phone = new SerialPort(phonePort) { ReadTimeout = 100 };
            phone.Open();
            running = true;
            moduleReader = new Thread(ReadModule) { IsBackground = true };
            moduleReader.Start();
            phoneReader = new Thread(ReadPhone) { IsBackground = true };
            phoneReader.Start();
            return this;
        }

        private void ReadModule()
        {
            while (running)
            {
                // A command starts with its type byte (and the top bits of its length); others are skipped.
                byte[] type = Take(1);
                if (type == null || (type[0] & 0xF8) != 0x20) continue;
                byte[] rest = Take(3);
                byte[] payload = rest == null ? null : Take(((type[0] & 0x07) << 8) | rest[0]);
                if (payload == null) return;
                lock (locker) Answer(rest[1], rest[2], payload);
            }
        }

        /// <summary>The next count bytes from the module's line; null once the stand-in is disposed.</summary>
        private byte[] Take(int count)
        {
            byte[] bytes = new byte[count];
            for (int n = 0; n < count && running; )
            {
                try { n += port.Read(bytes, n, count - n); }
                catch (TimeoutException) { }
                catch (Exception) { Thread.Sleep(50); }
            }
            return running ? bytes : null;
        }

        private void Answer(byte cls, byte id, byte[] payload)
        {
            List<byte> rsp = new List<byte>();
            StatusCode status = StatusCode.SL_STATUS_OK;
            switch (cls << 8 | id)
            {
                case 0x011b:   // system get version
                    foreach (ushort v in new[] { Major, Minor, Patch, Build }) rsp.AddRange(BitConverter.GetBytes(v));
                    rsp.AddRange(BitConverter.GetBytes(Bootloader));
                    rsp.AddRange(BitConverter.GetBytes(Hash));
                    break;
                case 0x0115:   // system get identity address
                    rsp.AddRange(Address);
                    rsp.Add((byte)AddressType);
                    break;
                case 0x0401:   // advertiser create set: the next handle
                    byte handle = (byte)advertisingData.Count;
                    advertisingData[handle] = new byte[0];
                    rsp.Add(handle);
                    break;
                case 0x040f:   // advertiser set data: handle, packet type, data
                    if (payload.Length < 3 || payload.Length != 3 + payload[2]) status = StatusCode.SL_STATUS_INVALID_PARAMETER;
                    else if (!advertisingData.ContainsKey(payload[0])) status = StatusCode.SL_STATUS_INVALID_HANDLE;
                    else if (payload[1] == 0) advertisingData[payload[0]] = Slice(payload, 3, payload[2]);
                    break;
                case 0x0414:   // advertiser start: handle, discoverable mode, connectable mode
                    if (payload.Length < 3) status = StatusCode.SL_STATUS_INVALID_PARAMETER;
                    else if (!advertisingData.ContainsKey(payload[0])) status = StatusCode.SL_STATUS_INVALID_HANDLE;
                    else if (connection != 0) status = StatusCode.SL_STATUS_INVALID_STATE;
                    else { advertising = payload[0]; advertisingSince = DateTime.Now; }
                    break;
                case 0x0405:   // advertiser stop: handle
                    if (payload.Length < 1 || !advertisingData.ContainsKey(payload[0])) status = StatusCode.SL_STATUS_INVALID_HANDLE;
                    else if (advertising == payload[0]) advertising = -1;
                    break;
                case 0x0604:   // connection close: the connection ends, reported by its event
                    if (payload.Length < 1 || connection == 0 || payload[0] != connection)
                        status = StatusCode.SL_STATUS_BT_CTRL_UNKNOWN_CONNECTION_IDENTIFIER;
                    break;
                case 0x0a0f:   // gatt server send notification: connection, characteristic, value
                    if (payload.Length < 4 || payload.Length != 4 + payload[3]) status = StatusCode.SL_STATUS_INVALID_PARAMETER;
                    else if (connection == 0 || payload[0] != connection) status = StatusCode.SL_STATUS_BT_CTRL_UNKNOWN_CONNECTION_IDENTIFIER;
                    else if (BitConverter.ToUInt16(payload, 1) != ScpiAttribute) status = StatusCode.SL_STATUS_INVALID_HANDLE;
                    else if (payload[3] > mtu - 3) status = StatusCode.SL_STATUS_WOULD_OVERFLOW;
                    else phone.Write(payload, 4, payload[3]);
                    break;
                default:
                    return;   // a command the program never sends
            }
            rsp.InsertRange(0, BitConverter.GetBytes((ushort)status));
            Send(0x20, cls, id, rsp.ToArray());
            if ((cls << 8 | id) == 0x0604 && status == StatusCode.SL_STATUS_OK)
            {
                List<byte> closed = new List<byte>(BitConverter.GetBytes((ushort)StatusCode.SL_STATUS_BT_CTRL_CONNECTION_TERMINATED_BY_LOCAL_HOST));
                closed.Add(connection);
                connection = 0;
                Send(0xA0, 0x06, 0x01, closed.ToArray());
            }
        }

        private void ReadPhone()
        {
            byte[] buffer = new byte[512];
            while (running)
            {
                try
                {
                    int n = phone.Read(buffer, 0, buffer.Length);
                    lock (locker) phoneInput.AddRange(Slice(buffer, 0, n));
                }
                catch (TimeoutException) { }
                catch (Exception) { if (!running) return; Thread.Sleep(50); }
                lock (locker) WritePhoneLines();
            }
        }

        /// <summary>Connects the phone once the module has advertised a while, then writes each whole line.</summary>
        private void WritePhoneLines()
        {
            int end = Math.Max(phoneInput.LastIndexOf((byte)'\n'), phoneInput.LastIndexOf((byte)'\r'));
            if (end < 0) return;
            if (connection == 0)
            {
                if (advertising < 0 || (DateTime.Now - advertisingSince).TotalMilliseconds < ScanMilliseconds) return;
                advertising = -1;
                connection = 1;   // the one phone's connection handle
                List<byte> opened = new List<byte>(PhoneAddress);
                opened.Add((byte)AddressType.PublicAddress);
                opened.Add(0);   // a byte the program does not read
                opened.Add(connection);
                Send(0xA0, 0x06, 0x00, opened.ToArray());
                mtu = PhoneMtu;
                List<byte> exchanged = new List<byte> { connection };
                exchanged.AddRange(BitConverter.GetBytes(mtu));
                Send(0xA0, 0x09, 0x00, exchanged.ToArray());
            }
            byte[] line = phoneInput.GetRange(0, end + 1).ToArray();
            phoneInput.RemoveRange(0, end + 1);
            for (int offset = 0; offset < line.Length; offset += mtu - 3)
            {
                byte[] piece = Slice(line, offset, Math.Min(mtu - 3, line.Length - offset));
                List<byte> value = new List<byte> { connection };
                value.AddRange(BitConverter.GetBytes(ScpiAttribute));
                value.Add((byte)attOpcode.sl_bt_gatt_write_request);
                value.AddRange(new byte[2]);   // offset 0: each piece is a write of its own
                value.Add((byte)piece.Length);
                value.AddRange(piece);
                Send(0xA0, 0x0a, 0x00, value.ToArray());
            }
        }

        private static byte[] Slice(byte[] bytes, int offset, int count)
        {
            byte[] slice = new byte[count];
            Array.Copy(bytes, offset, slice, 0, count);
            return slice;
        }

        /// <summary>One message: type (with the top length bits), length, class, message id, payload.</summary>
        private void Send(byte type, byte cls, byte id, byte[] payload)
        {
            byte[] packet = new byte[4 + payload.Length];
            packet[0] = (byte)(type | ((payload.Length >> 8) & 0x07));
            packet[1] = (byte)payload.Length;
            packet[2] = cls;
            packet[3] = id;
            Array.Copy(payload, 0, packet, 4, payload.Length);
            port.Write(packet, 0, packet.Length);
        }

        public void Dispose()
        {
            running = false;
            if (moduleReader != null) moduleReader.Join(1000);
            if (phoneReader != null) phoneReader.Join(1000);
            if (port != null) port.Close();
            if (phone != null) phone.Close();
        }
    }
}
