/*
 * Wraps native user-interface, kernel, storage and networking calls behind one static class so
 * callers need not know which platform they run on. Most public methods check UsingWinCE on every
 * call and forward their arguments unchanged to the matching CE or Win import, so changing that
 * flag redirects all later calls. The rest add logic on top of those imports: keystroke injection,
 * a memory report, USB store enumeration, a registry-backed busy-cursor switch, bit extraction
 * from addresses and gesture arguments, and adapter queries. The adapter queries call the native
 * function twice, first for the buffer size and then to fill it. Native handles and buffers are
 * released before each method returns.
 */
namespace SelreFen.OS
{
    using System;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using System.Diagnostics;
    using System.Text;
    using System.Collections.Generic;

    public static partial class Native
    {
        #region SystemMetrics
        /// <summary>
        /// Follows the dispatch pattern used by the wrappers below: the arguments pass straight
        /// through, and only the import that is called changes.
        /// </summary>
        public static int GetSystemMetrics(SM nIndex)
        {
            if (UsingWinCE) return GetSystemMetricsCE(nIndex); else return GetSystemMetricsWin(nIndex);
        }
        #endregion
       
        #region Keyboard

        #region SendString
        /// <summary>
        /// Send Keystrokes to current window (foreground) as Key Down
        /// </summary>
        /// <param name="Keys">Aha AB|Cd.,'1!2@</param>
        public static void SendKeyboardString(string Keys)
        {
            // IntPtr.Zero is passed as the target handle, and the native call receives that zero
            // handle unchanged.
            SendKeyboardString(Keys, KeyStateFlags.Down, IntPtr.Zero);
        }
        /// <summary>
        /// Send Keystrokes to current window (foreground) as the KeyStateFlags style of Down, Up, or Dead
        /// </summary>
        /// <param name="Keys">Aha AB|Cd.,'1!2@</param>
        public static void SendKeyboardString(string Keys, KeyStateFlags Flags)
        {
            // Same as the overload above, except the caller chooses the key state that is sent for
            // every character.
            SendKeyboardString(Keys, Flags, IntPtr.Zero);
        }
        
        /// <summary>
        /// Send Key strokes with KeyStateFlags style of Down, Up, Dead to the selected window's handle.
        /// </summary>
        /// <param name="Keys">Aha AB|Cd.,'1!2@</param>
        /// <param name="Flags">KeyStateFlags.Down, KeyStateFlags.Up, KeyStateFlags.Dead.  [KeyStateFlags is a Flags Enumeration.]</param>
        /// <param name="hWnd">Window Handle, or 0</param>
        public static void SendKeyboardString(string Keys, KeyStateFlags Flags, IntPtr hWnd)
        {
            // Builds parallel arrays with one entry per character. Each character becomes its
            // UTF-16 code unit and is paired with the caller's Flags. For example, "Ab" gives
            // chars {65, 98} and flags {Flags, Flags}.
            uint[] chars = new uint[Keys.Length];//tmp
            KeyStateFlags[] flags = new KeyStateFlags[Keys.Length];//tmp
            KeyStateFlags[] flagsReset = new KeyStateFlags[1] { KeyStateFlags.Dead };//tmp
            for (int i = 0; i < Keys.Length; i++)
            {
                flags[i] = Flags;
                chars[i] = Convert.ToUInt32(Keys[i]);
            }
            // The first post sends the whole string with virtual key 0, so the characters in the
            // buffers drive the input rather than a key code.
            PostKeybdMessage(hWnd,
                        0, //vk
                        Flags, //kstate
                        (uint)chars.Length, //ccchar->length
                        flags, // &kstate ->array
                        chars); //&char ->array
            // The second post sends a single Dead state with a count of 1, so only the first
            // element of chars is read here. Both posts use the same hWnd.
            PostKeybdMessage(hWnd,
                        0, //vk
                        flagsReset[0], //kstate
                        1, //ccchar->length
                        flagsReset, // &kstate ->array
                        chars); //&char ->array
        }
        #endregion

        #region Virtual

        /// <summary>
        /// Send Virtual KeyDown with key sound.
        /// </summary>
        /// <param name="VirtualKey">Virtual Key Code such as //VK_SPACE=0x20</param>
        public static void SendKeyboardKey(byte VirtualKey)
        {
            // Forwards with Silent set to true, so the three-argument overload adds
            // KEYEVENTF_SILENT to the event.
            SendKeyboardKey(VirtualKey, true);
        }
    
        /// <summary>
        /// Sends a silent key down of the given key to the system.
        /// </summary>
        /// <param name="key">The key to send.</param>
        /// <example>SendVirtualKey(Keys.F5);</example>
        public static void SendVirtualKey(Keys key)
        {
            // Casting Keys to byte keeps only the low 8 bits, so modifier bits such as Keys.Shift
            // are dropped. Keys.F5 (0x74) passes through unchanged. Only a key-down event is sent,
            // with no matching key-up.
            keybd_event((byte)key, 0, KEYEVENTF_SILENT, 0);
        }

        public static void SendKeyboardKey(byte VirtualKey, bool Silent)
        {
            // Passes KeyActionState.Press. Which events are actually sent depends on whether Press
            // carries the Down bit, the Up bit or both.
            SendKeyboardKey(VirtualKey, Silent, KeyActionState.Press);
        }
        public static void SendKeyboardKey(byte VirtualKey, bool Silent, KeyActionState State)
        {
            // Silent only decides whether KEYEVENTF_SILENT is ORed into each event's flags. The "|
            // 0" on the down event leaves the flags unchanged.
            int Flags = Silent ? KEYEVENTF_SILENT : 0;
            // The Down and Up bits are tested independently. When State has both, the down event
            // is always sent before the up event, which gives a complete key press.
            if ((State & KeyActionState.Down) > 0)
            {
                keybd_event(VirtualKey, 0, Flags | 0, 0);
            }
            // A State with neither bit set sends nothing and returns quietly.
            if ((State & KeyActionState.Up) > 0)
            {
                keybd_event(VirtualKey, 0, Flags | KEYEVENTF_KEYUP, 0);
            }
        }

        #endregion
        #endregion

        #region Memory

        public static void GlobalMemoryStatus(ref MEMORYSTATUS lpBuffer)
        {
            // The MEMORYSTATUS is filled in place through the ref parameter. Callers must set
            // dwLength first, as GetGlobalMemoryStatus does.
            if (UsingWinCE) GlobalMemoryStatusCE(ref lpBuffer); else GlobalMemoryStatusWin(ref lpBuffer);
        }

        public static string GetGlobalMemoryStatus()
        {
            MEMORYSTATUS m = new MEMORYSTATUS();
            // The native call reads dwLength to learn the size of the structure, so it is set from
            // the marshalled size before the call.
            m.dwLength = Marshal.SizeOf(typeof(MEMORYSTATUS));
            GlobalMemoryStatus(ref m);
            StringBuilder sb = new StringBuilder();
            // Produces seven labelled lines separated by Native.CRLF, with no separator after the
            // last one. The load is shown with a percent sign.
            sb.Append("Memory Load = ");
            sb.Append(m.dwMemoryLoad.ToString() + "%");
            sb.Append(Native.CRLF);
            sb.Append("Total RAM = ");
            // "#,##0" adds the current culture's group separators and no decimals. For example,
            // 1048576 becomes "1,048,576" under an en-US culture.
            sb.Append(m.dwTotalPhys.ToString("#,##0"));
            sb.Append(Native.CRLF);
            sb.Append("Avail RAM = ");
            sb.Append(m.dwAvailPhys.ToString("#,##0"));
            sb.Append(Native.CRLF);
            sb.Append("Total Page = ");
            sb.Append(m.dwTotalPageFile.ToString("#,##0"));
            sb.Append(Native.CRLF);
            sb.Append("Avail Page = ");
            sb.Append(m.dwAvailPageFile.ToString("#,##0"));
            sb.Append(Native.CRLF);
            sb.Append("Total Virt = ");
            sb.Append(m.dwTotalVirtual.ToString("#,##0"));
            sb.Append(Native.CRLF);
            sb.Append("Avail Virt = ");
            sb.Append(m.dwAvailVirtual.ToString("#,##0"));
            return sb.ToString();
        }
        #endregion

        #region Storage and USBDisk

        public static string GetFirstVolumeName(STOREINFO storeInfo)
        {
            // Stays String.Empty when the store cannot be opened or has no partition to enumerate.
            string sVolumeName = String.Empty;
            // Opens the store by device name, taken from a STOREINFO that a store enumeration has
            // already filled.
            IntPtr hStore = OpenStore(storeInfo.szDeviceName);
            if (hStore != INVALID_HANDLE_VALUE)
            {
                PARTINFO partInfo = new PARTINFO();
                // cbSize must hold the marshalled size before the first find call. The same struct
                // is then reused by each FindNextPartition call.
                partInfo.cbSize = Marshal.SizeOf(partInfo);
                IntPtr hPart = FindFirstPartition(hStore, ref partInfo);
                if (hPart != INVALID_HANDLE_VALUE)
                {
                    while (String.IsNullOrEmpty(partInfo.szVolumeName) && FindNextPartition(hPart, ref partInfo)) ;
                    sVolumeName = partInfo.szVolumeName;
                    // Handles are closed in reverse order of opening: first the partition search,
                    // then the store.
                    FindClosePartition(hPart);
                }
                FindCloseStore(hStore);
            }
            return sVolumeName;
        }

        public static int GetUsbDiskCount()
        {
            int iCount = 0;
            STOREINFO storeInfo = new STOREINFO();
            // cbSize is set once. FindFirstStore and every FindNextStore call refill the same
            // struct through ref.
            storeInfo.cbSize = Marshal.SizeOf(storeInfo);
            IntPtr hStore = FindFirstStore(ref storeInfo);
            if (INVALID_HANDLE_VALUE != hStore)
            {
                // The do/while tests the first store before asking for the next one, so a single
                // store is still counted.
                do
                {
                    // A store counts only when dwDeviceClass is 1 and dwDeviceType shares at least
                    // one bit with 0x40000400.
                    if ((storeInfo.dwDeviceClass == 1) &&
                        (storeInfo.dwDeviceType & 0x40000400) > 0)
                    {
                        iCount++;
                    }
                } while (FindNextStore(hStore, ref storeInfo));
                FindCloseStore(hStore);
            }
            return iCount;
        }

        /// <summary>
        /// Uses the same filter as GetUsbDiskCount, so the array has one entry per store that the
        /// count would include.
        /// </summary>
        public static string[] GetUsbDiskVolumes()
        {
            List<string> volumes = new List<string>();
            STOREINFO storeInfo = new STOREINFO();
            storeInfo.cbSize = Marshal.SizeOf(storeInfo);
            IntPtr hStore = FindFirstStore(ref storeInfo);
            if (INVALID_HANDLE_VALUE != hStore)
            {
                do
                {
                    if ((storeInfo.dwDeviceClass == 1) &&
                        (storeInfo.dwDeviceType & 0x40000400) > 0)
                    {
                        // Adds whatever GetFirstVolumeName returns, so a matching store without a
                        // named partition adds an empty string instead of being skipped.
                        volumes.Add(GetFirstVolumeName(storeInfo));
                    }
                } while (FindNextStore(hStore, ref storeInfo));
                FindCloseStore(hStore);
            }
            return volumes.ToArray();
        }

        #endregion

        #region Cursor
        /// <summary>
        /// Shows or hides the MouseCursor.  Note you have call this function as many times as needed to disable illumination.
        /// </summary>
        /// <param name="bShow">True will show the cursor.</param>
        /// <returns></returns>
        public static int ShowCursor(bool bShow)
        {
            if (UsingWinCE) return ShowCursorCE(bShow);
            return ShowCursorWin(bShow);
        }

        public static bool SetCursorPos(int x, int y)
        {
            if (UsingWinCE) return SetCursorPosCE(x, y); else return SetCursorPosWin(x, y);
        }
        public static IntPtr SetCursor(IntPtr hCursor)
        {
            if (UsingWinCE) return SetCursorCE(hCursor); else return SetCursorWin(hCursor);
        }
        public static IntPtr LoadCursor(IntPtr hInstance, Int32 lpCursorName)
        {
            if (UsingWinCE) return LoadCursorCE(hInstance, lpCursorName); else return LoadCursorWin(hInstance, lpCursorName);
        }
        public static bool ClipCursor(ref RECT lpRect)
        {
            if (UsingWinCE) return ClipCursorCE(ref lpRect); else return ClipCursorWin(ref lpRect);
        }

        /// <summary>
        /// Gets or Sets the default Hourglass Cursor (Busy Cursor) state.
        /// </summary>
        public static bool HourglassCursorEnabled
        {
            get
            {
                try
                {
                    // CreateSubKey opens the key, or creates it when missing, with write access,
                    // so even the getter can add the key to the registry.
                    Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("System\\GWE");
                    object o = rk.GetValue("DelayCursorTimerQuantum");
                    if (o != null)              // Is the value found ?
                    {
                        // Returns false only when the stored value equals DBT_USERDEFINED. A
                        // stored value that is not an Int32 makes the cast throw, and that
                        // exception is caught below.
                        if ((Int32)o == DBT_USERDEFINED) return false;
                    }
                }
                catch
                {
                }
                // Reached when the value is missing, holds anything other than DBT_USERDEFINED, or
                // reading it failed, so the default answer is enabled.
                return true;
            }
            set
            {
                try
                {
                    Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("System\\GWE");
                    // Enabling writes 0 and disabling writes DBT_USERDEFINED, both as DWORD. Any
                    // failure is swallowed, so the caller is not told when the write does not
                    // happen.
                    rk.SetValue("DelayCursorTimerQuantum",
                                       value ? 0 : DBT_USERDEFINED,
                                       Microsoft.Win32.RegistryValueKind.DWord);
                }
                catch
                {
                }
            }
        }
        #endregion

        #region General Utility

        /// <summary>
        /// Get Nap part from Page 6-20 document
        /// </summary>
        /// <param name="bt_addr"></param>
        /// <returns></returns>
        public static UInt16 Get_NAP(UInt64 bt_addr)
        {
            // Masks with NAP_MASK, shifts right by 32 and truncates to 16 bits, so only bits 32 to
            // 47 of the masked address survive.
            return (UInt16)((bt_addr & NAP_MASK) >> 32);
        }
        /// <summary>
        /// Get Sap part from Page 6-20 document
        /// </summary>
        /// <param name="bt_addr"></param>
        /// <returns></returns>
        public static UInt32 Get_SAP(UInt64 bt_addr)
        {
            // Masks with SAP_MASK and truncates to 32 bits, so only bits 0 to 31 of the masked
            // address survive.
            return (UInt32)(bt_addr & SAP_MASK);
        }

        #endregion

        #region Memory Mapped File

        public static IntPtr CreateFileMapping(IntPtr hFile, IntPtr lpAttributes, uint flProtect, uint dwMaximumSizeHigh, uint dwMaximumSizeLow, string lpName)
        {
            // The memory-mapping and file wrappers below pass every argument through unchanged,
            // and their return values are the import's raw result.
            if (UsingWinCE) return CreateFileMappingCE(hFile, lpAttributes, flProtect, dwMaximumSizeHigh, dwMaximumSizeLow, lpName);
            return CreateFileMappingWin(hFile, lpAttributes, flProtect, dwMaximumSizeHigh, dwMaximumSizeLow, lpName);
        }
        public static IntPtr OpenFileMapping(uint dwDesiredAccess, bool bInheritHandle, string lpName)
        {
            if (UsingWinCE) return OpenFileMappingCE(dwDesiredAccess, bInheritHandle, lpName);
            return OpenFileMappingWin(dwDesiredAccess, bInheritHandle, lpName);
        }
        public static IntPtr MapViewOfFile(IntPtr hFileMappingObject, UInt32 dwDesiredAccess, UInt32 dwFileOffsetHight, UInt32 dwFileOffsetLow, UInt32 dwNumberOfBytesToMap)
        {
            if (UsingWinCE) return MapViewOfFileCE(hFileMappingObject, dwDesiredAccess, dwFileOffsetHight, dwFileOffsetLow, dwNumberOfBytesToMap);
            return MapViewOfFileWin(hFileMappingObject, dwDesiredAccess, dwFileOffsetHight, dwFileOffsetLow, dwNumberOfBytesToMap);
        }
        public static int UnmapViewOfFile(IntPtr lpBaseAddress)
        {
            if (UsingWinCE) return UnmapViewOfFileCE(lpBaseAddress);
            return UnmapViewOfFileWin(lpBaseAddress);
        }

        #endregion

        #region File
        public static IntPtr CreateFile(String lpFileName, UInt32 dwDesiredAccess, UInt32 dwShareMode, Int32 lpSecurityAttributes, UInt32 dwCreationDisposition, UInt32 dwFlagsAndAttributes, Int32 hTemplateFile)
        {
            if (UsingWinCE) return CreateFileCE(lpFileName, dwDesiredAccess, dwShareMode, lpSecurityAttributes, dwCreationDisposition, dwFlagsAndAttributes, hTemplateFile);
            return CreateFileWin(lpFileName, dwDesiredAccess, dwShareMode, lpSecurityAttributes, dwCreationDisposition, dwFlagsAndAttributes, hTemplateFile);
        }
        #endregion

        #region Kernel Services
        public static bool KernelIoControl(Int32 dwIoControlCode, IntPtr lpInBuf, Int32 nInBufSize, byte[] lpOutBuf, Int32 nOutBufSize, ref Int32 lpBytesReturned)
        {
            if (UsingWinCE) return KernelIoControlCE(dwIoControlCode, lpInBuf, nInBufSize, lpOutBuf, nOutBufSize, ref lpBytesReturned);
            // Off CE this returns false without calling anything, and lpBytesReturned and lpOutBuf
            // are left untouched.
            return false;
        }
        #endregion

        #region Loop Native Methods
        public static bool PeekMessage(out MSG lpMsg, IntPtr hWnd, uint wMsgFilterMin, uint wMsgFilterMax, uint wRemoveMsg)
        {
            // Together with GetMessage, TranslateMessage and DispatchMessage, these wrappers let a
            // manual message loop pump messages on either platform.
            if (UsingWinCE) return PeekMessageCE(out lpMsg, hWnd, wMsgFilterMin, wMsgFilterMax, wRemoveMsg);
            return PeekMessageWin(out lpMsg, hWnd, wMsgFilterMin, wMsgFilterMax, wRemoveMsg);
        }

        public static bool GetMessage(out MSG lpMsg, IntPtr hWnd, uint wMsgFilterMin, uint wMsgFilterMax)
        {
            if (UsingWinCE) return GetMessageCE(out lpMsg, hWnd, wMsgFilterMin, wMsgFilterMax);
            return GetMessageWin(out lpMsg, hWnd, wMsgFilterMin, wMsgFilterMax);
        }

        public static bool TranslateMessage(out MSG lpMsg)
        {
            if (UsingWinCE) return TranslateMessageCE(out lpMsg);
            return TranslateMessageWin(out lpMsg);
        }

        public static bool DispatchMessage(ref MSG lpMsg)
        {
            if (UsingWinCE) return DispatchMessageCE(ref lpMsg);
            return DispatchMessageWin(ref lpMsg);
        }
        #endregion

        #region Window and /or Control

        public static int DefWindowProc(IntPtr hwnd, uint msg, uint wParam, int lParam)
        {
            // Forwards the four message arguments to the platform's default window procedure.
            if (UsingWinCE) return DefWindowProcCE(hwnd, msg, wParam, lParam);
            return DefWindowProcWin(hwnd, msg, wParam, lParam);
        }
        public static int CallWindowProc(IntPtr lpPrevWndFunc, IntPtr hwnd, uint msg, uint wParam, int lParam)
        {
            if (UsingWinCE) return CallWindowProcCE(lpPrevWndFunc, hwnd, msg, wParam, lParam);
            return CallWindowProcWin(lpPrevWndFunc, hwnd, msg, wParam, lParam);
        }
        public static IntPtr CreateWindowEx(Int32 dwExStyle, String lpClassName, String lpWindowName, Int32 dwStyle, Int32 x, Int32 y, Int32 nWidth, Int32 nHeight, IntPtr hWndParent, IntPtr hMenu, IntPtr hInstance, IntPtr lpParam)
        {
            if (UsingWinCE) return CreateWindowExCE(dwExStyle, lpClassName, lpWindowName, dwStyle, x, y, nWidth, nHeight, hWndParent, hMenu, hInstance, lpParam);
            return CreateWindowExWin(dwExStyle, lpClassName, lpWindowName, dwStyle, x, y, nWidth, nHeight, hWndParent, hMenu, hInstance, lpParam);
        }
        public static IntPtr DestroyWindow(IntPtr hWnd)
        {
            if (UsingWinCE) return DestroyWindowCE(hWnd);
            return DestroyWindowWin(hWnd);
        }
        public static int GetWindowText(IntPtr hWnd, StringBuilder sb, int maxCount)
        {
            if (UsingWinCE) return GetWindowTextCE(hWnd, sb, maxCount);
            return GetWindowTextWin(hWnd, sb, maxCount);
        }
        public static bool SetWindowText(IntPtr hWnd, String text)
        {
            if (UsingWinCE) return SetWindowTextCE(hWnd, text);
            return SetWindowTextWin(hWnd, text);
        }
        public static bool GetWindowRect(IntPtr hWnd, byte[] rect)
        {
            if (UsingWinCE) return GetWindowRectCE(hWnd, rect);
            return GetWindowRectWin(hWnd, rect);
        }
        public static bool GetWindowRect(IntPtr hWnd, ref RECT rect)
        {
            if (UsingWinCE) return GetWindowRectCE(hWnd, ref rect);
            return GetWindowRectWin(hWnd, ref rect);
        }
        public static bool GetClientRect(IntPtr hWnd, ref RECT rect)
        {
            if (UsingWinCE) return GetClientRectCE(hWnd, ref rect);
            return GetClientRectWin(hWnd, ref rect);
        }
        public static IntPtr GetActiveWindow()
        {
            if (UsingWinCE) return GetActiveWindowCE(); else return GetActiveWindowWin();
        }
        public static IntPtr GetForegroundWindow()
        {
            if (UsingWinCE) return GetForegroundWindowCE(); else return GetForegroundWindowWin();
        }
        public static bool ShowWindow(IntPtr hWnd, SW nCmdShow)
        {
            if (UsingWinCE) return ShowWindowCE(hWnd, nCmdShow); else return ShowWindowWin(hWnd, nCmdShow);
        }
        public static IntPtr SetParent(IntPtr hWChild, IntPtr hwParent)
        {
            if (UsingWinCE) return SetParentCE(hWChild, hwParent); else return SetParentWin(hWChild, hwParent);
        }
        public static IntPtr FindWindow(String className, String wndName)
        {
            if (UsingWinCE) return FindWindowCE(className, wndName); else return FindWindowWin(className, wndName);
        }
        public static IntPtr GetWindow(IntPtr hWnd, GW nCmd)
        {
            if (UsingWinCE) return GetWindowCE(hWnd, nCmd); else return GetWindowWin(hWnd, nCmd);
        }
        public static IntPtr GetDlgItem(IntPtr hDlg, Int32 nIDDlgItem)
        {
            if (UsingWinCE) return GetDlgItemCE(hDlg, nIDDlgItem); else return GetDlgItemWin(hDlg, nIDDlgItem);
        }
        public static IntPtr GetFocus()
        {
            if (UsingWinCE) return GetFocusCE(); else return GetFocusWin();
        }
        public static IntPtr GetCapture()
        {
            if (UsingWinCE) return GetCaptureCE(); else return GetCaptureDesktop();
        }
        /// <summary>
        /// Binds the desktop GetCapture export of user32.dll under a different method name, used by
        /// GetCapture when not on CE.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetCapture")]
        private static extern IntPtr GetCaptureDesktop();
        public static Int32 GetWindowLong(IntPtr hWnd, GWL nItem)
        {
            if (UsingWinCE) return GetWindowLongCE(hWnd, nItem); else return GetWindowLongWin(hWnd, nItem);
        }
        public static IntPtr MoveWindow(IntPtr hWnd, Int32 X, Int32 Y, Int32 cx, Int32 cy)
        {
            if (UsingWinCE) return MoveWindowCE(hWnd, X, Y, cx, cy); else return MoveWindowWin(hWnd, X, Y, cx, cy);
        }
        public static IntPtr PostMessage(IntPtr hWnd, Int32 msg, IntPtr wParam, IntPtr lParam)
        {
            if (UsingWinCE) return PostMessageCE(hWnd, msg, wParam, lParam); else return PostMessageWin(hWnd, msg, wParam, lParam);
        }
        public static Int32 SetWindowLong(IntPtr hWnd, GWL GetWindowLongParam, Int32 nValue)
        {
            if (UsingWinCE) return SetWindowLongCE(hWnd, GetWindowLongParam, nValue); else return SetWindowLongWin(hWnd, GetWindowLongParam, nValue);
        }
        public static IntPtr SetWindowLong(IntPtr hWnd, GWL GetWindowLongParam, IntPtr nValue)
        {
            if (UsingWinCE) return SetWindowLongCE(hWnd, GetWindowLongParam, nValue); else return SetWindowLongWin(hWnd, GetWindowLongParam, nValue);
        }
        /// <summary>
        /// The SendMessage overloads differ only in parameter types, so callers can pass WM values
        /// or raw Int32 codes, handles, strings, byte buffers, or RECT and COPYDATASTRUCT by
        /// reference.
        /// </summary>
        public static Int32 SendMessage(IntPtr hWnd, WM msg, Int32 wParam, Int32 lParam)
        {
            if (UsingWinCE) return SendMessageCE(hWnd, msg, wParam, lParam); else return SendMessageWin(hWnd, msg, wParam, lParam);
        }
        public static Int32 SendMessage(IntPtr hWnd, WM msg, IntPtr wParam, IntPtr lParam)
        {
            if (UsingWinCE) return SendMessageCE(hWnd, msg, wParam, lParam); else return SendMessageWin(hWnd, msg, wParam, lParam);
        }
        public static Int32 SendMessage(IntPtr hWnd, Int32 msg, Int32 wParam, Int32 lParam)
        {
            if (UsingWinCE) return SendMessageCE(hWnd, msg, wParam, lParam); else return SendMessageWin(hWnd, msg, wParam, lParam);
        }
        public static Int32 SendMessage(IntPtr hWnd, Int32 msg, Int32 wParam, ref RECT lParam)
        {
            if (UsingWinCE) return SendMessageCE(hWnd, msg, wParam, ref lParam); else return SendMessageWin(hWnd, msg, wParam, ref lParam);
        }
        public static Int32 SendMessage(IntPtr hWnd, WM msg, IntPtr wParam, ref RECT lParam)
        {
            if (UsingWinCE) return SendMessageCE(hWnd, msg, wParam, ref lParam); else return SendMessageWin(hWnd, msg, wParam, ref lParam);
        }
        public static Int32 SendMessage(IntPtr hWnd, Int32 msg, IntPtr wParam, Int32 lParam)
        {
            if (UsingWinCE) return SendMessageCE(hWnd, msg, wParam, lParam); else return SendMessageWin(hWnd, msg, wParam, lParam);
        }
        public static Int32 SendMessage(IntPtr hWnd, Int32 msg, Int32 wParam, IntPtr lParam)
        {
            if (UsingWinCE) return SendMessageCE(hWnd, msg, wParam, lParam); else return SendMessageWin(hWnd, msg, wParam, lParam);
        }
        public static Int32 SendMessage(IntPtr hWnd, Int32 msg, Int32 wParam, String lParam)
        {
            if (UsingWinCE) return SendMessageCE(hWnd, msg, wParam, lParam); else return SendMessageWin(hWnd, msg, wParam, lParam);
        }
        public static Int32 SendMessage(IntPtr hWnd, Int32 msg, IntPtr wParam, String lParam)
        {
            if (UsingWinCE) return SendMessageCE(hWnd, msg, wParam, lParam); else return SendMessageWin(hWnd, msg, wParam, lParam);
        }
        public static Int32 SendMessage(IntPtr hWnd, Int32 msg, Int32 wParam, byte[] lParam)
        {
            if (UsingWinCE) return SendMessageCE(hWnd, msg, wParam, lParam); else return SendMessageWin(hWnd, msg, wParam, lParam);
        }
        public static Int32 SendMessage(IntPtr hWnd, Int32 msg, IntPtr wParam, byte[] lParam)
        {
            if (UsingWinCE) return SendMessageCE(hWnd, msg, wParam, lParam); else return SendMessageWin(hWnd, msg, wParam, lParam);
        }
        public static Int32 SendMessage(IntPtr hWnd, WM msg, IntPtr wParam, byte[] lParam)
        {
            if (UsingWinCE) return SendMessageCE(hWnd, msg, wParam, lParam); else return SendMessageWin(hWnd, msg, wParam, lParam);
        }
        public static Int32 SendMessage(IntPtr hWnd, WM msg, IntPtr wParam, ref COPYDATASTRUCT lParam)
        {
            if (UsingWinCE) return SendMessageCE(hWnd, msg, wParam, ref lParam); else return SendMessageWin(hWnd, msg, wParam, ref lParam);
        }
        public static bool EnableWindow(IntPtr hWnd, bool bEnable)
        {
            if (UsingWinCE) return EnableWindowCE(hWnd, bEnable); else return EnableWindowWin(hWnd, bEnable);
        }
        public static int RegisterWindowMessage(String lpMsg)
        {
            if (UsingWinCE) return RegisterWindowMessageCE(lpMsg); else return RegisterWindowMessageWin(lpMsg);
        }
        public static IntPtr CallWindowProc(IntPtr pfn, IntPtr hWnd, Int32 msg, IntPtr wParam, IntPtr lParam)
        { 
            // The Int32 and WM message overloads call CallWindowProcCE or CallWindowProcWin with
            // the same handles and parameters.
            if (UsingWinCE) return CallWindowProcCE(pfn, hWnd, msg, wParam, lParam); else return CallWindowProcWin(pfn, hWnd, msg, wParam, lParam);
        }
        public static IntPtr CallWindowProc(IntPtr pfn, IntPtr hWnd, WM msg, IntPtr wParam, IntPtr lParam)
        { 
            if (UsingWinCE) return CallWindowProcCE(pfn, hWnd, msg, wParam, lParam); else return CallWindowProcWin(pfn, hWnd, msg, wParam, lParam);
        }
        public static bool SetFocus(IntPtr hWnd)
        {
            if (UsingWinCE) return SetFocusCE(hWnd); else return SetFocusWin(hWnd);
        }
        public static bool SetForegroundWindow(IntPtr hWnd)
        {
            if (UsingWinCE) return SetForegroundWindowCE(hWnd); else return SetForegroundWindowWin(hWnd);
        }
        public static int SetWindowPos(IntPtr hWnd, HWND pos, int X, int Y, int cx, int cy, SWP uFlags)
        {
            if (UsingWinCE) return SetWindowPosCE(hWnd, pos, X, Y, cx, cy, uFlags); else return SetWindowPosWin(hWnd, pos, X, Y, cx, cy, uFlags);
        }
        public static IntPtr WindowFromPoint(Point p)
        {
            if (UsingWinCE) return WindowFromPointCE(p); else return WindowFromPointWin(p);
        }
        public static IntPtr ChildWindowFromPoint(IntPtr hWndParent, Point p)
        {
            if (UsingWinCE) return ChildWindowFromPointCE(hWndParent, p); else return ChildWindowFromPointWin(hWndParent, p);
        }
        public static bool ClientToScreen(IntPtr hWnd, ref Point pt)
        {
            if (UsingWinCE) return ClientToScreenCE(hWnd, ref pt); else return ClientToScreenWin(hWnd, ref pt);
        }
        public static bool ScreenToClient(IntPtr hWnd, ref Point pt)
        {
            if (UsingWinCE) return ScreenToClientCE(hWnd, ref pt); else return ScreenToClientWin(hWnd, ref pt);
        }
        public static bool InvalidateRect(IntPtr hWnd, ref RECT rect, bool bErase)
        {
            if (UsingWinCE) return InvalidateRectCE(hWnd, ref rect, bErase); else return InvalidateRectWin(hWnd, ref rect, bErase);
        }
        public static bool UpdateWindow(IntPtr hWnd)
        {
            if (UsingWinCE) return UpdateWindowCE(hWnd); else return UpdateWindowWin(hWnd);
        }
        public static bool GetUpdateRect(IntPtr hWnd, ref RECT rect, bool bErase)
        {
            if (UsingWinCE) return GetUpdateRectCE(hWnd, ref rect, bErase); else return GetUpdateRectWin(hWnd, ref rect, bErase);
        }

        // Not for Win and was not in the CE API prior unless in an extending class
        public static bool PostKeybdMessageCE(IntPtr hwnd, uint VKey, int KeyStateFlags, uint cCharacters, uint[] pShiftStateBuffer, uint[] pCharacterBuffer)
        {
            // Calls PostKeybdMessage directly with no UsingWinCE check, passing the flags as int
            // and the shift states as uint values.
            return PostKeybdMessage(hwnd, VKey, KeyStateFlags, cCharacters, pShiftStateBuffer, pCharacterBuffer);
        }

        #endregion

        #region Gesture
        
        public static bool GetGestureInfo(IntPtr hGestureInfo, ref GESTUREINFO pGestureInfo)
        {
            if (UsingWinCE) return GetGestureInfoCE(hGestureInfo, ref pGestureInfo); else return GetGestureInfoWin(hGestureInfo, ref pGestureInfo);
        }

        public static int GetGIDScrollAngle(Int64 x)
        {
            // Takes the upper 32 bits of x, passes them to HIWORD and keeps the bits in 0xfff0.
            // The low four bits of that result are left for GetGIDScrollDirection.
            return HIWORD((Int32)(x >> 32)) & 0xfff0;
        }

        public static GID_SCROLL_DIR GetGIDScrollDirection(Int64 x)
        {
            // Reads the same HIWORD value as the angle, but keeps only the 0x000f bits and casts
            // them to GID_SCROLL_DIR.
            return (GID_SCROLL_DIR)(HIWORD((Int32)(x >> 32)) & 0x000f);
        }

        public static int GetGIDScrollVelocity(Int64 x)
        {
            // The velocity comes from LOWORD of the same upper 32 bits that the angle and
            // direction use.
            return LOWORD((Int32)(x >> 32));
        }

        public static bool IsPanning(ref GESTUREINFO pGi)
        {
            // The gesture counts as panning only when the upper 32 bits of ullArguments are all
            // zero and the GF_INERTIA flag is clear. If either check fails, the result is false.
            Int32 gid_scrolv = (int)(pGi.ullArguments >> 32);
            if (gid_scrolv == 0 && (pGi.dwFlags & GF_INERTIA) == 0)
                return (true);
            else
                return (false);
        }

        #endregion

        #region Network

        /// <summary>
        /// Retrieves the MAC address of the specified network adapter.
        /// </summary>
        /// <param name="adapterName">The friendly name of the adapter as reported by GetAdapterInfo().</param>
        /// <returns>The MAC address as a formatted string.</returns>
        public static string GetMacAddress(string adapterName)
        {
            // A null or empty name returns String.Empty at once, before any native call is made.
            if (String.IsNullOrEmpty(adapterName)) return string.Empty;
            int len = 0;
            // The size query passes no buffer. Its return code is ignored, and only the size
            // written to len is used.
            GetAdaptersInfo(null, ref len);             // First call quarries for size.
            byte[] data = new byte[len];                // Non Zero value always quarried.
            int ret = GetAdaptersInfo(data, ref len);
            if (ret == 0)                               // Non Zero = error;  Zero = Success
            {
                bool bFound = false;
                // The buffer is treated as consecutive records of IP_ADAPTER_INFO_SZ bytes. For
                // example, len = 3 × IP_ADAPTER_INFO_SZ gives three records, starting at offsets
                // 0, IP_ADAPTER_INFO_SZ and 2 × IP_ADAPTER_INFO_SZ.
                int iTotalLength = len / IP_ADAPTER_INFO_SZ;
                int iCount = 0;
                int iOffset = 0;
                // iCount is incremented in the test, so at the end of each pass iOffset moves to
                // the start of the next record. A break keeps iOffset on the matching record.
                while (iCount++ < iTotalLength)
                {
                    // The adapter name is read as ASCII, starting 8 bytes into the record and
                    // spanning MAX_PATH bytes, and is cut at the first NUL.
                    string szAdapterName = GetStringAscii(data, iOffset + 8, MAX_PATH);
                    // The match is ordinal and ignores case, and the first matching record wins.
                    if (adapterName.Equals(szAdapterName, StringComparison.OrdinalIgnoreCase))
                    {
                        bFound = true;
                        break;
                    }
                    iOffset = IP_ADAPTER_INFO_SZ * iCount;
                }

                if (bFound)
                {
                    string sMac = "";
                    // Reads a 32-bit count at offset 400 of the matched record, then formats that
                    // many bytes starting at offset 404.
                    int iAddrLen = BitConverter.ToInt32(data, iOffset + 400);
                    sMac = BitConverter.ToString(data, iOffset + 404, iAddrLen);
                    // BitConverter.ToString separates bytes with dashes. They are turned into
                    // colons, so bytes 00 1A 2B give "00:1A:2B".
                    sMac = sMac.Replace("-", ":");
                    return sMac;
                }
            }
            // Also returned when the fill call fails or no record matches the name.
            return string.Empty;
        }

        /// <summary>
        /// Get information about the network adapter.
        /// </summary>
        /// <param name="adapterName"></param>
        /// <returns></returns>
        public static IP_ADAPTER_INFO GetAdapterInfo(string adapterName)
        {
            IP_ADAPTER_INFO info = null;
            // Returns null for a null or empty name, and also when the call fails or no adapter
            // matches.
            if (String.IsNullOrEmpty(adapterName)) return info;
            int len = 0;
            int ret = GetAdaptersInfo(IntPtr.Zero, ref len);    // First call quarries for size. Non Zero value always quarried.
            // LPTR allocates zeroed native memory of the queried size. The second call fills it.
            IntPtr mem = LocalAlloc(LPTR, len);                 // Allocate Memory
            ret = GetAdaptersInfo(mem, ref len);
            if (ret == 0)                                       // Non Zero = error;  Zero = Success
            {   // Protecting Draw Code
                // Walks the linked entries through Next, starting at offset 0 of mem, until Next
                // is null.
                for (IP_ADAPTER_INFO draw = new IP_ADAPTER_INFO(mem, 0); draw != null; draw = draw.Next)
                {
                    if (adapterName.Equals(draw.AdapterName, StringComparison.OrdinalIgnoreCase))
                    {
                        // The result is built from draw while mem is still allocated, which is
                        // before the LocalFree below.
                        info = new IP_ADAPTER_INFO(draw);
                        break;
                    }
                }
            }
            // Runs whether or not the fill call succeeded, so the native buffer is released on
            // every path after allocation.
            LocalFree(mem);
            return info;
        }

        /// <summary>
        /// Convert from raw data into a string up to the null terminator. Encoding is Ascii
        /// </summary>
        /// <param name="data"></param>
        /// <param name="offset"></param>
        /// <param name="len"></param>
        /// <returns></returns>
        public static string GetStringAscii(byte[] data, int offset, int len)
        {
            // Decodes exactly len bytes from offset, and throws if that range runs past the end of
            // data. Bytes above 0x7F decode as '?'.
            string sReturn = System.Text.Encoding.ASCII.GetString(data, offset, len);
            // Cuts the string at the first NUL, so the bytes "eth0" followed by padding zeros give
            // "eth0". Without a NUL, all len characters are kept.
            int index = sReturn.IndexOf('\0');
            if (index > -1)
                sReturn = sReturn.Substring(0, index);
            return sReturn;
        }

        private static void Output(string str)
        {
            // Debug.WriteLine writes only when DEBUG is defined, so GetAdapters produces no output
            // otherwise.
            Debug.WriteLine(str);
        }

        /// <summary>
        /// Outputs adapter information to debug window for testing.
        /// </summary>
        public static void GetAdapters()
        {
            // Sends every line through Output, so only this one assignment needs to change to
            // redirect the report elsewhere.
            Action<string> DoLog = Output;
            int len = 0;
            // Uses the same size-then-fill sequence as GetAdapterInfo, and frees mem in the same
            // way.
            int ret = GetAdaptersInfo(IntPtr.Zero, ref len);    // First call quarries for size. Non Zero value always quarried.
            IntPtr mem = LocalAlloc(LPTR, len);                 // Allocate Memory
            ret = GetAdaptersInfo(mem, ref len);
            if (ret == 0)                                       // Non Zero = error;  Zero = Success
            {   // Protecting Draw Code
                for (IP_ADAPTER_INFO draw = new IP_ADAPTER_INFO(mem, 0); draw != null; draw = draw.Next)
                {
                    DoLog("\n");
                    DoLog(String.Format("Index: {0}", draw.Index.ToString()));

                    string typeName = string.Empty;
                    // Any adapter type not listed here is reported as "Other/Unknown".
                    switch (draw.Type)
                    {
                        case IF_TYPE.IF_TYPE_ETHERNET_CSMACD: typeName = "Ethernet"; break;
                        case IF_TYPE.IF_TYPE_ISO88025_TOKENRING: typeName = "Token Ring"; break;
                        case IF_TYPE.IF_TYPE_FDDI: typeName = "FDDI"; break;
                        case IF_TYPE.IF_TYPE_PPP: typeName = "PPP"; break;
                        case IF_TYPE.IF_TYPE_SOFTWARE_LOOPBACK: typeName = "Loopback"; break;
                        case IF_TYPE.IF_TYPE_SLIP: typeName = "Slip"; break;
                        default: typeName = "Other/Unknown"; break;
                    }
                    DoLog(String.Format("Adapter Type: {0}", typeName));
                    DoLog(String.Format("Name: {0}", draw.AdapterName));
                    DoLog(String.Format("Desc: {0}\n", draw.Description));

                    DoLog(String.Format("DHCP Enabled: {0}", draw.DhcpEnabled == 1 ? "Yes" : "No"));
                    // Server and lease lines are written only when DhcpEnabled is exactly 1.
                    if (draw.DhcpEnabled == 1)
                    {
                        DoLog(String.Format("DHCP Server : {0}", draw.DhcpServer.IpAddress.Address));
                        // The lease fields are treated as seconds after the Unix epoch. Because
                        // this DateTime has Unspecified kind, ToLocalTime treats it as UTC. For
                        // example, 3600 becomes one hour after the epoch, shown in local time.
                        DateTime dt = new DateTime(1970, 1, 1);
                        dt = dt.AddSeconds(draw.LeaseObtained);
                        DateTime dtLocal = dt.ToLocalTime();
                        DoLog(String.Format("Lease Obtained: {0}", dtLocal.ToString()));
                        dt = new DateTime(1970, 1, 1);
                        dt = dt.AddSeconds(draw.LeaseExpires);
                        dtLocal = dt.ToLocalTime();
                        DoLog(String.Format("Lease Expires : {0}\n", dtLocal.ToString()));
                    }
                    // Writes the address and mask from IpAddressList and the address from
                    // GatewayList, without following any Next entry.
                    DoLog(String.Format("IP Address     : {0}", draw.IpAddressList.IpAddress.Address));
                    DoLog(String.Format("Subnet Mask    : {0}", draw.IpAddressList.IpMask.Address));
                    DoLog(String.Format("Default Gateway: {0}", draw.GatewayList.IpAddress.Address));

                    string sMac = string.Empty;
                    // Formats every byte of Address with dashes. GetMacAddress, by contrast, uses
                    // colons and a stored byte count.
                    sMac = BitConverter.ToString(draw.Address);
                    DoLog(String.Format("MAC Address    : {0}\n", sMac));

                    DoLog(String.Format("Has WINS: {0}", draw.HaveWins ? "Yes" : "No"));
                    // WINS server lines are written only when HaveWins is true.
                    if (draw.HaveWins)
                    {
                        DoLog(String.Format("Primary WINS Server  : {0}", draw.PrimaryWinsServer.IpAddress.Address));
                        DoLog(String.Format("Secondary WINS Server: {0}", draw.SecondaryWinsServer.IpAddress.Address));
                    }
                }
            }
            LocalFree(mem);
        }

        public static IP_INTERFACE_INFO GetInterfaceInfo()
        {
            int len = 0;
            // The first call passes no buffer so that len receives the needed size. The second
            // call fills an array of that size.
            int ret = GetInterfaceInfo(null, ref len);
            byte[] info = new byte[len];
            ret = GetInterfaceInfo(info, ref len);

            // Only the second call's result is checked, and a nonzero value raises a general
            // Exception.
            if (ret != 0)
                throw new Exception("GetInterfaceInfo returned an error.");

            return IP_INTERFACE_INFO.FromByteArray(info);
        }

        public static bool IpReleaseAddress(IP_ADAPTER_INDEX_MAP adapter)
        {
            // Converts the native result to a bool, so only a return of 0 gives true.
            if (IpReleaseAddress(ref adapter) == 0)
                return true;
            else
                return false;
        }
            
        public static void IpReleaseAllAddresses()
        {
            IP_INTERFACE_INFO pivInfos = GetInterfaceInfo();
            // Releases each adapter listed in the interface info in index order, and ignores each
            // result. Any exception from GetInterfaceInfo reaches the caller before anything is
            // released.
            for (int i = 0; i < pivInfos.NumAdapters; i++)
                IpReleaseAddress(pivInfos.Adapter[i]);
        }

        #endregion

        #region Caret
        public static bool CreateCaret(IntPtr hWnd, Int32 hBitmap, Int32 nWidth, Int32 nHeight)
        {
            if (UsingWinCE) return CreateCaretCE(hWnd, hBitmap, nWidth, nHeight); else return CreateCaretWin(hWnd, hBitmap, nWidth, nHeight);
        }
        public static bool SetCaretPos(Int32 x, Int32 y)
        {
            if (UsingWinCE) return SetCaretPosCE(x, y); else return SetCaretPosWin(x, y);
        }
        public static bool DestroyCaret()
        {
            if (UsingWinCE) return DestroyCaretCE(); else return DestroyCaretWin();
        }
        public static bool ShowCaret(IntPtr hWnd)
        {
            if (UsingWinCE) return ShowCaretCE(hWnd); else return ShowCaretWin(hWnd);
        }
        public static bool HideCaret(IntPtr hWnd)
        {
            if (UsingWinCE) return HideCaretCE(hWnd); else return HideCaretWin(hWnd);
        }
        #endregion
        #region Miscellanous

        public static bool IsInvalidHandle(IntPtr handle)
        {
            // Treats both zero and INVALID_HANDLE_VALUE as invalid, because Win32 functions differ
            // in which of these they return on failure.
            return handle == IntPtr.Zero || handle == INVALID_HANDLE_VALUE;
        }

        #endregion

        #region System Information

        public static bool SystemParametersInfo(uint uiAction, uint uiParam, Int32 pvParam, uint fWinIni)
        {
            // pvParam is passed as an Int32 value, and the bool result is the import's raw success
            // flag.
            if (UsingWinCE) return SystemParametersInfoCE(uiAction, uiParam, pvParam, fWinIni); else return SystemParametersInfoWin(uiAction, uiParam, pvParam, fWinIni);
        }

        #endregion
    }
}
