/*
 * Wraps one serial port, created on first use of Entity with fixed settings, to send terminated
 * text or bytes and to split incoming bytes into lines for OnSerialCommandReceived subscribers.
 * Incoming bytes arrive through DataReceived and collect in a private buffer until a CR, LF or NUL
 * byte ends a line. The line ending just seen is stored in Terminator, and later Send calls reuse
 * it. SendCommand instead sets Blocked so the line splitter stops reading, then polls ReadExisting
 * itself. IsSuccsssAutoTest detaches the receive handler, writes a probe string and expects the
 * same string back.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Runtime.CompilerServices;
using System.Text;
using VALDENOR.Core;
using SelreFen.Comm.Core;
using SelreFen.OS;
using SelreFen.Protocols;

namespace VALDENOR.Communication.Comm
{
    public class iSerialClient : SerialPort, IClient
    {
        private static iSerialClient _entity = null;
        private static object syncObject = new object();
        public delegate void OnSerialCommandReceivedEventHandler(byte[] buffer);
        public event OnSerialCommandReceivedEventHandler OnSerialCommandReceived = null;
        /// <summary>
        /// Set only while SendCommand runs; while true, SerialportEntry_DataReceived leaves
        /// incoming bytes in the driver buffer so SendCommand's ReadExisting gets them.
        /// </summary>
        private bool blocked = false;

        /// <summary>
        /// Both Send overloads append this, but SendCommand does not; it starts as CR and is
        /// overwritten by the line ending of each received line.
        /// </summary>
        private String terminator = "\r";
        public String Terminator
        {
            set { terminator = value; }
            get { return terminator; }
        }

        private iSerialClient(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
            : base(portName, baudRate, parity, dataBits, stopBits)
        {
            DataReceived += new SerialDataReceivedEventHandler(iSerialClient_DataReceived);
            SerialDataWatcher.Watch(this);
        }

        /// <summary>
        /// 实例(单例）
        /// </summary>
        public static iSerialClient Entity
        {
            get
            {
                if (_entity == null)
                {
                    lock (syncObject)
                    {
                        if (_entity == null)
                            _entity = new iSerialClient("COM5", 9600, Parity.None, 8, StopBits.One);
                        _entity.WriteTimeout = 5000;
                    }
                }
                return _entity;
            }
        }

        public new void Open()
        {
            base.Open();
        }

        public new void Close()
        {
            base.Close();
        }

        public void Send(string message)
        {
            try
            {
                if (this.IsOpen)
                {
                    // Exceptions such as a write timeout are caught and ignored, and a closed port
                    // sends nothing, so the caller gets no signal either way.
                    base.Write(string.Format("{0}{1}", message, Terminator));
                }
            }
            catch
            {

            }
        }

        public void Send(byte[] bytes)
        {
            try
            {
                if (IsOpen)
                {
                    List<byte> tempList = new List<byte>();
                    tempList.AddRange(bytes);
                    // The terminator is UTF-8 encoded after the payload, e.g. bytes {0x41} with
                    // Terminator "\r\n" go out as {0x41, 0x0D, 0x0A}.
                    tempList.AddRange(Encoding.UTF8.GetBytes(terminator));
                    byte[] buffer = tempList.ToArray();
                    base.Write(buffer, 0, buffer.Length);
                }
            }
            catch
            {

            }
        }

        public string SendCommand(string command, string breakFlag, int emptyOutCount)
        {
            try
            {
                // The lock serializes concurrent SendCommand calls with event dispatch; the
                // receive handler does not hold it while reading, so Blocked is what keeps the
                // handler from consuming the reply.
                lock (this)
                {
                    Blocked = true;
                    try
                    {
                        string result = string.Empty;

                        if (!IsOpen) return string.Empty;

                        //清空输入缓冲区数据
                        base.DiscardInBuffer();
                        // The command is written without Terminator, so any needed line ending
                        // must be part of command; the discard above keeps stale input out of
                        // result.
                        base.Write(string.Format("{0}", command));

                        int currentEmptyOutCount = 0;

                        // Polls every 20 ms until breakFlag appears in the gathered text or
                        // emptyOutCount empty reads occur in a row; e.g. emptyOutCount 5 stops
                        // after about 100 ms of silence, and any non-empty read resets the count.
                        while (true)
                        {
                            OSThread.Sleep(20);
                            string tempResult = base.ReadExisting();

                            if (tempResult == string.Empty)
                            {
                                currentEmptyOutCount++;
                                if (currentEmptyOutCount >= emptyOutCount)
                                {
                                    break;
                                }
                            }
                            else
                            {
                                currentEmptyOutCount = 0;
                                result = result + tempResult;
                            }

                            // An empty breakFlag is found at index 0, ending the loop after the
                            // first poll; a null breakFlag throws and the outer catch returns an
                            // empty string.
                            if (result.IndexOf(breakFlag) != -1)
                            {
                                break;
                            }
                        }
                        return result;
                    }
                    finally
                    {
                        // Clearing Blocked in finally covers the closed-port return and
                        // exceptions, so line splitting resumes afterwards.
                        Blocked = false;
                    }
                }
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 是否自动测试成功
        /// </summary>
        /// <returns></returns>
        public bool IsSuccsssAutoTest()
        {
            try
            {
                bool result = (false);
                //取消数据接收
                DataReceived -= new SerialDataReceivedEventHandler(iSerialClient_DataReceived);
                string chck = "AUTOTESTING";
                //清空缓冲区
                base.DiscardInBuffer();
                base.DiscardOutBuffer();

                //执行命令
                base.Write(chck);
                // After only 10 ms, the test passes only if exactly the probe's characters have
                // arrived, with nothing extra or missing.
                OSThread.Sleep(10);
                //读所有可用数据
                string res = base.ReadExisting();
                if (res.Equals(chck))
                {
                    result = (true);
                }
                //重新恢复数据接收
                DataReceived += new SerialDataReceivedEventHandler(iSerialClient_DataReceived);
                return result;
            }
            catch
            {
                //重新恢复数据接收
                DataReceived += new SerialDataReceivedEventHandler(iSerialClient_DataReceived);
                return false;
            }
        }

        /// <summary>
        /// 串口接收数据处理
        /// </summary>
        void iSerialClient_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            SerialportEntry_DataReceived();
        }

        public bool Blocked
        {
            get { return blocked; }
            private set { blocked = value; }
        }

        /// <summary>
        /// 缓存
        /// </summary>
        private List<byte> buffer = new List<byte>();
        private void SerialportEntry_DataReceived()
        {
            if (Blocked)
            {
                return;
            }
            // Blocked is rechecked for each byte, so a SendCommand that starts mid-loop stops this
            // reader from taking its reply.
            while (!Blocked && base.BytesToRead > 0)
            {
                byte ch = (byte)base.ReadByte();

                // An ending with an empty buffer, such as a blank line, raises nothing.
                if (ch == 10 || ch == 13 || ch == 0)
                {
                    if (buffer.Count > 0)
                    {
                        Terminator = ((char)ch).ToString();
                        byte[] data = buffer.ToArray();
                        buffer.Clear();

                        // The 2 ms pause lets a two-byte ending arrive; e.g. for "OK\r\n", data is
                        // "OK", Terminator becomes "\r", then '\n' read below makes it "\r\n",
                        // while a non-ending byte read there starts the next line's buffer.
                        System.Threading.Thread.Sleep(2);

                        if (this.BytesToRead > 0)
                        {
                            byte nextBit = (byte)this.ReadByte();
                            if ((nextBit == 10 || nextBit == 13 || nextBit == 0))
                            {
                                Terminator += ((char)nextBit).ToString();
                            }
                            else
                            {
                                buffer.Add(nextBit);
                            }
                        }

                        // Subscribers run on the DataReceived thread under the same lock as
                        // SendCommand, so a concurrent SendCommand waits until they return.
                        lock (this)
                        {
                            if (null != OnSerialCommandReceived)
                            {
                                OnSerialCommandReceived(data);
                            }
                        }
                    }
                }
                else
                {
                    buffer.Add(ch);
                }
            }
        }
    }
}
