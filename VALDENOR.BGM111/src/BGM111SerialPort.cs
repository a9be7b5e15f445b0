using System;
using System.Threading;
using BGM111V2.DataTransport;
using SelreFen.Comm.Core;

namespace VALDENOR.BGM111
{
    /// <summary>
    /// The module's UART seen as the serial link of the BGM111V2 host: Read waits up to ReadTimeout
    /// milliseconds for the bytes asked for and returns how many came.
    /// </summary>
    internal class BGM111SerialPort : ISerialPortCommunication
    {
        private const int ReadTimeout = 1000;
        private readonly iSerialPort _port;

        public BGM111SerialPort(iSerialPort port)
        {
            _port = port;
        }

        public void Write(uint length, byte[] dataArray)
        {
            _port.Write(dataArray, 0, (int)length);
        }

        public int Read(uint length, ref byte[] dataArray)
        {
            if (dataArray == null || dataArray.Length < length) dataArray = new byte[length];
            int total = 0;
            DateTime deadline = DateTime.Now.AddMilliseconds(ReadTimeout);
            while (total < length)
            {
                int available = _port.BytesToRead;
                if (available > 0)
                    total += _port.Read(dataArray, total, Math.Min(available, (int)length - total));
                else if (DateTime.Now > deadline)
                    break;
                else
                    Thread.Sleep(2);
            }
            return total;
        }

        public int Peek()
        {
            return _port.BytesToRead;
        }
    }
}
