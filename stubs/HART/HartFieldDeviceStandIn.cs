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
    /// long address, as a transmitter would: command 0 with its identity, command 1 with its PV,
    /// any other command with response code 64 (not implemented). Every reply carries a valid
    /// check byte. The identity and the PV are set by whoever uses it.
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
                if (IsMine(address))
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

        private void Answer(byte delimiter, byte[] address, byte command)
        {
            byte responseCode = 0;
            byte[] data;
            switch (command)
            {
                case 0:
                    data = new byte[] { 254, ManufacturerId, DeviceType, Preambles, UniversalRevision, DeviceRevision,
                        SoftwareRevision, (byte)(HardwareRevision << 3), 0,
                        (byte)(DeviceId >> 16), (byte)(DeviceId >> 8), (byte)DeviceId };
                    break;
                case 1:
                    byte[] f = BitConverter.GetBytes(PV);
                    Array.Reverse(f);
                    data = new byte[] { PVUnit, f[0], f[1], f[2], f[3] };
                    break;
                default:
                    responseCode = 64;
                    data = new byte[0];
                    break;
            }

            List<byte> reply = new List<byte>();
            for (int i = 0; i < Preambles; i++) reply.Add(0xFF);
            int from = reply.Count;
            reply.Add((byte)((delimiter & 0x80) | 0x06));
            reply.AddRange(address);
            reply.Add(command);
            reply.Add((byte)(data.Length + 2));
            reply.Add(responseCode);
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
