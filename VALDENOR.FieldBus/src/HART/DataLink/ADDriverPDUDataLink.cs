/*
 * Runs HART request and response exchanges through an AD5700 driver created for a named port.
 * SendFrame, SendFrameForSDC and ForwardHARTCmd share one pattern under the same lock. Each clears
 * the driver's input, writes the request and drops any pending burst frame. It then polls every 20
 * ms until a reply chunk arrives or the wait times out, and burst frames seen while waiting can
 * stop ongoing reception from extending that wait. Replies longer than HartFrame.MIN_FRAME_LEN go
 * to the base class parsers or are copied out raw. GetBurstFrame and ClearBurstFrame work on the
 * driver's separate burst buffer without taking the lock.
 */
using System;
using System.Collections.Generic;
using VALDENOR.Fieldbus.HART.DataLink.Driver;

namespace VALDENOR.FieldBus.HART.DataLink
{
    /// <summary>
    /// 物理层连接点：AD驱动连接.
    /// </summary>
    public class ADDriverPDUDataLink : HartDataLink
    {
        /// <summary>
        /// 物理层接口.
        /// </summary>
        private VALDENOR.Fieldbus.HART.DataLink.Driver.AD5700 _ADDriverInstance = null;
        /// <summary>
        /// 访问物理层接口.
        /// </summary>
        public VALDENOR.Fieldbus.HART.DataLink.Driver.AD5700 ADDriverInstance
        {
            get { return _ADDriverInstance; }
        }
        /// <summary>
        /// 链路层配置参数.
        /// </summary>
        private ADDriverPDUDataLinkParam _DLinkParam = new ADDriverPDUDataLinkParam();
        /// <summary>
        /// 获取链路层配置参数.
        /// </summary>
        private ADDriverPDUDataLinkParam DLinkParam
        {
            get { return _DLinkParam; }
            set { _DLinkParam = value; }
        }
        /// <summary>
        /// 链路层环境量.
        /// </summary>
        internal override IRuntimeVariables RuntimeVariables
        {
            // The same parameter object serves as the runtime variables, so assigning DLinkParam
            // also changes what RuntimeVariables returns.
            get { return _DLinkParam; }
        }
        /// <summary>
        /// 发送报文接收超时时间，单位：毫秒.
        /// </summary>
        private int _SendTimeout = 450;
        /// <summary>
        /// 发送报文接收超时时间，单位：毫秒.
        /// </summary>
        public int SendTimeout
        {
            // Defaults to 450 ms and can be changed only inside the assembly. It limits how long
            // the polling loops wait, counted from the last time the modem was seen receiving.
            get { return _SendTimeout; }
            internal set { _SendTimeout = value; }
        }

        /// <summary>
        /// 控制串口线程通信,构造方法.
        /// </summary>
        /// <param name="hart"></param>
        /// <param name="comName"></param>
        public ADDriverPDUDataLink(Hart hart, string comName)
            : base(hart)
        {
            _ADDriverInstance = new AD5700(comName);
        }
        /// <summary>
        /// 控制串口线程通信,构造方法.
        /// </summary>
        /// <param name="comName"></param>
        public ADDriverPDUDataLink(string comName)
        {
            // Same driver setup as the other constructor, but the base is built without a Hart
            // instance.
            _ADDriverInstance = new AD5700(comName);
        }

        /// <summary>
        /// 析构方法.
        /// </summary>
        ~ADDriverPDUDataLink()
        {
            // The finalizer passes false, yet the driver is still disposed on this path.
            Dispose(false);
        }

        protected override void Dispose(bool disposing)
        {
            // The null check lets Dispose run more than once. Once the driver is nulled, the send
            // methods return DatalinkNotReadyError.
            if (_ADDriverInstance != null)
            {
                _ADDriverInstance.Dispose();
                _ADDriverInstance = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 串口线程通信初始化.
        /// </summary>
        /// <returns></returns>
        public override bool Initialize()
        {
            // The driver reports success as 0, and any other result maps to false.
            if (_ADDriverInstance.Initialize() == 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// One lock serialises SendFrame, SendFrameForSDC and ForwardHARTCmd, so only one request
        /// and response exchange uses the driver at a time.
        /// </summary>
        private object syncObje = new object();
        /// <summary>
        /// 同步方式发送HART报文.
        /// </summary>
        /// <param name="frame"></param>
        /// <returns></returns>
        public override HartError SendFrame(HartFrame frame)
        {
            lock (syncObje)
            {
                // A null frame counts as nothing to send and returns NoError without touching the
                // driver.
                if (frame == null)
                    return HartError.NoError;
                if (_ADDriverInstance == null)
                    return HartError.DatalinkNotReadyError;

                List<byte> bufferRecv = new List<byte>();

                // Stale input is discarded before the write so that the Read in the loop returns
                // data that arrived after this request.
                _ADDriverInstance.DiscardInBuffer();
                byte[] buffer = frame.ToBuffer();
                _ADDriverInstance.Write(buffer, 0, buffer.Length);

                byte[] bufferTemp;
                // A burst frame read right after the write is thrown away, so only burst frames
                // arriving during the wait are counted.
                _ADDriverInstance.ReadBurst(out bufferTemp);

                int timeStamp = System.Environment.TickCount;
                bool bReceiving = false;
                int burstHartFrameCount = 0;
                // With this 50 ms delay and the 20 ms sleep at the top of each pass, the first
                // Read comes about 70 ms after the write.
                System.Threading.Thread.Sleep(50);

                while (true)
                {
                    System.Threading.Thread.Sleep(20);
                    //处理通讯过程中的突发命令
                    if (_ADDriverInstance.ReadBurst(out bufferTemp) > 0)
                        burstHartFrameCount++;

                    // The reception flag is sampled before Read, and it decides below whether the
                    // timestamp is refreshed.
                    bReceiving = _ADDriverInstance.HartReceiving;
                    int count = _ADDriverInstance.Read(out bufferTemp);
                    // The loop leaves on the first non-empty Read, and that single chunk is taken
                    // as the whole reply.
                    if (count > 0)
                    {
                        bufferRecv.AddRange(bufferTemp);
                        break;
                    }

                    //通信时刷新时间戳
                    if (bReceiving == true && burstHartFrameCount < 2)
                        timeStamp = System.Environment.TickCount;

                    // While the modem reports reception and fewer than two burst frames have been
                    // counted, the timestamp is refreshed, so only idle time counts. With
                    // SendTimeout 450 and no reception, 50 + 21 × 20 = 470 > 450, so the break
                    // comes on about the 21st pass.
                    int timeCount = System.Environment.TickCount - timeStamp;
                    // A negative difference between TickCount readings takes its own branch with
                    // the same break conditions.
                    if (timeCount < 0)
                    {
                        if (timeCount + Int32.MaxValue - Int32.MinValue > this.SendTimeout && (bReceiving == false || burstHartFrameCount >= 2))
                        {
                            break;
                        }
                    }
                    else if (timeCount > this.SendTimeout && (bReceiving == false || burstHartFrameCount >= 2))
                    {
                        break;
                    }
                }

                // Zero bytes means NoResponseError, and a chunk no longer than MIN_FRAME_LEN means
                // FrameParseError. Both carry the frame's command.
                if (bufferRecv.Count > HartFrame.MIN_FRAME_LEN)
                {
                    byte[] rxbuffer = bufferRecv.ToArray();
                    return OnDataReceived(rxbuffer, 0, rxbuffer.Length, frame);
                }
                else
                {
                    return bufferRecv.Count == 0 ? HartError.NoResponseError(frame.Command) : HartError.FrameParseError(frame.Command);
                }
                
            }
        }

        /// <summary>
        /// Same exchange as SendFrame, but a long enough reply goes to OnDataReceivedForSDC, which
        /// fills the three out values.
        /// </summary>
        public override HartError SendFrameForSDC(HartFrame frame,out byte[] receivedData,out byte receivedDataCount,out byte[] commStatus)
        {
            // The outs are set before the lock so they hold defined values on every return path,
            // including a null frame.
            receivedData = null;
            receivedDataCount = 0;
            commStatus = null;
            lock (syncObje)
            {
                if (frame == null)
                    return HartError.NoError;
                if (_ADDriverInstance == null)
                    return HartError.DatalinkNotReadyError;

                List<byte> bufferRecv = new List<byte>();

                _ADDriverInstance.DiscardInBuffer();
                byte[] buffer = frame.ToBuffer();
                _ADDriverInstance.Write(buffer, 0, buffer.Length);

                byte[] bufferTemp;
                _ADDriverInstance.ReadBurst(out bufferTemp);

                int timeStamp = System.Environment.TickCount;
                bool bReceiving = false;
                int burstHartFrameCount = 0;
                System.Threading.Thread.Sleep(50);

                while (true)
                {
                    System.Threading.Thread.Sleep(20);
                    //处理通讯过程中的突发命令
                    if (_ADDriverInstance.ReadBurst(out bufferTemp) > 0)
                        burstHartFrameCount++;

                    bReceiving = _ADDriverInstance.HartReceiving;
                    int count = _ADDriverInstance.Read(out bufferTemp);
                    if (count > 0)
                    {
                        bufferRecv.AddRange(bufferTemp);
                        break;
                    }

                    //通信时刷新时间戳
                    if (bReceiving == true && burstHartFrameCount < 2)
                        timeStamp = System.Environment.TickCount;

                    int timeCount = System.Environment.TickCount - timeStamp;
                    if (timeCount < 0)
                    {
                        if (timeCount + Int32.MaxValue - Int32.MinValue > this.SendTimeout && (bReceiving == false || burstHartFrameCount >= 2))
                        {
                            break;
                        }
                    }
                    else if (timeCount > this.SendTimeout && (bReceiving == false || burstHartFrameCount >= 2))
                    {
                        break;
                    }
                }

                if (bufferRecv.Count > HartFrame.MIN_FRAME_LEN)
                {
                    byte[] rxbuffer = bufferRecv.ToArray();
                    return OnDataReceivedForSDC(rxbuffer, 0, rxbuffer.Length, frame, out receivedData, out receivedDataCount, out commStatus);
                }
                else
                {
                    // As in SendFrame, an empty reply and a short reply give different errors.
                    return bufferRecv.Count == 0 ? HartError.NoResponseError(frame.Command) : HartError.FrameParseError(frame.Command);
                }

            }
        }

        /// <summary>
        /// 获取突发模式下的突发报文.
        /// </summary>
        /// <param name="frame"></param>
        /// <returns></returns>
        public override HartError GetBurstFrame(HartFrame frame)
        {
            byte[] recvByteData;
            int nReadFailedCount = 0;
            // With the post-increment the condition is 0 < 1 and then 1 < 1, so the body runs
            // once: one ReadBurst, then a sleep.
            while ((nReadFailedCount++) < 1)
            {
                int numOfBytes = _ADDriverInstance.ReadBurst(out recvByteData);
                if (numOfBytes > 0)
                    return OnDataReceived(recvByteData, 0, recvByteData.Length, frame);
                // The sleep runs even though no second read follows, so a call that finds no burst
                // frame takes about 400 ms before NoBurstFrameError.
                System.Threading.Thread.Sleep(400);
            }

            return HartError.NoBurstFrameError();
        }
        /// <summary>
        /// 清除突发报文缓存.
        /// </summary>
        public override void ClearBurstFrame()
        {
            // Empties the driver's burst buffer; GetBurstFrame then returns NoBurstFrameError
            // until a new burst frame arrives.
            _ADDriverInstance.ClearBurst();
        }

        /// <summary>
        /// Writes caller-supplied bytes unchanged rather than a HartFrame, using the same wait loop
        /// as SendFrame. A reply longer than MIN_FRAME_LEN is copied out without parsing.
        /// </summary>
        public HartError ForwardHARTCmd(byte[] hartData, out byte[] hartResponse)
        {
            lock (syncObje)
            {
                hartResponse = null;
                // Null or empty input returns FrameLengthError(255) before the driver is touched,
                // with hartResponse left null.
                if (hartData == null || hartData.Length <= 0)
                    return HartError.FrameLengthError(255);
                if (_ADDriverInstance == null)
                    return HartError.DatalinkNotReadyError;

                List<byte> bufferRecv = new List<byte>();

                _ADDriverInstance.DiscardInBuffer();
                _ADDriverInstance.Write(hartData, 0, hartData.Length);

                byte[] bufferTemp;
                _ADDriverInstance.ReadBurst(out bufferTemp);

                int timeStamp = System.Environment.TickCount;
                bool bReceiving = false;
                int burstHartFrameCount = 0;
                System.Threading.Thread.Sleep(50);

                while (true)
                {
                    System.Threading.Thread.Sleep(20);
                    //处理通讯过程中的突发命令
                    if (_ADDriverInstance.ReadBurst(out bufferTemp) > 0)
                        burstHartFrameCount++;

                    bReceiving = _ADDriverInstance.HartReceiving;
                    int count = _ADDriverInstance.Read(out bufferTemp);
                    if (count > 0)
                    {
                        bufferRecv.AddRange(bufferTemp);
                        break;
                    }

                    //通信时刷新时间戳
                    if (bReceiving == true && burstHartFrameCount < 2)
                        timeStamp = System.Environment.TickCount;

                    int timeCount = System.Environment.TickCount - timeStamp;
                    if (timeCount < 0)
                    {
                        if (timeCount + Int32.MaxValue - Int32.MinValue > this.SendTimeout && (bReceiving == false || burstHartFrameCount >= 2))
                        {
                            break;
                        }
                    }
                    else if (timeCount > this.SendTimeout && (bReceiving == false || burstHartFrameCount >= 2))
                    {
                        break;
                    }
                }

                if (bufferRecv.Count > HartFrame.MIN_FRAME_LEN)
                {
                    byte[] rxbuffer = bufferRecv.ToArray();
                    hartResponse = new byte[rxbuffer.Length];
                    System.Array.Copy(rxbuffer, 0, hartResponse, 0, rxbuffer.Length);
                    // Success is signalled by a null return, not by HartError.NoError, so callers
                    // must test for null.
                    return null;
                }
                else
                {
                    // Unlike SendFrame, an empty reply and a short non-empty reply both give
                    // NoResponseError(255) here.
                    HartError error = HartError.NoResponseError(255);
                    HartErrorReceivedEventArgs e = new HartErrorReceivedEventArgs(error);
                    // The failure is published through Hart.ErrorPublished before being returned.
                    // The other send methods only return their errors.
                    Hart.ErrorPublished(e);
                    return error;
                }
            }
        }
    }
}
