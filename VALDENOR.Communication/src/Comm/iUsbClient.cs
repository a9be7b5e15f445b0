/*
 * Holds a SerialPort on COM0: at 115200 baud, reached through the single Entity instance, offering
 * the same send, request/response and line-splitting behaviour as the serial client. The port
 * object is created only if the device answers an attach probe during InitializeUSBSerial;
 * otherwise UsbSerial stays null and Open tries initialization again. Incoming data flows from
 * DataReceived into iUsbClient_DataReceived, which takes the instance lock and cuts the bytes into
 * CR/LF/NUL-ended lines for OnUsbCommandReceived. SendCommand holds the same lock and sets Blocked
 * so it can read the reply itself. Close detaches the receive handler and Open reattaches it.
 */
using VALDENOR.Core;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Runtime.CompilerServices;
using System.Text;
using SelreFen.Comm.Core;
using SelreFen.IO.Log;
using SelreFen.OS;
using SelreFen.Protocols;

namespace VALDENOR.Communication.Comm
{
    public class iUsbClient : SelreFen.Comm.Core.IClient
    {
        /// <summary>
        /// Used both by the attach probe and as the port name of the Entity instance.
        /// </summary>
        public const string COM_NAME = "COM0:";

        public delegate void OnUsbCommandReceivedEventHandler(byte[] buffer);

        public event OnUsbCommandReceivedEventHandler OnUsbCommandReceived = null;

        private static object syncObject = new object();

        /// <summary>
        /// 已创建的实例
        /// </summary>
        private static iUsbClient _entity = null;
        /// <summary>
        /// USB实例
        /// </summary>
        private SerialPort _UsbSerial = null;
        /// <summary>
        /// USB实例
        /// </summary>
        public SerialPort UsbSerial
        {
            get { return _UsbSerial; }
            private set { _UsbSerial = value; }
        }

        private string _PortName;
        /// <summary>
        /// 端口名称
        /// </summary>
        public string PortName
        {
            get { return _PortName; }
            private set { _PortName = value; }
        }

        private int _BaudRate;
        /// <summary>
        /// 波特率
        /// </summary>
        public int BaudRate
        {
            get { return _BaudRate; }
            private set { _BaudRate = value; }
        }

        private Parity _Parity;
        /// <summary>
        /// 奇偶性
        /// </summary>
        public Parity Parity
        {
            get { return _Parity; }
            private set { _Parity = value; }
        }

        private int _DataBits;
        /// <summary>
        /// 数据位大小
        /// </summary>
        public int DataBits
        {
            get { return _DataBits; }
            private set { _DataBits = value; }
        }

        private StopBits _StopBits;
        /// <summary>
        /// 停止位大小
        /// </summary>
        public StopBits StopBits
        {
            get { return _StopBits; }
            private set { _StopBits = value; }
        }

        /// <summary>
        /// True only during SendCommand; UsbEntry_DataReceived returns at once while it is set.
        /// </summary>
        private bool blocked = false;

        public bool Blocked
        {
            get { return blocked; }
            private set { blocked = value; }
        }

        /// <summary>
        /// Appended by both Send overloads but not by SendCommand; starts as CR and is overwritten
        /// by the ending of each received line.
        /// </summary>
        private String terminator = "\r";
        public String Terminator
        {
            set { terminator = value; }
            get { return terminator; }
        }

        private iUsbClient(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
        {
            PortName = portName;
            BaudRate = baudRate;
            Parity = parity;
            DataBits = dataBits;
            StopBits = stopBits;

            // Construction does not open the port; if the device is absent, UsbSerial stays null
            // until a later InitializeUSBSerial or Open finds it.
            InitializeUSBSerial();
        }

        /// <summary>
        /// 实例(单例）
        /// </summary>
        public static iUsbClient Entity
        {
            get
            {
                if (_entity == null)
                {
                    lock (syncObject)
                    {
                        if (_entity == null)
                        {
                            // Fixed settings: 115200 baud, 8 data bits, no parity, one stop bit.
                            _entity = new iUsbClient(COM_NAME, 115200, Parity.None, 8, StopBits.One);
                        }
                    }
                }
                return _entity;
            }
        }


        /// <summary>
        /// 设备是否连接
        /// </summary>
        /// <returns>是否连接</returns>
        static bool IsUsbSerialAttached()
        {
            bool isAttached = (false);

            // Opens the port by name through the native call and counts a non-zero, valid handle
            // as attached; the handle is closed right away so SerialPort can open the port later.
            IntPtr hComm = SelreFen.OS.Native.CreateFile(COM_NAME,
                            Convert.ToUInt32("0xC0000000", 16), 0, 0, 3, 0, 0);

            if ((hComm != IntPtr.Zero) && (!SelreFen.OS.Native.IsInvalidHandle(hComm)))
            {
                isAttached = (true);
                SelreFen.OS.Native.CloseHandle(hComm);
            }

            return isAttached;
        }

        /// <summary>
        /// 初始化USB虚拟串口
        /// </summary>
        public void InitializeUSBSerial()
        {
            var isAttached = IsUsbSerialAttached();

            // Without the device no SerialPort is created, so IsOpen reports false and the Send
            // methods do nothing.
            if (!isAttached)
            {
                return;
            }

            try
            {
                LogHelper.WriteInfo(typeof(iUsbClient), string.Format("InitializeUSBSerial: {0},{1},{2},{3},{4}", PortName, BaudRate, Parity, DataBits, StopBits));
                UsbSerial = new SerialPort(PortName, BaudRate, Parity, DataBits, StopBits);
            }
            catch (Exception ex)
            {
                // Construction errors are only logged; UsbSerial then keeps whatever value it had
                // before.
                LogHelper.WriteInfo(typeof(iUsbClient), ex.Message);
                LogHelper.WriteInfo(typeof(iUsbClient), ex.StackTrace);
            }

            if (null != UsbSerial)
            {
                // Removing before adding leaves at most one copy of the handler on the port, even
                // when this runs more than once.
                UsbSerial.DataReceived -= new SerialDataReceivedEventHandler(iUsbClient_DataReceived);
                UsbSerial.DataReceived += new SerialDataReceivedEventHandler(iUsbClient_DataReceived);
                SerialDataWatcher.Watch(UsbSerial);
                UsbSerial.WriteTimeout = 5000;
                // UTF-8 governs how Write(string) and ReadExisting convert text in SendCommand and
                // IsSuccsssAutoTest; the byte overload encodes its terminator separately.
                UsbSerial.Encoding = Encoding.UTF8;
            }
        }


        /// <summary>
        /// 释放USB虚拟串口
        /// </summary>
        public void UnInitialUSBSerial()
        {
            // Close runs first so the handler is detached and the port closed before Dispose; the
            // next Open probes again and creates a fresh port.
            Close();

            if (null != UsbSerial)
            {
                UsbSerial.Dispose();
                UsbSerial = null;
            }
        }

        /// <summary>
        /// 串口是否OPEN
        /// </summary>
        public bool IsOpen
        {
            get
            {
                return (null != UsbSerial ? UsbSerial.IsOpen : false);
            }
        }

        public void Open()
        {
            // If the device is still absent, UsbSerial stays null; the handler calls below then
            // throw, and the catch logs it, leaving the port closed.
            if (null == UsbSerial)
            {
                InitializeUSBSerial();
            }

            if (!IsOpen)
            {
                try
                {
                    // Close removed the handler, so it is attached again here; removing first
                    // keeps it from being attached twice.
                    UsbSerial.DataReceived -= new SerialDataReceivedEventHandler(iUsbClient_DataReceived);
                    UsbSerial.DataReceived += new SerialDataReceivedEventHandler(iUsbClient_DataReceived);
                    UsbSerial.Open();
                }
                catch (Exception ex)
                {
                    LogHelper.WriteInfo(typeof(iUsbClient), ex.Message);
                    LogHelper.WriteInfo(typeof(iUsbClient), ex.StackTrace);
                }
            }
        }

        public void Close()
        {
            if (null != UsbSerial)
            {
                // Line events stop here. Open reattaches the handler.
                UsbSerial.DataReceived -= new SerialDataReceivedEventHandler(iUsbClient_DataReceived);
                if (UsbSerial.IsOpen)
                {
                    try
                    {
                        // Close errors are logged and not rethrown.
                        UsbSerial.Close();
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteInfo(typeof(iUsbClient), ex.Message);
                        LogHelper.WriteInfo(typeof(iUsbClient), ex.StackTrace);
                    }
                }
            }
        }

        public void Send(string message)
        {
            try
            {
                if (IsOpen)
                {
                    // Exceptions such as the 5000 ms write timeout are caught and ignored, and a
                    // closed port sends nothing; the caller gets no signal either way.
                    UsbSerial.Write(string.Format("{0}{1}", message, Terminator));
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
                    // The terminator goes out as UTF-8 after the payload, e.g. {0x41} with "\r\n"
                    // becomes {0x41, 0x0D, 0x0A}.
                    tempList.AddRange(Encoding.UTF8.GetBytes(terminator));
                    byte[] buffer = tempList.ToArray();
                    UsbSerial.Write(buffer, 0, buffer.Length);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// 命令收发
        /// </summary>
        /// <param name="command">命令内容</param>
        /// <param name="breakFlag">截取标志</param>
        /// <param name="emptyOutCount">连续读取为空的次数</param>
        /// <returns></returns>
        public string SendCommand(string command, string breakFlag, int emptyOutCount)
        {
            try
            {
                lock (this)
                {
                    // While the lock is held, the receive handler waits and does not read, so the
                    // reply stays in the driver buffer for ReadExisting here. The lock also keeps
                    // line events from being raised during the exchange.
                    Blocked = true;
                    try
                    {
                        string result = string.Empty;

                        if (!IsOpen) return string.Empty;

                        //清空输入缓冲区数据
                        UsbSerial.DiscardInBuffer();
                        // The command is written without Terminator, so any needed line ending
                        // must be part of command; the discard above keeps stale bytes out of
                        // result.
                        UsbSerial.Write(string.Format("{0}", command));

                        int currentEmptyOutCount = 0;

                        // Polls every 20 ms until breakFlag appears in the gathered text or
                        // emptyOutCount empty reads occur in a row; e.g. emptyOutCount 5 gives up
                        // after about 100 ms of silence, and a non-empty read resets the count.
                        while (true)
                        {
                            OSThread.Sleep(20);
                            string tempResult = UsbSerial.ReadExisting();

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

                            // An empty breakFlag matches at index 0 and ends the loop after the
                            // first poll; a null breakFlag throws, and the outer catch returns an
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
                        // Blocked is cleared in finally, so the closed-port return and exceptions
                        // also let line splitting resume.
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
                UsbSerial.DataReceived -= new SerialDataReceivedEventHandler(iUsbClient_DataReceived);
                string chck = "AUTOTESTING";
                //清空缓冲区
                UsbSerial.DiscardInBuffer();
                UsbSerial.DiscardOutBuffer();

                //执行命令
                UsbSerial.Write(chck);
                // After only 10 ms, the test passes only if exactly the probe's characters have
                // arrived.
                OSThread.Sleep(10);
                //读所有可用数据
                string res = UsbSerial.ReadExisting();
                if (res.Equals(chck))
                {
                    result = (true);
                }
                //重新恢复数据接收
                UsbSerial.DataReceived += new SerialDataReceivedEventHandler(iUsbClient_DataReceived);
                return result;
            }
            catch
            {
                // UsbSerial is null when the device was absent at initialization; in that case
                // nothing is reattached.
                if (null != UsbSerial)
                {
                    UsbSerial.DataReceived += new SerialDataReceivedEventHandler(iUsbClient_DataReceived);
                }
                return false;
            }
        }

        /// <summary>
        /// 串口接收数据处理
        /// </summary>
        void iUsbClient_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // Holding the lock for the whole split means SendCommand cannot start while a batch is
            // being cut, and a batch cannot be cut during SendCommand.
            lock (this)
            {
                UsbEntry_DataReceived();
            }
        }

        /// <summary>
        /// 缓存
        /// </summary>
        private List<byte> buffer = new List<byte>();
        private List<byte> tempBuffer = new List<byte>();
        private void UsbEntry_DataReceived()
        {
            if (Blocked)
            {
                return;
            }

            // Each pass copies all available bytes into tempBuffer and scans them; a line split
            // across two reads carries over in buffer, which is not cleared between passes.
            while (UsbSerial.BytesToRead > 0)
            {
                int len = UsbSerial.BytesToRead;
                byte[] redBuffer = new byte[len];
                int c = UsbSerial.Read(redBuffer, 0, redBuffer.Length);

                tempBuffer.AddRange(redBuffer);

                for (int i = 0; i < tempBuffer.Count; i++)
                {
                    if (tempBuffer[i] == 10 || tempBuffer[i] == 13 || tempBuffer[i] == 0)
                    {
                        if (buffer.Count > 0)
                        {
                            Terminator = ((char)tempBuffer[i]).ToString();
                            byte[] data = buffer.ToArray();
                            buffer.Clear();

                            // The byte after an ending is only peeked, and it is scanned again on
                            // the next iteration, where an ending with an empty buffer raises
                            // nothing; e.g. "OK\r\nGO" yields "OK", Terminator "\r\n", and "GO"
                            // waits in buffer. An ending that is the last byte of a read leaves a
                            // one-character Terminator.
                            if (i < tempBuffer.Count - 1)
                            {
                                byte nextBit = tempBuffer[i + 1];
                                if (nextBit == 10 || nextBit == 13 || nextBit == 0)
                                {
                                    Terminator += ((char)nextBit).ToString();
                                }
                            }

                            // iUsbClient_DataReceived already holds this lock, and Monitor locks
                            // are re-entrant on the same thread, so this does not block;
                            // subscribers run while the lock is held.
                            lock (this)
                            {
                                if (null != OnUsbCommandReceived)
                                {
                                    OnUsbCommandReceived(data);
                                }
                            }
                        }
                    }
                    else
                    {
                        buffer.Add(tempBuffer[i]);
                    }
                }

                // Every scanned byte has either moved into buffer or been consumed as an ending,
                // so tempBuffer is emptied before the next read.
                tempBuffer.Clear();
            }
        }
    }
}
