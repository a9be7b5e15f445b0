using System;
using System.Runtime.InteropServices;

namespace SDCModule
{
    /// <summary>
    /// A row/column point of the menu layout (column in xPoint, row in yPoint), passed to and
    /// from the native engine inside LeafData.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ControlPoint
    {
        public int xPoint;
        public int yPoint;

        public ControlPoint(int x, int y)
        {
            xPoint = x;
            yPoint = y;
        }

        public void Clear()
        {
            xPoint = 0;
            yPoint = 0;
        }

        public static bool operator ==(ControlPoint a, ControlPoint b)
        {
            return a.xPoint == b.xPoint && a.yPoint == b.yPoint;
        }

        public static bool operator !=(ControlPoint a, ControlPoint b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is ControlPoint && this == (ControlPoint)obj;
        }

        public override int GetHashCode()
        {
            return (xPoint << 16) ^ yPoint;
        }
    }

    /// <summary>
    /// Layout of one draw object: its size and top-left position in rows/columns and the widths
    /// used for centering. Copied to and from the native menu tree by value.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct LeafData
    {
        public ControlPoint DrawSize;
        public ControlPoint LeftTopPosition;
        public int canvasWidth;
        public int rowWidth;

        public void Clear()
        {
            DrawSize = new ControlPoint(0, 0);
            LeftTopPosition = new ControlPoint(0, 0);
            canvasWidth = 0;
            rowWidth = 0;
        }
    }

    /// <summary>
    /// The path a menu item was reached by (the parent's drawing style and which containers lie on
    /// the way), handed to the native engine by reference when it builds menu item lists.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct menuHist
    {
        public menuItemDrawingStyles parentStyle;
        [MarshalAs(UnmanagedType.I1)] public bool inPopMenu;
        [MarshalAs(UnmanagedType.I1)] public bool inMethDlg;
        [MarshalAs(UnmanagedType.I1)] public bool inReview;
        [MarshalAs(UnmanagedType.I1)] public bool dlgInPath;
        [MarshalAs(UnmanagedType.I1)] public bool wndInPath;
        [MarshalAs(UnmanagedType.I1)] public bool tblInPath;
        [MarshalAs(UnmanagedType.I1)] public bool expTblDlg;
        [MarshalAs(UnmanagedType.I1)] public bool grpDepthHit;

        public menuHist(menuItemDrawingStyles style)
        {
            parentStyle = style;
            inPopMenu = inMethDlg = inReview = dlgInPath = wndInPath = tblInPath = expTblDlg = grpDepthHit = false;
        }
    }

    /// <summary>
    /// The qualifier bit set of a menu item, as SDChCmenuItemGetMenuQualifier returns it (the bits
    /// NewPsuedoDialog writes: 1 read-only, 2 display value, 4 review).
    /// </summary>
    public enum menuItemQualifier : uint
    {
    }

    /// <summary>
    /// The identity of the connected HART field device that the engine loads the device
    /// description for (the fields of the universal command 0 reply and the poll address).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct DeviceIdentity
    {
        public ushort wManufacturer;
        public ushort wDeviceType;
        public byte cUniversalRev;
        public byte cDeviceRev;
        public byte cSoftwareRev;
        public byte cHardwareRev;
        public byte cZeroFlags;
        public byte PollAddr;
        public byte cReqPreambles;
        public byte cRespPreambles;
        public byte cMaxDevVars;
        public byte cExtDevStatus;
        public byte cInternalFlags;
        public ushort wCfgChngCnt;
        public uint dwDeviceId;

        public void clear()
        {
            this = new DeviceIdentity();
        }

        /// <summary>
        /// No device is named until a manufacturer or device type is set.
        /// </summary>
        public bool isEmpty()
        {
            return wManufacturer == 0 && wDeviceType == 0;
        }
    }

    /// <summary>
    /// Handling bits of a grid as the engine reports them (the DD READ and WRITE handling).
    /// </summary>
    [Flags]
    public enum gridHandlingBitValues : ulong
    {
        DISPLAY = SDCMacro.READ_HANDLING,
        WRITE = SDCMacro.WRITE_HANDLING
    }

    /// <summary>
    /// State and mask bits of a grid cell label: CURRENT marks a value read from the device,
    /// SECURE (the grid's password bit) hides the text.
    /// </summary>
    [Flags]
    public enum SDLabelStateBitValues : uint
    {
        CURS_BM_CURRENT = 0x0001,
        CURS_BM_SECURE = SDCMacro.GVIF_PASSWD
    }
}
