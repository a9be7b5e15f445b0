// Structures, enumerations and delegates of the system interface that Native and its callers use.
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace SelreFen.OS
{
    /// <summary>
    /// Sequential layout keeps the four ints in the native RECT order, so the field order must not
    /// change.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;

        /// <summary>
        /// Right and Bottom of a Rectangle are Left+Width and Top+Height, so Rectangle(10, 20, 30,
        /// 40) gives left 10, top 20, right 40, bottom 60.
        /// </summary>
        public RECT(Rectangle rc)
        {
            left = rc.Left;
            top = rc.Top;
            right = rc.Right;
            bottom = rc.Bottom;
        }
    }

    /// <summary>
    /// Two 16-bit coordinates, the packed point form that GESTUREINFO.ptsLocation uses.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct POINTS
    {
        public short X;
        public short Y;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct MSG
    {
        public IntPtr hwnd;
        public uint message;
        public IntPtr wParam;
        public IntPtr lParam;
        public uint time;
        /// <summary>
        /// System.Drawing.Point holds two ints, so it has the same layout as the native POINT that
        /// ends MSG.
        /// </summary>
        public Point pt;
    }

    /// <summary>
    /// Eight 16-bit fields whose order is the native layout and must be kept.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SYSTEMTIME
    {
        public ushort wYear;
        public ushort wMonth;
        public ushort wDayOfWeek;
        public ushort wDay;
        public ushort wHour;
        public ushort wMinute;
        public ushort wSecond;
        public ushort wMilliseconds;

        public SYSTEMTIME(DateTime dt)
        {
            wYear = (ushort)dt.Year;
            wMonth = (ushort)dt.Month;
            // DayOfWeek casts to 0 for Sunday through 6 for Saturday.
            wDayOfWeek = (ushort)dt.DayOfWeek;
            wDay = (ushort)dt.Day;
            wHour = (ushort)dt.Hour;
            wMinute = (ushort)dt.Minute;
            wSecond = (ushort)dt.Second;
            // Millisecond lies in 0..999, and every other DateTime component also fits a ushort.
            wMilliseconds = (ushort)dt.Millisecond;
        }

        /// <summary> yyyy-MM-dd HH:mm:ss, the form in which a time is set. </summary>
        public override string ToString()
        {
            // Each field is zero-padded to a fixed width. The weekday and the milliseconds are
            // left out of the text.
            return string.Format("{0:0000}-{1:00}-{2:00} {3:00}:{4:00}:{5:00}", wYear, wMonth, wDay, wHour, wMinute, wSecond);
        }
    }

    /// <summary>
    /// The size-prefixed scroll-bar structure. fMask tells the native side which of the following
    /// fields to read.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SCROLLINFO
    {
        public int cbSize;
        public int fMask;
        public int nMin;
        public int nMax;
        public int nPage;
        public int nPos;
        public int nTrackPos;

        /// <summary> Range and page only (SIF_RANGE | SIF_PAGE). </summary>
        public SCROLLINFO(int page, int min, int max)
        {
            // cbSize holds the structure's own size, 28 bytes for seven ints.
            cbSize = Marshal.SizeOf(typeof(SCROLLINFO));
            // 0x1 | 0x2 is 3, so only nMin, nMax and nPage are taken and nPos is ignored.
            fMask = 0x1 | 0x2;
            nMin = min;
            nMax = max;
            nPage = page;
            nPos = 0;
            nTrackPos = 0;
        }

        /// <summary> Position, range and page (SIF_ALL). </summary>
        public SCROLLINFO(int pos, int page, int min, int max)
            : this(page, min, max)
        {
            // 0x17 is 0x1 | 0x2 | 0x4 | 0x10. It adds the position and track-position bits to the
            // mask the chained constructor set, so nPos is read as well.
            fMask = 0x17;
            nPos = pos;
        }
    }

    /// <summary>
    /// Gesture details for a WM.GESTURE message. The field order is the native layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct GESTUREINFO
    {
        public int cbSize;
        public uint dwFlags;
        /// <summary>
        /// One of the GID constants, which decides how ullArguments is read.
        /// </summary>
        public uint dwID;
        public IntPtr hwndTarget;
        public POINTS ptsLocation;
        public int dwInstanceID;
        public int dwSequenceID;
        /// <summary>
        /// A 64-bit argument whose meaning depends on dwID.
        /// </summary>
        public long ullArguments;
        public int cbExtraArguments;
    }

    /// <summary>
    /// The default marshalling of bool is the 4-byte Win32 BOOL, which keeps fErase, fRestore and
    /// fIncUpdate at their native width.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct PAINTSTRUCT
    {
        public IntPtr hdc;
        public bool fErase;
        public RECT rcPaint;
        public bool fRestore;
        public bool fIncUpdate;
        /// <summary>
        /// The reserved tail is 32 bytes inline. An array handed to native code must therefore have
        /// exactly 32 elements.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] rgbReserved;
    }

    /// <summary>
    /// The payload of WM.COPYDATA: lpData points to cbData bytes, and dwData is a free value
    /// carried alongside.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct COPYDATASTRUCT
    {
        public IntPtr dwData;
        public int cbData;
        public IntPtr lpData;
    }

    /// <summary>
    /// A GDI bitmap description. bmBits points to the pixel data, and bmWidthBytes is the byte
    /// length of one scan line.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct BITMAP
    {
        public int bmType;
        public int bmWidth;
        public int bmHeight;
        public int bmWidthBytes;
        public ushort bmPlanes;
        public ushort bmBitsPixel;
        public IntPtr bmBits;
    }

    /// <summary>
    /// A GradientFill vertex. Each colour channel is 16 bits wide and only its upper byte is
    /// significant, so full red is 0xFF00.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct TRIVERTEX
    {
        public int x;
        public int y;
        public ushort Red;
        public ushort Green;
        public ushort Blue;
        public ushort Alpha;
    }

    /// <summary>
    /// Two indices into the TRIVERTEX array passed with it, for the upper-left and lower-right
    /// corners of one rectangle.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct GRADIENT_RECT
    {
        public uint UpperLeft;
        public uint LowerRight;
    }

    /// <summary>
    /// CharSet.Unicode makes each ByValTStr field 32 UTF-16 characters inline. dmSize is expected
    /// to hold the marshalled size of this structure.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct DEVMODE
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string dmDeviceName;
        public short dmSpecVersion;
        public short dmDriverVersion;
        public short dmSize;
        public short dmDriverExtra;
        public int dmFields;
        /// <summary>
        /// The printer fields from dmOrientation to dmPrintQuality follow the native order and are
        /// laid out as plain shorts.
        /// </summary>
        public short dmOrientation;
        public short dmPaperSize;
        public short dmPaperLength;
        public short dmPaperWidth;
        public short dmScale;
        public short dmCopies;
        public short dmDefaultSource;
        public short dmPrintQuality;
        public short dmColor;
        public short dmDuplex;
        public short dmYResolution;
        public short dmTTOption;
        public short dmCollate;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string dmFormName;
        public short dmLogPixels;
        public int dmBitsPerPel;
        public int dmPelsWidth;
        public int dmPelsHeight;
        public int dmDisplayFlags;
        public int dmDisplayFrequency;
        public int dmDisplayOrientation;
    }

    /// <summary>
    /// Eight 32-bit fields in the native order. dwLength carries the structure's size, 32 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MEMORYSTATUS
    {
        public int dwLength;
        public int dwMemoryLoad;
        public int dwTotalPhys;
        public int dwAvailPhys;
        public int dwTotalPageFile;
        public int dwAvailPageFile;
        public int dwTotalVirtual;
        public int dwAvailVirtual;
    }

    /// <summary> The memory status as GlobalMemoryStatus fills it (same layout as MEMORYSTATUS). </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct OSMemoryStatus
    {
        /// <summary>
        /// Field for field the same as MEMORYSTATUS, so either type can be filled by the same call.
        /// </summary>
        public int dwLength;
        public int dwMemoryLoad;
        public int dwTotalPhys;
        public int dwAvailPhys;
        public int dwTotalPageFile;
        public int dwAvailPageFile;
        public int dwTotalVirtual;
        public int dwAvailVirtual;
    }

    /// <summary>
    /// The options of a point-to-point message queue. dwSize holds the structure size, 20 bytes,
    /// and bReadAccess marshals as a 4-byte BOOL.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MSGQUEUEOPTIONS
    {
        public int dwSize;
        public int dwFlags;
        public int dwMaxMessages;
        public int cbMaxMessage;
        public bool bReadAccess;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct MsgQueueInfo
    {
        public int dwSize;
        public int dwFlags;
        public int dwMaxMessages;
        public int cbMaxMessage;
        public int dwCurrentMessages;
        public int dwMaxQueueMessages;
        /// <summary>
        /// The two reader and writer counts are 16 bits each and close the structure, so their
        /// width must stay short.
        /// </summary>
        public short wNumReaders;
        public short wNumWriters;
    }

    /// <summary>
    /// A power notification. Length says how many bytes of the fixed 200-byte SystemPowerState tail
    /// are filled.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct POWER_BROADCAST
    {
        public uint Message;
        public uint Flags;
        public uint Length;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 200)]
        public byte[] SystemPowerState;
    }

    /// <summary>
    /// A class rather than a struct, so it is marshalled by reference without ref. The Reserved
    /// bytes keep the following uints at their native offsets.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class SYSTEM_POWER_STATUS_EX2
    {
        public byte ACLineStatus;
        public byte BatteryFlag;
        public byte BatteryLifePercent;
        public byte Reserved1;
        public uint BatteryLifeTime;
        public uint BatteryFullLifeTime;
        public byte Reserved2;
        public byte BackupBatteryFlag;
        public byte BackupBatteryLifePercent;
        public byte Reserved3;
        public uint BackupBatteryLifeTime;
        public uint BackupBatteryFullLifeTime;
        public uint BatteryVoltage;
        public uint BatteryCurrent;
        public uint BatteryAverageCurrent;
        public uint BatteryAverageInterval;
        public uint BatterymAHourConsumed;
        public uint BatteryTemperature;
        public uint BackupBatteryVoltage;
        public byte BatteryChemistry;
    }

    /// <summary> The battery status as GetSystemPowerStatusEx2 fills it. </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class PowerStatus : SYSTEM_POWER_STATUS_EX2
    {
    }

    /// <summary>
    /// Size-prefixed storage description. szDeviceName is 8 characters inline and szStoreName is
    /// 32.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct STOREINFO
    {
        public int cbSize;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
        public string szDeviceName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string szStoreName;
        public int dwDeviceClass;
        public int dwDeviceType;
        public int sdi;
        public int dwDeviceFlags;
        /// <summary>
        /// Sector counts, and the two times after them, are 64-bit values; the times are FILETIME
        /// values read as a single long.
        /// </summary>
        public long snNumSectors;
        public int dwBytesPerSector;
        public long snFreeSectors;
        public long snBiggestPartCreatable;
        public long ftCreated;
        public long ftLastModified;
        public int dwAttributes;
        public int dwPartitionCount;
        public int dwMountCount;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct PARTINFO
    {
        public int cbSize;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string szPartitionName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string szFileSys;
        /// <summary>
        /// The volume name takes 260 characters inline.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string szVolumeName;
        public long snNumSectors;
        public long ftCreated;
        public long ftLastModified;
        public int dwAttributes;
        /// <summary>
        /// A single byte that ends the structure.
        /// </summary>
        public byte bPartType;
    }

    /// <summary> The time zone as GetTimeZoneInformation reports it. </summary>
    public enum TimeZoneState : uint
    {
        Unknown = 0,
        Standard = 1,
        Daylight = 2,
        /// <summary>
        /// 0xFFFFFFFF is uint's maximum, which is -1 as a signed value; it is the failure result of
        /// GetTimeZoneInformation.
        /// </summary>
        Invalid = 0xFFFFFFFF
    }

    /// <summary>
    /// Several names share one value, for example PAINT and WM_PAINT. ToString of a value therefore
    /// returns one of its names, not necessarily the one the code used.
    /// </summary>
    public enum WM : int
    {
        DESTROY = 0x0002,
        PAINT = 0x000F,
        WM_PAINT = PAINT,
        SETREDRAW = 0x000B,
        WM_SETREDRAW = SETREDRAW,
        _SETREDRAW = SETREDRAW,
        COPYDATA = 0x004A,
        WM_COPYDATA = COPYDATA,
        LBUTTONDOWN = 0x0201,
        WM_LBUTTONDOWN = LBUTTONDOWN,
        _LBUTTONDOWN = LBUTTONDOWN,
        LBUTTONUP = 0x0202,
        WM_LBUTTONUP = LBUTTONUP,
        LBUTTONDBLCLK = 0x0203,
        WM_LBUTTONDBLCLK = LBUTTONDBLCLK,
        _LBUTTONDBLCLK = LBUTTONDBLCLK,
        GESTURE = 0x0119,
        WM_GESTURE = GESTURE,
        /// <summary>
        /// The first message number free for the program's own window messages.
        /// </summary>
        USER = 0x0400
    }

    public enum GWL : int
    {
        /// <summary>
        /// Window-long offsets are negative indices into the window's data.
        /// </summary>
        WNDPROC = -4,
        GWL_WNDPROC = WNDPROC,
        STYLE = -16,
        EXSTYLE = -20
    }

    public enum GW : int
    {
        HWNDFIRST = 0,
        HWNDLAST = 1,
        HWNDNEXT = 2,
        HWNDPREV = 3,
        OWNER = 4,
        CHILD = 5
    }

    public enum SW : int
    {
        HIDE = 0,
        SHOWNORMAL = 1,
        SHOWNOACTIVATE = 4,
        SHOW = 5,
        MINIMIZE = 6,
        SHOWNA = 8,
        MAXIMIZE = 12
    }

    /// <summary>
    /// Flags that combine with |, such as NOSIZE | NOMOVE to change only the Z order.
    /// </summary>
    [Flags]
    public enum SWP : int
    {
        NOSIZE = 0x0001,
        NOMOVE = 0x0002,
        NOZORDER = 0x0004,
        NOREDRAW = 0x0008,
        NOACTIVATE = 0x0010,
        FRAMECHANGED = 0x0020,
        SHOWWINDOW = 0x0040,
        HIDEWINDOW = 0x0080
    }

    /// <summary>
    /// Insert-after values for window positioning, to be cast to a handle. TOPMOST -1 and NOTOPMOST
    /// -2 are the negative special values.
    /// </summary>
    public enum HWND : int
    {
        TOP = 0,
        BOTTOM = 1,
        TOPMOST = -1,
        NOTOPMOST = -2
    }

    public enum SM : int
    {
        CXSCREEN = 0,
        CYSCREEN = 1,
        CXVSCROLL = 2,
        CYHSCROLL = 3,
        CYCAPTION = 4
    }

    /// <summary> Scroll bar commands (SB_LINEUP ... SB_PAGEDOWN). </summary>
    public enum SBCommand : int
    {
        /// <summary>
        /// Up and Down are aliases of LineUp and LineDown with the same values.
        /// </summary>
        LineUp = 0,
        Up = LineUp,
        LineDown = 1,
        Down = LineDown,
        PageUp = 2,
        PageDown = 3
    }

    [Flags]
    public enum KeyStateFlags : int
    {
        Toggled = 0x0001,
        AnyShift = 0x0002,
        Dead = 0x20000,
        Down = 0x0080,
        /// <summary>
        /// Up is 0, so a bit test for Up is always true. A key is up when the Down bit is clear.
        /// </summary>
        Up = 0x0000
    }

    [Flags]
    public enum KeyActionState : int
    {
        Down = 0x01,
        Up = 0x02,
        /// <summary>
        /// Press is 3, both Down and Up, meaning a full press-and-release.
        /// </summary>
        Press = Down | Up
    }

    public enum GID_SCROLL_DIR : int
    {
        UP = 0,
        Up = UP,
        GID_SCROLL_DIR_UP = UP,
        DOWN = 1,
        Down = DOWN,
        GID_SCROLL_DIR_DOWN = DOWN,
        LEFT = 2,
        RIGHT = 3
    }

    public enum PROCESS : int
    {
        /// <summary>
        /// Access masks combine the standard rights with the object-specific rights, giving full
        /// access to the object.
        /// </summary>
        PROCESS_ALL_ACCESS = 0x1F0FFF
    }

    public enum THREAD : uint
    {
        THREAD_ALL_ACCESS = 0x1F03FF
    }

    public enum EVENT : uint
    {
        EVENT_ALL_ACCESS = 0x1F0003
    }

    public enum IF_TYPE : int
    {
        /// <summary>
        /// Interface type numbers as the IP helper interface reports them.
        /// </summary>
        IF_TYPE_OTHER = 1,
        IF_TYPE_ETHERNET_CSMACD = 6,
        IF_TYPE_ISO88025_TOKENRING = 9,
        IF_TYPE_FDDI = 15,
        IF_TYPE_PPP = 23,
        IF_TYPE_SOFTWARE_LOOPBACK = 24,
        IF_TYPE_SLIP = 28
    }

    /// <summary> Gesture ids (GESTUREINFO.dwID). </summary>
    public static class GID
    {
        public const uint BEGIN = 1;
        public const uint END = 2;
        public const uint ZOOM = 3;
        public const uint PAN = 4;
        public const uint ROTATE = 5;
        public const uint PRESSANDTAP = 7;
        public const uint SCROLL = 8;
        public const uint HOLD = 9;
        public const uint SELECT = 10;
        public const uint DOUBLESELECT = 11;
        // Further ids of the platform's touch driver.
        public const uint ROLLOVER = 12;
        public const uint FOLLOWSTART = 13;
        public const uint FOLLOWMOVE = 14;
        public const uint INERTIA = 15;
    }

    /// <summary> DrawText format bits (DT_*). </summary>
    [Flags]
    public enum DrawTextFormat : uint
    {
        /// <summary>
        /// DT_TOP and DT_LEFT are 0, so no bit test finds them. They are what applies when no other
        /// bit of their group is set.
        /// </summary>
        DT_TOP = 0x0,
        DT_LEFT = 0x0,
        DT_CENTER = 0x1,
        DT_RIGHT = 0x2,
        DT_VCENTER = 0x4,
        DT_BOTTOM = 0x8,
        DT_WORDBREAK = 0x10,
        DT_SINGLELINE = 0x20,
        DT_NOPREFIX = 0x800,
        DT_END_ELLIPSIS = 0x8000,
        DT_WORD_ELLIPSIS = 0x40000
    }

    /// <summary> The same DrawText format bits, under the name other callers use. </summary>
    [Flags]
    public enum DrawTextFormatFlags : int
    {
        /// <summary>
        /// The same bits as DrawTextFormat. Every value fits an int, so casting between the two
        /// enums keeps the bits.
        /// </summary>
        DT_TOP = 0x0,
        DT_LEFT = 0x0,
        DT_CENTER = 0x1,
        DT_RIGHT = 0x2,
        DT_VCENTER = 0x4,
        DT_BOTTOM = 0x8,
        DT_WORDBREAK = 0x10,
        DT_SINGLELINE = 0x20,
        DT_NOPREFIX = 0x800,
        DT_END_ELLIPSIS = 0x8000,
        DT_WORD_ELLIPSIS = 0x40000
    }

    /// <summary>
    /// A delegate handed to native code as a window procedure must stay referenced for as long as
    /// native code can call it, or the garbage collector may reclaim it.
    /// </summary>
    public delegate IntPtr WndProcDelegate(IntPtr hWnd, WM msg, IntPtr wParam, IntPtr lParam);

    /// <summary>
    /// The parameterless work item that UIHelper runs on a control's thread.
    /// </summary>
    public delegate void UIThreadDelegate();
}
