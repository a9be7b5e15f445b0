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
    /// reading, temperature, zero, baud rate, reading rate, clock and continuous-output commands;
    /// the identity is set by whoever uses it, and so is the pressure, which then moves on by
    /// Rate_kPa_s every second (a leak lets it fall, a pump makes it rise). After "W:OCONT:1" it
    /// sends a "*P&lt;value&gt;kPa" line at the rate "W:MTYPE" set, until "W:OCONT:0".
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
        private readonly object state = new object();
        private double pressureSet_kPa;
        private DateTime pressureSetAt = DateTime.Now;
        private double rate_kPa_s;
        private int readingsPerSecond = 3;
        private bool continuous;
        private DateTime nextReading;

        /// <summary>Reading in kPa as the sensor sees it now; Zero stores it as the new zero.</summary>
        public double Pressure_kPa
        {
            get { return PressureAt(DateTime.Now); }
            set { lock (state) { pressureSet_kPa = value; pressureSetAt = DateTime.Now; } }
        }
        /// <summary>How fast the pressure moves, in kPa per second, from now on (negative: it falls).</summary>
        public double Rate_kPa_s
        {
            get { return rate_kPa_s; }
            set { lock (state) { Pressure_kPa = Pressure_kPa; rate_kPa_s = value; } }
        }
        public double ZeroOffset_kPa;
        public double Temperature_C = 23.5;
        /// <summary>The module's clock, as "W:RTC" last set it (yyyyMMdd:HHmmss).</summary>
        public string Clock;
        public bool Silent;
        /// <summary>Ends each reply; IPM's AsyncAsciiDispatcher splits replies at a NUL ("\0").</summary>
        public string Terminator = "\r\n";
        /// <summary>Every command received, without address and terminator.</summary>
        public readonly List<string> Received = new List<string>();

        public object Locker { get { return locker; } }
        public bool IsOpen { get { return true; } }
        public int Available { get { SendReadings(); lock (output) return output.Count; } }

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
            SerialPort port = new SerialPort(portName) { ReadTimeout = 20 };
            port.Open();
            Thread reader = new Thread(() => {
                byte[] buf = new byte[256];
                while (port.IsOpen)
                {
                    try
                    {
                        try { Write(buf, 0, port.Read(buf, 0, buf.Length)); }
                        catch (TimeoutException) { }
                        SendReadings();
                        byte[] reply;
                        lock (output) { reply = output.ToArray(); output.Clear(); }
                        if (reply.Length > 0) port.Write(reply, 0, reply.Length);
                    }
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
                // Degrees and a two-character unit, which the reader cuts off.
                case "R:OTEMP": data = string.Format(CultureInfo.InvariantCulture, "{0:F2} C", Temperature_C); break;
                case "W:OZERO": ZeroOffset_kPa = Pressure_kPa; data = "OK"; break;
                case "W:MZERO": ZeroOffset_kPa = 0; data = "OK"; break;
                // A serial line of a pseudo-terminal has no speed: the module takes any.
                case "W:OBAUDR": data = "OK"; break;
                case "W:MTYPE":
                    // Mode, seconds, readings per second.
                    if (parts.Length < 6) goto default;
                    lock (state) readingsPerSecond = int.Parse(parts[5]);
                    data = "OK";
                    break;
                case "W:RTC":
                    if (parts.Length < 5) goto default;
                    Clock = parts[3] + ":" + parts[4];
                    data = "OK";
                    break;
                case "W:OCONT":
                    lock (state) { continuous = parts.Length > 3 && parts[3] == "1"; nextReading = DateTime.Now; }
                    data = "OK";
                    break;
                default:
                    Reply(parts[0], "E", parts[2], "ERR");
                    return;
            }
            Reply(parts[0], "F", parts[2], data);
        }

        private double PressureAt(DateTime time)
        {
            // A reading that was due before the last change is sent as the pressure then set.
            lock (state) return pressureSet_kPa + rate_kPa_s * Math.Max(0, (time - pressureSetAt).TotalSeconds);
        }

        /// <summary>In continuous output, queues the readings that are due, each as the pressure was at its time.</summary>
        private void SendReadings()
        {
            lock (state)
            {
                while (continuous && !Silent && nextReading <= DateTime.Now)
                {
                    byte[] bytes = Encoding.ASCII.GetBytes(string.Format(CultureInfo.InvariantCulture, "*P{0:F4}kPa{1}", PressureAt(nextReading) - ZeroOffset_kPa, Terminator));
                    lock (output) foreach (byte b in bytes) output.Enqueue(b);
                    nextReading = nextReading.AddSeconds(1.0 / readingsPerSecond);
                }
            }
        }

        private void Reply(string address, string status, string command, string data)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(string.Format("{0}:{1}:{2}:{3}{4}", address, status, command, data, Terminator));
            lock (output) foreach (byte b in bytes) output.Enqueue(b);
        }
    }
}
