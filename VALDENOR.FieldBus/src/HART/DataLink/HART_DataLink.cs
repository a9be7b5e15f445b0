/*
 * Turns reply bytes into HART frames and routes them to device objects, through an abstract
 * data-link base and a serial-port implementation of it. SerialPDUDataLink.SendFrame writes a
 * frame, collects the reply by polling the port, and hands the bytes to OnDataReceived.
 * OnDataReceived parses the reply against the sent frame and registers devices that answer command
 * 0 in ConnectedDevices, keyed by the low six bits of their address. It sends other replies and
 * burst frames to the matching device and reports errors through the shared Hart object.
 * SendFrameForSDC uses the same send-and-poll path but hands back the raw data, byte count and
 * status without device dispatch. Initialize has to open the port first; until then both send
 * methods return DatalinkNotReadyError.
 */
using System;
using System.Collections.Generic;

using System.IO.Ports;
using VALDENOR.FieldBus.HART.Device;
using VALDENOR.FieldBus.HART.Common;

namespace VALDENOR.FieldBus.HART.DataLink
{
    /// <summary>
    /// The base type of HART Data Link Layer
    /// </summary>
    public abstract class HartDataLink : IDisposable
    {
        #region Field

        private bool _IsCommAbort = false;
        /// <summary>
        /// Whether to Abort the communication Indicator
        /// </summary>
        public bool IsCommAbort
        {
            get { return _IsCommAbort; }
            set { _IsCommAbort = value; }
        }

        /// <summary>
        /// Receives the DevicePolledPublished and ErrorPublished calls from reply handling, and is
        /// passed as owner to each device created from a command 0 reply.
        /// </summary>
        private Hart _Hart = null;
        internal Hart Hart
        {
            get
            {
                return _Hart;
            }
            set { _Hart = value; }
        }

        #endregion

        #region Method

        /// <summary>
        /// Constructor
        /// </summary>
        public HartDataLink(Hart hart)
        {
            _Hart = hart;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        internal HartDataLink()
        {
        }

        #region Release resources

        /// <summary>
        /// Makes Dispose(bool) run its body once, whether it is reached from Dispose() or from the
        /// finalizer.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// Release the resources occupied by the current
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            //Tell the garbage collector did not call Destruct
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Destructor function, Destruct implicit call the Dispose(false)
        /// </summary>
        ~HartDataLink()
        {
            Dispose(false);
        }

        /// <summary>
        /// Eliminated class library inheritance types to release unmanaged resources
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
                return;
            if (disposing)
            {
            }
            // Afterwards ConnectedDevices returns null, so device lookups need a link that has not
            // been disposed.
            _ConnectedDevices.Clear();
            _ConnectedDevices = null;
            disposed = true;
        }

        #endregion Release resources

        /// <summary>
        /// 根据设备长地址获取已经连接的设备对象
        /// </summary>
        /// <param name="uniqAddress">设备长地址字节数组</param>
        /// <returns>连接设备对象</returns>
        public HartUniversalDevice GetDevice(byte[] uniqAddress)
        {
            // Two address forms are matched. A single byte is a short address, compared with the
            // dictionary keys on its low six bits. Five bytes are a long address, compared with
            // each device's UniqueAddress, with the first byte masked the same way and the other
            // four compared exactly. Any other length, and any miss, gives null. For example,
            // {0x82} masks to 0x82 & 0x3F = 2 and returns the device stored under key 2.
            if (uniqAddress == null) return null;

            if (uniqAddress.Length == 1)
            {
                foreach (byte ID in ConnectedDevices.Keys)
                {
                    if ((uniqAddress[0] & 0x3F) == ID)
                    {
                        return ConnectedDevices[ID];
                    }
                }
            }
            else if (uniqAddress.Length == 5)
            {
                foreach (HartUniversalDevice device in ConnectedDevices.Values)
                {
                    // Devices that have no IdentifierInfo yet can never match a long address.
                    if (device.IdentifierInfo != null
                        && (device.IdentifierInfo.UniqueAddress[0] & 0x3F) == (uniqAddress[0] & 0x3F)
                        && device.IdentifierInfo.UniqueAddress[1] == uniqAddress[1]
                        && device.IdentifierInfo.UniqueAddress[2] == uniqAddress[2]
                        && device.IdentifierInfo.UniqueAddress[3] == uniqAddress[3]
                        && device.IdentifierInfo.UniqueAddress[4] == uniqAddress[4])
                    {
                        return device;
                    }
                }
            }

            return null;
        }
        internal Dictionary<Byte, HartUniversalDevice> ConnectedDevices
        {
            get { return _ConnectedDevices; }
        }
        
        /// <summary>
        /// Keyed by short address (0–63). A later command 0 reply with the same ID replaces the
        /// entry only if the new device is not Equal to the stored one.
        /// </summary>
        Dictionary<Byte, HartUniversalDevice> _ConnectedDevices = new Dictionary<Byte, HartUniversalDevice>(16);

        /// <summary>
        /// When the data frame is received to parse the call
        /// </summary>
        protected virtual HartError OnDataReceived(byte[] frameBuffer, int startIdx, int bufferLength, HartFrame sendFrame)
        {
            // Returns NoError unless parsing, command matching, device lookup or the device's own
            // dispatch fails. Any failure is also published to Hart before it is returned.
            HartError itemErr = HartError.NoError;

            // The sent frame is passed to Parse along with the bytes; a null result is reported as
            // a parse error for the sent command.
            HartFrame rcvFrame = HartFrame.Parse(frameBuffer, startIdx, bufferLength,sendFrame);
            if (rcvFrame == null)
            {
                itemErr = HartError.FrameParseError(sendFrame.Command);
            }
            else
            {
                HartUniversalDevice device;
                // Burst frames skip the command-match check. The known device is marked as
                // bursting with this frame's command, then handles the data. A burst from an
                // unknown address is dropped and the result stays NoError.
                if (rcvFrame.IsBurst)
                {
                    device = GetDevice(rcvFrame.Address);
                    if (device == null)
                    {
                    }
                    else
                    {
                        device.iBurst_Mode_Code = new HValueStatus<byte>(1, HValueStatus.Good);
                        device.iBurst_Command = new HValueStatus<byte>(rcvFrame.Command, HValueStatus.Good);
                        itemErr = device.DispatchCommandData(rcvFrame);
                    }
                }
                else if (rcvFrame.Command != sendFrame.Command)
                {
                    // A non-burst reply to a different command than the one sent is rejected
                    // without touching any device.
                    itemErr = HartError.NotRequestCommandError(sendFrame.Command);
                }
                else // 正常的响应帧
                {
                    if (rcvFrame.Command == 0)
                    {
                        // The identity built on the next lines comes from the frame's data, so a
                        // command 0 reply needs a ByteCount of at least 12 before any device is
                        // created.
                        if (rcvFrame.ByteCount < 12)
                        {
                            itemErr = HartError.FrameLengthError(rcvFrame.Command);
                        }
                        else
                        {
                            byte ID = (byte)(rcvFrame.Address[0] & 0x3F);
                            // A fresh device object is always built from the reply. It is stored
                            // only if the ID is new or the stored device is not Equal to it, so an
                            // unchanged device keeps its existing instance. Either way
                            // DevicePolledPublished is raised exactly once.
                            device = new HartCommonDevice(_Hart, new UniqueIdentifier(ID, rcvFrame.Data));
                            if (!ConnectedDevices.ContainsKey(ID) || !device.Equals(ConnectedDevices[ID]))
                            {
                                ConnectedDevices[ID] = device;
                                _Hart.DevicePolledPublished(device);
                            }
                            else
                            {
                                _Hart.DevicePolledPublished(ConnectedDevices[ID]);
                            }
                        }
                    }
                    else
                    {
                        // Replies to any other command need a device already registered, normally
                        // by an earlier command 0 poll; otherwise UnexpectedDeviceError.
                        device = GetDevice(rcvFrame.Address);
                        if (device == null)
                            itemErr = HartError.UnexpectedDeviceError(rcvFrame.Command);
                        else
                            itemErr = device.DispatchCommandData(rcvFrame);
                    }
                }
            }
            if (!itemErr.IsNoError)
            {
                HartErrorReceivedEventArgs args = new HartErrorReceivedEventArgs(itemErr);
                _Hart.ErrorPublished(args);
            }

            return itemErr;
        }

        /// <summary>
        /// All three outs are set first so they hold null or 0 on every failure path. On success
        /// they carry the parsed DataCount, Data and Status as-is, with no command check, device
        /// lookup or dispatch.
        /// </summary>
        protected virtual HartError OnDataReceivedForSDC(byte[] frameBuffer, int startIdx, int bufferLength, HartFrame sendFrame, out byte[] receivedData
            , out byte receivedDataCount, out byte[] commStatus)
        {
            HartError itemErr = HartError.NoError;
            receivedDataCount = 0;
            receivedData = null;
            commStatus = null;
            HartFrame rcvFrame = HartFrame.Parse(frameBuffer, startIdx, bufferLength, sendFrame);
            if (rcvFrame == null)
            {
                itemErr = HartError.FrameParseError(sendFrame.Command);
            }
            else
            {
                receivedDataCount = rcvFrame.DataCount;
                receivedData = rcvFrame.Data;
                commStatus = rcvFrame.Status;
            }
            if (!itemErr.IsNoError)
            {
                HartErrorReceivedEventArgs args = new HartErrorReceivedEventArgs(itemErr);
                _Hart.ErrorPublished(args);
            }

            return itemErr;
        }
        #endregion

        #region 抽象方法 Property

        /// <summary>
        /// Preparatory work
        /// </summary>
        /// <returns></returns>
        public abstract Boolean Initialize();
        /// <summary>
        /// Implementations send the frame and process the reply within this one call; the serial
        /// version blocks until the reply window closes.
        /// </summary>
        public abstract HartError SendFrame(HartFrame frame);
        /// <summary>
        /// 获取突发帧
        /// </summary>
        /// <param name="frame"></param>
        /// <returns></returns>
        public abstract HartError GetBurstFrame(HartFrame frame);

        /// <summary>
        /// 清除突发帧
        /// </summary>
        public abstract void ClearBurstFrame();

        /// <summary>
        /// Same exchange as SendFrame, but the caller receives the reply's data, data count and
        /// status bytes directly.
        /// </summary>
        public abstract HartError SendFrameForSDC(HartFrame frame, out byte[] receivedData
            , out byte receivedDataCount, out byte[] commStatus);

        internal abstract IRuntimeVariables RuntimeVariables { get; }
        
        #endregion
    }

    /// <summary>
    /// HARTSerial Physical object class
    /// </summary>
    public class SerialPDUDataLink : HartDataLink
    {
        #region Field

        /// <summary>
        /// Closed and set to null by Dispose.
        /// </summary>
        SerialPort dLinkStub = null;
        /// <summary>
        /// Also returned as RuntimeVariables, so retry settings changed through that interface land
        /// in this object.
        /// </summary>
        private PDUDataLinkParam _DLinkParam = new PDUDataLinkParam();
        private PDUDataLinkParam DLinkParam
        {
            get { return _DLinkParam; }
            set { _DLinkParam = value; }
        }

        internal override IRuntimeVariables RuntimeVariables
        {
            get
            {
                return _DLinkParam;
            }
        }

        /// <summary>
        /// Only dLinkStub_DataReceived appends to this list; both send methods gather the reply in
        /// a local list instead.
        /// </summary>
        private List<byte> rcvBuffer = new List<byte>(512);

        #endregion

        #region Method

        /// <summary>
        /// Constructor
        /// </summary>
        public SerialPDUDataLink(Hart hart, SerialPort instrument) : base(hart)
        {
            // A null port is ignored, leaving dLinkStub null.
            if (instrument != null)
                dLinkStub = instrument;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public SerialPDUDataLink(string portName)
        {
            // 1200 baud, odd parity, 8 data bits, one stop bit. The port is only created here and
            // is opened by Initialize.
            if (dLinkStub == null)
                dLinkStub = new SerialPort(portName, 1200, Parity.Odd, 8, StopBits.One);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public SerialPDUDataLink()
        {
            // Same line settings as the port-name constructor, on COM2.
            if (dLinkStub == null)
                dLinkStub = new SerialPort("COM2", 1200, Parity.Odd, 8, StopBits.One);
        }

        ~SerialPDUDataLink()
        {
            // The base finalizer runs after this one and calls Dispose(false) again. That second
            // pass does nothing, because dLinkStub is already null and the base disposed flag is
            // set.
            this.Dispose(false);
        }

        #region Release resources

        protected override void Dispose(bool disposing)
        {
            // The port is closed whether or not disposing is true, then nulled so a repeated call
            // skips it.
            if (dLinkStub != null)
            {
                dLinkStub.Close();
                dLinkStub = null;
            }
            base.Dispose(disposing); // 将Dispose(bool disposing)传给基类,帮助其彻底释放资源
        }

        #endregion Release resources

        public override bool Initialize()
        {
            // DTR and RTS are raised before opening. Open is skipped if the port is already open,
            // and an exception from Open propagates instead of returning false.
            dLinkStub.DtrEnable = true;
            dLinkStub.RtsEnable = true;
            if (!dLinkStub.IsOpen)
                dLinkStub.Open();
            return true;
        }

        void dLinkStub_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // Takes every byte available at the moment of the event and appends it to rcvBuffer.
            int len = dLinkStub.BytesToRead;
            if (len > 0)
            {
                byte[] buffer = new byte[len];
                dLinkStub.Read(buffer, 0, len);
                rcvBuffer.AddRange(buffer);
            }
        }

        /// <summary>
        /// Send and receive frames (Serial Version)
        /// </summary>
        /// <returns></returns>
        public override HartError SendFrame(HartFrame frame)
        {
            // Locking on the port object serializes callers, so one write-and-read exchange
            // finishes before another frame is written.
            lock (dLinkStub)
            {
                // A null frame sends nothing and reports NoError.
                if (frame == null) return HartError.NoError;
                if (dLinkStub == null || !dLinkStub.IsOpen) return HartError.DatalinkNotReadyError;

                List<byte> allRcvBuf = new List<byte>();
                // Drops stale bytes so earlier traffic cannot be prepended to this reply.
                dLinkStub.DiscardInBuffer();
                byte[] sndBuffer = frame.ToBuffer();
                dLinkStub.Write(sndBuffer, 0, sndBuffer.Length);
                // The first read follows a fixed 50 ms wait. After that the port is polled every
                // 20 ms, and the counter resets whenever bytes arrive. Reading ends after 10
                // empty polls in a row, about 200 ms of silence, or once 6 s have passed in total,
                // time enough for the longest request and reply (about 290 bytes each) at 1200 baud.
                System.Threading.Thread.Sleep(50);
                int tryReadCnt = 0;
                // The loop compares the difference to the deadline, not the two tick values, so
                // the test still holds when Environment.TickCount wraps past Int32.MaxValue.
                int readDeadline = Environment.TickCount + 6000;
                while (true)
                {
                    if (Environment.TickCount - readDeadline >= 0)
                        break;
                    int len = dLinkStub.BytesToRead;
                    if (len > 0)
                    {
                        byte[] rcvBuffer = new byte[len];
                        dLinkStub.Read(rcvBuffer, 0, len);
                        allRcvBuf.AddRange(rcvBuffer);
                        tryReadCnt = 0;
                    }
                    else  
                    {
                        if (tryReadCnt >= 10) //Try 10 times to read data
                            break;
                        System.Threading.Thread.Sleep(20);
                        tryReadCnt++;
                    }
                }

                // Only buffers longer than MIN_FRAME_LEN are parsed. An empty buffer means no
                // reply; a short, non-empty one is reported as a parse error without being parsed.
                if (allRcvBuf.Count > HartFrame.MIN_FRAME_LEN)
                {
                    byte[] frameBuffer = allRcvBuf.ToArray();
                    return OnDataReceived(frameBuffer, 0, frameBuffer.Length, frame);
                }
                else if (allRcvBuf.Count == 0)
                    return HartError.NoResponseError(frame.Command);
                else
                    return HartError.FrameParseError(frame.Command);
            }
        }

        /// <summary>
        /// Special for SDC, Send and receive frames (Serial Version)
        /// </summary>
        /// <returns></returns>
        public override HartError SendFrameForSDC(HartFrame frame, out byte[] receivedData, out byte receivedDataCount
                                                    , out byte[] commStatus)
        {
            // The outs are set before the lock, so every return below leaves them defined.
            receivedData = null;
            receivedDataCount = 0;
            commStatus = null;
            lock (dLinkStub)
            {
                if (frame == null) return HartError.NoError;
                if (dLinkStub == null || !dLinkStub.IsOpen) return HartError.DatalinkNotReadyError;

                List<byte> allRcvBuf = new List<byte>();
                dLinkStub.DiscardInBuffer();
                byte[] sndBuffer = frame.ToBuffer();
                dLinkStub.Write(sndBuffer, 0, sndBuffer.Length);
                // The timing and the 10-poll silence rule match SendFrame.
                System.Threading.Thread.Sleep(50);
                int tryReadCnt = 0;
                int readDeadline = Environment.TickCount + 6000;
                while (true)
                {
                    if (Environment.TickCount - readDeadline >= 0)
                        break;
                    int len = dLinkStub.BytesToRead;
                    if (len > 0)
                    {
                        byte[] rcvBuffer = new byte[len];
                        dLinkStub.Read(rcvBuffer, 0, len);
                        allRcvBuf.AddRange(rcvBuffer);
                        tryReadCnt = 0;
                    }
                    else
                    {
                        if (tryReadCnt >= 10) //Try 10 times to read data
                            break;
                        System.Threading.Thread.Sleep(20);
                        tryReadCnt++;
                    }
                }

                // Same length thresholds as SendFrame, but a long enough buffer goes to
                // OnDataReceivedForSDC so the raw reply parts reach the caller.
                if (allRcvBuf.Count > HartFrame.MIN_FRAME_LEN)
                {
                    byte[] frameBuffer = allRcvBuf.ToArray();
                    return OnDataReceivedForSDC(frameBuffer, 0, frameBuffer.Length, frame, out receivedData, out receivedDataCount, out commStatus);
                }
                else if (allRcvBuf.Count == 0)
                    return HartError.NoResponseError(frame.Command);
                else
                    return HartError.FrameParseError(frame.Command);
            }
        }

        public override HartError GetBurstFrame(HartFrame frame)
        {
            // The serial link keeps no burst frames, so this always reports that none is
            // available.
            return HartError.NoBurstFrameError();
        }

        public override void ClearBurstFrame()
        {
        }

        #endregion
    }
}
