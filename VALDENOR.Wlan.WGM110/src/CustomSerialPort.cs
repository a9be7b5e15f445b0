/*
 * Wraps a Windows serial port through direct Win32 calls, and every native call goes to either
 * coredll.dll or kernel32.dll depending on UsingWinCE. The constructor only stores settings. Open
 * creates the handle, reads the driver's current DCB, overwrites speed, data bits, parity and stop
 * bits, and installs fixed 4-second timeouts. The handle in hComm is the shared state: each read,
 * write, purge and timeout setter checks it against INVALID_HANDLE_VALUE and returns 0 or does
 * nothing when the port is closed, while Close and Dispose reset it. Reads first call
 * ClearCommError to learn how many bytes are queued, and Read never asks ReadFile for more than
 * that.
 */
namespace VALDENOR.Wlan.WGM110
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using SelreFen.OS;
    using System.Runtime.InteropServices;
    using System.IO;
    using System.IO.Ports;
    public class CustomSerialPort
    {
        private const string Coredll = "coredll.dll";
        private const string Kernel32 = "kernel32.dll";
        /// <summary>
        /// Set once at type load from Utility.IsRunTime. When true, every wrapper below calls the
        /// coredll.dll entry points; when false, the kernel32.dll ones.
        /// </summary>
        private static readonly bool UsingWinCE = Utility.IsRunTime;
        private const uint GENERIC_READ = 0x80000000;
        private const uint GENERIC_WRITE = 0x40000000;
        private const int OPEN_EXISTING = 3;
        /// <summary>
        /// Handles are held as int, so this -1 is both the value CreateFile's result is compared
        /// against and the marker for a closed port in hComm.
        /// </summary>
        private const int INVALID_HANDLE_VALUE = -1;//0xFFFFFFFF

        public const int PURGE_RXABORT = 0x0002;  // Kill the pending/current reads to the comm port.
        public const int PURGE_RXCLEAR = 0x0008;  // Kill the rx buffer in the driver.
        public const int PURGE_TXABORT = 0x0001;  // Kill the pending/current writes to the comm port.
        public const int PURGE_TXCLEAR = 0x0004;  // Kill the tx buffer in the driver.

        public const uint EV_RXCHAR = 0x0001; // Any Character received 
        public const uint EV_RXFLAG = 0x0002; // Received certain character 
        public const uint EV_TXEMPTY = 0x0004; // Transmitt Queue Empty 
        public const uint EV_CTS = 0x0008; // CTS changed state 
        public const uint EV_DSR = 0x0010; // DSR changed state 
        public const uint EV_RLSD = 0x0020; // RLSD changed state 
        public const uint EV_BREAK = 0x0040; // BREAK received 
        public const uint EV_ERR = 0x0080; // Line status error occurred 
        public const uint EV_RING = 0x0100; // Ring signal detected 
        public const uint EV_PERR = 0x0200; // Printer error occured 
        public const uint EV_RX80FULL = 0x0400; // Receive buffer is 80 percent full 
        public const uint EV_EVENT1 = 0x0800; // Provider specific event 1 
        public const uint EV_EVENT2 = 0x1000; // Provider specific event 2 
        public const uint EV_POWER = 0x2000; // Power event



        /// <summary>
        /// Each native function is imported twice under different managed names, once per DLL, and
        /// a static wrapper with the plain name picks one by UsingWinCE. Adding a native call needs
        /// both declarations plus a wrapper.
        /// </summary>
        [DllImport(Coredll, EntryPoint = "CreateFile", SetLastError = true)]
        private static extern int CreateFileCE(string lpFileName,
            uint dwDesiredAccess, int dwShareMode, int lpSecurityAttributes,
            int dwCreationDisposition, int dwFlagsAndAttributes,
            int hTemplateFile);

        [DllImport(Kernel32, EntryPoint = "CreateFile", SetLastError = true)]
        private static extern int CreateFileWin(string lpFileName,
            uint dwDesiredAccess, int dwShareMode, int lpSecurityAttributes,
            int dwCreationDisposition, int dwFlagsAndAttributes,
            int hTemplateFile);

        private static int CreateFile(string lpFileName,
            uint dwDesiredAccess, int dwShareMode, int lpSecurityAttributes,
            int dwCreationDisposition, int dwFlagsAndAttributes,
            int hTemplateFile)
        {
            if (UsingWinCE)
                return CreateFileCE(lpFileName, dwDesiredAccess, dwShareMode, lpSecurityAttributes,
                     dwCreationDisposition, dwFlagsAndAttributes, hTemplateFile);
            else
                return CreateFileWin(lpFileName, dwDesiredAccess, dwShareMode, lpSecurityAttributes,
                    dwCreationDisposition, dwFlagsAndAttributes, hTemplateFile);
        }

        /// <summary>
        /// Bit masks for DCB.flags. fDtrControl (0x0030) and fRtsControl (0x3000) each span two
        /// bits and hold multi-value fields rather than on/off switches.
        /// </summary>
        public enum DCBFlags
        {
            fBinary = 0x0001,
            fParity = 0x0002,
            fOutxCtsFlow = 0x0004,
            fOutxDsrFlow = 0x0008,
            fDtrControl = 0x0030,
            fDsrSensitivity = 0x0040,
            fTXContinueOnXoff = 0x0080,
            fOutX = 0x0100,
            fInX = 0x0200,
            fErrorChar = 0x0400,
            fNull = 0x0800,
            fRtsControl = 0x3000,
            fAbortOnError = 0x4000,
            fDummy2 = 0x8000,
        }

        /// <summary>
        /// Field order and sizes mirror the native DCB, because the struct is passed by ref
        /// straight to GetCommState and SetCommState; reordering or resizing fields changes what
        /// the native side reads.
        /// </summary>
        private struct DCB
        {
            public int DCBlength;
            public int BaudRate;
            public uint flags;
            public ushort wReserved;
            public ushort XonLim;
            public ushort XoffLim;
            public byte ByteSize;
            public byte Parity;
            public byte StopBits;
            public byte XonChar;
            public byte XoffChar;
            public byte ErrorChar;
            public byte EofChar;
            public byte EvtChar;
            public ushort wReserved1;
        }
        [DllImport(Coredll, EntryPoint = "GetCommState", SetLastError = true)]
        private static extern bool GetCommStateCE(int hFile, ref DCB lpDCB);

        [DllImport(Kernel32, EntryPoint = "GetCommState", SetLastError = true)]
        private static extern bool GetCommStateWin(int hFile, ref DCB lpDCB);

        private static bool GetCommState(int hFile, ref DCB lpDCB)
        {
            if (UsingWinCE)
                return GetCommStateCE(hFile, ref lpDCB);
            else
                return GetCommStateWin(hFile, ref lpDCB);
        }
        [DllImport(Coredll, EntryPoint = "SetCommState", SetLastError = true)]
        private static extern bool SetCommStateCE(int hFile, ref DCB lpDCB);

        [DllImport(Kernel32, EntryPoint = "SetCommState", SetLastError = true)]
        private static extern bool SetCommStateWin(int hFile, ref DCB lpDCB);

        private static bool SetCommState(int hFile, ref DCB lpDCB)
        {
            if (UsingWinCE)
                return SetCommStateCE(hFile, ref lpDCB);
            else
                return SetCommStateWin(hFile, ref lpDCB);
        }
        /// <summary>
        /// Mirrors the native timeout block, with all values in milliseconds. The ReadTimeout and
        /// WriteTimeout setters change only the two constant totals and keep the other fields as
        /// read back from the port.
        /// </summary>
        private struct COMMTIMEOUTS
        {
            public int ReadIntervalTimeout;
            public int ReadTotalTimeoutMultiplier;
            public int ReadTotalTimeoutConstant;
            public int WriteTotalTimeoutMultiplier;
            public int WriteTotalTimeoutConstant;
        }
        [DllImport(Coredll, EntryPoint = "GetCommTimeouts", SetLastError = true)]
        private static extern bool GetCommTimeoutsCE(int hFile,
            ref COMMTIMEOUTS lpCommTimeouts);

        [DllImport(Kernel32, EntryPoint = "GetCommTimeouts", SetLastError = true)]
        private static extern bool GetCommTimeoutsWin(int hFile,
            ref COMMTIMEOUTS lpCommTimeouts);

        private static bool GetCommTimeouts(int hFile, ref COMMTIMEOUTS lpCommTimeouts)
        {
            if (UsingWinCE)
                return GetCommTimeoutsCE(hFile, ref lpCommTimeouts);
            else
                return GetCommTimeoutsWin(hFile, ref lpCommTimeouts);
        }
        [DllImport(Coredll, EntryPoint = "SetCommTimeouts")]
        private static extern bool SetCommTimeoutsCE(int hFile,
            ref COMMTIMEOUTS lpCommTimeouts);

        [DllImport(Kernel32, EntryPoint = "SetCommTimeouts")]
        private static extern bool SetCommTimeoutsWin(int hFile,
            ref COMMTIMEOUTS lpCommTimeouts);

        private static bool SetCommTimeouts(int hFile, ref COMMTIMEOUTS lpCommTimeouts)
        {
            if (UsingWinCE)
                return SetCommTimeoutsCE(hFile, ref lpCommTimeouts);
            else
                return SetCommTimeoutsWin(hFile, ref lpCommTimeouts);
        }

        /// <summary>
        /// Filled by ClearCommError. cbInQue is the count of received but unread bytes that
        /// BytesToRead and Read rely on, and Flags packs the hold and EOF bits named by the
        /// internal constants.
        /// </summary>
        public struct COMSTAT
        {
            internal const uint fCtsHold = 0x1;
            internal const uint fDsrHold = 0x2;
            internal const uint fRlsdHold = 0x4;
            internal const uint fXoffHold = 0x8;
            internal const uint fXoffSent = 0x10;
            internal const uint fEof = 0x20;
            internal const uint fTxim = 0x40;
            internal uint Flags;
            public uint cbInQue; // bytes in input buffer 
            public uint cbOutQue; // bytes in output buffer 
        }
        /// <summary>
        /// Unlike the other imports, this one takes the handle as IntPtr, so callers cast hComm
        /// with (IntPtr).
        /// </summary>
        [DllImport(Coredll, EntryPoint = "ClearCommError", SetLastError = true)]
        private static extern bool ClearCommErrorCE(IntPtr hFile, ref uint lpErrors,
              ref COMSTAT lpStat);

        [DllImport(Kernel32, EntryPoint = "ClearCommError", SetLastError = true)]
        private static extern bool ClearCommErrorWin(IntPtr hFile, ref uint lpErrors,
              ref COMSTAT lpStat);

        public static bool ClearCommError(IntPtr hFile, ref uint lpErrors,
              ref COMSTAT lpStat)
        {
            if (UsingWinCE)
                return ClearCommErrorCE(hFile, ref lpErrors, ref lpStat);
            else
                return ClearCommErrorWin(hFile, ref lpErrors, ref lpStat);
        }

        /// <summary>
        /// There are two overloads per DLL: one takes a managed byte[] and the other a raw byte*
        /// for unsafe callers. This class always passes lpOverlapped as 0, so reads are synchronous
        /// and bounded by the port's timeouts.
        /// </summary>
        [DllImport(Coredll, EntryPoint = "ReadFile", SetLastError = true)]
        private static extern bool ReadFileCE(int hFile, byte[] lpBuffer,
            int nNumberOfBytesToRead, ref int lpNumberOfBytesRead,
            int lpOverlapped);

        [DllImport(Kernel32, EntryPoint = "ReadFile", SetLastError = true)]
        private static extern bool ReadFileWin(int hFile, byte[] lpBuffer,
          int nNumberOfBytesToRead, ref int lpNumberOfBytesRead,
          int lpOverlapped);

        [DllImport(Coredll, EntryPoint = "ReadFile", SetLastError = true)]
        private unsafe static extern bool ReadFileCE(int hFile, byte* lpBuffer,
            int nNumberOfBytesToRead, ref int lpNumberOfBytesRead,
            int lpOverlapped);

        [DllImport(Kernel32, EntryPoint = "ReadFile", SetLastError = true)]
        private unsafe static extern bool ReadFileWin(int hFile, byte* lpBuffer,
          int nNumberOfBytesToRead, ref int lpNumberOfBytesRead,
          int lpOverlapped);


        public static bool ReadFile(int hFile, byte[] lpBuffer,
            int nNumberOfBytesToRead, ref int lpNumberOfBytesRead,
            int lpOverlapped)
        {
            if (UsingWinCE)
                return ReadFileCE(hFile, lpBuffer,
                    nNumberOfBytesToRead, ref lpNumberOfBytesRead, lpOverlapped);
            else
                return ReadFileWin(hFile, lpBuffer,
                    nNumberOfBytesToRead, ref lpNumberOfBytesRead, lpOverlapped);
        }

        /// <summary>
        /// Pointer overload for callers that already hold pinned or native memory. The pointer must
        /// stay valid and cover at least nNumberOfBytesToRead bytes for the whole call.
        /// </summary>
        public unsafe static bool ReadFile(int hFile, byte* lpBuffer,
          int nNumberOfBytesToRead, ref int lpNumberOfBytesRead,
          int lpOverlapped)
        {
            if (UsingWinCE)
                return ReadFileCE(hFile, lpBuffer,
                    nNumberOfBytesToRead, ref lpNumberOfBytesRead, lpOverlapped);
            else
                return ReadFileWin(hFile, lpBuffer,
                    nNumberOfBytesToRead, ref lpNumberOfBytesRead, lpOverlapped);
        }
        [DllImport(Coredll, EntryPoint = "WriteFile", SetLastError = true)]

        private static extern bool WriteFileCE(int hFile, byte[] lpBuffer,
        int nNumberOfBytesToWrite, ref int lpNumberOfBytesWritten,
        int lpOverlapped);



        [DllImport(Kernel32, EntryPoint = "WriteFile", SetLastError = true)]
        private static extern bool WriteFileWin(int hFile, byte[] lpBuffer,
          int nNumberOfBytesToWrite, ref int lpNumberOfBytesWritten,
          int lpOverlapped);

        public static bool WriteFile(int hFile, byte[] lpBuffer,
          int nNumberOfBytesToWrite, ref int lpNumberOfBytesWritten,
          int lpOverlapped)
        {
            if (UsingWinCE)
                return WriteFileCE(hFile, lpBuffer,
                    nNumberOfBytesToWrite, ref lpNumberOfBytesWritten, lpOverlapped);
            else
                return WriteFileWin(hFile, lpBuffer,
                  nNumberOfBytesToWrite, ref lpNumberOfBytesWritten, lpOverlapped);
        }

        [DllImport(Coredll, EntryPoint = "FlushFileBuffers", SetLastError = true)]
        private static extern bool FlushFileBuffersCE(int hFile);


        [DllImport(Kernel32, EntryPoint = "FlushFileBuffers", SetLastError = true)]
        private static extern bool FlushFileBuffersWin(int hFile);

        public static bool FlushFileBuffers(int hFile)
        {
            if (UsingWinCE)
                return FlushFileBuffersCE(hFile);
            else
                return FlushFileBuffersWin(hFile);
        }


        [DllImport(Coredll, EntryPoint = "PurgeComm", SetLastError = true)]
        private static extern bool PurgeCommCE(int hFile, uint dwFlags);


        [DllImport(Kernel32, EntryPoint = "PurgeComm", SetLastError = true)]
        private static extern bool PurgeCommWin(int hFile, uint dwFlags);

        public static bool PurgeComm(int hFile, uint dwFlags)
        {
            if (UsingWinCE)
                return PurgeCommCE(hFile, dwFlags);
            else
                return PurgeCommWin(hFile, dwFlags);
        }


        [DllImport(Coredll, EntryPoint = "CloseHandle", SetLastError = true)]
        private static extern bool CloseHandleCE(int hObject);


        [DllImport(Kernel32, EntryPoint = "CloseHandle", SetLastError = true)]
        private static extern bool CloseHandleWin(int hObject);

        public static bool CloseHandle(int hObject)
        {
            if (UsingWinCE)
                return CloseHandleCE(hObject);
            else
                return CloseHandleWin(hObject);
        }


        [DllImport(Coredll, EntryPoint = "GetLastError", SetLastError = true)]
        private static extern uint GetLastErrorCE();


        [DllImport(Kernel32, EntryPoint = "GetLastError", SetLastError = true)]
        private static extern uint GetLastErrorWin();

        public static uint GetLastError()
        {
            if (UsingWinCE)
                return GetLastErrorCE();
            else
                return GetLastErrorWin();
        }
        /// <summary>
        /// SetCommMask and WaitCommEvent are public and take the raw Handle, with the EV_* bits
        /// selecting which line events to watch. Passing IntPtr.Zero as lpOverlapped makes
        /// WaitCommEvent block until one of them occurs.
        /// </summary>
        [DllImport(Coredll, EntryPoint = "SetCommMask", SetLastError = true)]
        private static extern bool SetCommMaskCE(int hObject, uint dwEvtMask);

        [DllImport(Kernel32, EntryPoint = "SetCommMask", SetLastError = true)]
        private static extern bool SetCommMaskWin(int hObject, uint dwEvtMask);

        public static bool SetCommMask(int hObject, uint dwEvtMask)
        {
            if (UsingWinCE)
                return SetCommMaskCE(hObject, dwEvtMask);
            else
                return SetCommMaskWin(hObject, dwEvtMask);
        }

        [DllImport(Coredll, EntryPoint = "GetCommMask", SetLastError = true)]
        private static extern bool GetCommMaskCE(int hObject, out uint dwEvtMask);

        [DllImport(Kernel32, EntryPoint = "GetCommMask", SetLastError = true)]
        private static extern bool GetCommMaskWin(int hObject, out uint dwEvtMask);

        private static bool GetCommMask(int hObject, out uint dwEvtMask)
        {
            if (UsingWinCE)
                return GetCommMaskCE(hObject, out dwEvtMask);
            else
                return GetCommMaskWin(hObject, out dwEvtMask);
        }

        [DllImport(Coredll, EntryPoint = "WaitCommEvent", SetLastError = true)]
        private static extern bool WaitCommEventCE(int hObject, out uint lpEvtMask, IntPtr lpOverlapped);

        [DllImport(Kernel32, EntryPoint = "WaitCommEvent", SetLastError = true)]
        private static extern bool WaitCommEventWin(int hObject, out uint lpEvtMask, IntPtr lpOverlapped);

        public static bool WaitCommEvent(int hObject, out uint lpEvtMask, IntPtr lpOverlapped)
        {
            if (UsingWinCE)
                return WaitCommEventCE(hObject, out lpEvtMask, lpOverlapped);
            else
                return WaitCommEventWin(hObject, out lpEvtMask, lpOverlapped);
        }
        private struct OVERLAPPED
        {
            public int Internal;
            public int InternalHigh;
            public int Offset;
            public int OffsetHigh;
            public int hEvent;
        }

        /// <summary>
        /// Exposed through Locker so callers can serialize access to the port. No member of this
        /// class locks on it itself.
        /// </summary>
        private object locker = new object();
        /// <summary>
        /// Every I/O member checks this state: -1 means closed, and any other value is the open
        /// handle.
        /// </summary>
        private int hComm = INVALID_HANDLE_VALUE;
        private string portName = "COM1:";
        private int baudRate = 9600;
        private int dataBits = 8;
        private StopBits stopBits = StopBits.One;
        private Parity parity = Parity.None;
        /// <summary>
        /// Updated only when a timeout setter manages to apply a value to an open port.
        /// </summary>
        private int readTimeout = InfiniteTimeout;
        private int writeTimeout = InfiniteTimeout;
        private const int InfiniteTimeout = -1;
        private bool disposed = false;

        /// <summary>
        /// Only stores settings and opens nothing. Once the port is open, the property setters for
        /// these values do not reconfigure it; only the two timeout setters reach the driver.
        /// </summary>
        public CustomSerialPort(string portName, int baudRate,
            Parity parity, int dataBits, StopBits stopBits)
        {
            this.portName = portName;
            this.baudRate = baudRate;
            this.parity = parity;
            this.dataBits = dataBits;
            this.stopBits = stopBits;
        }
        /// <summary>
        /// 打开串口
        /// </summary>
        public bool Open()
        {
            DCB dcb = new DCB();
            COMMTIMEOUTS to = new COMMTIMEOUTS();
            string com = portName;
            // A null or empty name returns false before any native call.
            if (string.IsNullOrEmpty(this.PortName))
                return false;

            // For example, "COM3" becomes "COM3:", while "COM3:" and names not starting with COM
            // pass through unchanged.
            if (portName.StartsWith("COM") && (portName.LastIndexOf(':') == -1))
            {
                com = com + ":";
            }

            // Share mode 0 opens the port exclusively, and OPEN_EXISTING fails rather than
            // creating anything, so a missing or busy port ends in the exception below.
            int hcomm = CreateFile(com, GENERIC_READ | GENERIC_WRITE,
                                0, 0, OPEN_EXISTING, 0, 0);

            if (hcomm == INVALID_HANDLE_VALUE)
            {
                // This works because the CreateFile imports set SetLastError = true. It is the
                // only failure in Open that throws; the later steps return false instead.
                int lastError = Marshal.GetLastWin32Error();
                throw new IOException(string.Format("Win32 Error code: {0}", lastError));
            }

            // Stored before configuration, so if a later step returns false the handle stays open.
            // IsOpen then reports true, and Close is still needed to release it.
            hComm = hcomm;

            // Reading the current state first keeps every DCB field this method does not set, such
            // as flow control and special characters, at the driver's values.
            if (!GetCommState(hComm, ref dcb))
            {
                return false;
            }

            dcb.BaudRate = this.baudRate;
            dcb.ByteSize = (byte)this.dataBits;
            // System.IO.Ports.Parity numbers None, Odd, Even, Mark and Space as 0 to 4, the same
            // codes the DCB uses, so a plain cast carries them over.
            dcb.Parity = (byte)this.parity;

            // Stop bits need an explicit mapping because the enum has One = 1, Two = 2 and
            // OnePointFive = 3, while the DCB wants 0, 2 and 1. StopBits.None, or any other value,
            // falls back to 0 (one stop bit).
            if (stopBits == StopBits.One)
                dcb.StopBits = 0;
            else if (stopBits == StopBits.OnePointFive)
                dcb.StopBits = 1;
            else if (stopBits == StopBits.Two)
                dcb.StopBits = 2;
            else
                dcb.StopBits = 0;

            if (!SetCommState(hComm, ref dcb))
                return false;

            // Reads and writes each get a flat 4000 ms total timeout with no per-byte multiplier.
            // The -1 interval fills the native unsigned field with all ones.
            to.ReadIntervalTimeout = -1;
            to.ReadTotalTimeoutMultiplier = 0;
            to.ReadTotalTimeoutConstant = 4000;   // 4 seconds
            to.WriteTotalTimeoutMultiplier = 0;
            to.WriteTotalTimeoutConstant = 4000; // 4 seconds

            if (!SetCommTimeouts(hComm, ref to))
                return false;

            return true;
        }
        /// <summary>
        /// 关闭串口
        /// </summary>
        public void Close()
        {
            // Calling Close on a port that is already closed does nothing. Only the handle is
            // reset, so Open can be called again with the same settings.
            if (hComm != INVALID_HANDLE_VALUE)
            {
                CloseHandle(hComm);
                hComm = INVALID_HANDLE_VALUE;
            }
        }

        /// <summary>
        /// Raw handle for the public static wrappers such as SetCommMask or WaitCommEvent; it is -1
        /// while the port is closed.
        /// </summary>
        public int Handle { get { return hComm; } }
        /// <summary>
        /// 串口Object
        /// </summary>
        public object Locker { get { return locker; } }
        /// <summary>
        /// 获得串口名，COM类似于COM1
        /// </summary>
        public string PortName { get { return portName; } set { portName = value; } }
        /// <summary>
        /// 波特率
        /// </summary>
        public int BaudRate { get { return baudRate; } set { baudRate = value; } }
        /// <summary>
        /// 数据位
        /// </summary>
        public int DataBits { get { return dataBits; } set { dataBits = value; } }
        /// <summary>
        /// 停止位
        /// </summary>
        public StopBits StopBits { get { return stopBits; } set { stopBits = value; } }
        /// <summary>
        /// 校验规则
        /// </summary>
        public Parity Parity { get { return parity; } set { parity = value; } }
        /// <summary>
        /// 读超时
        /// </summary>
        public int ReadTimeout
        {
            get { return readTimeout; }
            set
            {
                // Reads the current timeouts, replaces only ReadTotalTimeoutConstant and writes
                // them back. If the port is closed or a native call fails, the value is dropped
                // and the getter keeps returning the old one. For example, setting 1000 after Open
                // leaves the interval at -1 and the write constant at 4000.
                COMMTIMEOUTS to = new COMMTIMEOUTS();
                if (hComm != INVALID_HANDLE_VALUE)
                {
                    if (GetCommTimeouts(hComm, ref to))
                    {
                        to.ReadTotalTimeoutConstant = value;
                        if (SetCommTimeouts(hComm, ref to))
                            readTimeout = value;
                    }
                }
            }
        }
        /// <summary>
        /// 写超时
        /// </summary>
        public int WriteTimeout
        {
            get { return writeTimeout; }
            set
            {
                // Same read-modify-write as ReadTimeout, but touching only
                // WriteTotalTimeoutConstant.
                COMMTIMEOUTS to = new COMMTIMEOUTS();
                if (hComm != INVALID_HANDLE_VALUE)
                {
                    if (GetCommTimeouts(hComm, ref to))
                    {
                        to.WriteTotalTimeoutConstant = value;
                        if (SetCommTimeouts(hComm, ref to))
                            writeTimeout = value;
                    }
                }
            }
        }
        /// <summary>
        /// 获取串口状态
        /// </summary>
        public bool IsOpen { get { return hComm == INVALID_HANDLE_VALUE ? false : true; } }
        /// <summary>
        /// 接收缓冲区数据的字节数
        /// </summary>
        public int BytesToRead
        {
            get
            {
                if (hComm == INVALID_HANDLE_VALUE)
                    return 0;
                else
                {
                    // ClearCommError clears the port's error state and fills COMSTAT, whose
                    // cbInQue is the number of received bytes waiting. A reported line error
                    // purges the transmit side and yields 0, and a failed call also yields 0, so a
                    // result of 0 does not always mean the queue is empty.
                    COMSTAT stat = new COMSTAT();
                    uint err = 0;
                    if (ClearCommError((IntPtr)hComm, ref err, ref stat))
                    {
                        if (err != 0)
                        {
                            PurgeComm(hComm, PURGE_TXABORT | PURGE_TXCLEAR);
                            return 0;

                        }
                        else
                            return (int)(stat.cbInQue);
                    }
                }

                return 0;
            }
        }
        /// <summary>
        /// 从端口读取指定个数的字节到缓冲区的指定位置
        /// </summary>
        public int Read(byte[] buffer, int NumBytes)
        {
            return Read(buffer, 0, NumBytes);
        }
        /// <summary>
        /// 从端口读取指定个数的字节到缓冲区的指定位置
        /// </summary>
        public int Read(byte[] buffer, int offset, int NumBytes)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException();
            }
            // An offset at or past the end throws, so an empty buffer always throws. With a buffer
            // of 8, offset 6 and NumBytes 3, the sum 9 exceeds 8 and also throws.
            if (offset >= buffer.Length)
            {
                throw new ArgumentOutOfRangeException();
            }
            if (offset + NumBytes > buffer.Length)
            {
                throw new ArgumentOutOfRangeException();
            }

            if (hComm != INVALID_HANDLE_VALUE)
            {
                int NumBytesRead = 0;

                COMSTAT stat = new COMSTAT();
                uint err = 0;

                // Same error handling as BytesToRead. If ClearCommError itself fails, stat stays
                // zeroed and the read below asks for 0 bytes.
                if (ClearCommError((IntPtr)hComm, ref err, ref stat))
                {
                    if (err != 0)
                    {
                        PurgeComm(hComm, PURGE_TXABORT | PURGE_TXCLEAR);
                        return 0;
                    }
                }

                // Caps the request at what is already queued, so ReadFile returns without waiting
                // for more data. For example, NumBytes 10 with cbInQue 3 reads 3, and NumBytes 2
                // with cbInQue 5 reads 2.
                int intsInBuffer = (stat.cbInQue > NumBytes ? NumBytes : (int)stat.cbInQue);
                byte[] tempBuffer = new byte[intsInBuffer];

                // The copy below is limited by the count actually read rather than the requested
                // size, so a short read copies only what arrived.
                ReadFile(hComm, tempBuffer, intsInBuffer, ref NumBytesRead, 0);

                Array.Copy(tempBuffer, 0, buffer, offset, NumBytesRead);

                tempBuffer = null;

                return NumBytesRead;
            }
            else
                return 0;
        }

        /// <summary>
        /// 将输入缓冲区中的剩余字节读出
        /// </summary>
        public byte[] ReadExistingBytes()
        {
            // Sizes the result from a single BytesToRead snapshot; bytes arriving afterwards stay
            // queued for the next call. An empty array is returned when nothing is queued or Read
            // returns 0.
            int bytes = BytesToRead;
            if (bytes == 0)
                return new byte[] { };
            byte[] buffer = new byte[bytes];
            if (Read(buffer, bytes) != 0)
                return buffer;
            else
                return new byte[] { };
        }

        /// <summary>
        /// 读一个字节
        /// </summary>
        public byte ReadByte()
        {
            // Returns 0 when nothing was read, which is the same value a received zero byte gives.
            // Because Read only takes what is already queued, this does not wait for a byte to
            // arrive.
            byte[] buffer = new byte[1];

            if (Read(buffer, 1) != 0)
            {
                byte b = buffer[0];
                buffer = null;
                return b;
            }
            else
            {
                buffer = null;
                return 0;
            }
        }

        /// <summary>
        /// 将数据写入端口
        /// </summary>
        public int Write(byte[] WriteBytes, int length)
        {
            // Sends length bytes from the start of the array in one synchronous WriteFile, bounded
            // by the write timeout. It returns the count the driver reports as written, or 0 when
            // the port is closed or the array is null.
            if (hComm != INVALID_HANDLE_VALUE && WriteBytes != null)
            {
                int byteWritten = 0;
                WriteFile(hComm, WriteBytes, length, ref byteWritten, 0);
                return byteWritten;
            }
            else
                return 0;
        }
        /// <summary>
        /// 将数据写入端口
        /// </summary>
        public int Write(byte[] WriteBytes, int offset, int length)
        {
            // Bad arguments return 0 before the handle is checked: a null array, an offset outside
            // 0 to Length-1, or a length of 0 or less.
            if (WriteBytes == null ||
                offset < 0 || offset >= WriteBytes.Length ||
                length <= 0)
                return 0;

            if (hComm != INVALID_HANDLE_VALUE && WriteBytes != null)
            {
                int byteWritten = 0;
                // At offset 0 the array is sent directly, with length capped at its size.
                // Otherwise the tail is copied out first: for Length 10, offset 4 and length 8,
                // len = min(6, 8) = 6 and bytes 4 to 9 are sent.
                if (offset == 0)
                    WriteFile(hComm, WriteBytes, length < WriteBytes.Length ? length : WriteBytes.Length, ref byteWritten, 0);
                else
                {
                    int len = WriteBytes.Length - offset;
                    len = len < length ? len : length;
                    byte[] newBytes = new byte[len];
                    Array.Copy(WriteBytes, offset, newBytes, 0, len);
                    WriteFile(hComm, newBytes, len, ref byteWritten, 0);
                }
                return byteWritten;
            }
            else
                return 0;
        }

        /// <summary>
        /// 将串口数据写入
        /// </summary>
        public int Write(string str)
        {
            if (string.IsNullOrEmpty(str))
                return 0;

            // Encodes as UTF-8 with no terminator, so non-ASCII characters take several bytes and
            // the return value counts bytes, not characters.
            byte[] bytes = Encoding.UTF8.GetBytes(str);
            return Write(bytes, bytes.Length);
        }

        /// <summary>
        /// 清空端口
        /// </summary>
        public void DiscardInBuffer()
        {
            if (hComm != INVALID_HANDLE_VALUE)
            {
                // Drops unread received data and aborts pending reads; the output side is left
                // untouched.
                PurgeComm(hComm, PURGE_RXABORT | PURGE_RXCLEAR);
            }
        }

        /// <summary>
        /// 清空输出缓冲区
        /// </summary>
        public void DiscardOutBuffer()
        {
            if (hComm != INVALID_HANDLE_VALUE)
            {
                PurgeComm(hComm, PURGE_TXABORT | PURGE_TXCLEAR);
            }
        }

        /// <summary>
        /// 释放串口资源
        /// </summary>
        public void Dispose()
        {
            // Releases the handle, then skips the finalizer because nothing is left for it to
            // close.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// 析构函数
        /// </summary>
        ~CustomSerialPort()
        {
            // Finalizer path, which closes the handle only if Dispose was never called.
            Dispose(false);
        }
        /// <summary>
        /// 释放资源
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // The disposed flag turns later calls into no-ops. The handle is the only resource
            // released, and it is closed on both the Dispose and finalizer paths.
            if (disposed)
                return;

            if (disposing)
            { }

            if (hComm != INVALID_HANDLE_VALUE)
            {
                CloseHandle(hComm);
                hComm = INVALID_HANDLE_VALUE;
            }

            disposed = true;
        }
    }
}
