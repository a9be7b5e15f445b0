/*
 * Acts as a HART slave on a serial line. A background thread gathers the bytes it reads and cuts
 * them into master frames by preambles, delimiter, byte count and XOR check byte. Each frame
 * addressed to this device goes through a command switch that reads or changes the public fields,
 * and the device writes back a reply frame carrying the request's address.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;

namespace VALDENOR.Stubs.HART
{
    /// <summary>
    /// Stand-in for a HART field device on the loop behind the modem. It listens on a serial port
    /// (one end of a pseudo-terminal pair made with socat; the program's HART port is the other
    /// end), reads the master's frames and answers those addressed to it, by polling address or by
    /// long address, as a pressure transmitter would, from its own state: command 0 (identity),
    /// 1 (PV), 2 and 3 (loop current and percent of range from the PV and the range), 13 and 18
    /// (read and write tag, descriptor, date), 14 (sensor limits), 15 (output information),
    /// 35 (write range values, checked against the sensor limits) and 44 (write PV unit); any
    /// other command gets response code 64 (not implemented). Every reply carries a valid check
    /// byte. The identity, the PV and the rest of the state are set by whoever uses it.
    /// </summary>
    public class HartFieldDeviceStandIn : IDisposable
    {
        public byte PollingAddress = 0;
        public byte ManufacturerId = 0x26;
        public byte DeviceType = 0x1A;
        public uint DeviceId = 0x010203;
        public byte Preambles = 5;
        public byte UniversalRevision = 5;
        public byte DeviceRevision = 1;
        public byte SoftwareRevision = 2;
        public byte HardwareRevision = 1;
        public byte PVUnit = 12;
        public float PV = 0f;
        public string Tag = "PT-101";
        public string Descriptor = "PRESSURE";
        public DateTime Date = new DateTime(2020, 1, 15);
        public uint SensorSerialNumber = 0x00ABCD;
        public float SensorLowerLimit = -100f;
        public float SensorUpperLimit = 1000f;
        public float MinimumSpan = 10f;
        public byte TransferFunction = 0;
        public float LRV = 0f;
        public float URV = 500f;
        public float Damping = 0.5f;
        public bool WriteProtect = false;
        /// <summary>A device taken off the loop: it answers nothing.</summary>
        public volatile bool Silent;
        /// <summary>Command number and data of the last request addressed to this device.</summary>
        public byte LastCommand;
        public byte[] LastData;

        private readonly SerialPort port;
        private readonly Thread reader;
        private readonly List<byte> input = new List<byte>();
        private volatile bool running = true;

        public HartFieldDeviceStandIn(string portName)
        {
            port = new SerialPort(portName, 1200, Parity.Odd, 8, StopBits.One);
            port.ReadTimeout = 100;
            port.Open();
            reader = new Thread(Run);
            reader.IsBackground = true;
            reader.Start();
        }

        private void Run()
        {
            byte[] buf = new byte[256];
            while (running)
            {
                int n;
                try
                {
                    n = port.Read(buf, 0, buf.Length);
                }
                catch (TimeoutException)
                {
                    continue;
                }
                catch (Exception)
                {
                    if (!running) return;
                    Thread.Sleep(10);
                    continue;
                }
                for (int i = 0; i < n; i++)
                    input.Add(buf[i]);
                HandleInput();
            }
        }

        /// <summary>
        /// Takes complete request frames off the input: at least two preambles, a master
        /// delimiter (0x02 short, 0x82 long), the address, command, byte count, data and check byte.
        /// </summary>
        private void HandleInput()
        {
            while (true)
            {
                int start = 0;
                while (start < input.Count && input[start] == 0xFF) start++;
                if (start == input.Count) return;
                byte delimiter = input[start];
                if (start < 2 || (delimiter & 0x7F) != 0x02)
                {
                    input.RemoveRange(0, start + 1);
                    continue;
                }
                int addrLen = (delimiter & 0x80) != 0 ? 5 : 1;
                int head = start + 1 + addrLen + 2;
                if (input.Count < head) return;
                int count = input[head - 1];
                if (input.Count < head + count + 1) return;

                byte[] frame = input.GetRange(start, head + count + 1 - start).ToArray();
                input.RemoveRange(0, head + count + 1);

                byte chk = 0;
                for (int i = 0; i < frame.Length - 1; i++) chk ^= frame[i];
                if (chk != frame[frame.Length - 1])
                    continue;
                byte[] address = new byte[addrLen];
                Array.Copy(frame, 1, address, 0, addrLen);
                if (IsMine(address) && !Silent)
                {
                    LastData = new byte[count];
                    Array.Copy(frame, head - start, LastData, 0, count);
                    LastCommand = frame[1 + addrLen];
                    Answer(delimiter, address, frame[1 + addrLen]);
                }
            }
        }

        private byte[] LongAddress()
        {
            return new byte[] { (byte)(ManufacturerId & 0x3F), DeviceType, (byte)(DeviceId >> 16), (byte)(DeviceId >> 8), (byte)DeviceId };
        }

        private bool IsMine(byte[] address)
        {
            if (address.Length == 1)
                return (address[0] & 0x3F) == PollingAddress;
            byte[] mine = LongAddress();
            if ((address[0] & 0x3F) != mine[0]) return false;
            for (int i = 1; i < 5; i++)
                if (address[i] != mine[i]) return false;
            return true;
        }

        private static void PutFloat(List<byte> data, float value)
        {
            byte[] f = BitConverter.GetBytes(value);
            Array.Reverse(f);
            data.AddRange(f);
        }

        private static float GetFloat(byte[] data, int index)
        {
            byte[] f = new byte[4];
            Array.Copy(data, index, f, 0, 4);
            Array.Reverse(f);
            return BitConverter.ToSingle(f, 0);
        }

        /// <summary>Packed ASCII: four 6-bit characters in three bytes, padded with spaces.</summary>
        private static void PutPacked(List<byte> data, string text, int chars)
        {
            text = (text ?? string.Empty).ToUpperInvariant().PadRight(chars).Substring(0, chars);
            for (int i = 0; i < chars; i += 4)
            {
                int bits = 0;
                for (int j = 0; j < 4; j++)
                    bits = (bits << 6) | (text[i + j] & 0x3F);
                data.Add((byte)(bits >> 16));
                data.Add((byte)(bits >> 8));
                data.Add((byte)bits);
            }
        }

        private static string GetPacked(byte[] data, int index, int chars)
        {
            char[] text = new char[chars];
            for (int i = 0; i < chars; i += 4)
            {
                int bits = (data[index] << 16) | (data[index + 1] << 8) | data[index + 2];
                index += 3;
                for (int j = 3; j >= 0; j--, bits >>= 6)
                {
                    int c = bits & 0x3F;
                    text[i + j] = (char)(c < 0x20 ? c + 0x40 : c);
                }
            }
            return new string(text).TrimEnd();
        }

        private float PercentOfRange
        {
            // Always linear: TransferFunction is reported by command 15 but never used here,
            // whereas a real device with a square-root transfer function takes it into account.
            get { return (PV - LRV) / (URV - LRV) * 100f; }
        }

        private float LoopCurrent
        {
            // There is no clamping, so a PV outside the range gives less than 4 or more than 20
            // mA, where a real transmitter saturates its output.
            get { return 4f + 16f * PercentOfRange / 100f; }
        }

        /// <summary>
        /// Carries out one command on the device's state; returns its response code and fills in
        /// the reply data.
        /// </summary>
        private byte Execute(byte command, byte[] request, List<byte> data)
        {
            switch (command)
            {
                case 0:
                    data.AddRange(new byte[] { 254, ManufacturerId, DeviceType, Preambles, UniversalRevision, DeviceRevision,
                        SoftwareRevision, (byte)(HardwareRevision << 3), 0,
                        (byte)(DeviceId >> 16), (byte)(DeviceId >> 8), (byte)DeviceId });
                    return 0;
                case 1:
                    data.Add(PVUnit);
                    PutFloat(data, PV);
                    return 0;
                case 2:
                    PutFloat(data, LoopCurrent);
                    PutFloat(data, PercentOfRange);
                    return 0;
                case 3:
                    PutFloat(data, LoopCurrent);
                    data.Add(PVUnit);
                    PutFloat(data, PV);
                    return 0;
                case 13:
                    PutPacked(data, Tag, 8);
                    PutPacked(data, Descriptor, 16);
                    data.AddRange(new byte[] { (byte)Date.Day, (byte)Date.Month, (byte)(Date.Year - 1900) });
                    return 0;
                case 14:
                    data.AddRange(new byte[] { (byte)(SensorSerialNumber >> 16), (byte)(SensorSerialNumber >> 8), (byte)SensorSerialNumber, PVUnit });
                    PutFloat(data, SensorUpperLimit);
                    PutFloat(data, SensorLowerLimit);
                    PutFloat(data, MinimumSpan);
                    return 0;
                case 15:
                    data.AddRange(new byte[] { 0, TransferFunction, PVUnit });
                    PutFloat(data, URV);
                    PutFloat(data, LRV);
                    PutFloat(data, Damping);
                    data.AddRange(new byte[] { (byte)(WriteProtect ? 1 : 0), ManufacturerId });
                    return 0;
                case 18:
                    if (request.Length < 21) return 5;
                    if (WriteProtect) return 7;
                    Tag = GetPacked(request, 0, 8);
                    Descriptor = GetPacked(request, 6, 16);
                    Date = new DateTime(1900 + request[20], request[19], request[18]);
                    return Execute(13, request, data);
                case 35:
                    {
                        if (request.Length < 9) return 5;
                        if (WriteProtect) return 7;
                        if (request[0] != PVUnit) return 2;
                        float urv = GetFloat(request, 1), lrv = GetFloat(request, 5);
                        byte code = lrv > SensorUpperLimit ? (byte)9 : lrv < SensorLowerLimit ? (byte)10
                            : urv > SensorUpperLimit ? (byte)11 : urv < SensorLowerLimit ? (byte)12
                            : urv == lrv ? (byte)29 : Math.Abs(urv - lrv) < MinimumSpan ? (byte)14 : (byte)0;
                        if (code != 0 && code != 14) return code;
                        URV = urv;
                        LRV = lrv;
                        data.AddRange(request);
                        return code;
                    }
                case 44:
                    if (request.Length < 1) return 5;
                    if (WriteProtect) return 7;
                    // Only the unit code changes: PV, the range values and the sensor limits keep
                    // their numbers, whereas a real device converts them into the new unit.
                    PVUnit = request[0];
                    data.Add(PVUnit);
                    return 0;
                default:
                    return 64;
            }
        }

        private void Answer(byte delimiter, byte[] address, byte command)
        {
            List<byte> data = new List<byte>();
            byte responseCode = Execute(command, LastData, data);
            if (responseCode != 0 && responseCode != 14)
                data.Clear();

            List<byte> reply = new List<byte>();
            for (int i = 0; i < Preambles; i++) reply.Add(0xFF);
            int from = reply.Count;
            reply.Add((byte)((delimiter & 0x80) | 0x06));
            reply.AddRange(address);
            reply.Add(command);
            reply.Add((byte)(data.Count + 2));
            reply.Add(responseCode);
            // The device status byte is always zero, so flags a real device sets, such as
            // configuration changed after a write, never appear.
            reply.Add(0x00);
            reply.AddRange(data);
            byte chk = 0;
            for (int i = from; i < reply.Count; i++) chk ^= reply[i];
            reply.Add(chk);
            port.Write(reply.ToArray(), 0, reply.Count);
        }

        public void Dispose()
        {
            running = false;
            reader.Join(1000);
            port.Close();
        }
    }
}
