// Native: the constants, the CE-only entry points and the members the callers use that have no
// desktop counterpart (events, threads, processes, display rotation, gestures, wave volume).
using System;
using System.Runtime.InteropServices;

namespace SelreFen.OS
{
    public static partial class Native
    {
        #region constants

        /// <summary> Set once by the static constructor from Utility.IsRunTime. </summary>
        public static readonly bool UsingWinCE;

        public const string CRLF = "\r\n";

        /// <summary>
        /// These handles are readonly, so only a static initializer or the static constructor can
        /// assign them, and they read as IntPtr.Zero until it has run.
        /// </summary>
        public static readonly IntPtr INVALID_HANDLE_VALUE;
        public static readonly IntPtr HKEY_CLASSES_ROOT;
        public static readonly IntPtr HKEY_CURRENT_USER;
        public static readonly IntPtr HKEY_LOCAL_MACHINE;
        public static readonly IntPtr HKEY_USERS;

        /// <summary> Also the predefined value of HKEY_CLASSES_ROOT (0x80000000). </summary>
        public const int STORAGE_DEVICE_TYPE_REMOVABLE_MEDIA = unchecked((int)0x80000000);
        public const int DBT_USERDEFINED = 0xFFFF;
        /// <summary>
        /// NAP_MASK keeps bits 32 to 47 and SAP_MASK keeps bits 0 to 31, so (v &amp; NAP_MASK)
        /// &gt;&gt; 32 gives a 16-bit part and v &amp; SAP_MASK gives a 32-bit part; for v =
        /// 0x0001_0000_0005 that is 1 and 5.
        /// </summary>
        public const UInt64 NAP_MASK = 0xFFFF00000000UL;
        public const UInt64 SAP_MASK = 0xFFFFFFFFUL;
        /// <summary>
        /// The keybd_event flags are separate bits, so KEYEVENTF_KEYUP | KEYEVENTF_SILENT is
        /// 0x0006, a silent key release.
        /// </summary>
        public const int KEYEVENTF_KEYUP = 0x0002;
        public const int KEYEVENTF_SILENT = 0x0004;
        public const int IP_ADAPTER_INFO_SZ = 640;
        public const int MAX_PATH = 260;
        /// <summary>
        /// Passed to LocalAlloc, this flag asks for fixed, zero-filled memory, and each block it
        /// returns must go back through LocalFree.
        /// </summary>
        public const int LPTR = 0x0040;
        /// <summary>
        /// This is a SetSystemPowerState flag, and it has the same value as DM_DISPLAYORIENTATION
        /// below, so the two constants must not be swapped; nothing checks which one is used where.
        /// </summary>
        public const int POWER_STATE_RESET = 0x00800000;
        /// <summary>
        /// SRCCOPY is the GDI raster operation that copies the source rectangle straight to the
        /// destination.
        /// </summary>
        public const uint SRCCOPY = 0x00CC0020;

        /// <summary>
        /// The gesture flags are separate bits and may be combined, for example GF_BEGIN | GF_END =
        /// 0x5.
        /// </summary>
        public const int GF_BEGIN = 0x00000001;
        public const int GF_INERTIA = 0x00000002;
        public const int GF_END = 0x00000004;

        /// <summary>
        /// These are the results of the wait calls: 0 means the (first) object was signalled, and
        /// 258 (0x102) means the timeout ran out first.
        /// </summary>
        public const int WAIT_OBJECT_0 = 0;
        public const int WAIT_TIMEOUT = 258;
        /// <summary>
        /// These access masks are the dwDesiredAccess values for OpenEvent and OpenThread.
        /// </summary>
        public const uint EVENT_ALL_ACCESS = 0x1F0003;
        public const uint THREAD_ALL_ACCESS = 0x1F03FF;

        /// <summary> Display orientation (DEVMODE.dmDisplayOrientation). </summary>
        public enum DMDO : int
        {
            /// <summary>
            /// DEFAULT and DMDO_0 share the value 0, so 0.ToString() may print either name, and
            /// DMDO_270 is 4 rather than 3 because the values are bit flags.
            /// </summary>
            DEFAULT = 0,
            DMDO_0 = 0,
            DMDO_90 = 1,
            DMDO_180 = 2,
            DMDO_270 = 4
        }

        #endregion

        #region Events, threads and processes

        /// <summary>
        /// Pass null for lpName to get an unnamed event; with SetLastError,
        /// Marshal.GetLastWin32Error reads the failure code after an IntPtr.Zero result.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "CreateEvent", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr CreateEvent(IntPtr lpEventAttributes, bool bManualReset, bool bInitialState, string lpName);

        /// <summary>
        /// Opens an event created elsewhere by the same name, usually with EVENT_ALL_ACCESS so that
        /// SetEvent and ResetEvent below may use it.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "OpenEvent", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr OpenEvent(uint dwDesiredAccess, bool bInheritHandle, string lpName);

        /// <summary> CE has no SetEvent/ResetEvent of its own: both go through EventModify. </summary>
        public static bool SetEvent(IntPtr hEvent)
        {
            // Forwards with operation code EVENT_SET (3); the result is whatever EventModifyCE
            // returns.
            return EventModifyCE(hEvent, EVENT_SET);
        }

        public static bool ResetEvent(IntPtr hEvent)
        {
            // Same path with EVENT_RESET (2), which leaves the event unsignalled.
            return EventModifyCE(hEvent, EVENT_RESET);
        }

        /// <summary>
        /// These are the operation selectors that SetEvent and ResetEvent pass to EventModifyCE.
        /// </summary>
        private const uint EVENT_PULSE = 1;
        private const uint EVENT_RESET = 2;
        private const uint EVENT_SET = 3;

        /// <summary>
        /// There are two overloads: an int literal such as 1000 binds to this one, while the uint
        /// one below can take 0xFFFFFFFF for an endless wait, the same bits as passing -1 here.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "WaitForSingleObject", SetLastError = true)]
        public static extern int WaitForSingleObject(IntPtr hHandle, int dwMilliseconds);

        [DllImport("coredll.dll", EntryPoint = "WaitForSingleObject", SetLastError = true)]
        public static extern uint WaitForSingleObject(IntPtr hHandle, uint dwMilliseconds);

        /// <summary>
        /// nCount must not exceed lpHandles.Length; on success the result is WAIT_OBJECT_0 plus the
        /// index of the signalled handle, so 2 means lpHandles[2].
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "WaitForMultipleObjects", SetLastError = true)]
        public static extern uint WaitForMultipleObjects(int nCount, IntPtr[] lpHandles, bool fWaitAll, int dwMilliseconds);

        [DllImport("coredll.dll", EntryPoint = "OpenThread", SetLastError = true)]
        public static extern IntPtr OpenThread(uint dwDesiredAccess, bool bInheritHandle, uint dwThreadId);

        /// <summary>
        /// Takes a processor mask for the thread handle, for example one from OpenThread with
        /// THREAD_ALL_ACCESS.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "CeSetThreadAffinity", SetLastError = true)]
        public static extern bool CeSetThreadAffinity(IntPtr hThread, uint dwProcessorAffinity);

        [DllImport("coredll.dll", EntryPoint = "OpenProcess", SetLastError = true)]
        public static extern IntPtr OpenProcess(int fdwAccess, bool fInherit, int IDProcess);

        /// <summary>
        /// A typed wrapper that casts the PROCESS flags to int and calls the raw import, so both
        /// forms reach the same entry point.
        /// </summary>
        public static IntPtr OpenProcess(PROCESS fdwAccess, bool fInherit, int IDProcess)
        {
            return OpenProcess((int)fdwAccess, fInherit, IDProcess);
        }

        /// <summary>
        /// Same pattern for THREAD, cast to uint.
        /// </summary>
        public static IntPtr OpenThread(THREAD dwDesiredAccess, bool bInheritHandle, uint dwThreadId)
        {
            return OpenThread((uint)dwDesiredAccess, bInheritHandle, dwThreadId);
        }

        [DllImport("coredll.dll", EntryPoint = "CeSetProcessAffinity", SetLastError = true)]
        public static extern bool CeSetProcessAffinity(IntPtr hProcess, uint dwProcessAffinity);

        #endregion

        #region Display, gesture, sound

        public static int DrawText(System.Drawing.Graphics g, String text, System.Drawing.Font font, System.Drawing.Color textColor, System.Drawing.Rectangle rc, DrawTextFormatFlags wFormat)
        {
            // Casts the flag enum to int and forwards to the int-flags DrawText overload with the
            // other arguments unchanged.
            return DrawText(g, text, font, textColor, rc, (int)wFormat);
        }

        /// <summary>
        /// Returns 0 on success, which is why Rotate compares the result with 0.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "ChangeDisplaySettingsEx", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int ChangeDisplaySettingsEx(string lpszDeviceName, ref DEVMODE lpDevMode, IntPtr hwnd, int dwflags, IntPtr lParam);

        /// <summary>
        /// DM_DISPLAYORIENTATION marks dmDisplayOrientation as the only DEVMODE field to apply;
        /// CDS_RESET asks for the change to be applied even if the setting looks unchanged.
        /// </summary>
        private const int DM_DISPLAYORIENTATION = 0x00800000;
        private const int CDS_RESET = 0x40000000;

        /// <summary> Turns the screen to the given orientation; true when the display took it. </summary>
        public static bool Rotate(DMDO orientation)
        {
            DEVMODE devMode = new DEVMODE();
            // dmSize must hold the managed struct's marshalled size so the API knows which DEVMODE
            // layout it received.
            devMode.dmSize = (short)Marshal.SizeOf(devMode);
            devMode.dmFields = DM_DISPLAYORIENTATION;
            devMode.dmDisplayOrientation = (int)orientation;
            // A null device name targets the current display, and any nonzero result (a failure
            // code) becomes false.
            return ChangeDisplaySettingsEx(null, ref devMode, IntPtr.Zero, CDS_RESET, IntPtr.Zero) == 0;
        }

        /// <summary> Sends a gesture to the window as the touch driver would. </summary>
        [DllImport("coredll.dll", EntryPoint = "Gesture", SetLastError = true)]
        public static extern bool Gesture(IntPtr hwnd, ref GESTUREINFO pGI, byte[] pExtraArguments);

        /// <summary>
        /// The volume word holds the left channel in the low 16 bits and the right channel in the
        /// high 16 bits; 0 means success, and no SetLastError is set for these calls.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "waveOutGetVolume")]
        public static extern int WaveOutGetVolume(IntPtr hwo, out UInt32 pdwVolume);

        /// <summary>
        /// For example 0xFFFFFFFF sets both channels to full and 0x80008000 sets both to about
        /// half.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "waveOutSetVolume")]
        public static extern int WaveOutSetVolume(IntPtr hwo, UInt32 dwVolume);

        /// <summary>
        /// Passes both strings to ntlmssp.dll as Unicode, and the bool result is the only failure
        /// signal.
        /// </summary>
        [DllImport("ntlmssp.dll", EntryPoint = "NTLMSetUserInfo", CharSet = CharSet.Unicode)]
        public static extern bool NTLMSetUserInfo(string szUser, string szPassword);

        #endregion

        #region CE-only entry points

        /// <summary>
        /// Two overloads of the same entry point, one with typed KeyStateFlags and one with raw
        /// int/uint buffers; both buffers are expected to hold cCharacters entries.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "PostKeybdMessage", SetLastError = true)]
        private static extern bool PostKeybdMessage(IntPtr hwnd, uint VKey, KeyStateFlags KeyStateFlags, uint cCharacters, KeyStateFlags[] pShiftStateBuffer, uint[] pCharacterBuffer);

        [DllImport("coredll.dll", EntryPoint = "PostKeybdMessage", SetLastError = true)]
        private static extern bool PostKeybdMessage(IntPtr hwnd, uint VKey, int KeyStateFlags, uint cCharacters, uint[] pShiftStateBuffer, uint[] pCharacterBuffer);

        /// <summary>
        /// dwFlags takes the KEYEVENTF bits above; 0 sends a key press.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "keybd_event", SetLastError = true)]
        private static extern void keybd_event(byte bVk, byte bScan, int dwFlags, int dwExtraInfo);

        /// <summary>
        /// OpenStore gives the store handle used by FindFirstPartition.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "OpenStore", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr OpenStore(string szDeviceName);

        /// <summary>
        /// Stores are walked by calling FindFirstStore, then FindNextStore until it returns false,
        /// then FindCloseStore on the search handle.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "FindFirstStore", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr FindFirstStore(ref STOREINFO pStoreInfo);

        [DllImport("coredll.dll", EntryPoint = "FindNextStore", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool FindNextStore(IntPtr hSearch, ref STOREINFO pStoreInfo);

        [DllImport("coredll.dll", EntryPoint = "FindCloseStore", SetLastError = true)]
        private static extern bool FindCloseStore(IntPtr hSearch);

        /// <summary>
        /// Partitions follow the same pattern: FindFirst, FindNext until false, then
        /// FindClosePartition.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "FindFirstPartition", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr FindFirstPartition(IntPtr hStore, ref PARTINFO pPartInfo);

        [DllImport("coredll.dll", EntryPoint = "FindNextPartition", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool FindNextPartition(IntPtr hSearch, ref PARTINFO pPartInfo);

        [DllImport("coredll.dll", EntryPoint = "FindClosePartition", SetLastError = true)]
        private static extern bool FindClosePartition(IntPtr hSearch);

        /// <summary>
        /// Pair each LocalAlloc with one LocalFree on the same pointer.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "LocalAlloc", SetLastError = true)]
        private static extern IntPtr LocalAlloc(int uFlags, int uBytes);

        [DllImport("coredll.dll", EntryPoint = "LocalFree", SetLastError = true)]
        private static extern IntPtr LocalFree(IntPtr hMem);

        /// <summary>
        /// Loads a bitmap file and returns a bitmap handle, or IntPtr.Zero on failure.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SHLoadDIBitmap", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr SHLoadDIBitmap(string szFileName);

        /// <summary>
        /// Two buffer forms of one call: a first call with a buffer that is too small writes the
        /// needed size into pOutBufLen, so the second call can pass a buffer of that size.
        /// </summary>
        [DllImport("iphlpapi.dll", EntryPoint = "GetAdaptersInfo")]
        private static extern int GetAdaptersInfo(byte[] pAdapterInfo, ref int pOutBufLen);

        [DllImport("iphlpapi.dll", EntryPoint = "GetAdaptersInfo")]
        private static extern int GetAdaptersInfo(IntPtr pAdapterInfo, ref int pOutBufLen);

        /// <summary>
        /// dwOutBufLen works the same way: in goes the buffer size, out comes the size needed.
        /// </summary>
        [DllImport("iphlpapi.dll", EntryPoint = "GetInterfaceInfo")]
        private static extern int GetInterfaceInfo(byte[] pIfTable, ref int dwOutBufLen);

        /// <summary>
        /// Takes one adapter entry from the table that GetInterfaceInfo fills and releases that
        /// adapter's DHCP lease.
        /// </summary>
        [DllImport("iphlpapi.dll", EntryPoint = "IpReleaseAddress")]
        private static extern int IpReleaseAddress(ref IP_ADAPTER_INDEX_MAP AdapterInfo);

        [DllImport("coredll.dll", EntryPoint = "ReadMsgQueue", SetLastError = true)]
        private static extern bool ReadMsgQueueCE(IntPtr hMsgQ, [MarshalAs(UnmanagedType.AsAny)] out Object lpBuffer, UInt32 cbBufferSize, out UInt32 lpNumberOfBytesRead, UInt32 dwTimeout, out UInt32 pdwFlags);

        /// <summary>
        /// fUpdate set to true asks for a fresh reading rather than cached values; the result is
        /// the number of bytes written, with 0 meaning failure.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "GetSystemPowerStatusEx2", SetLastError = true)]
        private static extern UInt32 GetSystemPowerStatusEx2CE(SYSTEM_POWER_STATUS_EX2 pSystemPowerStatusEx2, UInt32 dwLen, [MarshalAs(UnmanagedType.Bool)] Boolean fUpdate);

        /// <summary>
        /// These two imports match except for the DLL, and P/Invoke resolves an import only on its
        /// first call, so the caller must choose the one that matches the platform.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SetSystemPowerState", SetLastError = true)]
        private static extern UInt32 SetSystemPowerStateCE([MarshalAs(UnmanagedType.LPWStr)] String psState, UInt32 StateFlags, UInt32 Options);

        [DllImport("kernel32.dll", EntryPoint = "SetSystemPowerState", SetLastError = true)]
        private static extern UInt32 SetSystemPowerStateWin([MarshalAs(UnmanagedType.LPWStr)] String psState, UInt32 StateFlags, UInt32 Options);

        /// <summary> The HAL call with no bytes-returned count (lpBytesReturned may be IntPtr.Zero). </summary>
        [DllImport("coredll.dll", EntryPoint = "KernelIoControl", SetLastError = true)]
        public static extern bool KernelIoControl(uint dwIoControlCode, IntPtr lpInBuf, int nInBufSize, byte[] lpOutBuf, int nOutBufSize, IntPtr lpBytesReturned);

        #endregion
    }
}
