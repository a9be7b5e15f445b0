using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Text;
using System.Threading;
using SelreFen.Comm.Core;

namespace VALDENOR.Stubs.Module
{
    /// <summary>
    /// Stand-in for a pressure measurement module on the instrument's internal bus (the device
    /// behind PressureModuleCommand). It is the transport the code talks through (an IComm), so an
    /// AsciiDispatcher over it sends the module's ASCII commands ("001:R:OVER::\r") and gets
    /// "001:F:OVER:&lt;data&gt;" and Terminator back, as a module would. It answers identity, range,
    /// reading and zero commands; the reading and the identity are set by whoever uses it.
    /// With Silent set it answers nothing, like a module that is unplugged. Serve puts it behind a
    /// serial line instead (the device end of a socat pseudo-terminal).
    /// </summary>
    public class PressureModuleStandIn : IComm
    {
        private readonly object locker = new object();
        private readonly Queue<byte> output = new Queue<byte>();
        private readonly StringBuilder input = new StringBuilder();

        public string Firmware = "CDP V01.02.00.00";
        public string SerialNumber = "STANDIN01";
        /// <summary>The R:ORAN reply: lower and upper with unit, type (G, A or D), accuracy code.</summary>
        public string Range = "-100.000kPa:700.000kPa:G:2";
        public string ManufactureDate = "2024-01-01";
        /// <summary>Reading in kPa as the sensor sees it; Zero stores it as the new zero.</summary>
        public double Pressure_kPa;
        public double ZeroOffset_kPa;
        public bool Silent;
        /// <summary>Ends each reply; IPM's AsyncAsciiDispatcher splits replies at a NUL ("\0").</summary>
        public string Terminator = "\r\n";
        /// <summary>Every command received, without address and terminator.</summary>
        public readonly List<string> Received = new List<string>();

        public object Locker { get { return locker; } }
        public bool IsOpen { get { return true; } }
        public int Available { get { lock (output) return output.Count; } }

        public bool Connect() { return true; }
        public void Close() { }
        public void DiscardInputBuffer() { lock (output) output.Clear(); }
        public void DiscardOutputBuffer() { }

        public byte ReadByte() { lock (output) return output.Dequeue(); }
        public int Read(byte[] buffer) { return Read(buffer, 0, buffer.Length); }
        public int Read(byte[] buffer, int size) { return Read(buffer, 0, size); }
        public int Read(byte[] buffer, int offset, int size)
        {
            lock (output)
            {
                int n = 0;
                while (n < size && output.Count > 0) buffer[offset + n++] = output.Dequeue();
                return n;
            }
        }

        public void Write(string str) { Write(Encoding.ASCII.GetBytes(str)); }
        public void Write(byte[] buffer) { Write(buffer, 0, buffer.Length); }
        public void Write(byte[] buffer, int offset) { Write(buffer, offset, buffer.Length - offset); }
        public void Write(byte[] buffer, int offset, int size)
        {
            input.Append(Encoding.ASCII.GetString(buffer, offset, size));
            int end;
            while ((end = input.ToString().IndexOf('\r')) >= 0)
            {
                string line = input.ToString(0, end);
                input.Remove(0, end + 1);
                Answer(line);
            }
        }

        public event DataReceivedEventHandler OnDataReceived { add { } remove { } }

        /// <summary>Answers the commands read from the serial line portName until the returned port is closed.</summary>
        public SerialPort Serve(string portName)
        {
            SerialPort port = new SerialPort(portName) { ReadTimeout = 100 };
            port.Open();
            Thread reader = new Thread(() => {
                byte[] buf = new byte[256];
                while (port.IsOpen)
                {
                    try
                    {
                        Write(buf, 0, port.Read(buf, 0, buf.Length));
                        byte[] reply;
                        lock (output) { reply = output.ToArray(); output.Clear(); }
                        port.Write(reply, 0, reply.Length);
                    }
                    catch (TimeoutException) { }
                    catch (Exception) { return; }
                }
            });
            reader.IsBackground = true;
            reader.Start();
            return port;
        }

        private void Answer(string line)
        {
            // "001:R:OVER::" -> address "001", command "R:OVER", arguments after it.
            string[] parts = line.Split(':');
            if (parts.Length < 3) return;
            string command = parts[1] + ":" + parts[2];
            lock (output) Received.Add(line.Substring(parts[0].Length + 1));
            if (Silent) return;

            string data;
            switch (command)
            {
                case "R:OVER": data = Firmware; break;
                case "R:OTYPE":
                case "R:OCODE": data = SerialNumber; break;
                case "R:ORAN": data = Range; break;
                case "R:ODATE": data = ManufactureDate; break;
                case "R:MRMD":
                    data = string.Format(CultureInfo.InvariantCulture, "{0:F4}:kPa", Pressure_kPa - ZeroOffset_kPa);
                    break;
                case "W:OZERO": ZeroOffset_kPa = Pressure_kPa; data = "OK"; break;
                case "W:MZERO": ZeroOffset_kPa = 0; data = "OK"; break;
                default:
                    Reply(parts[0], "E", parts[2], "ERR");
                    return;
            }
            Reply(parts[0], "F", parts[2], data);
        }

        private void Reply(string address, string status, string command, string data)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(string.Format("{0}:{1}:{2}:{3}{4}", address, status, command, data, Terminator));
            lock (output) foreach (byte b in bytes) output.Enqueue(b);
        }
    }
}
