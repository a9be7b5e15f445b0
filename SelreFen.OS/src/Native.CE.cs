// Windows CE entry points (coredll.dll) behind the Native wrappers, taken when UsingWinCE is set.
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;

namespace SelreFen.OS
{
    public static partial class Native
    {
        /// <summary>
        /// FontManager.AddFontResources counts a file as loaded when this returns nonzero;
        /// CharSet.Unicode marshals the path as UTF-16, as for every string parameter in this list.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "AddFontResource", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int AddFontResourceCE(string fontSource);

        /// <summary>
        /// ps goes by reference so the call can fill it; the returned DC is ended with EndPaintCE
        /// on the same window and the same PAINTSTRUCT.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "BeginPaint", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr BeginPaintCE(IntPtr hwnd, ref PAINTSTRUCT ps);

        /// <summary>
        /// Copies a nWidth by nHeight block from hdcSrc at (nXSrc, nYSrc) to hdcDest at (nXDest,
        /// nYDest); dwRop picks the raster operation that combines source and destination.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "BitBlt", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool BitBltCE(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, uint dwRop);

        /// <summary>
        /// The three CallWindowProc overloads reach one function and differ only in how the message
        /// and its parameters are typed on the managed side.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "CallWindowProc", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr CallWindowProcCE(IntPtr pfn, IntPtr hWnd, Int32 msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// The WM enum is marshaled as its underlying integer, so WM values can be passed without
        /// casting.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "CallWindowProc", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr CallWindowProcCE(IntPtr pfn, IntPtr hWnd, WM msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// This form takes wParam and lParam as fixed 32-bit values and returns the result as an
        /// int.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "CallWindowProc", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int CallWindowProcCE(IntPtr lpPrevWndFunc, IntPtr hwnd, uint msg, uint wParam, int lParam);

        /// <summary>
        /// The Point goes by value as two integers in the parent's client coordinates; the result
        /// is the child window that contains it.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "ChildWindowFromPoint", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr ChildWindowFromPointCE(IntPtr hWndParent, Point p);

        /// <summary>
        /// pt goes by reference and is converted in place from client to screen coordinates.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "ClientToScreen", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool ClientToScreenCE(IntPtr hWnd, ref Point pt);

        /// <summary>
        /// The RECT is read in screen coordinates and limits where the cursor can move.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "ClipCursor", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool ClipCursorCE(ref RECT lpRect);

        /// <summary>
        /// MemoryMappedFile closes its mapping handle with this, also when MapViewOfFile fails
        /// before it throws.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "CloseHandle", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool CloseHandleCE(IntPtr hObject);

        /// <summary>
        /// CEDeviceMonitor.Dispose closes its queue with this after stopping its device requests.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "CloseMsgQueue", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool CloseMsgQueueCE(IntPtr hMsgQ);

        /// <summary>
        /// The caret bitmap is passed as a 32-bit integer rather than as a handle.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "CreateCaret", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool CreateCaretCE(IntPtr hWnd, Int32 hBitmap, Int32 nWidth, Int32 nHeight);

        /// <summary>
        /// The bitmap has the pixel format of hDC; it is freed with DeleteObjectCE once no DC holds
        /// it selected.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "CreateCompatibleBitmap", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr CreateCompatibleBitmapCE(IntPtr hDC, int nWidth, int nHeight);

        /// <summary>
        /// A memory DC like hDC, freed with DeleteDCCE rather than ReleaseDCCE.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "CreateCompatibleDC", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr CreateCompatibleDCCE(IntPtr hDC);

        /// <summary>
        /// devMode goes by reference as the device settings for the new DC.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "CreateDC", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr CreateDCCE(String lpszDriver, String lpszDevice, String lpszOutput, ref DEVMODE devMode);

        /// <summary>
        /// The security attributes and the template file are passed as 32-bit integers, not as
        /// pointers or handles.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "CreateFile", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr CreateFileCE(String lpFileName, UInt32 dwDesiredAccess, UInt32 dwShareMode, Int32 lpSecurityAttributes, UInt32 dwCreationDisposition, UInt32 dwFlagsAndAttributes, Int32 hTemplateFile);

        /// <summary>
        /// MemoryMappedFile passes INVALID_HANDLE_VALUE as hFile, so the block is backed by system
        /// memory, and it sets only the low size word; the name lets another process open the same
        /// block.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "CreateFileMapping", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr CreateFileMappingCE(IntPtr hFile, IntPtr lpAttributes, uint flProtect, uint dwMaximumSizeHigh, uint dwMaximumSizeLow, string lpName);

        /// <summary>
        /// CEDeviceMonitor passes a null name for a queue of its own and sets dwSize, cbMaxMessage
        /// and bReadAccess in opt.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "CreateMsgQueue", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr CreateMsgQueueCE(String name, MSGQUEUEOPTIONS opt);

        /// <summary>
        /// crColor is the pen color as an unsigned RGB value; the pen is freed with DeleteObjectCE.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "CreatePen", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr CreatePenCE(int fnPenStyle, int nWidth, uint crColor);

        /// <summary>
        /// The color is a signed integer here, unlike CreatePenCE.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "CreateSolidBrush", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr CreateSolidBrushCE(int crColor);

        /// <summary>
        /// Style values and the parent, menu and instance handles are passed through unchanged; the
        /// result is the new window handle, or zero on failure.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "CreateWindowEx", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr CreateWindowExCE(Int32 dwExStyle, String lpClassName, String lpWindowName, Int32 dwStyle, Int32 x, Int32 y, Int32 nWidth, Int32 nHeight, IntPtr hWndParent, IntPtr hMenu, IntPtr hInstance, IntPtr lpParam);

        /// <summary>
        /// The default handling for messages a window procedure does not handle itself, typed with
        /// 32-bit parameters.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "DefWindowProc", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int DefWindowProcCE(IntPtr hwnd, uint msg, uint wParam, int lParam);

        /// <summary>
        /// Frees a DC made by CreateCompatibleDCCE or CreateDCCE.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "DeleteDC", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool DeleteDCCE(IntPtr hDC);

        /// <summary>
        /// Frees a pen, brush or bitmap; an object still selected into a DC should be selected out
        /// first.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "DeleteObject", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool DeleteObjectCE(IntPtr hgdiobj);

        /// <summary>
        /// Removes the caret made by CreateCaretCE.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "DestroyCaret", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool DestroyCaretCE();

        /// <summary>
        /// The result is typed as a pointer-sized value.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "DestroyWindow", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr DestroyWindowCE(IntPtr hWnd);

        /// <summary>
        /// Hands a message from GetMessageCE or PeekMessageCE to its window procedure.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "DispatchMessage", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool DispatchMessageCE(ref MSG lpMsg);

        /// <summary>
        /// lpRect goes by reference because some formats write the measured rectangle back into it.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "DrawText", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int DrawTextCE(IntPtr hdc, String lpStr, Int32 nCount, ref RECT lpRect, int wFormat);

        /// <summary>
        /// Bool as Int32: nonzero enables the hardware keyboard, zero disables it.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "EnableHardwareKeyboard", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 EnableHardwareKeyboardCE(Int32 bEnable);

        /// <summary>
        /// bEnable decides whether the window accepts mouse and keyboard input.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "EnableWindow", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool EnableWindowCE(IntPtr hWnd, bool bEnable);

        /// <summary>
        /// Ends the painting started by BeginPaintCE and releases its DC.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "EndPaint", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Boolean EndPaintCE(IntPtr hwnd, ref PAINTSTRUCT ps);

        /// <summary>
        /// func chooses which operation to apply to the event.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "EventModify", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool EventModifyCE(IntPtr hEvent, UInt32 func);

        /// <summary>
        /// Fills the rectangle with hbr; a stock brush from GetStockObjectCE may be used here
        /// without being deleted afterwards.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "FillRect", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int FillRectCE(IntPtr hDC, RECT lprc, IntPtr hbr);

        /// <summary>
        /// Either name may be null to leave it out of the match; the result is zero when no window
        /// matches.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "FindWindow", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr FindWindowCE(String className, String wndName);

        /// <summary>
        /// The active window of the calling thread, or zero.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "GetActiveWindow", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr GetActiveWindowCE();

        /// <summary>
        /// The window holding the mouse capture, or zero.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "GetCapture", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr GetCaptureCE();

        /// <summary>
        /// rect is filled in client coordinates, so left and top come back as zero.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "GetClientRect", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool GetClientRectCE(IntPtr hWnd, ref RECT rect);

        /// <summary>
        /// A DC for the client area, to be released with ReleaseDCCE on the same window.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "GetDC", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr GetDCCE(IntPtr hwnd);

        /// <summary>
        /// Public, so callers outside Native can call it directly; the three counts come back
        /// through the ref parameters.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "GetDiskFreeSpaceEx", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool GetDiskFreeSpaceExCE(string directoryName, ref ulong freeBytesAvailable, ref ulong totalNumberOfBytes, ref ulong totalNumberOfFreeBytes);

        /// <summary>
        /// nIDDlgItem is the control's ID inside the dialog hDlg.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "GetDlgItem", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr GetDlgItemCE(IntPtr hDlg, Int32 nIDDlgItem);

        /// <summary>
        /// Called after GetFileVersionInfoSizeCE with a buffer of the size it reported;
        /// VerQueryValueCE then reads values out of that buffer.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "GetFileVersionInfo", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool GetFileVersionInfoCE(String filename, Int32 handle, Int32 len, IntPtr buffer);

        /// <summary>
        /// Returns the size of buffer needed for the version data, or zero when the file has none.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "GetFileVersionInfoSize", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 GetFileVersionInfoSizeCE(String filename, ref Int32 handle);

        /// <summary>
        /// The window with keyboard focus in the calling thread, or zero.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "GetFocus", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr GetFocusCE();

        /// <summary>
        /// The window the user is currently working with.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "GetForegroundWindow", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr GetForegroundWindowCE();

        /// <summary>
        /// pGestureInfo goes by reference and is filled for the gesture handle given.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "GetGestureInfo", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool GetGestureInfoCE(IntPtr hGestureInfo, ref GESTUREINFO pGestureInfo);

        /// <summary>
        /// Milliseconds since the last user input, as a signed value.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "GetIdleTime", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 GetIdleTimeCE();

        /// <summary>
        /// Keyboard status flags as one integer.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "GetKeyboardStatus", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 GetKeyboardStatusCE();

        /// <summary>
        /// Imported directly; MemoryMappedFile puts the value of Native.GetLastError into its
        /// failure messages.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "GetLastError", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern UInt32 GetLastErrorCE();

        /// <summary>
        /// The local time is filled into the SYSTEMTIME passed by reference.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "GetLocalTime", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool GetLocalTimeCE(ref SYSTEMTIME lpSystemTime);

        /// <summary>
        /// Waits for a message; a false result ends a message loop.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "GetMessage", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool GetMessageCE(out MSG lpMsg, IntPtr hWnd, uint wMsgFilterMin, uint wMsgFilterMax);

        /// <summary>
        /// A null name returns the module of the calling process.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "GetModuleHandle", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr GetModuleHandleCE(String mod);

        /// <summary>
        /// lpInfo is filled with the state of the queue, such as its size and message counts.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "GetMsgQueueInfo", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Boolean GetMsgQueueInfoCE(IntPtr hMsgQ, ref MsgQueueInfo lpInfo);

        /// <summary>
        /// This overload fills a raw byte buffer of cb bytes.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "GetObject", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int GetObjectCE(IntPtr hObj, int cb, byte[] objdata);

        /// <summary>
        /// This overload fills a BITMAP structure directly.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "GetObject", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int GetObjectCE(IntPtr hObj, int cb, ref BITMAP bm);

        /// <summary>
        /// lpsi goes by reference so the requested fields can be written back.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "GetScrollInfo", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Boolean GetScrollInfoCE(IntPtr hwnd, Int32 fnBar, ref SCROLLINFO lpsi);

        /// <summary>
        /// fnObject takes values such as those of Constants.StockObjects.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "GetStockObject", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr GetStockObjectCE(int fnObject);

        /// <summary>
        /// The SM enum is marshaled as its underlying integer.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "GetSystemMetrics", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int GetSystemMetricsCE(SM nIndex);

        /// <summary>
        /// PowerStatus is passed as its own type declares; dwLen gives its size, and fUpdate asks
        /// for current data rather than cached.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "GetSystemPowerStatusEx2", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool GetSystemPowerStatusEx2CE(PowerStatus pStatus, int dwLen, bool fUpdate);

        /// <summary>
        /// Fills the SYSTEMTIME with the current time in UTC.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "GetSystemTime", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool GetSystemTimeCE(ref SYSTEMTIME lpSystemTime);

        /// <summary>
        /// Milliseconds since start, as Int32: after 2^31 ms, about 24.8 days, the value turns
        /// negative, so differences rather than absolute values are safe to compare.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "GetTickCount", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 GetTickCountCE();

        /// <summary>
        /// Fills a raw buffer with the time zone data and returns the state as TimeZoneState.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "GetTimeZoneInformation", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern TimeZoneState GetTimeZoneInformationCE(byte[] tzice);

        /// <summary>
        /// rect is filled with the region still to be painted; bErase asks for the background to be
        /// erased first.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "GetUpdateRect", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool GetUpdateRectCE(IntPtr hWnd, ref RECT rect, bool bErase);

        /// <summary>
        /// The user's language ID as 16 bits.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "GetUserDefaultLangID", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern UInt16 GetUserDefaultLangIDCE();

        /// <summary>
        /// The user's UI language as 16 bits.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "GetUserDefaultUILanguage", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern UInt16 GetUserDefaultUILanguageCE();

        /// <summary>
        /// nCmd chooses which related window to return, such as a child or the next sibling.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "GetWindow", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr GetWindowCE(IntPtr hWnd, GW nCmd);

        /// <summary>
        /// A DC for the whole window, including the non-client area; released with ReleaseDCCE.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "GetWindowDC", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr GetWindowDCCE(IntPtr hwnd);

        /// <summary>
        /// The GWL enum selects which 32-bit window value to read.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "GetWindowLong", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 GetWindowLongCE(IntPtr hWnd, GWL nItem);

        /// <summary>
        /// This overload writes into a byte array, which must hold four 32-bit values, 16 bytes.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "GetWindowRect", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool GetWindowRectCE(IntPtr hWnd, byte[] rect);

        /// <summary>
        /// This overload fills a RECT in screen coordinates.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "GetWindowRect", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool GetWindowRectCE(IntPtr hWnd, ref RECT rect);

        /// <summary>
        /// sb must have room for maxCount characters; the result is the number of characters
        /// copied.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "GetWindowText", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int GetWindowTextCE(IntPtr hWnd, StringBuilder sb, int maxCount);

        /// <summary>
        /// Public, so it can be called directly; the memory figures come back through the out
        /// parameter.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "GlobalMemoryStatus", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern void GlobalMemoryStatusCE(out OSMemoryStatus msce);

        /// <summary>
        /// Private overload with the same entry point that fills a MEMORYSTATUS by reference.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "GlobalMemoryStatus", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern void GlobalMemoryStatusCE(ref MEMORYSTATUS lpBuffer);

        /// <summary>
        /// dwNumVertex and dwNumMesh must match the lengths of the arrays; dwMode picks the fill
        /// direction.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "GradientFill", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool GradientFillCE(IntPtr hdc, TRIVERTEX[] pVertex, uint dwNumVertex, GRADIENT_RECT[] pMesh, uint dwNumMesh, uint dwMode);

        /// <summary>
        /// Turns the display and input system off.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "GwesPowerOff", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern void GwesPowerOffCE();

        /// <summary>
        /// Hides the caret of hWnd without destroying it.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "HideCaret", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool HideCaretCE(IntPtr hWnd);

        /// <summary>
        /// rect goes by reference, so this overload always invalidates a given rectangle rather
        /// than the whole window.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "InvalidateRect", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool InvalidateRectCE(IntPtr hWnd, ref RECT rect, bool bErase);

        /// <summary>
        /// Codes from IOCtrl.CTL_CODE come as uint and need a cast to Int32; CTL_CODE(HAL, 1,
        /// BUFFERED, FILE_ANY_ACCESS) gives 0x01010004.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "KernelIoControl", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool KernelIoControlCE(Int32 dwIoControlCode, IntPtr lpInBuf, Int32 nInBufSize, byte[] lpOutBuf, Int32 nOutBufSize, ref Int32 lpBytesReturned);

        /// <summary>
        /// lpCursorName is an integer resource ID rather than a string.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "LoadCursor", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr LoadCursorCE(IntPtr hInstance, Int32 lpCursorName);

        /// <summary>
        /// Loads the library by name and returns its module handle, or zero on failure.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "LoadLibrary", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr LoadLibraryCE(String lpszLib);

        /// <summary>
        /// MemoryMappedFile maps its whole size from offset zero with FILE_MAP_ALL_ACCESS and
        /// treats a zero result as failure.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "MapViewOfFile", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr MapViewOfFileCE(IntPtr hFileMappingObject, UInt32 dwDesiredAccess, UInt32 dwFileOffsetHight, UInt32 dwFileOffsetLow, UInt32 dwNumberOfBytesToMap);

        /// <summary>
        /// Moves and sizes the window to X, Y, cx and cy.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "MoveWindow", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr MoveWindowCE(IntPtr hWnd, Int32 X, Int32 Y, Int32 cx, Int32 cy);

        /// <summary>
        /// Opens by name a mapping made by CreateFileMappingCE in this or another process.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "OpenFileMapping", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr OpenFileMappingCE(uint dwDesiredAccess, bool bInheritHandle, string lpName);

        /// <summary>
        /// wRemoveMsg decides whether the message found is taken off the queue; it returns at once
        /// whether or not a message is there.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "PeekMessage", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool PeekMessageCE(out MSG lpMsg, IntPtr hWnd, uint wMsgFilterMin, uint wMsgFilterMax, uint wRemoveMsg);

        /// <summary>
        /// Queues the message and returns without waiting for it to be handled.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "PostMessage", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr PostMessageCE(IntPtr hWnd, Int32 msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// CEDeviceMonitor reads with this form: the bytes come into lpBuffer, their count through
        /// lpNumberOfBytesRead, and dwTimeout of -1 waits without end.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "ReadMsgQueue", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Boolean ReadMsgQueueCE(IntPtr hMsgQ, Byte[] lpBuffer, Int32 cbBufferSize, ref Int32 lpNumberOfBytesRead, Int32 dwTimeout, ref Int32 pdwFlags);

        /// <summary>
        /// This overload reads the message straight into a POWER_BROADCAST structure.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "ReadMsgQueue", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool ReadMsgQueueCE(IntPtr hMsgQ, out POWER_BROADCAST BroadCast, UInt32 cbBufferSize, out UInt32 lpNumberOfBytesRead, UInt32 dwTimeout, out UInt32 pdwFlags);

        /// <summary>
        /// Asks the system to write the key's pending changes to storage.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "RegFlushKey", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 RegFlushKeyCE(IntPtr hKey);

        /// <summary>
        /// Registers the key combination under id for hWnd; UnregisterHotKeyCE later removes it by
        /// the same window and id.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "RegisterHotKey", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool RegisterHotKeyCE(IntPtr hWnd, Int32 id, UInt32 fsModifiers, UInt32 vk);

        /// <summary>
        /// The same string returns the same message number in every process, so separate programs
        /// can exchange that message.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "RegisterWindowMessage", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int RegisterWindowMessageCE(String lpMsg);

        /// <summary>
        /// Returns a DC from GetDCCE or GetWindowDCCE; it must be released on the window it came
        /// from.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "ReleaseDC", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Boolean ReleaseDCCE(IntPtr hwnd, IntPtr hdc);

        /// <summary>
        /// Removes a font loaded by AddFontResourceCE from the same path.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "RemoveFontResource", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int RemoveFontResourceCE(string fontSource);

        /// <summary>
        /// devclass is the 16 bytes of Guid.ToByteArray; the returned handle is kept per class by
        /// CEDeviceMonitor and later passed to StopDeviceNotificationsCE.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "RequestDeviceNotifications", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr RequestDeviceNotificationsCE(Byte[] devclass, IntPtr hMsgQ, Boolean fAll);

        /// <summary>
        /// Flags choose which power events are written into the queue hMsgQ.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "RequestPowerNotifications", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr RequestPowerNotificationsCE(IntPtr hMsgQ, UInt32 Flags);

        /// <summary>
        /// nWidth and nHeight set the size of the rounded corners.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "RoundRect", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool RoundRectCE(IntPtr hdc, int nLeftRect, int nTopRect, int nRightRect, int nBottomRect, int nWidth, int nHeight);

        /// <summary>
        /// pt goes by reference and is converted in place from screen to client coordinates.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "ScreenToClient", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool ScreenToClientCE(IntPtr hWnd, ref Point pt);

        /// <summary>
        /// IntPtr for both rectangles lets callers pass zero for none.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "ScrollWindowEx", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 ScrollWindowExCE(IntPtr hWnd, Int32 dx, Int32 dy, IntPtr prcScroll, IntPtr prcClip, IntPtr hrgnUpdate, IntPtr prcUpdate, uint flags);

        /// <summary>
        /// This overload passes a clip rectangle by reference and leaves the scroll rectangle out.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "ScrollWindowEx", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 ScrollWindowExCE(IntPtr hWnd, Int32 dx, Int32 dy, IntPtr prcScroll, ref RECT prcClip, IntPtr hrgnUpdate, IntPtr prcUpdate, uint flags);

        /// <summary>
        /// This overload passes both the scroll and the clip rectangle by reference.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "ScrollWindowEx", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 ScrollWindowExCE(IntPtr hWnd, Int32 dx, Int32 dy, ref RECT prcScroll, ref RECT prcClip, IntPtr hrgnUpdate, IntPtr prcUpdate, uint flags);

        /// <summary>
        /// Returns the object it replaces; that object is selected back before the DC is freed, so
        /// the new one can be deleted.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SelectObject", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr SelectObjectCE(IntPtr hDC, IntPtr hgdiobj);

        /// <summary>
        /// Waits until the window has handled the message; each SendMessage overload reaches this
        /// one function with different managed types for wParam and lParam.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SendMessage", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 SendMessageCE(IntPtr hWnd, Int32 msg, Int32 wParam, Int32 lParam);

        /// <summary>
        /// lParam as a pointer-sized value, for handles or addresses.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SendMessage", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 SendMessageCE(IntPtr hWnd, Int32 msg, Int32 wParam, IntPtr lParam);

        /// <summary>
        /// A string lParam is marshaled as a pointer to a UTF-16 copy of the text.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SendMessage", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 SendMessageCE(IntPtr hWnd, Int32 msg, Int32 wParam, String lParam);

        /// <summary>
        /// A byte array lParam is marshaled as a pointer to its data.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SendMessage", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 SendMessageCE(IntPtr hWnd, Int32 msg, Int32 wParam, byte[] lParam);

        /// <summary>
        /// lParam points to a RECT, and changes the window makes to it come back.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SendMessage", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 SendMessageCE(IntPtr hWnd, Int32 msg, Int32 wParam, ref RECT lParam);

        /// <summary>
        /// wParam as a pointer-sized value with an integer lParam.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SendMessage", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 SendMessageCE(IntPtr hWnd, Int32 msg, IntPtr wParam, Int32 lParam);

        /// <summary>
        /// Pointer-sized wParam with a UTF-16 string for lParam.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SendMessage", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 SendMessageCE(IntPtr hWnd, Int32 msg, IntPtr wParam, String lParam);

        /// <summary>
        /// Pointer-sized wParam with a byte buffer for lParam.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SendMessage", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 SendMessageCE(IntPtr hWnd, Int32 msg, IntPtr wParam, byte[] lParam);

        /// <summary>
        /// Overloads taking WM can be passed enum values without casting.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SendMessage", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 SendMessageCE(IntPtr hWnd, WM msg, Int32 wParam, Int32 lParam);

        /// <summary>
        /// WM message with pointer-sized wParam and lParam.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SendMessage", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 SendMessageCE(IntPtr hWnd, WM msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// WM message with a byte buffer as lParam.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SendMessage", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 SendMessageCE(IntPtr hWnd, WM msg, IntPtr wParam, byte[] lParam);

        /// <summary>
        /// COPYDATASTRUCT goes by reference, for passing a block of data to another window.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SendMessage", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 SendMessageCE(IntPtr hWnd, WM msg, IntPtr wParam, ref COPYDATASTRUCT lParam);

        /// <summary>
        /// WM message with a RECT by reference as lParam.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SendMessage", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 SendMessageCE(IntPtr hWnd, WM msg, IntPtr wParam, ref RECT lParam);

        /// <summary>
        /// The first parameter is the DC whose text background color is set; the previous color is
        /// returned.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SetBkColor", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int SetBkColorCE(IntPtr hgdiobj, Int32 crColor);

        /// <summary>
        /// iBkMode takes the values of Constants.BkMode, 1 for transparent and 2 for opaque.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SetBkMode", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int SetBkModeCE(IntPtr hDC, int iBkMode);

        /// <summary>
        /// Moves the caret of the calling thread, in client coordinates.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SetCaretPos", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SetCaretPosCE(Int32 x, Int32 y);

        /// <summary>
        /// Returns the previous cursor.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SetCursor", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr SetCursorCE(IntPtr hCursor);

        /// <summary>
        /// x and y are screen coordinates.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SetCursorPos", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SetCursorPosCE(int x, int y);

        /// <summary>
        /// Gives keyboard focus to hWnd.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SetFocus", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SetFocusCE(IntPtr hWnd);

        /// <summary>
        /// Brings hWnd to the front and activates it.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SetForegroundWindow", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SetForegroundWindowCE(IntPtr hWnd);

        /// <summary>
        /// Sets the clock from a SYSTEMTIME in local time.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SetLocalTime", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SetLocalTimeCE(SYSTEMTIME lpSystemTime);

        /// <summary>
        /// Makes hwParent the new parent of hWChild.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SetParent", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr SetParentCE(IntPtr hWChild, IntPtr hwParent);

        /// <summary>
        /// [In] marks lpsi as read only, so the call copies nothing back.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SetScrollInfo", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 SetScrollInfoCE(IntPtr hwnd, Int32 fnBar, [In] ref SCROLLINFO lpsi, Boolean fRedraw);

        /// <summary>
        /// Sets only the thumb position; bRedraw asks for the bar to be redrawn.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SetScrollPos", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 SetScrollPosCE(IntPtr hWnd, Int32 fnBar, Int32 nPos, bool bRedraw);

        /// <summary>
        /// psState names the target power state; StateFlags and Options go with it.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SetSystemPowerState", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 SetSystemPowerStateCE(Char[] psState, Int32 StateFlags, Int32 Options);

        /// <summary>
        /// Sets the clock from a SYSTEMTIME in UTC.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SetSystemTime", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SetSystemTimeCE(SYSTEMTIME lpSystemTime);

        /// <summary>
        /// The first parameter is the DC whose text color is set; the previous color is returned.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SetTextColor", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int SetTextColorCE(IntPtr hgdiobj, Int32 crColor);

        /// <summary>
        /// Integer form, for window values that fit in 32 bits.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SetWindowLong", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 SetWindowLongCE(IntPtr hWnd, GWL GetWindowLongParam, Int32 nValue);

        /// <summary>
        /// Pointer-sized form, for values such as procedure addresses; the previous value it
        /// returns is what CallWindowProcCE takes as pfn.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SetWindowLong", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr SetWindowLongCE(IntPtr hWnd, GWL GetWindowLongParam, IntPtr nValue);

        /// <summary>
        /// pos is the window to insert after, from the HWND enum; uFlags from SWP chooses which of
        /// position, size and order change.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SetWindowPos", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int SetWindowPosCE(IntPtr hWnd, HWND pos, int X, int Y, int cx, int cy, SWP uFlags);

        /// <summary>
        /// Replaces the title or the control text of hWnd.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SetWindowText", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SetWindowTextCE(IntPtr hWnd, String text);

        /// <summary>
        /// Shows the caret again after HideCaretCE.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "ShowCaret", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool ShowCaretCE(IntPtr hWnd);

        /// <summary>
        /// Raises or lowers the display count of the cursor and returns the new count.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "ShowCursor", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int ShowCursorCE(bool bShow);

        /// <summary>
        /// nCmdShow as an integer, such as Constants.SW_HIDE or Constants.SW_SHOW.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "ShowWindow", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool ShowWindowCE(IntPtr hWnd, Int32 nCmdShow);

        /// <summary>
        /// The same call, typed with the SW enum.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "ShowWindow", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool ShowWindowCE(IntPtr hWnd, SW nCmdShow);

        /// <summary>
        /// dwFlag decides whether the input panel is shown or hidden.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SipShowIM", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SipShowIMCE(uint dwFlag);

        /// <summary>
        /// Suspends the calling thread for dwMilliseconds.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "Sleep", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern void SleepCE(Int32 dwMilliseconds);

        /// <summary>
        /// Ends a request made by RequestDeviceNotificationsCE, by the handle that call returned.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "StopDeviceNotifications", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool StopDeviceNotificationsCE(IntPtr h);

        /// <summary>
        /// Takes the handle returned by RequestPowerNotificationsCE.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "StopPowerNotifications", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool StopPowerNotificationsCE(IntPtr hMsgQ);

        /// <summary>
        /// Like BitBltCE, but scales the source size to the destination size.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "StretchBlt", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool StretchBltCE(IntPtr hdcDest, int nXDest, int nYDest, int nWidthDest, int nHeightDest, IntPtr hdcSrc, int nXSrc, int nYSrc, int nWidthSrc, int nHeightSrc, uint dwRop);

        /// <summary>
        /// This overload passes pvParam as a string.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SystemParametersInfo", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SystemParametersInfoCE(UInt32 uiAction, UInt32 uiParam, String pvParam, UInt32 fWinIni);

        /// <summary>
        /// This overload reads an integer back through pvParam.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SystemParametersInfo", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SystemParametersInfoCE(UInt32 uiAction, UInt32 uiParam, out Int32 pvParam, UInt32 fWinIni);

        /// <summary>
        /// This overload passes an integer value in pvParam.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SystemParametersInfo", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SystemParametersInfoCE(uint uiAction, uint uiParam, Int32 pvParam, uint fWinIni);

        /// <summary>
        /// This overload reads a string back through pvParam.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SystemParametersInfo", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SystemParametersInfoCE(uint uiAction, uint uiParam, out String pvParam, uint fWinIni);

        /// <summary>
        /// Runs the touch screen calibration.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "TouchCalibrate", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool TouchCalibrateCE();

        /// <summary>
        /// Turns key messages into character messages before DispatchMessageCE.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "TranslateMessage", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool TranslateMessageCE(out MSG lpMsg);

        /// <summary>
        /// Unmaps a view from MapViewOfFileCE; MemoryMappedFile does this before it closes the
        /// mapping handle.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "UnmapViewOfFile", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int UnmapViewOfFileCE(IntPtr lpBaseAddress);

        /// <summary>
        /// Removes the hot key registered by RegisterHotKeyCE for this window and id.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "UnregisterHotKey", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool UnregisterHotKeyCE(IntPtr hWnd, Int32 id);

        /// <summary>
        /// Paints the window at once when part of it is invalid.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "UpdateWindow", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool UpdateWindowCE(IntPtr hWnd);

        /// <summary>
        /// Reads a value from the buffer filled by GetFileVersionInfoCE: blockbuffer comes back
        /// pointing into that buffer and len gives its size.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "VerQueryValue", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool VerQueryValueCE(IntPtr buffer, String subblock, ref IntPtr blockbuffer, ref Int32 len);

        /// <summary>
        /// The Point is in screen coordinates.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "WindowFromPoint", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr WindowFromPointCE(Point p);

        /// <summary>
        /// Writes cbDataSize bytes; a reader of the queue receives them as one message.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "WriteMsgQueue", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Boolean WriteMsgQueueCE(IntPtr hMsgQ, Byte[] lpBuffer, Int32 cbDataSize, Int32 dwTimeout, Int32 dwFlags);

        /// <summary>
        /// Compares count bytes at two raw pointers; it needs an unsafe context.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "memcmp", CharSet = CharSet.Unicode, SetLastError = true)]
        private unsafe static extern Int32 memcmpCE(void* ptr1, void* ptr2, Int32 count);

        /// <summary>
        /// Copies count bytes between raw pointers.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "memcpy", CharSet = CharSet.Unicode, SetLastError = true)]
        private unsafe static extern bool memcpyCE(void* dest, void* src, Int32 count);

        /// <summary>
        /// Fills count bytes at dest with the low byte of c.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "memset", CharSet = CharSet.Unicode, SetLastError = true)]
        private unsafe static extern bool memsetCE(void* dest, Int32 c, Int32 count);

        /// <summary>
        /// The sound name goes as a byte array; fuSound sets how it plays.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "sndPlaySound", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool sndPlaySoundCE(byte[] lpszSoundName, uint fuSound);
    }
}
