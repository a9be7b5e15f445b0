using System;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Threading;
using System.IO;
using nint = System.IntPtr;
using SelreFen.OS;
using VALDENOR.Core.Platform.TdxAllLibraries;
using Gpio = VALDENOR.Core.Platform.TdxAllLibraries.gpio;

namespace VALDENOR.Fieldbus.HART.DataLink.Driver
{
    /// <summary>
    /// HART DLL r1.0.q3
    /// Contains AD5700-specific functionality
    /// </summary>
    public class AD5700 : IDisposable
    {
        /// <summary>
        /// Size of the receive buffer. One interrupt pass reads at most this many bytes.
        /// </summary>
        private const ushort BUFSIZE = 1024;

        private class UARTBUF
        {
            public ushort point = 0;
            public byte[] buf = new byte[BUFSIZE];
        }
        /// <summary>
        /// One received frame, stored from its first preamble byte. OK stays true until Read,
        /// ReadBurst or a clear resets it. The 255-byte array matches the length limit in
        /// analyzeHARTpkg.
        /// </summary>
        private class HARTRECV_PKG
        {
            public bool OK = false;
            public byte delimiter;
            public byte cmd;
            public byte length;
            public byte[] allbytes = new byte[255];
        }

        /// <summary>
        /// Counted from the delimiter through the byte-count field. Long frames have the command at
        /// +6 and the count at +7; short frames have them at +2 and +3.
        /// </summary>
        private const int HARTRECV_LFRAME_HEADER_SIZE = 8;
        private const int HARTRECV_SFRAME_HEADER_SIZE = 4;

        private static readonly byte[] PollingBytes = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0x02, 0x80, 0x00, 0x00, 0x82 };
        /// <summary>
        /// One extra byte appended after every frame Write sends.
        /// </summary>
        private static byte[] s_paddingBytes = new byte[1];
        private nint hSPI = IntPtr.Zero;
        private nint hIntr = IntPtr.Zero;
        private nint hGPIO = IntPtr.Zero;
        private bool systemInterruptGenerated = false;

        private Gpio.uIo AD5700_RST = new Gpio.uIo();
        private Gpio.uIo AD5700_OCD_INT = new Gpio.uIo();
        private Gpio.uIo AD5700_DUPLEX = new Gpio.uIo();

        private uint irqNum = 0;
        private uint sysIrq = 0;

        private nint hEvent = IntPtr.Zero;

        Thread OCD_thread = null;
        private const string version = "V01.00";
        private string br;

        private const int GPIO_EDGE_RISING = 1;
        private const int GPIO_EDGE_FALLING = 2;
        private const int GPIO_EDGE_ANY_EDGE = 3;
        private const int GPIO_EDGE_NONE = 4;
        private const int WAIT_OBJECT_0 = 0;
        private const int WAIT_TIMEOUT = 258;

        /// <summary>
        /// Holds the SysIntr number across runs so that a mapping left behind can be released on
        /// the next Initialize. Deinitialize deletes the file.
        /// </summary>
        const string SysIRQInitTraceFilepath = "\\AD5700.irq";

        [DllImport("Coredll.dll", CharSet = CharSet.Auto, EntryPoint = "CreateEvent")]
        public static extern nint CreateEvent(nint lpEventAttributes, bool bManualReset, bool bInitialState, string lpName);

        [DllImport("Coredll.dll", CharSet = CharSet.Auto, EntryPoint = "WaitForSingleObject")]
        public static extern int WaitForSingleObject(nint hHandle, int dwMilliseconds);

        [DllImport("Coredll.dll", CharSet = CharSet.Auto, EntryPoint = "CloseHandle")]
        public static extern bool CloseHandle(nint hObject);

        [DllImport("Coredll.dll", CharSet = CharSet.Auto, EntryPoint = "ResetEvent")]
        public static extern bool ResetEvent(nint hObject);

        /// <summary>
        /// returns whether HART port is active
        /// true: is sending OR receiving data
        /// </summary>
        public bool HartReceiving
        {
            get
            {
                // Write polls this and waits while the pin reads high.
                return (gpio.Gpio_GetLevel(hGPIO, AD5700_OCD_INT) == gpio.tIoLevel.IO_LEVEL_HIGH);
            }
        }

        /// <summary>
        /// Get AD5700.dll version-string
        /// </summary>
        /// <returns>Version-string</returns>
        public string GetVersion()
        {
            return version;
        }

        public string COMPortName
        {
            get { return br; }
            private set { br = value; }
        }

        /// <summary>
        /// returns the state of the HART function
        /// true : opened(reset = 0)
        /// false : closed(reset = 1)
        /// </summary>
        public bool HARTFunctionOpened
        {
            // RST high counts as opened, which matches EnableHARTFunction(true).
            get { return (gpio.Gpio_GetLevel(hGPIO, AD5700_RST) == gpio.tIoLevel.IO_LEVEL_HIGH); }
        }
        private bool isInitialized = false;
        private UARTBUF UartBuf = new UARTBUF();
        HARTRECV_PKG HartPkg = new HARTRECV_PKG();
        HARTRECV_PKG HartPkgBurst = new HARTRECV_PKG();
        private System.IO.Ports.SerialPort Hart = new System.IO.Ports.SerialPort();
        private bool HartSendAvailable = true;


        System.Threading.Timer burstIntervelTimer = null;

        /// <summary>
        /// AD5700 constructor.
        /// does not perform Gpio or SPI initialization
        /// use hardwareHandle.Open() and hardwareHandle.Initialize() after construction
        /// </summary>
        AD5700() { }

        /// <summary>
        /// AD5700 constructor.
        /// does not perform Gpio or SPI initialization
        /// use hardwareHandle.Open() and hardwareHandle.Initialize() after construction
        /// </summary>
        /// <param name="comName">COM port number that AD5700 is using ex) narrow : COM2, wide : COM3</param>
        public AD5700(string comName)
        {
            // A null or empty port name falls back to COM2.
            if (string.IsNullOrEmpty(comName))
                comName = "COM2";

            COMPortName = comName;

            // Created stopped. analysing arms it after a burst frame is stored.
            burstIntervelTimer = new System.Threading.Timer(OnBurstIntervalTimeout, null, Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// AD5700 destructor.
        /// closes the Gpio and SPI handle
        /// </summary>
        ~AD5700()
        {
            // Passes false, so Deinitialize is skipped. Only Dispose() releases the pins,
            // interrupt and port.
            Dispose(false);
        }

        /// <summary>
        /// AD5700 Gpio Hardware initialization
        /// Should be performed after "Open()" has been called
        /// </summary>
        /// <returns></returns>
        public int Initialize()
        {
            // Repeated calls do nothing. An attempt that returned an error leaves isInitialized
            // false, so the next call runs every step again.
            if (isInitialized) return (int)ReturnError.Success;

            bool sysInit = false;

            AD5700_RST.type = gpio.IO_GPIO;
            AD5700_RST.number = 75;
            AD5700_OCD_INT.type = gpio.IO_GPIO;
            AD5700_OCD_INT.number = 94;
            AD5700_DUPLEX.type = gpio.IO_GPIO;
            AD5700_DUPLEX.number = 96;

            hGPIO = gpio.Gpio_Init(null);

            // Gpio Initialize
            if (hGPIO == IntPtr.Zero || Native.IsInvalidHandle(hGPIO))
            {
                return (int)ReturnError.GpioInitFail;
            }

            // Gpio Port Open
            if (!gpio.Gpio_Open(hGPIO))
            {
                return (int)ReturnError.GpioOpenFail;
            }

            //GPIO_RXINT
            gpio.Gpio_ConfigureAsGpio(hGPIO, AD5700_OCD_INT);
            gpio.Gpio_SetDir(hGPIO, AD5700_OCD_INT, gpio.tIoDirection.IO_INPUT);
            gpio.Gpio_SetConfigString(hGPIO, AD5700_OCD_INT, null, "pull=up100k", TdxCommon.ParamStorageType.NVRAM);

            //GPIO_RST
            gpio.Gpio_ConfigureAsGpio(hGPIO, AD5700_RST);
            gpio.Gpio_SetDir(hGPIO, AD5700_RST, gpio.tIoDirection.IO_OUTPUT);
            gpio.Gpio_SetConfigString(hGPIO, AD5700_RST, null, "pull=up100k", TdxCommon.ParamStorageType.NVRAM);


            // Pulses reset low for about 2 ms and leaves the modem enabled with RST high.
            gpio.Gpio_SetLevel(hGPIO, AD5700_RST, gpio.tIoLevel.IO_LEVEL_LOW);
            Thread.Sleep(2);
            gpio.Gpio_SetLevel(hGPIO, AD5700_RST, gpio.tIoLevel.IO_LEVEL_HIGH);

            ////GPIO_RXTX_SELECT 
            gpio.Gpio_ConfigureAsGpio(hGPIO, AD5700_DUPLEX);
            gpio.Gpio_SetDir(hGPIO, AD5700_DUPLEX, gpio.tIoDirection.IO_OUTPUT);
            gpio.Gpio_SetConfigString(hGPIO, AD5700_DUPLEX, null, "pull=up100k", TdxCommon.ParamStorageType.NVRAM);
            // DUPLEX stays low in normal use. SelfCheck raises it only for its loopback test.
            gpio.Gpio_SetLevel(hGPIO, AD5700_DUPLEX, gpio.tIoLevel.IO_LEVEL_LOW);


            //buffer initialize
            UartBuf.point = 0;
            HartPkg.OK = false;
            HartPkgBurst.OK = false;

            // UART Initalize
            if (Hart.IsOpen)
            {
                Hart.Close();
            }
            if (!Hart.IsOpen)
            {
                // A port left open by an earlier attempt that failed was closed above, so the
                // interrupt and reader-thread setup below runs again.
                Hart.PortName = COMPortName;

                // 1200 baud, 8 data bits, odd parity, one stop bit.
                Hart.BaudRate = 1200;

                Hart.DataBits = 8;
                Hart.StopBits = System.IO.Ports.StopBits.One;
                Hart.Parity = System.IO.Ports.Parity.Odd;

                // ReceivedBytesThreshold stays at its default of 1; Mono does not implement setting it.
                Hart.Open();

                uint data;
                nint hMapper = IntPtr.Zero;

                hMapper = MapMem.Map_Init();

                nint pAddr = IntPtr.Zero;
                pAddr = MapMem.Map_MapMemory(0x30890090, 4);  //physical address
                data = MapMem.Map_MemoryRead(pAddr, 32);
                // Clears the low nibble and everything above bit 15, then sets bit 0. For example,
                // 0x1234 becomes 0x1231.
                data = (data & 0xFFF0) | 0x01;                        //interrupt_enable bit enable
                MapMem.Map_MemoryRead(pAddr, 32);
                MapMem.Map_MemoryWrite(pAddr, data, 32);                       //interrupt_enable bit enable
                MapMem.Map_UnMapMemory(pAddr);                                 //interrupt_enable bit enable

                MapMem.Map_Deinit(hMapper);



                hIntr = VALDENOR.Core.Platform.TdxAllLibraries.Int.Int_Init();

                // Falling edge means the OCD pin drops from high to low, which HartReceiving
                // reports as the end of activity. The IRQ number is read back after the trigger is
                // set.
                gpio.Gpio_SetConfigString(hGPIO, AD5700_OCD_INT, null, "irqtrig=falling", TdxCommon.ParamStorageType.NVRAM);
                gpio.Gpio_GetConfigInt(hGPIO, AD5700_OCD_INT, "irq", ref irqNum);

                // Gpio --> irq
                // CreateEvent
                hEvent = CreateEvent(IntPtr.Zero, false, false, null);
                // The event is auto-reset and starts unsignalled, so each interrupt wakes
                // analysing once.
                if (hEvent == IntPtr.Zero)
                {
                    return (int)ReturnError.OcdThreadCreationFail;
                }

                // The file's presence means an earlier run left a SysIntr mapped. It is released
                // before a new one is requested. If the file is empty or cannot be parsed, 27 is
                // used.
                bool bUseOldSysIrq = false;
                if (File.Exists(SysIRQInitTraceFilepath))
                {
                    bUseOldSysIrq = true;
                    sysIrq = 27;

                    FileStream fstream = null;
                    StreamReader reader = null;
                    try
                    {
                        fstream = new FileStream(SysIRQInitTraceFilepath, FileMode.Open);
                        reader = new StreamReader(fstream, System.Text.Encoding.ASCII);
                        string line = reader.ReadLine();
                        if (!string.IsNullOrEmpty(line))
                            sysIrq = uint.Parse(line.Trim());
                    }
                    catch (Exception)
                    {

                    }
                    finally
                    {
                        if (reader != null)
                        {
                            reader.Close();
                            reader = null;
                        }

                        if (fstream != null)
                        {
                            fstream.Close();
                            fstream = null;
                        }
                    }

                    Int.Int_ReleaseSysIntr(hIntr, sysIrq);
                }


                // irqNo -> SysIntr
                sysIrq = Int.Int_RequestSysInterrupt(hIntr, irqNum);
                // A SysIntr of 0 means the IRQ could not be mapped. The old one, if any, has
                // already been released.
                if (sysIrq == 0)
                {
                    return (int)ReturnError.SysIrqResolveFail;
                }

                if (!bUseOldSysIrq)
                {
                    FileStream fstream = new FileStream(SysIRQInitTraceFilepath, FileMode.OpenOrCreate);
                    StreamWriter writer = new StreamWriter(fstream, System.Text.Encoding.ASCII);
                    writer.WriteLine(sysIrq.ToString());

                    writer.Close();
                    fstream.Close();
                }

                // SysIntr --> Event
                sysInit = Int.Int_InterruptInitialize(hIntr, sysIrq, hEvent, IntPtr.Zero, 0);
                // On failure the event stays open and systemInterruptGenerated stays false.
                if (sysInit == false)
                {
                    return (int)ReturnError.SysIrqInitFail;
                }

                // Successfully sysinterrupt generated
                // any failur below should call Int_ReleaseSysIntr funtion to release generated sysinterrupt
                systemInterruptGenerated = true;

                // InterruptDone
                Int.Int_InterruptDone(hIntr, sysIrq);

                // The InterruptDone just above re-enables the interrupt so the first edge can be
                // delivered. The thread loops until Deinitialize aborts it.
                OCD_thread = new Thread(new ThreadStart(this.analysing));

                OCD_thread.Priority = ThreadPriority.Highest;
                OCD_thread.Start();
            }



            isInitialized = true;
            return (int)ReturnError.Success;
        }

        /// <summary>
        /// AD5700 Gpio Hardware Deinitialization
        /// Should be performed after "Initialize()" has been called
        /// </summary>
        public void Deinitialize()
        {
            if (!isInitialized) return;

            // stop OCD_thread, if it's alive
            if (OCD_thread != null)
            {
                try
                {
                    // The thread is stopped before the event is closed and the interrupt released,
                    // so it is not waiting on a closed handle. Abort errors are ignored, and Join
                    // waits at most 200 ms.
                    OCD_thread.Abort();
                    OCD_thread.Join(200);
                }
                catch { }
                finally { OCD_thread = null; }
            }

            if (systemInterruptGenerated)
            {
                // The interrupt is disabled before it is released so no further edges signal the
                // event.
                if (sysIrq != 0 && hIntr != IntPtr.Zero)
                {
                    // disable interrupt. (avoid unnecessary interrupts.)
                    Int.Int_InterruptDisable(hIntr, sysIrq);
                }

            }

            // destroy interrupt event
            if (hEvent != IntPtr.Zero)
            {
                CloseHandle(hEvent);
                hEvent = IntPtr.Zero;
            }

            // release system interrupt
            if (systemInterruptGenerated)
            {
                Int.Int_ReleaseSysIntr(hIntr, sysIrq);
                Int.Int_Deinit(hIntr);
                // Clearing the flag makes a second Deinitialize skip the release.
                systemInterruptGenerated = false;

                // delete ad5700.irq file
                if (File.Exists(SysIRQInitTraceFilepath)) File.Delete(SysIRQInitTraceFilepath);
            }

            // Gpio close
            gpio.Gpio_Close(hGPIO);
            gpio.Gpio_Deinit(hGPIO);

            // UART close
            if (Hart.IsOpen)
            {
                Hart.Close();
            }

            isInitialized = false;
            return;
        }


        /// <summary>
        /// writes specified bytes to hardware port.
        /// </summary>
        /// <param name="buf">bytes to send</param>
        /// <returns>true : successfully sent</returns>
        public bool Write(byte[] buf)
        {
            return (buf != null) ? Write(buf, 0, buf.Length) : false;
        }

        /// <summary>
        /// writes specified bytes to hardware port.
        /// </summary>
        /// <param name="buf">bytes to send</param>
        /// <returns>true : successfully sent</returns>
        public bool Write(byte[] buf, int offset, int length)
        {
            // Checks only that offset + length fits. The result is false for a null buffer or a
            // closed port.
            if (buf == null || offset + length > buf.Length)
                return false;

            if (Hart.IsOpen)
            {
                // Copies all of buf plus the padding byte. A 5-byte buf gives 6 bytes.
                byte[] bytewithPadding = new byte[buf.Length + s_paddingBytes.Length];
                Array.Copy(buf, bytewithPadding, buf.Length);
                Array.Copy(s_paddingBytes, 0, bytewithPadding, buf.Length, s_paddingBytes.Length);

                // Waits for the line to go quiet and for analysing to finish an interrupt pass.
                // Both loops poll every 1 ms with no limit.
                while (HartReceiving)
                {
                    System.Threading.Thread.Sleep(1);
                };

                while (!HartSendAvailable)
                {
                    System.Threading.Thread.Sleep(1);
                }

                // Sends length + 1 bytes starting at offset.
                Hart.Write(bytewithPadding, offset, length + s_paddingBytes.Length);

                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Performs discard operation of input buffer in HART port.
        /// not used in HART
        /// </summary>
        public void DiscardInBuffer()
        {
            // Only the normal reply slot is cleared. A pending burst frame is kept.
            Hart.DiscardInBuffer();
            HartPkg.OK = false;
            HartPkg.length = 0;
            HartPkg.cmd = 0;
            Array.Clear(HartPkg.allbytes, 0, HartPkg.allbytes.Length);
            HartPkg.delimiter = 0;
        }

        /// <summary>
        /// Performs discard operation of output buffer in HART port.
        /// not used in HART
        /// </summary>
        public void DiscardOutBuffer()
        {
            Hart.DiscardOutBuffer();
            // nothing to do in HART.
        }

        /// <summary>
        /// reads HART package available for use in HART port.
        /// </summary>
        /// <param name="data">bytes</param>
        /// <returns>true : successfully read</returns>
        public int Read(out byte[] dataBytes)
        {
            dataBytes = null;
            // Each stored frame is returned once. Until analysing stores the next one, further
            // calls return 0. The bytes start at the first preamble byte.
            if (HartPkg.OK)
            {
                int dataLength = HartPkg.length;

                dataBytes = new byte[dataLength];

                System.Buffer.BlockCopy(HartPkg.allbytes, 0, dataBytes, 0, dataLength);

                HartPkg.OK = false;
                return dataLength;
            }
            else
                return 0;
        }

        /// <summary>
        /// reads HART burst package available for use in HART port.
        /// </summary>
        /// <param name="data">bytes</param>
        /// <returns>true : successfully read</returns>
        public int ReadBurst(out byte[] dataBytes)
        {
            dataBytes = null;
            // The burst slot is overwritten by every new burst frame, even one not yet read.
            if (HartPkgBurst.OK)
            {
                int dataLength = HartPkgBurst.length;

                dataBytes = new byte[dataLength];
                System.Buffer.BlockCopy(HartPkgBurst.allbytes, 0, dataBytes, 0, dataLength);

                HartPkgBurst.OK = false;
                return dataLength;
            }
            else
                return 0;
        }

        /// <summary>
        /// Drops any pending burst frame without reading it.
        /// </summary>
        public void ClearBurst()
        {
            HartPkgBurst.OK = false;
        }

        /// <summary>
        /// Test AD5700 Hardware
        /// should be performed after "Initialize()" has been called
        /// TX --> external loopback(white box) --> COM1 Rx --> Test Success
        /// </summary>
        /// <returns>true : successfully read</returns>
        public bool SelfCheck()
        {
            // DUPLEX is high only for this test. The frame is sent and then the method waits 2 s
            // for analysing to store a normal reply, which this call then consumes.
            gpio.Gpio_SetLevel(hGPIO, AD5700_DUPLEX, gpio.tIoLevel.IO_LEVEL_HIGH);
            Write(PollingBytes);
            System.Threading.Thread.Sleep(2000);
            gpio.Gpio_SetLevel(hGPIO, AD5700_DUPLEX, gpio.tIoLevel.IO_LEVEL_LOW);

            bool retVal = HartPkg.OK;
            HartPkg.OK = false;
            return retVal;
        }

        /// <summary>
        /// Enables or disables AD5700 module
        /// s5 or s5i -> mode : cd->low
        /// s7 module -> mode : open -> high, close -> low
        /// s8 module -> mode : closed -> low, opened -> high
        /// </summary>
        /// <param name="enable">true : opened(reset -> 0)
        /// false : closed(reset -> 1) </param>
        public void EnableHARTFunction(bool enable)
        {
            // true drives RST high, false drives it low.
            if (enable)
            {
                gpio.Gpio_SetLevel(hGPIO, AD5700_RST, gpio.tIoLevel.IO_LEVEL_HIGH);
            }
            else
            {
                gpio.Gpio_SetLevel(hGPIO, AD5700_RST, gpio.tIoLevel.IO_LEVEL_LOW);
            }
        }

        /// <summary>
        /// Returns the index of the first run of three 0xFF at or after offset, or 0xFFFF when
        /// there is none. For FF FF FF starting at index 4, it returns 4.
        /// </summary>
        private uint findPreamble(byte[] buf, uint offset, uint size)
        {
            for (uint i = offset; i < size - 2; i++)
            {
                if (buf[i] == 0xff && buf[i + 1] == 0xff && buf[i + 2] == 0xff)
                {
                    return i;
                }
            }
            return 0xFFFF;    //preamble not found
        }

        /// <summary>
        /// Returns the index of the first non-0xFF byte that follows two 0xFF. For FF FF FF FF 82,
        /// it returns 4.
        /// </summary>
        private uint findDelimiter(byte[] buf, uint offset, uint size)
        {
            for (uint i = offset; i < size - 2; i++)
            {
                if ((buf[i] == 0xff) && (buf[i + 1] == 0xff) && (buf[i + 2] != 0xff))
                {
                    return i + 2;
                }
            }
            return 0xffff;   //delimiter not found
        }

        /// <summary>
        /// Looks for one complete frame from offset and stores it in the burst or normal slot.
        /// Returns the absolute index just past the frame, or 0 when no complete frame is present.
        /// </summary>
        private uint analyzeHARTpkg(byte[] buf, uint offset, uint size)
        {
            uint startPoint;
            uint EndPoint;
            uint RxPointUntillNow;

            // end of received data in buf
            uint dataEnd = offset + size;
            // dataEnd is an absolute index, so a second call with offset end_point still stops at
            // the end of the bytes read.
            if (dataEnd > (uint)buf.Length)
                dataEnd = (uint)buf.Length;

            // find
            uint preamblePoint = findPreamble(buf, offset, dataEnd);
            EndPoint = findDelimiter(buf, offset, dataEnd);

            // Both searches return 0xFFFF for "not found". buf must stay shorter than that, and
            // BUFSIZE is 1024.
            if ((preamblePoint == 0xffff) || (EndPoint == 0xffff))    //preamble or delimiter not found
            {
                return 0;
            }

            // A delimiter found before the first three-0xFF run has too short a preamble, and the
            // whole span is rejected.
            if (preamblePoint > EndPoint)
                return 0;

            // Bit 7 of the delimiter selects the long frame. Bit 0 marks a burst frame.
            if ((buf[EndPoint] & 0x80) == 0x80)  //long framle
            {
                startPoint = preamblePoint;

                // The byte count at delimiter + 7 must already have arrived.
                if (EndPoint + 7 >= dataEnd)  //header not completely received
                    return 0;

                // defined Rx package length
                RxPointUntillNow = EndPoint + HARTRECV_LFRAME_HEADER_SIZE + buf[EndPoint + 7] + 1;

                // Example: delimiter at 5 and count 3 give 5 + 8 + 3 + 1 = 17, where the + 1
                // covers the byte after the data. With the preamble at 0, the stored length is 17.
                // Anything over 255 would not fit allbytes or the byte length.
                if ((RxPointUntillNow - startPoint) > 255)  //Rx package length <= 255 Bytes
                    return 0;

                if (RxPointUntillNow > dataEnd)  //Rx package within received data
                    return 0;

                if ((buf[EndPoint] & 0x01) == 0x01)   //burst mode
                {
                    HartPkgBurst.delimiter = buf[EndPoint];
                    HartPkgBurst.cmd = buf[EndPoint + 6];
                    HartPkgBurst.length = (byte)(RxPointUntillNow - startPoint);
                    System.Buffer.BlockCopy(buf, (int)startPoint, HartPkgBurst.allbytes, 0, HartPkgBurst.length);
                    HartPkgBurst.OK = true;
                }
                else
                {
                    // An unread normal reply is kept, and later replies are dropped until Read
                    // clears OK.
                    if (HartPkg.OK == false)
                    {
                        HartPkg.delimiter = buf[EndPoint];
                        HartPkg.cmd = buf[EndPoint + 6];
                        HartPkg.length = (byte)(RxPointUntillNow - startPoint);
                        System.Buffer.BlockCopy(buf, (int)startPoint, HartPkg.allbytes, 0, HartPkg.length);
                        HartPkg.OK = true;
                    }
                }
            }
            else//short frame
            {
                startPoint = preamblePoint;

                if (EndPoint + 3 >= dataEnd)  //header not completely received
                    return 0;

                // defined Rx package length
                RxPointUntillNow = EndPoint + HARTRECV_SFRAME_HEADER_SIZE + buf[EndPoint + 3] + 1;

                if (RxPointUntillNow - startPoint > 255)  //Rx package length <= 255 Bytes
                    return 0;

                if (RxPointUntillNow > dataEnd)  //Rx package within received data
                    return 0;

                if ((buf[EndPoint] & 0x01) == 0x01)  //burst mode
                {
                    HartPkgBurst.delimiter = buf[EndPoint];
                    HartPkgBurst.cmd = buf[EndPoint + 2];
                    HartPkgBurst.length = (byte)(RxPointUntillNow - startPoint);
                    System.Buffer.BlockCopy(buf, (int)startPoint, HartPkgBurst.allbytes, 0, HartPkgBurst.length);
                    HartPkgBurst.OK = true;
                }
                else
                {
                    if (HartPkg.OK == false)
                    {
                        HartPkg.delimiter = buf[EndPoint];
                        HartPkg.cmd = buf[EndPoint + 2];
                        HartPkg.length = (byte)(RxPointUntillNow - startPoint);
                        System.Buffer.BlockCopy(buf, (int)startPoint, HartPkg.allbytes, 0, HartPkg.length);
                        HartPkg.OK = true;
                    }
                }
            }

            // The caller uses this as the offset for the next search.
            return RxPointUntillNow;
        }

        /// <summary>
        /// One pass per interrupt. InterruptDone is called first so that an edge during processing
        /// is not lost. Sending is held off from the interrupt until 10 ms after parsing.
        /// </summary>
        private void analysing()
        {
            int result = 0;
            while (true)
            {
                // On the 100 s timeout, the loop simply waits again.
                result = WaitForSingleObject(hEvent, 100000);

                if ((result == WAIT_OBJECT_0) && (systemInterruptGenerated == true))
                {
                    HartSendAvailable = false;
                    // Stepb-1) Interrupt Service Return
                    Int.Int_InterruptDone(hIntr, sysIrq);
                    // Step-2)
                    System.Threading.Thread.Sleep(12);

                    int rx_point = Hart.BytesToRead;

                    // Three bytes or fewer are left in the port for the next interrupt.
                    if (rx_point > 3)
                    {
                        uint end_point;

                        if (rx_point < BUFSIZE)
                        {
                            rx_point = Hart.Read(UartBuf.buf, 0, rx_point);
                            end_point = analyzeHARTpkg(UartBuf.buf, 0, (uint)rx_point);
                            // A second frame is parsed only if more than 3 bytes follow the first.
                            // Bytes beyond that are overwritten on the next read.
                            if (rx_point > (end_point + 3))
                            {
                                end_point = analyzeHARTpkg(UartBuf.buf, end_point, (uint)(rx_point - end_point));
                            }
                        }
                        else
                        {
                            // When the port holds BUFSIZE bytes or more, only the first frame in
                            // 1024 bytes is parsed, and the rest of the port buffer is discarded.
                            int readCount = Hart.Read(UartBuf.buf, 0, BUFSIZE);
                            end_point = analyzeHARTpkg(UartBuf.buf, 0, (uint)readCount);
                            Hart.DiscardInBuffer();
                        }

                        // Every read writes from index 0, so point does not carry data between
                        // passes.
                        UartBuf.point = 0;   // HART UartBuffer pointer clear

                    }
                    Thread.Sleep(10);

                    HartSendAvailable = true;

                    // 40 ms after a burst frame, the timer clears HartSendAvailable. Write then
                    // stays blocked until the next interrupt pass sets it true.
                    if (HartPkgBurst.OK)
                    {
                        burstIntervelTimer.Change(40, Timeout.Infinite);
                    }
                }
            }
        }

        private void OnBurstIntervalTimeout(object state)
        {
            HartSendAvailable = false;
        }

        private bool disposed = false;  // prevents multiple dispose

        /// <summary>
        /// default dispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// called in dispose or destructor
        /// </summary>
        /// <param name="disposing">true = called in Dispose()
        /// false = called in destructor</param>
        protected virtual void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls do nothing.
            if (disposed) return;

            if (disposing)
            {
                // Deinitialize
                Deinitialize();
            }

            this.disposed = true;
        }


    }
}
