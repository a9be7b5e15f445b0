// Desktop Windows entry points behind the Native wrappers, taken when UsingWinCE is not set.
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;

namespace SelreFen.OS
{
    public static partial class Native
    {
        /// <summary>
        /// Every import here sets CharSet.Unicode and SetLastError. Strings are marshaled as
        /// UTF-16, and names with A and W forms bind to the W export. The runtime saves the
        /// thread's error code after each call for Marshal.GetLastWin32Error. AddFontResource
        /// returns how many fonts it added, and zero on failure.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "AddFontResource", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int AddFontResourceWin(string fontSource);

        /// <summary>
        /// Fills ps and returns the paint DC. It must be paired with EndPaintWin using the same
        /// PAINTSTRUCT, which also validates the update region.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "BeginPaint", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr BeginPaintWin(IntPtr hwnd, ref PAINTSTRUCT ps);

        /// <summary>
        /// dwRop picks the raster operation. Source and destination share one width and height,
        /// unlike StretchBltWin.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "BitBlt", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool BitBltWin(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, uint dwRop);

        /// <summary>
        /// The CallWindowProc overloads differ only in how the message and parameters are typed.
        /// Each hands a message to a saved window procedure, such as the one replaced through
        /// SetWindowLongWin.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "CallWindowProc", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr CallWindowProcWin(IntPtr pfn, IntPtr hWnd, Int32 msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "CallWindowProc", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr CallWindowProcWin(IntPtr pfn, IntPtr hWnd, WM msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "CallWindowProc", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int CallWindowProcWin(IntPtr lpPrevWndFunc, IntPtr hwnd, uint msg, uint wParam, int lParam);

        /// <summary>
        /// System.Drawing.Point is two ints, the same layout as a POINT, so it can be passed by
        /// value. The point is in the parent's client coordinates, and the parent itself comes back
        /// when no child covers it.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "ChildWindowFromPoint", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr ChildWindowFromPointWin(IntPtr hWndParent, Point p);

        /// <summary>
        /// pt is rewritten in place from client to screen coordinates.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "ClientToScreen", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool ClientToScreenWin(IntPtr hWnd, ref Point pt);

        /// <summary>
        /// Confines the mouse to lpRect, given in screen coordinates, until the clip is changed
        /// again.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "ClipCursor", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool ClipCursorWin(ref RECT lpRect);

        /// <summary>
        /// Closes kernel handles, such as those from CreateFileWin, CreateFileMappingWin and
        /// OpenFileMappingWin. GDI objects and DCs go through DeleteObjectWin, DeleteDCWin or
        /// ReleaseDCWin instead.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "CloseHandle", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool CloseHandleWin(IntPtr hObject);

        /// <summary>
        /// hBitmap is typed as an int, so a caller passes 0 for a solid caret. The caret stays
        /// hidden until ShowCaretWin.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "CreateCaret", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool CreateCaretWin(IntPtr hWnd, Int32 hBitmap, Int32 nWidth, Int32 nHeight);

        /// <summary>
        /// The bitmap takes the format of hDC. A memory DC fresh from CreateCompatibleDCWin would
        /// give a monochrome bitmap. Free the bitmap with DeleteObjectWin once it is no longer
        /// selected.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "CreateCompatibleBitmap", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr CreateCompatibleBitmapWin(IntPtr hDC, int nWidth, int nHeight);

        /// <summary>
        /// Off-screen drawing runs in order: create the memory DC here, select a bitmap into it,
        /// draw, BitBltWin to the screen, then restore the old object and delete both.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "CreateCompatibleDC", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr CreateCompatibleDCWin(IntPtr hDC);

        [DllImport("gdi32.dll", EntryPoint = "CreateDC", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr CreateDCWin(String lpszDriver, String lpszDevice, String lpszOutput, ref DEVMODE devMode);

        /// <summary>
        /// The size is split into two 32-bit halves. A 5 GB mapping (0x1_4000_0000 bytes) passes 1
        /// as the high part and 0x4000_0000 as the low. A named mapping can later be opened with
        /// OpenFileMappingWin.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "CreateFileMapping", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr CreateFileMappingWin(IntPtr hFile, IntPtr lpAttributes, uint flProtect, uint dwMaximumSizeHigh, uint dwMaximumSizeLow, string lpName);

        /// <summary>
        /// Security attributes and template are typed as plain ints, so callers pass 0 for both.
        /// Failure returns INVALID_HANDLE_VALUE, which is -1, not zero.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "CreateFile", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr CreateFileWin(String lpFileName, UInt32 dwDesiredAccess, UInt32 dwShareMode, Int32 lpSecurityAttributes, UInt32 dwCreationDisposition, UInt32 dwFlagsAndAttributes, Int32 hTemplateFile);

        /// <summary>
        /// crColor is a COLORREF laid out as 0x00BBGGRR, so pure red is 0x000000FF.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "CreatePen", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr CreatePenWin(int fnPenStyle, int nWidth, uint crColor);

        /// <summary>
        /// The COLORREF layout is the same as in CreatePenWin, but typed as a signed int. Free the
        /// brush with DeleteObjectWin.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "CreateSolidBrush", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr CreateSolidBrushWin(int crColor);

        /// <summary>
        /// Returns zero on failure. lpParam reaches the new window's WM_CREATE through
        /// CREATESTRUCT.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "CreateWindowEx", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr CreateWindowExWin(Int32 dwExStyle, String lpClassName, String lpWindowName, Int32 dwStyle, Int32 x, Int32 y, Int32 nWidth, Int32 nHeight, IntPtr hWndParent, IntPtr hMenu, IntPtr hInstance, IntPtr lpParam);

        [DllImport("user32.dll", EntryPoint = "DefWindowProc", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int DefWindowProcWin(IntPtr hwnd, uint msg, uint wParam, int lParam);

        /// <summary>
        /// This is for DCs from CreateCompatibleDCWin or CreateDCWin. DCs from GetDCWin or
        /// GetWindowDCWin go back through ReleaseDCWin instead.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "DeleteDC", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool DeleteDCWin(IntPtr hDC);

        /// <summary>
        /// Fails while the object is still selected into a DC, so the previous object from
        /// SelectObjectWin must be selected back first.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "DeleteObject", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool DeleteObjectWin(IntPtr hgdiobj);

        [DllImport("user32.dll", EntryPoint = "DestroyCaret", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool DestroyCaretWin();

        /// <summary>
        /// Declared to return a pointer. A nonzero value means the window and its children were
        /// destroyed.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "DestroyWindow", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr DestroyWindowWin(IntPtr hWnd);

        /// <summary>
        /// Hands the message to the target window procedure. It usually follows TranslateMessageWin
        /// in a loop driven by GetMessageWin or PeekMessageWin.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "DispatchMessage", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool DispatchMessageWin(ref MSG lpMsg);

        /// <summary>
        /// An nCount of -1 makes the text run to its terminating null. wFormat holds the DT flags,
        /// and lpRect can be changed in place, for example when only measuring.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "DrawText", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int DrawTextWin(IntPtr hdc, String lpStr, Int32 nCount, ref RECT lpRect, int wFormat);

        [DllImport("user32.dll", EntryPoint = "EnableWindow", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool EnableWindowWin(IntPtr hWnd, bool bEnable);

        [DllImport("user32.dll", EntryPoint = "EndPaint", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Boolean EndPaintWin(IntPtr hwnd, ref PAINTSTRUCT ps);

        /// <summary>
        /// The right and bottom edges of the rectangle are left out of the fill.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "FillRect", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int FillRectWin(IntPtr hDC, RECT lprc, IntPtr hbr);

        /// <summary>
        /// A null class name or window name matches any value, so either one can be left open.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "FindWindow", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr FindWindowWin(String className, String wndName);

        /// <summary>
        /// Gives the active window of the calling thread's queue, unlike GetForegroundWindowWin,
        /// which is system-wide.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetActiveWindow", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr GetActiveWindowWin();

        /// <summary>
        /// Results are client coordinates, so left and top come back as 0, and right and bottom
        /// give width and height.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetClientRect", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool GetClientRectWin(IntPtr hWnd, ref RECT rect);

        /// <summary>
        /// Each DC from here must be handed back with ReleaseDCWin. An hwnd of zero gives a DC for
        /// the whole screen.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetDC", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr GetDCWin(IntPtr hwnd);

        [DllImport("user32.dll", EntryPoint = "GetDlgItem", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr GetDlgItemWin(IntPtr hDlg, Int32 nIDDlgItem);

        /// <summary>
        /// First step of reading version data. Returns the byte count the buffer needs, or zero
        /// when the file has no version resource.
        /// </summary>
        [DllImport("version.dll", EntryPoint = "GetFileVersionInfoSize", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 GetFileVersionInfoSizeWin(String filename, ref Int32 handle);

        /// <summary>
        /// Second step. buffer must be unmanaged memory of at least len bytes, the size from
        /// GetFileVersionInfoSizeWin.
        /// </summary>
        [DllImport("version.dll", EntryPoint = "GetFileVersionInfo", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool GetFileVersionInfoWin(String filename, Int32 handle, Int32 len, IntPtr buffer);

        [DllImport("user32.dll", EntryPoint = "GetFocus", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr GetFocusWin();

        [DllImport("user32.dll", EntryPoint = "GetForegroundWindow", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr GetForegroundWindowWin();

        /// <summary>
        /// hGestureInfo comes from the lParam of a WM_GESTURE message. pGestureInfo needs its
        /// cbSize set before the call.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetGestureInfo", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool GetGestureInfoWin(IntPtr hGestureInfo, ref GESTUREINFO pGestureInfo);

        [DllImport("user32.dll", EntryPoint = "GetKeyboardStatus", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 GetKeyboardStatusWin();

        [DllImport("kernel32.dll", EntryPoint = "GetLastError", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern UInt32 GetLastErrorWin();

        /// <summary>
        /// Fills lpSystemTime with local time, while GetSystemTimeWin gives UTC.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetLocalTime", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool GetLocalTimeWin(ref SYSTEMTIME lpSystemTime);

        /// <summary>
        /// Blocks until a message arrives. It returns false once WM_QUIT is retrieved, ending the
        /// loop. Filter bounds of zero and zero accept every message.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetMessage", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool GetMessageWin(out MSG lpMsg, IntPtr hWnd, uint wMsgFilterMin, uint wMsgFilterMax);

        /// <summary>
        /// A null module name gives the handle of the program's own executable, which serves as
        /// hInstance for CreateWindowExWin.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetModuleHandle", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr GetModuleHandleWin(String mod);

        /// <summary>
        /// The byte array overload takes cb raw bytes. The BITMAP overload fills the struct, and
        /// for it cb is the struct's marshaled size.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "GetObject", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int GetObjectWin(IntPtr hObj, int cb, byte[] objdata);

        [DllImport("gdi32.dll", EntryPoint = "GetObject", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int GetObjectWin(IntPtr hObj, int cb, ref BITMAP bm);

        /// <summary>
        /// lpsi.cbSize and lpsi.fMask must be set before the call. Only the members named in fMask
        /// are filled.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetScrollInfo", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Boolean GetScrollInfoWin(IntPtr hwnd, Int32 fnBar, ref SCROLLINFO lpsi);

        /// <summary>
        /// Stock objects belong to the system and need no DeleteObjectWin.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "GetStockObject", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr GetStockObjectWin(int fnObject);

        [DllImport("user32.dll", EntryPoint = "GetSystemMetrics", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int GetSystemMetricsWin(SM nIndex);

        [DllImport("kernel32.dll", EntryPoint = "GetSystemTime", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool GetSystemTimeWin(ref SYSTEMTIME lpSystemTime);

        /// <summary>
        /// Counts milliseconds since start, read as a signed int. After 2^31 ms, about 24.9 days,
        /// the value turns negative. The 32-bit count wraps to zero after about 49.7 days, so
        /// subtract readings in unchecked arithmetic rather than comparing them.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetTickCount", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 GetTickCountWin();

        /// <summary>
        /// The DWORD result is read as TimeZoneState. tzice receives the TIME_ZONE_INFORMATION
        /// bytes, so it must be at least that large.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetTimeZoneInformation", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern TimeZoneState GetTimeZoneInformationWin(byte[] tzice);

        /// <summary>
        /// Returns false when the update region is empty. A bErase of true sends WM_ERASEBKGND
        /// first.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetUpdateRect", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool GetUpdateRectWin(IntPtr hWnd, ref RECT rect, bool bErase);

        /// <summary>
        /// In the LANGID, the low 10 bits give the primary language and the high 6 bits the
        /// sublanguage. GetUserDefaultUILanguageWin gives the interface language, which may differ.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetUserDefaultLangID", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern UInt16 GetUserDefaultLangIDWin();

        [DllImport("kernel32.dll", EntryPoint = "GetUserDefaultUILanguage", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern UInt16 GetUserDefaultUILanguageWin();

        /// <summary>
        /// Unlike GetDCWin, this DC covers the whole window, including title bar and borders. It is
        /// released with ReleaseDCWin as well.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowDC", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr GetWindowDCWin(IntPtr hwnd);

        [DllImport("user32.dll", EntryPoint = "GetWindowLong", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 GetWindowLongWin(IntPtr hWnd, GWL nItem);

        /// <summary>
        /// The byte array overload expects 16 bytes, filled with left, top, right and bottom as
        /// four ints in screen coordinates.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowRect", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool GetWindowRectWin(IntPtr hWnd, byte[] rect);

        [DllImport("user32.dll", EntryPoint = "GetWindowRect", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool GetWindowRectWin(IntPtr hWnd, ref RECT rect);

        /// <summary>
        /// sb needs a capacity of at least maxCount characters, including the terminating null.
        /// Returns the length copied, which is zero for no text or on failure.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowText", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int GetWindowTextWin(IntPtr hWnd, StringBuilder sb, int maxCount);

        [DllImport("user32.dll", EntryPoint = "GetWindow", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr GetWindowWin(IntPtr hWnd, GW nCmd);

        [DllImport("kernel32.dll", EntryPoint = "GlobalMemoryStatus", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern void GlobalMemoryStatusWin(out OSMemoryStatus msce);

        [DllImport("kernel32.dll", EntryPoint = "GlobalMemoryStatus", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern void GlobalMemoryStatusWin(ref MEMORYSTATUS lpBuffer);

        /// <summary>
        /// pVertex holds corner colors, and pMesh pairs vertex indices. The two counts are the
        /// array lengths, and dwMode picks a horizontal or vertical fill.
        /// </summary>
        [DllImport("msimg32.dll", EntryPoint = "GradientFill", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool GradientFillWin(IntPtr hdc, TRIVERTEX[] pVertex, uint dwNumVertex, GRADIENT_RECT[] pMesh, uint dwNumMesh, uint dwMode);

        /// <summary>
        /// Hiding is counted: each HideCaretWin needs a matching ShowCaretWin before the caret
        /// appears again.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "HideCaret", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool HideCaretWin(IntPtr hWnd);

        /// <summary>
        /// Adds the rectangle to the update region. Painting follows later on WM_PAINT, or at once
        /// through UpdateWindowWin.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "InvalidateRect", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool InvalidateRectWin(IntPtr hWnd, ref RECT rect, bool bErase);

        /// <summary>
        /// lpCursorName is a numeric id, so an hInstance of zero loads a system cursor such as the
        /// arrow.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "LoadCursor", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr LoadCursorWin(IntPtr hInstance, Int32 lpCursorName);

        /// <summary>
        /// The offset is split into halves like the size in CreateFileMappingWin, and it must be a
        /// multiple of the allocation granularity. Mapping zero bytes maps to the end. The view
        /// lasts until UnmapViewOfFileWin.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "MapViewOfFile", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr MapViewOfFileWin(IntPtr hFileMappingObject, UInt32 dwDesiredAccess, UInt32 dwFileOffsetHight, UInt32 dwFileOffsetLow, UInt32 dwNumberOfBytesToMap);

        [DllImport("user32.dll", EntryPoint = "MoveWindow", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr MoveWindowWin(IntPtr hWnd, Int32 X, Int32 Y, Int32 cx, Int32 cy);

        /// <summary>
        /// Opens a mapping that CreateFileMappingWin made under the same name. Returns zero when
        /// none exists.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "OpenFileMapping", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr OpenFileMappingWin(uint dwDesiredAccess, bool bInheritHandle, string lpName);

        /// <summary>
        /// Returns at once, and false when no message waits. wRemoveMsg decides whether the message
        /// is taken off the queue.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "PeekMessage", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool PeekMessageWin(out MSG lpMsg, IntPtr hWnd, uint wMsgFilterMin, uint wMsgFilterMax, uint wRemoveMsg);

        /// <summary>
        /// Queues the message and returns without waiting. Pointers in wParam or lParam must stay
        /// valid until the receiver handles them.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "PostMessage", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr PostMessageWin(IntPtr hWnd, Int32 msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Returns a Win32 error code, zero on success, instead of setting the last error.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "RegFlushKey", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 RegFlushKeyWin(IntPtr hKey);

        /// <summary>
        /// The id must be unique per window, and pressing the keys posts WM_HOTKEY to hWnd. The
        /// call fails when another owner already holds the combination.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "RegisterHotKey", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool RegisterHotKeyWin(IntPtr hWnd, Int32 id, UInt32 fsModifiers, UInt32 vk);

        /// <summary>
        /// The same string gives the same message number in every process, between 0xC000 and
        /// 0xFFFF. Returns zero on failure.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "RegisterWindowMessage", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int RegisterWindowMessageWin(String lpMsg);

        [DllImport("user32.dll", EntryPoint = "ReleaseDC", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Boolean ReleaseDCWin(IntPtr hwnd, IntPtr hdc);

        /// <summary>
        /// fontSource must match the name given to AddFontResourceWin. Adds are counted, so each
        /// one needs its own removal.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "RemoveFontResource", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int RemoveFontResourceWin(string fontSource);

        /// <summary>
        /// nWidth and nHeight size the ellipse that rounds each corner. The shape is drawn with the
        /// pen and brush selected into hdc.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "RoundRect", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool RoundRectWin(IntPtr hdc, int nLeftRect, int nTopRect, int nRightRect, int nBottomRect, int nWidth, int nHeight);

        [DllImport("user32.dll", EntryPoint = "ScreenToClient", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool ScreenToClientWin(IntPtr hWnd, ref Point pt);

        /// <summary>
        /// The ScrollWindowEx overloads let the scroll and clip rectangles be passed as a RECT or
        /// left as IntPtr.Zero, which means the whole client area.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "ScrollWindowEx", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 ScrollWindowExWin(IntPtr hWnd, Int32 dx, Int32 dy, IntPtr prcScroll, IntPtr prcClip, IntPtr hrgnUpdate, IntPtr prcUpdate, uint flags);

        [DllImport("user32.dll", EntryPoint = "ScrollWindowEx", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 ScrollWindowExWin(IntPtr hWnd, Int32 dx, Int32 dy, IntPtr prcScroll, ref RECT prcClip, IntPtr hrgnUpdate, IntPtr prcUpdate, uint flags);

        [DllImport("user32.dll", EntryPoint = "ScrollWindowEx", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 ScrollWindowExWin(IntPtr hWnd, Int32 dx, Int32 dy, ref RECT prcScroll, ref RECT prcClip, IntPtr hrgnUpdate, IntPtr prcUpdate, uint flags);

        /// <summary>
        /// Returns the previously selected object. It must be selected back before the new object
        /// is deleted or the DC freed.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "SelectObject", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr SelectObjectWin(IntPtr hDC, IntPtr hgdiobj);

        /// <summary>
        /// SendMessage waits for the target procedure to return. The overloads only change how
        /// wParam and lParam are marshaled.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 SendMessageWin(IntPtr hWnd, Int32 msg, Int32 wParam, Int32 lParam);

        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 SendMessageWin(IntPtr hWnd, Int32 msg, Int32 wParam, IntPtr lParam);

        /// <summary>
        /// A string lParam goes out as a pointer to a null-terminated UTF-16 copy, valid only
        /// during the call.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 SendMessageWin(IntPtr hWnd, Int32 msg, Int32 wParam, String lParam);

        /// <summary>
        /// A byte array is passed as a pointer to its first element, so the receiver can fill it.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 SendMessageWin(IntPtr hWnd, Int32 msg, Int32 wParam, byte[] lParam);

        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 SendMessageWin(IntPtr hWnd, Int32 msg, Int32 wParam, ref RECT lParam);

        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 SendMessageWin(IntPtr hWnd, Int32 msg, IntPtr wParam, Int32 lParam);

        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 SendMessageWin(IntPtr hWnd, Int32 msg, IntPtr wParam, String lParam);

        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 SendMessageWin(IntPtr hWnd, Int32 msg, IntPtr wParam, byte[] lParam);

        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 SendMessageWin(IntPtr hWnd, WM msg, Int32 wParam, Int32 lParam);

        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 SendMessageWin(IntPtr hWnd, WM msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 SendMessageWin(IntPtr hWnd, WM msg, IntPtr wParam, byte[] lParam);

        /// <summary>
        /// Used for WM_COPYDATA. The struct and the data it points to must stay valid for the whole
        /// call.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 SendMessageWin(IntPtr hWnd, WM msg, IntPtr wParam, ref COPYDATASTRUCT lParam);

        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 SendMessageWin(IntPtr hWnd, WM msg, IntPtr wParam, ref RECT lParam);

        /// <summary>
        /// hgdiobj is the DC here. Returns the previous background color.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "SetBkColor", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int SetBkColorWin(IntPtr hgdiobj, Int32 crColor);

        /// <summary>
        /// iBkMode chooses a transparent or opaque background behind text and hatched lines.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "SetBkMode", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int SetBkModeWin(IntPtr hDC, int iBkMode);

        [DllImport("user32.dll", EntryPoint = "SetCaretPos", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SetCaretPosWin(Int32 x, Int32 y);

        /// <summary>
        /// Takes screen coordinates, and the result stays within any ClipCursorWin rectangle.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetCursorPos", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SetCursorPosWin(int x, int y);

        /// <summary>
        /// Returns the previous cursor. A zero handle removes the cursor.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetCursor", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr SetCursorWin(IntPtr hCursor);

        [DllImport("user32.dll", EntryPoint = "SetFocus", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SetFocusWin(IntPtr hWnd);

        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SetForegroundWindowWin(IntPtr hWnd);

        /// <summary>
        /// Changing the clock needs the system-time privilege. This takes local time, whereas
        /// SetSystemTimeWin takes UTC.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "SetLocalTime", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SetLocalTimeWin(SYSTEMTIME lpSystemTime);

        [DllImport("user32.dll", EntryPoint = "SetParent", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr SetParentWin(IntPtr hWChild, IntPtr hwParent);

        /// <summary>
        /// [In] marshals the struct to native code only. Set cbSize and fMask first. Returns the
        /// new scroll position.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetScrollInfo", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 SetScrollInfoWin(IntPtr hwnd, Int32 fnBar, [In] ref SCROLLINFO lpsi, Boolean fRedraw);

        [DllImport("user32.dll", EntryPoint = "SetScrollPos", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 SetScrollPosWin(IntPtr hWnd, Int32 fnBar, Int32 nPos, bool bRedraw);

        [DllImport("kernel32.dll", EntryPoint = "SetSystemPowerState", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 SetSystemPowerStateWin(Char[] psState, Int32 StateFlags, Int32 Options);

        [DllImport("kernel32.dll", EntryPoint = "SetSystemTime", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SetSystemTimeWin(SYSTEMTIME lpSystemTime);

        [DllImport("gdi32.dll", EntryPoint = "SetTextColor", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int SetTextColorWin(IntPtr hgdiobj, Int32 crColor);

        /// <summary>
        /// The pointer overload stores pointers, such as a new window procedure. Its returned old
        /// value is later passed to CallWindowProcWin.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowLong", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 SetWindowLongWin(IntPtr hWnd, GWL GetWindowLongParam, Int32 nValue);

        [DllImport("user32.dll", EntryPoint = "SetWindowLong", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr SetWindowLongWin(IntPtr hWnd, GWL GetWindowLongParam, IntPtr nValue);

        /// <summary>
        /// pos is the window to insert after in z-order. Flags in uFlags can make the call ignore
        /// position, size or z-order.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowPos", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int SetWindowPosWin(IntPtr hWnd, HWND pos, int X, int Y, int cx, int cy, SWP uFlags);

        [DllImport("user32.dll", EntryPoint = "SetWindowText", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SetWindowTextWin(IntPtr hWnd, String text);

        [DllImport("user32.dll", EntryPoint = "ShowCaret", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool ShowCaretWin(IntPtr hWnd);

        /// <summary>
        /// Works as a display counter: the cursor shows while the count is zero or more. Returns
        /// the new count.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "ShowCursor", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int ShowCursorWin(bool bShow);

        /// <summary>
        /// The show command is passed as a raw int or as SW. Returns whether the window was visible
        /// before.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "ShowWindow", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool ShowWindowWin(IntPtr hWnd, Int32 nCmdShow);

        [DllImport("user32.dll", EntryPoint = "ShowWindow", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool ShowWindowWin(IntPtr hWnd, SW nCmdShow);

        [DllImport("kernel32.dll", EntryPoint = "Sleep", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern void SleepWin(Int32 dwMilliseconds);

        /// <summary>
        /// Scales the source rectangle to the destination size. A sign that differs between source
        /// and destination width or height mirrors the image.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "StretchBlt", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool StretchBltWin(IntPtr hdcDest, int nXDest, int nYDest, int nWidthDest, int nHeightDest, IntPtr hdcSrc, int nXSrc, int nYSrc, int nWidthSrc, int nHeightSrc, uint dwRop);

        /// <summary>
        /// The overloads cover the different kinds of pvParam. fWinIni decides whether a change is
        /// saved to the profile and broadcast.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SystemParametersInfo", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SystemParametersInfoWin(UInt32 uiAction, UInt32 uiParam, String pvParam, UInt32 fWinIni);

        [DllImport("user32.dll", EntryPoint = "SystemParametersInfo", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SystemParametersInfoWin(UInt32 uiAction, UInt32 uiParam, out Int32 pvParam, UInt32 fWinIni);

        [DllImport("user32.dll", EntryPoint = "SystemParametersInfo", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SystemParametersInfoWin(uint uiAction, uint uiParam, Int32 pvParam, uint fWinIni);

        [DllImport("user32.dll", EntryPoint = "SystemParametersInfo", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SystemParametersInfoWin(uint uiAction, uint uiParam, out String pvParam, uint fWinIni);

        /// <summary>
        /// Turns key messages into character messages on the queue, so call it before
        /// DispatchMessageWin.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "TranslateMessage", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool TranslateMessageWin(out MSG lpMsg);

        /// <summary>
        /// lpBaseAddress must be the exact address returned by MapViewOfFileWin.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "UnmapViewOfFile", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int UnmapViewOfFileWin(IntPtr lpBaseAddress);

        [DllImport("user32.dll", EntryPoint = "UnregisterHotKey", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool UnregisterHotKeyWin(IntPtr hWnd, Int32 id);

        /// <summary>
        /// Sends WM_PAINT straight to the window procedure when the update region is not empty,
        /// bypassing the queue.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "UpdateWindow", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool UpdateWindowWin(IntPtr hWnd);

        /// <summary>
        /// Third step of the version read. blockbuffer is set to point inside buffer, so it is
        /// valid only while buffer lives, and len receives its size.
        /// </summary>
        [DllImport("version.dll", EntryPoint = "VerQueryValue", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool VerQueryValueWin(IntPtr buffer, String subblock, ref IntPtr blockbuffer, ref Int32 len);

        /// <summary>
        /// Takes screen coordinates and returns the window under the point.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "WindowFromPoint", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr WindowFromPointWin(Point p);

        /// <summary>
        /// CharSet does not convert a byte array, so the sound name must already be UTF-16 bytes
        /// ending in a null character. fuSound holds the SND flags.
        /// </summary>
        [DllImport("winmm.dll", EntryPoint = "sndPlaySound", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool sndPlaySoundWin(byte[] lpszSoundName, uint fuSound);
    }
}
