/*
 * Drives serial port COM1 as a process-wide singleton that both runs synchronous command/response
 * exchanges and raises an event for each line the remote side sends unprompted. Port parameters
 * are read from and written back to Configs.SerialPortSettings. InitializeRS232Serial builds the
 * SerialPort from them, Open initializes it on demand and opens it, and UnInitialRS232Serial
 * closes and disposes it so the next Open starts afresh. Incoming bytes go to
 * UsbEntry_DataReceived, which splits them into frames on CR, LF or NUL. SendCommand sets Blocked
 * and holds the instance lock so that handler stops consuming bytes while SendCommand reads the
 * reply itself.
 */
using VALDENOR.Core.Settings;
using Configs = VALDENOR.Core.Settings.Configs;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using SelreFen.Comm.Core;
using SelreFen.IO.Log;
using SelreFen.OS;
using SelreFen.Protocols;

namespace VALDENOR.Communication.Comm.Clients
{
    public class iRS232Client : IClient
    {
        /// <summary>
        /// Guards only the first creation of the singleton in Entity.
        /// </summary>
        private static object syncObject = new object();

        private static iRS232Client _entity = null;

        private const string COM_NAME = "COM1:";

        public delegate void OnUsbCommandReceivedEventHandler(byte[] buffer);

        /// <summary>
        /// Raised with each complete frame, minus its line-ending bytes. It is raised from the
        /// serial receive thread while the instance lock is held, so a handler never runs alongside
        /// SendCommand.
        /// </summary>
        public event OnUsbCommandReceivedEventHandler OnUsbCommandReceived = null;

        public SerialPort RS232Serial { get; private set; } = null;

        /// <summary>
        /// Each of the four port settings reads from the saved configuration. Setting one updates
        /// both the live port, if one exists, and the configuration, so the next
        /// InitializeRS232Serial picks up the value.
        /// </summary>
        public int BaudRate
        {
            get { return Configs.SerialPortSettings.BaudRate; }
            set
            {
                if (RS232Serial != null) RS232Serial.BaudRate = value;
                Configs.SerialPortSettings.BaudRate = value;
            }
        }

        public Parity Parity
        {
            get { return Configs.SerialPortSettings.Parity; }
            set
            {
                if (RS232Serial != null) RS232Serial.Parity = value;
                Configs.SerialPortSettings.Parity = value;
            }
        }

        public int DataBits
        {
            get { return Configs.SerialPortSettings.DataBits; }
            set
            {
                if (RS232Serial != null) RS232Serial.DataBits = value;
                Configs.SerialPortSettings.DataBits = value;
            }
        }

        public StopBits StopBits
        {
            get { return Configs.SerialPortSettings.StopBits; }
            set
            {
                if (RS232Serial != null) RS232Serial.StopBits = value;
                Configs.SerialPortSettings.StopBits = value;
            }
        }

        /// <summary>
        /// True while SendCommand owns the port; the receive path checks it and leaves incoming
        /// bytes for SendCommand to read.
        /// </summary>
        public bool Blocked { get; private set; } = false;

        /// <summary>
        /// Appended by both Send overloads. UsbEntry_DataReceived overwrites it with the line
        /// ending of the last frame received, so later sends use the peer's line ending.
        /// </summary>
        public string Terminator
        {
            get { return terminator; }
            set { terminator = value; }
        }

        public static iRS232Client Entity
        {
            get
            {
                // Double-checked lock: the outer test avoids locking once the instance exists, and
                // the inner test stops two threads that both saw null from creating two instances.
                if (_entity == null)
                {
                    lock (syncObject)
                    {
                        if (_entity == null)
                        {
                            _entity = new iRS232Client();
                        }
                    }
                }
                return _entity;
            }
        }

        private string terminator = "\r";

        /// <summary>
        /// Bytes of the frame currently being received; it persists across receive events, so a
        /// frame split over several events is joined.
        /// </summary>
        private List<byte> buffer = new List<byte>();

        /// <summary>
        /// Milliseconds UsbEntry_DataReceived waits for a possible second line-ending byte. It is
        /// recomputed only in InitializeRS232Serial, so later BaudRate or DataBits changes take
        /// effect only after the port is initialized again.
        /// </summary>
        private int OneByteTransmitterTime_ms = 2;

        private iRS232Client()
        {
        }

        public void InitializeRS232Serial()
        {
            try
            {
                RS232Serial = new SerialPort(COM_NAME, BaudRate, Parity, DataBits, StopBits);
                // Counts DataBits + 3 bits per character, doubles that and rounds up to whole
                // milliseconds. Example: 8 data bits at 9600 baud give 1000 × 11 × 2 / 9600 ≈
                // 2.29, so 3 ms.
                OneByteTransmitterTime_ms = (int)Math.Ceiling(1000f * (DataBits + 2 + 1) * 2f / BaudRate);
                LogHelper.WriteInfo(typeof(iRS232Client), string.Format("InitializeRS232Serial: {0},{1},{2},{3},{4}", RS232Serial.PortName, RS232Serial.BaudRate, RS232Serial.Parity, RS232Serial.DataBits, RS232Serial.StopBits));
            }
            catch (Exception ex)
            {
                // A failed construction is only logged. RS232Serial then keeps its previous value,
                // possibly null, and the block below runs only if a port object exists.
                LogHelper.WriteInfo(typeof(iRS232Client), ex.Message);
                LogHelper.WriteInfo(typeof(iRS232Client), ex.StackTrace);
            }

            if (RS232Serial != null)
            {
                // Removing the handler first means a repeated subscription on the same port object
                // cannot make it fire twice.
                RS232Serial.DataReceived -= iSerialClient_DataReceived;
                RS232Serial.DataReceived += iSerialClient_DataReceived;
                SerialDataWatcher.Watch(RS232Serial);
                RS232Serial.WriteTimeout = 5000;
                // Text written by Send(string) and SendCommand, and text read by ReadExisting, is
                // encoded as UTF-8.
                RS232Serial.Encoding = Encoding.UTF8;
            }
        }

        public void UnInitialRS232Serial()
        {
            // Close unhooks the handler first. Disposing and clearing RS232Serial then makes the
            // next Open call InitializeRS232Serial again.
            Close();

            if (RS232Serial != null)
            {
                RS232Serial.Dispose();
                RS232Serial = null;
            }
        }

        public bool IsOpen
        {
            get
            {
                return RS232Serial != null ? RS232Serial.IsOpen : false;
            }
        }

        public void Open()
        {
            if (RS232Serial == null)
            {
                InitializeRS232Serial();
            }

            if (!IsOpen)
            {
                // If initialization failed, RS232Serial is still null here. The resulting
                // exception is caught and logged, so Open returns with no open port.
                try
                {
                    RS232Serial.DataReceived -= iSerialClient_DataReceived;
                    RS232Serial.DataReceived += iSerialClient_DataReceived;
                    RS232Serial.Open();
                }
                catch (Exception ex)
                {
                    LogHelper.WriteInfo(typeof(iRS232Client), ex.Message);
                    LogHelper.WriteInfo(typeof(iRS232Client), ex.StackTrace);
                }
            }
        }

        public void Close()
        {
            if (RS232Serial != null)
            {
                // The handler is unhooked even if the port is already closed; Open hooks it again
                // before reopening.
                RS232Serial.DataReceived -= iSerialClient_DataReceived;
                if (RS232Serial.IsOpen)
                {
                    try
                    {
                        RS232Serial.Close();
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteInfo(typeof(iRS232Client), ex.Message);
                        LogHelper.WriteInfo(typeof(iRS232Client), ex.StackTrace);
                    }
                }
            }
        }

        public void Send(string message)
        {
            try
            {
                // Nothing is written while the port is closed. Write errors, including expiry of
                // the 5000 ms WriteTimeout, are swallowed, so the caller gets no sign of failure.
                if (IsOpen)
                {
                    this.RS232Serial.Write(string.Format("{0}{1}", message, this.Terminator));
                }
            }
            catch { }
        }

        public void Send(byte[] bytes)
        {
            try
            {
                if (IsOpen)
                {
                    List<byte> list = new List<byte>();
                    list.AddRange(bytes);
                    // The terminator is appended as UTF-8 after the raw bytes. A null array makes
                    // AddRange throw, and that is swallowed like any write error.
                    list.AddRange(Encoding.UTF8.GetBytes(this.terminator));

                    byte[] buff = list.ToArray();
                    this.RS232Serial.Write(buff, 0, buff.Length);
                }
            }
            catch { }
        }

        public string SendCommand(string command, string breakFlag, int emptyOutCount)
        {
            try
            {
                // Locking the instance serializes command exchanges. It also waits for any
                // OnUsbCommandReceived handler in progress, because UsbEntry_DataReceived raises
                // the event under the same lock.
                lock (this)
                {
                    // Set before touching the port, so UsbEntry_DataReceived stops reading and the
                    // reply stays in the input buffer for ReadExisting.
                    Blocked = true;

                    string readString = string.Empty;

                    if (!IsOpen)
                    {
                        Blocked = false;
                        return string.Empty;
                    }

                    // Drops stale input so that only the reply to this command is collected.
                    RS232Serial.DiscardInBuffer();

                    // The command is written as given. Unlike Send, no Terminator is appended, so
                    // the caller must include any line ending.
                    RS232Serial.Write(string.Format("{0}", command));

                    // Polls every 20 ms. The counter i counts consecutive empty reads and resets
                    // whenever data arrives, so the loop ends after emptyOutCount silent polls in
                    // a row or as soon as breakFlag appears. Example: an emptyOutCount of 5 ends
                    // the exchange after about 100 ms with no new data.
                    for (int i = 0; ; )
                    {
                        OSThread.Sleep(20);

                        string tmp = RS232Serial.ReadExisting();
                        if (tmp == string.Empty)
                        {
                            if ((++i) >= emptyOutCount) break;
                        }
                        else
                        {
                            i = 0;
                            readString += tmp;
                        }

                        // An empty breakFlag is found at index 0, so the loop then ends after the
                        // first poll.
                        if (readString.IndexOf(breakFlag) != -1)
                        {
                            break;
                        }
                    }

                    Blocked = false;

                    return readString;
                }
            }
            catch
            {
                // Any exception, such as a null breakFlag, clears Blocked and yields an empty
                // string; any reply text already collected is discarded.
                Blocked = false;
                return string.Empty;
            }
        }

        private void iSerialClient_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            UsbEntry_DataReceived();
        }

        private void UsbEntry_DataReceived()
        {
            // Runs on each receive event. While SendCommand holds the port it returns at once, and
            // the loop rechecks Blocked so it stops between bytes if SendCommand starts mid-frame.
            if (Blocked) return;

            while (!Blocked && RS232Serial.BytesToRead > 0)
            {
                byte tmpByte = (byte)RS232Serial.ReadByte();
                switch (tmpByte)
                {
                    // CR, LF and NUL end a frame. When no bytes are buffered they are dropped, so
                    // blank lines and a late second byte of a pair produce no empty frame.
                    case (0x0a):
                    case (0x0d):
                    case (0x00):
                        {
                            if (buffer.Count > 0)
                            {
                                // The byte that ended this frame becomes the new Terminator used
                                // by Send.
                                this.Terminator = ((char)tmpByte).ToString();

                                // The frame is copied and the buffer cleared before the wait, so
                                // the bytes read next start a new frame.
                                var data = buffer.ToArray();
                                buffer.Clear();

                                // Waits about two character times for a possible second
                                // line-ending byte. Example: CR followed by LF sets Terminator to
                                // CR then LF, while any other byte is kept as the first byte of
                                // the next frame.
                                Thread.Sleep(OneByteTransmitterTime_ms);

                                if (RS232Serial.BytesToRead > 0)
                                {
                                    byte tmpExByte = (byte)RS232Serial.ReadByte();
                                    switch (tmpExByte)
                                    {
                                        case (0x0a):
                                        case (0x0d):
                                        case (0x00):
                                            {
                                                Terminator += ((char)tmpExByte).ToString();
                                                break;
                                            }
                                        default:
                                            {
                                                buffer.Add(tmpExByte);
                                                break;
                                            }
                                    }
                                }

                                // Raised under the instance lock shared with SendCommand. A
                                // handler that calls SendCommand on this thread re-enters the
                                // lock.
                                lock (this)
                                {
                                    if (OnUsbCommandReceived != null)
                                    {
                                        this.OnUsbCommandReceived(data);
                                    }
                                }
                            }

                            break;
                        }
                    default:
                        {
                            // Any other byte, including non-text values, is appended to the
                            // current frame.
                            buffer.Add(tmpByte);
                            break;
                        }
                }
            }
        }
    }
}
