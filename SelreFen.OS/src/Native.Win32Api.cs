/*
 * Wraps Windows native calls so that one set of static methods works on both Windows CE and
 * desktop Windows. Most wrappers read the UsingWinCE flag, which the static constructor sets once
 * from Utility.IsRunTime, and forward to the matching CE- or Win-suffixed entry point. Some calls
 * exist only on CE: their wrappers either call the CE entry point unconditionally or, on the
 * desktop, return false, zero or IntPtr.Zero without doing anything. Higher-level helpers combine
 * these wrappers into fixed call sequences: text drawing and measuring borrow a device context,
 * select a font, call DrawText, then restore and release in reverse order. Version readers chain
 * size query, buffer fill and root-block lookup.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace SelreFen.OS
{
    /// <summary>
    /// 调用操作系统本地API
    /// 兼容于各个版本的Windows System，尤其是WinCE4.2,5.0,6.0
    /// </summary>
    public static partial class Native
    {
        #region Win32 API

        /// <summary>
        /// Picks the CE or desktop entry point from UsingWinCE and returns that call's result; this
        /// overload and the next two differ only in how pvParam is passed (integer output, string
        /// input, string output).
        /// </summary>
        public static bool SystemParametersInfo(UInt32 uiAction, UInt32 uiParam, out Int32 pvParam, UInt32 fWinIni)
        {
            if (UsingWinCE) return SystemParametersInfoCE(uiAction, uiParam, out pvParam, fWinIni); else
                return SystemParametersInfoWin(uiAction, uiParam, out pvParam, fWinIni);
        }

        public static bool SystemParametersInfo(UInt32 uiAction, UInt32 uiParam, String pvParam, UInt32 fWinIni)
        {
            if (UsingWinCE) return SystemParametersInfoCE(uiAction, uiParam, pvParam, fWinIni); else
                return SystemParametersInfoWin(uiAction, uiParam, pvParam, fWinIni);
        }

        public static bool SystemParametersInfo(uint uiAction, uint uiParam, out String pvParam, uint fWinIni)
        {
            if (UsingWinCE) return SystemParametersInfoCE(uiAction, uiParam, out pvParam, fWinIni); else
                return SystemParametersInfoWin(uiAction, uiParam, out pvParam, fWinIni);
        }

        public static bool ShowWindow(IntPtr hWnd, Int32 nCmdShow)
        {
            if (UsingWinCE) return ShowWindowCE(hWnd, nCmdShow); else
                return ShowWindowWin(hWnd, nCmdShow);
        }

        public static bool RegisterHotKey(IntPtr hWnd, Int32 id, UInt32 fsModifiers, UInt32 vk)
        {
            if (UsingWinCE) return RegisterHotKeyCE(hWnd, id, fsModifiers, vk); else
                return RegisterHotKeyWin(hWnd, id, fsModifiers, vk);
        }

        public static bool UnregisterHotKey(IntPtr hWnd, Int32 id)
        {
            if (UsingWinCE) return UnregisterHotKeyCE(hWnd, id); else
                return UnregisterHotKeyWin(hWnd, id);
        }

        /// <summary>
        /// Only the CE path does anything; on the desktop false comes back without a native call,
        /// so a false result covers both a failed CE call and the desktop case.
        /// </summary>
        public static bool EventModify(IntPtr hEvent, UInt32 func)
        {
            if (UsingWinCE) return EventModifyCE(hEvent, func); else
                return false;
        }

        /// <summary>
        /// Same pattern as EventModify: the desktop branch performs no native call and reports
        /// false.
        /// </summary>
        public static bool CloseMsgQueue(IntPtr hMsgQ)
        {
            if (UsingWinCE)
                return CloseMsgQueueCE(hMsgQ);
            else
                return false;
        }

        public static bool ReadMsgQueue(
                IntPtr hMsgQ,
                //LPVOID* pointer + len
                [MarshalAs(UnmanagedType.AsAny)] out Object lpBuffer,
                UInt32 cbBufferSize,
                out UInt32 lpNumberOfBytesRead,
                UInt32 dwTimeout,
                out UInt32 pdwFlags)
        {
            // On CE, forwards to the native queue read, which fills the buffer, the byte count and
            // the flags.
            if (UsingWinCE) return ReadMsgQueueCE(hMsgQ, out lpBuffer, cbBufferSize, out lpNumberOfBytesRead, dwTimeout, out pdwFlags); else
            {
                // C# requires every out parameter to be assigned before the method returns, so the
                // desktop branch stores placeholder values and reports false without reading
                // anything.
                lpBuffer = new Object();
                lpNumberOfBytesRead = 0;
                pdwFlags = 0;

                return false;
            }
        }

        /// <summary>
        /// Typed overload that reads one power broadcast record from the queue instead of an
        /// untyped buffer.
        /// </summary>
        public static bool ReadMsgQueue(IntPtr hMsgQ,
            out POWER_BROADCAST BroadCast,
            UInt32 cbBufferSize,
            out UInt32 lpNumberOfBytesRead,
            UInt32 dwTimeout,
            out UInt32 pdwFlags)
        {
            if (UsingWinCE) return ReadMsgQueueCE(hMsgQ, out BroadCast, cbBufferSize, out lpNumberOfBytesRead, dwTimeout, out pdwFlags); else
            {
                // On the desktop the caller gets a default-constructed POWER_BROADCAST, zero bytes
                // read and zero flags, together with false.
                BroadCast = new POWER_BROADCAST();
                lpNumberOfBytesRead = 0;
                pdwFlags = 0;

                return false;
            }
        }

        /// <summary>
        /// On the desktop the result is always IntPtr.Zero, so a non-zero handle can only come from
        /// the CE path.
        /// </summary>
        public static IntPtr RequestPowerNotifications(IntPtr hMsgQ, UInt32 Flags)
        {
            if (UsingWinCE) return RequestPowerNotificationsCE(hMsgQ, Flags); else
                return IntPtr.Zero;
        }

        public static bool StopPowerNotifications(IntPtr hMsgQ)
        {
            if (UsingWinCE) return StopPowerNotificationsCE(hMsgQ); else
                return false;
        }

        public static UInt32 GetSystemPowerStatusEx2(
           SYSTEM_POWER_STATUS_EX2 pSystemPowerStatusEx2,
           UInt32 dwLen,
           [MarshalAs(UnmanagedType.Bool)] Boolean fUpdate
          )
        {
            // The desktop branch returns 0 without filling the structure.
            if (UsingWinCE) return GetSystemPowerStatusEx2CE(pSystemPowerStatusEx2, dwLen, fUpdate); else
                return 0;
        }

        /// <summary>
        /// String form of the power-state call; the private Char[] overload further down dispatches
        /// the same way with signed flags.
        /// </summary>
        public static UInt32 SetSystemPowerState(
            [MarshalAs(UnmanagedType.LPWStr)]String psState,
            UInt32 StateFlags,
            UInt32 Options)
        {
            if (UsingWinCE) return SetSystemPowerStateCE(psState, StateFlags, Options); else
                return SetSystemPowerStateWin(psState, StateFlags, Options);
        }

        /// <summary>
        /// Does nothing on the desktop; on CE it forwards to the native power-off call, which takes
        /// no arguments and returns nothing.
        /// </summary>
        public static void GwesPowerOff()
        {
            if (UsingWinCE)
                GwesPowerOffCE();
        }

        public static bool sndPlaySound(byte[] lpszSoundName, uint fuSound)
        {
            if (UsingWinCE) return sndPlaySoundCE(lpszSoundName, fuSound); else
                return sndPlaySoundWin(lpszSoundName, fuSound);
        }

        public static void GlobalMemoryStatus(out OSMemoryStatus msce)
        {
            if (UsingWinCE)
                GlobalMemoryStatusCE(out msce);
            else
                GlobalMemoryStatusWin(out msce);
        }

        public static Int32 GetIdleTime()
        {
            // Unlike most wrappers here, this one calls the CE entry point whatever the value of
            // UsingWinCE.
            return GetIdleTimeCE();
        }

        public static void Sleep(Int32 dwMilliseconds)
        {
            if (UsingWinCE) SleepCE(dwMilliseconds); else
                SleepWin(dwMilliseconds);
        }

        /// <summary>
        /// Takes tick count and idle time, sleeps about 100 ms, takes both again and returns idle
        /// time as an integer percentage of elapsed ticks. Example: ticks advance 104 and idle time
        /// advances 78, giving 100*78/104 = 75. The call blocks its thread for the whole sampling
        /// window.
        /// </summary>
        public static Int32 GetCpuIdelPercent()
        {
            Int32 begintick = GetTickCount();
            Int32 beginidletime = GetIdleTime();
            // The sleep sets the sampling window, but the divisor is the measured tick difference
            // rather than the requested 100 ms, so a late wake-up still yields a proportional
            // figure.
            Sleep(100);
            Int32 endtick = GetTickCount();
            Int32 endidletime = GetIdleTime();

            // Multiplying before dividing keeps integer precision; dividing first would give 0 for
            // any idle delta smaller than the tick delta, and the result is truncated, not
            // rounded.
            return (100 * (endidletime - beginidletime)) / (endtick - begintick);
        }

        /// <summary>
        /// 显示任务条
        /// </summary>
        /// <returns>成功为true,失败为false</returns>
        public static Boolean ShowTaskBar()
        {
            // Finds the top-level window by the class name "HHTaskBar". A zero handle means no
            // such window exists, and the method reports false without changing any visibility.
            IntPtr hWnd = FindWindow("HHTaskBar", null);
            if (hWnd.ToInt32() == 0)
            {
                return false;
            }
            // Once the window is found the method reports true; the return value of ShowWindow is
            // ignored.
            ShowWindow(hWnd, Constants.SW_SHOW);
            return true;
        }

        /// <summary>
        /// 隐藏任务条
        /// </summary>
        /// <returns>成功为true,失败为false</returns>
        public static Boolean HideTaskBar()
        {
            // Same lookup as ShowTaskBar; only the show command differs.
            IntPtr hWnd = FindWindow("HHTaskBar", null);
            if (hWnd.ToInt32() == 0)
            {
                return false;
            }
            ShowWindow(hWnd, Constants.SW_HIDE);
            return true;
        }

        /// <summary>
        /// SipShowIM
        /// </summary>
        /// <param name="dwFlag">要显示的虚拟键盘的类型</param>
        public static bool SipShowIM(uint dwFlag)
        {
            // Calls the CE entry point with no platform check.
            return SipShowIMCE(dwFlag);
        }

        /// <summary>
        /// 隐藏键盘
        /// </summary>
        public static void HideIMPanel()
        {
            // Passes a zero flag to SipShowIM and ignores its result.
            SipShowIM(0);
        }

        /// <summary>
        /// 用指定的值填充内存缓冲区
        /// </summary>
        /// <param name="dest">目标缓冲区</param>
        /// <param name="c">要设置的值</param>
        /// <param name=" count">要设置的字符数</param>
        /// <returns>如果成功，返回true，否则返回false</returns>
        public unsafe static bool memset(
            void* dest,
            Int32 c,
            Int32 count
            )
        {
            // Forwarded straight to the CE entry point with no platform check. The caller must
            // guarantee that dest points to at least count writable bytes, because nothing here
            // checks the length.
            return memsetCE(dest, c, count);
        }

        /// <summary>
        /// 复制指定字节数的字符
        /// </summary>
        /// <param name="dest">目标缓冲区</param>
        /// <param name="src">源缓冲区</param>
        /// <param name=" count">字符数</param>
        /// <returns>如果成功，返回true，否则返回false</returns>
        /// <remarks>只有WinCE支持</remarks>
        public unsafe static bool memcpy(
            void* dest,
            void* src,
            Int32 count
            )
        {
            // Also CE-only and unchecked: dest must have room for count bytes and src must have at
            // least count readable bytes.
            return memcpyCE(dest, src, count);
        }

        /// <summary>
        /// 比较两个内存缓冲区
        /// </summary>
        /// <param name="ptr1">第一个字符的内存缓冲区</param>
        /// <param name="ptr2">第二个字符的内存缓冲区</param>
        /// <param name=" count">字符数</param>
        /// <returns>>0:ptr1大于ptr2,0表示ptr1等于ptr2,<0:ptr1小于ptr2</returns>
        public unsafe static Int32 memcmp(
            void* ptr1,
            void* ptr2,
            Int32 count
            )
        {
            // Returns the native result unchanged, so callers should test only its sign (greater
            // than, equal to or less than zero), not its exact value.
            return memcmpCE(ptr1, ptr2, count);
        }

        /// <summary>
        /// 比较两个字节数组是否相等
        /// </summary>
        /// <param name="b1">参与比较的第一个字节数组</param>
        /// <param name="b2">参与比较的第二个字节数组</param>
        /// <returns>如果字节数组相等，返回true，否则返回false</returns>
        public static Boolean ArrayCompare(Byte[] b1, Byte[] b2)
        {
            // Both arrays must be non-null and of equal length before any element is compared;
            // otherwise the result is false, and that includes the case where both are null.
            if ((b1 != null) &&
                 (b2 != null) &&
                 (b1.Length == b2.Length))
            {
                Int32 i = 0;

                Int32 iLen = b1.Length;
                // The loop stops at the first mismatch, leaving i below iLen. Example: {1,2,3}
                // against {1,9,3} stops at i = 1, so i != 3 and the result is false. Two empty
                // arrays skip the loop with i == iLen == 0 and count as equal.
                for (; i < iLen; ++i)
                {
                    if (b1[i] != b2[i])
                        break;
                }

                if (i == iLen)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// 设置系统电源状态
        /// </summary>
        /// <param name="psState">存放指向系统电源状态的指数的数字存储区</param>
        /// <param name="StateFlags">设置发送给系统的关机信号类型</param>
        /// <param name="Options">指定发送给硬件电源管理器的标志</param>
        /// <returns>如果成功，返回0，否则返回-1</returns>
        private static Int32 SetSystemPowerState(
            Char[] psState,
            Int32 StateFlags,
            Int32 Options
            )
        {
            // Private overload that takes the state name as a char array and signed flags; it
            // chooses between CE and desktop exactly as the public string overload does.
            if (UsingWinCE) return SetSystemPowerStateCE(psState,
            StateFlags,
            Options); else
                return SetSystemPowerStateWin(psState,
            StateFlags,
            Options);
        }

        /// <summary>
        /// 重新启动设备
        /// </summary>
        public static void Reboot()
        {
            // Requests the reset power state with no state name and no options. The result of the
            // power-state call is discarded, so Reboot gives no indication of success.
            SetSystemPowerState(null, POWER_STATE_RESET, 0u);
        }

        /// <summary>
        /// 启用/禁用设备上原始硬件键盘
        /// </summary>
        /// <param name="bEnable">为true则启用，否则禁用</param>
        /// <returns>如果成功，返回0，否则返回-1</returns>
        ///  <remarks>只有WinCE支持</remarks>
        private static Int32 EnableHardwareKeyboard(
            Int32 bEnable
            )
        {
            // Forwards to the CE entry point with no platform check.
            return EnableHardwareKeyboardCE(bEnable);
        }

        /// <summary>
        /// 启用/禁用设备上原始硬件键盘
        /// </summary>
        /// <param name="enabled">启用/禁用标志</param>
        public static Boolean EnabledKeyboard(Boolean enabled)
        {
            // Maps the Boolean onto Constants.TRUE or Constants.FALSE and discards the native
            // return value, so this method reports true in every case.
            EnableHardwareKeyboard(enabled ? Constants.TRUE : Constants.FALSE);

            return true;
        }

        /// <summary>
        /// 获取设备上原始硬件键盘状态
        /// </summary>
        /// <returns>返回ture则禁用，否则启用</returns>
        private static Int32 GetKeyboardStatus()
        {
            // Private; it dispatches like the other wrappers, and per its own summary a true-like
            // value means the keyboard is disabled.
            if (UsingWinCE) return GetKeyboardStatusCE(); else
                return GetKeyboardStatusWin();
        }

        public static bool TouchCalibrate()
        {
            return TouchCalibrateCE();
        }

        /// <summary>
        /// Second step of the version-reading chain: fills buffer with len bytes of version data,
        /// using the handle produced by GetFileVersionInfoSize.
        /// </summary>
        private static bool GetFileVersionInfo(String filename, Int32 handle, Int32 len, IntPtr buffer)
        {
            if (UsingWinCE) return GetFileVersionInfoCE(filename, handle, len, buffer); else
                return GetFileVersionInfoWin(filename, handle, len, buffer);
        }

        /// <summary>
        /// First step of the version-reading chain: returns the size the data buffer needs and may
        /// update handle, which GetFileVersionInfo then receives.
        /// </summary>
        private static Int32 GetFileVersionInfoSize(String filename, ref Int32 handle)
        {
            if (UsingWinCE) return GetFileVersionInfoSizeCE(filename, ref handle); else
                return GetFileVersionInfoSizeWin(filename, ref handle);
        }

        /// <summary>
        /// Third step: for a sub-block path, sets blockbuffer to a pointer inside buffer and len to
        /// that block's length. The pointer is only valid while buffer is still allocated.
        /// </summary>
        private static bool VerQueryValue(IntPtr buffer, String subblock, ref IntPtr blockbuffer, ref Int32 len)
        {
            if (UsingWinCE) return VerQueryValueCE(buffer, subblock, ref blockbuffer, ref len); else
                return VerQueryValueWin(buffer, subblock, ref blockbuffer, ref len);
        }

        public static IntPtr RequestDeviceNotifications(Byte[] devclass, IntPtr hMsgQ, Boolean fAll)
        {
            // CE-only; the device class is passed as raw bytes and notifications are delivered to
            // the given message queue.
            return RequestDeviceNotificationsCE(devclass, hMsgQ, fAll);
        }

        public static bool StopDeviceNotifications(IntPtr h)
        {
            return StopDeviceNotificationsCE(h);
        }

        /// <summary>
        /// 建立消息队列
        /// </summary>
        /// <param name="name">消息队列的名称</param>
        /// <param name="opt">描述这条消息队列的属性的选项</param>
        /// <returns>如果成功，返回消息队列的句柄，否载返回0</returns>
        public static IntPtr CreateMsgQueue(String name, MSGQUEUEOPTIONS opt)
        {
            // CE-only; the handle it returns is what the queue read, write and info wrappers
            // expect.
            return CreateMsgQueueCE(name, opt);
        }

        public static Boolean GetMsgQueueInfo(IntPtr hMsgQ, ref MsgQueueInfo lpInfo)
        {
            return GetMsgQueueInfoCE(hMsgQ, ref lpInfo);
        }

        /// <summary>
        /// Byte-array overload. The native call updates lpNumberOfBytesRead and pdwFlags through
        /// their references; the caller must make cbBufferSize no larger than lpBuffer.Length.
        /// </summary>
        public static Boolean ReadMsgQueue(IntPtr hMsgQ, Byte[] lpBuffer, Int32 cbBufferSize, ref Int32 lpNumberOfBytesRead, Int32 dwTimeout, ref Int32 pdwFlags)
        {
            return ReadMsgQueueCE(hMsgQ,
            lpBuffer,
            cbBufferSize,
            ref lpNumberOfBytesRead,
            dwTimeout,
            ref pdwFlags);
        }

        public static Boolean WriteMsgQueue(IntPtr hMsgQ, Byte[] lpBuffer, Int32 cbDataSize, Int32 dwTimeout, Int32 dwFlags)
        {
            // Writes cbDataSize bytes taken from the start of lpBuffer, waiting up to dwTimeout
            // for room in the queue.
            return WriteMsgQueueCE(hMsgQ,
            lpBuffer,
            cbDataSize,
            dwTimeout,
            dwFlags);
        }

        public static UInt16 GetUserDefaultUILanguage()
        {
            if (UsingWinCE) return GetUserDefaultUILanguageCE(); else
                return GetUserDefaultUILanguageWin();
        }

        public static UInt16 GetUserDefaultLangID()
        {
            if (UsingWinCE) return GetUserDefaultLangIDCE(); else
                return GetUserDefaultLangIDWin();
        }

        /// <summary>
        /// Returns the file version from the fixed block of a file's version resource. It returns
        /// null when the file has no version data or any step fails. Despite the Ce suffix, it uses
        /// the dispatching private helpers, so it also runs on the desktop.
        /// </summary>
        public static Version GetFileVersionCe(String fileName)
        {
            Int32 handle = 0;

            //极端情况下，传过来的文件名为NULL
            Int32 iSize = GetFileVersionInfoSize(fileName, ref handle);
            Version ver = null;

            // A size of zero means the file carries no version information, so nothing is
            // allocated and null is returned.
            if (iSize > 0)
            {
                // Unmanaged buffer sized exactly as reported. It is freed below whether or not the
                // later queries succeed.
                IntPtr buffer = Marshal.AllocHGlobal(iSize);
                if (GetFileVersionInfo(fileName, handle, iSize, buffer))
                {
                    IntPtr blockBuffer = IntPtr.Zero;
                    Int32 blockLen = 0;
                    // The root path "\\" selects the fixed-size version block; blockBuffer then
                    // points into buffer, so the bytes must be copied out before buffer is freed.
                    if (VerQueryValue(buffer, "\\", ref blockBuffer, ref blockLen))
                    {
                        Byte[] vData = new Byte[blockLen];
                        Marshal.Copy(blockBuffer, vData, 0, blockLen);
                        // Offsets follow the VS_FIXEDFILEINFO layout, with dwFileVersionMS at byte
                        // 8 and dwFileVersionLS at byte 12, both little-endian, so each high word
                        // lies two bytes after its low word. Example: MS = 0x00020005 is stored as
                        // 05 00 02 00, so offset 10 gives major 2 and offset 8 gives minor 5. LS =
                        // 0x00070003 then gives build 7 from offset 14 and revision 3 from offset
                        // 12, producing 2.5.7.3.
                        ver = new Version(
                                          BitConverter.ToUInt16(vData, 10),
                                          BitConverter.ToUInt16(vData, 8),
                                          BitConverter.ToUInt16(vData, 14),
                                          BitConverter.ToUInt16(vData, 12)
                                         );
                    }
                }
                // Freeing here makes blockBuffer invalid, which is why the block was copied into
                // vData first.
                Marshal.FreeHGlobal(buffer);
            }

            return ver;
        }

        /// <summary>
        /// Same chain as GetFileVersionCe, but it reads the product-version words of the same fixed
        /// block.
        /// </summary>
        public static Version GetProductVersionCe(String fileName)
        {
            Int32 handle = 0;
            Int32 iSize = GetFileVersionInfoSize(fileName, ref handle);

            Version ver = null;

            if (iSize > 0)
            {
                IntPtr buffer = Marshal.AllocHGlobal(iSize);
                if (GetFileVersionInfo(fileName, handle, iSize, buffer))
                {
                    IntPtr blockBuffer = IntPtr.Zero;
                    Int32 blockLen = 0;
                    if (VerQueryValue(buffer, "\\", ref blockBuffer, ref blockLen))
                    {
                        Byte[] vData = new Byte[blockLen];
                        Marshal.Copy(blockBuffer, vData, 0, blockLen);

                        // Same layout, eight bytes further on: dwProductVersionMS sits at 16 and
                        // dwProductVersionLS at 20, and their high words at 18 and 22 become major
                        // and build.
                        ver = new Version(
                                           BitConverter.ToUInt16(vData, 18),
                                           BitConverter.ToUInt16(vData, 16),
                                           BitConverter.ToUInt16(vData, 22),
                                           BitConverter.ToUInt16(vData, 20)
                                          );
                    }
                }
                Marshal.FreeHGlobal(buffer);
            }

            return ver;
        }

        /// <summary>
        /// 注册表
        /// </summary>
        public static Int32 RegFlushKey(IntPtr hKey)
        {
            // Returns the native status code unchanged.
            if (UsingWinCE) return RegFlushKeyCE(hKey); else return
                RegFlushKeyWin(hKey);
        }

        /// <summary> 获取模块句柄 </summary>
        public static IntPtr GetModuleHandle(String mod)
        {
            if (UsingWinCE) return GetModuleHandleCE(mod); else
                return GetModuleHandleWin(mod);
        }

        /// <summary> 获取DC </summary>
        public static IntPtr GetDC(IntPtr hwnd)
        {
            // A DC obtained here must be returned with ReleaseDC for the same window handle, as
            // the handle-based MeasureString does.
            if (UsingWinCE) return GetDCCE(hwnd); else
                return GetDCWin(hwnd);
        }

        /// <summary> 获取窗口DC </summary>
        public static IntPtr GetWindowDC(IntPtr hwnd)
        {
            if (UsingWinCE) return GetWindowDCCE(hwnd); else
                return GetWindowDCWin(hwnd);
        }

        /// <summary> 释放DC </summary>
        public static Boolean ReleaseDC(IntPtr hwnd, IntPtr hdc)
        {
            if (UsingWinCE) return ReleaseDCCE(hwnd, hdc); else
                return ReleaseDCWin(hwnd, hdc);
        }

        /// <summary> 开始画图 </summary>
        public static IntPtr BeginPaint(IntPtr hwnd, ref PAINTSTRUCT ps)
        {
            // Must be paired with EndPaint for the same window, passing the same PAINTSTRUCT that
            // BeginPaint filled.
            if (UsingWinCE) return BeginPaintCE(hwnd, ref ps); else
                return BeginPaintWin(hwnd, ref ps);
        }

        /// <summary> 结束画图 </summary>
        public static Boolean EndPaint(IntPtr hwnd, ref PAINTSTRUCT ps)
        {
            if (UsingWinCE) return EndPaintCE(hwnd, ref ps); else
                return EndPaintWin(hwnd, ref ps);
        }

        public static IntPtr CreateDC(String lpszDriver, String lpszDevice, String lpszOutput, ref DEVMODE devMode)
        {
            if (UsingWinCE) return CreateDCCE(lpszDriver, lpszDevice, lpszOutput, ref devMode); else
             return CreateDCWin(lpszDriver, lpszDevice, lpszOutput, ref devMode);
        }

        /// <summary>
        /// A DC created here is freed with DeleteDC, not ReleaseDC, as LoadBitmapFromFile does.
        /// </summary>
        public static IntPtr CreateCompatibleDC(IntPtr hDC)
        {
            if (UsingWinCE) return CreateCompatibleDCCE(hDC); else
                return CreateCompatibleDCWin(hDC);
        }

        public static bool DeleteDC(IntPtr hDC)
        {
            if (UsingWinCE) return DeleteDCCE(hDC); else
                return DeleteDCWin(hDC);
        }

        public static IntPtr CreateCompatibleBitmap(IntPtr hDC, int nWidth, int nHeight)
        {
            if (UsingWinCE) return CreateCompatibleBitmapCE(hDC, nWidth, nHeight); else
                return CreateCompatibleBitmapWin(hDC, nWidth, nHeight);
        }

        public static IntPtr SelectObject(IntPtr hDC, IntPtr hgdiobj)
        {
            // Returns the object that was previously selected. The helpers in this class keep it
            // and select it back before deleting their own object, because a GDI object should not
            // be deleted while it is selected into a DC.
            if (UsingWinCE) return SelectObjectCE(hDC, hgdiobj); else
                return SelectObjectWin(hDC, hgdiobj);
        }

        public static bool DeleteObject(IntPtr hgdiobj)
        {
            if (UsingWinCE) return DeleteObjectCE(hgdiobj); else
                return DeleteObjectWin(hgdiobj);
        }

        public static int GetObject(IntPtr hObj, int cb, byte[] objdata)
        {
            // Raw-bytes overload: cb gives how many bytes of objdata the native call may fill.
            if (UsingWinCE) return GetObjectCE(hObj, cb, objdata); else
                return GetObjectWin(hObj, cb, objdata);
        }

        public static int GetObject(IntPtr hObj, int cb, ref BITMAP bm)
        {
            // Typed overload; callers pass Marshal.SizeOf of the BITMAP so that the native call
            // fills the whole structure.
            if (UsingWinCE) return GetObjectCE(hObj, cb, ref bm); else
                return GetObjectWin(hObj, cb, ref bm);
        }

        public static int SetBkMode(IntPtr hDC, int iBkMode)
        {
            if (UsingWinCE) return SetBkModeCE(hDC, iBkMode); else
                return SetBkModeWin(hDC, iBkMode);
        }

        public static int SetTextColor(IntPtr hgdiobj, System.Drawing.Color clr)
        {
            // Packs the colour as 0x00BBGGRR and drops alpha. Example: R=0x12, G=0x34, B=0x56
            // gives 0x00563412.
            if (UsingWinCE) return SetTextColorCE(hgdiobj, (clr.B << 16) | (clr.G << 8) | (clr.R)); else
                return SetTextColorWin(hgdiobj, (clr.B << 16) | (clr.G << 8) | (clr.R));
        }

        public static int SetBkColor(IntPtr hgdiobj, System.Drawing.Color clr)
        {
            // Same byte packing as SetTextColor.
            if (UsingWinCE) return SetBkColorCE(hgdiobj, (clr.B << 16) | (clr.G << 8) | (clr.R)); else
                return SetBkColorWin(hgdiobj, (clr.B << 16) | (clr.G << 8) | (clr.R));
        }

        public static bool BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, uint dwRop)
        {
            if (UsingWinCE) return BitBltCE(hdcDest, nXDest, nYDest, nWidth, nHeight, hdcSrc, nXSrc, nYSrc, dwRop); else
                return BitBltWin(hdcDest, nXDest, nYDest, nWidth, nHeight, hdcSrc, nXSrc, nYSrc, dwRop);
        }

        public static bool StretchBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidthDest, int nHeightDest, IntPtr hdcSrc, int nXSrc, int nYSrc, int nWidthSrc, int nHeightSrc, uint dwRop)
        {
            if (UsingWinCE) return StretchBltCE(hdcDest, nXDest, nYDest, nWidthDest, nHeightDest, hdcSrc, nXSrc, nYSrc, nWidthSrc, nHeightSrc, dwRop); else
                return StretchBltWin(hdcDest, nXDest, nYDest, nWidthDest, nHeightDest, hdcSrc, nXSrc, nYSrc, nWidthSrc, nHeightSrc, dwRop);
        }

        public static bool GradientFill(IntPtr hdc, TRIVERTEX[] pVertex, uint dwNumVertex, GRADIENT_RECT[] pMesh, uint dwNumMesh, uint dwMode)
        {
            if (UsingWinCE) return GradientFillCE(hdc, pVertex, dwNumVertex, pMesh, dwNumMesh, dwMode); else
                return GradientFillWin(hdc, pVertex, dwNumVertex, pMesh, dwNumMesh, dwMode);
        }

        public static bool RoundRect(IntPtr hdc, int nLeftRect, int nTopRect, int nRightRect, int nBottomRect, int nWidth, int nHeight)
        {
            if (UsingWinCE) return RoundRectCE(hdc, nLeftRect, nTopRect, nRightRect, nBottomRect, nWidth, nHeight); else
                return RoundRectWin(hdc, nLeftRect, nTopRect, nRightRect, nBottomRect, nWidth, nHeight);
        }

        public static IntPtr GetStockObject(int fnObject)
        {
            if (UsingWinCE) return GetStockObjectCE(fnObject); else
                return GetStockObjectWin(fnObject);
        }

        public static uint RGB(byte r, byte g, byte b)
        {
            // Same packing as SetTextColor, returned unsigned. Example: RGB(255,0,0) = 0x000000FF
            // and RGB(0,0,255) = 0x00FF0000.
            return ((uint)r) | ((uint)g) << 8 | ((uint)b) << 16;
        }

        public static IntPtr CreatePen(int fnPenStyle, int nWidth, uint crColor)
        {
            if (UsingWinCE) return CreatePenCE(fnPenStyle, nWidth, crColor); else
                return CreatePenWin(fnPenStyle, nWidth, crColor);
        }

        public static IntPtr CreatePen(int fnPenStyle, int nWidth, Color crColor)
        {
            // The alpha channel of crColor is dropped by the RGB packing.
            return Native.CreatePen(fnPenStyle, nWidth, Native.RGB(crColor.R, crColor.G, crColor.B));
        }

        public static IntPtr CreateSolidBrush(int crColor)
        {
            if (UsingWinCE) return CreateSolidBrushCE(crColor); else
                return CreateSolidBrushWin(crColor);
        }

        public static IntPtr CreateSolidBrush(Color crColor)
        {
            // The top byte of the packed value is always zero, so casting to int keeps it
            // non-negative (at most 0x00FFFFFF).
            return Native.CreateSolidBrush((int)Native.RGB(crColor.R, crColor.G, crColor.B));
        }

        public static int DrawText(IntPtr hdc, String lpStr, Int32 nCount, ref RECT lpRect, int wFormat)
        {
            if (UsingWinCE) return DrawTextCE(hdc, lpStr, nCount, ref lpRect, wFormat); else
                return DrawTextWin(hdc, lpStr, nCount, ref lpRect, wFormat);
        }

        public static int DrawText(System.Drawing.Graphics g, String text, Rectangle rc, int wFormat)
        {
            // While the Graphics object lends out its HDC it must not be drawn on, so ReleaseHdc
            // has to run before the method returns.
            IntPtr hdc = g.GetHdc();
            RECT rect = new RECT(rc);

            // The full string length is passed as the character count.
            int ret = Native.DrawText(hdc, text, text.Length, ref rect, wFormat);

            g.ReleaseHdc(hdc);

            return ret;
        }

        /// <summary>
        /// Converts the managed Font into a GDI font and selects it into the borrowed HDC. It then
        /// sets transparent background mode and the text colour, draws the text, selects the
        /// previous font back and deletes the temporary one, in that order.
        /// </summary>
        public static int DrawText(System.Drawing.Graphics g, String text, System.Drawing.Font font, Color textColor, Rectangle rc, int wFormat)
        {
            IntPtr hdc = g.GetHdc();
            RECT rect = new RECT(rc);

            IntPtr hFont = font.ToHfont();
            IntPtr oldHFont = SelectObject(hdc, hFont);

            // Transparent mode stops the area behind the glyphs from being filled with the DC's
            // background colour.
            SetBkMode(hdc, (int)Constants.BkMode.TRANSPARENT);
            SetTextColor(hdc, textColor);

            int ret = Native.DrawText(hdc, text, text.Length, ref rect, wFormat);

            // The previous font must be selected back before hFont is deleted; deleting a font
            // that is still selected is not allowed in GDI.
            SelectObject(hdc, oldHFont);
            DeleteObject(hFont);

            g.ReleaseHdc(hdc);

            return ret;
        }

        /// <summary>
        /// Gets the size by letting DrawText rewrite the RECT in place with the given format and
        /// reading the new extents. Any font or colour state must already be selected into hdc.
        /// </summary>
        public static Size MeasureString(System.IntPtr hdc, String text, Rectangle rc, Int32 dtFormat)
        {
            if (string.IsNullOrEmpty(text))
            {
                // A null or empty string makes no native call and returns the input size. Example:
                // rc of 200x40 returns 200x40.
                return rc.Size;
            }

            RECT rect = new RECT(rc);

            DrawText(hdc, text, text.Length, ref rect, dtFormat);
            // Example: if DrawText rewrites the rect to left 10, top 10, right 90, bottom 28, the
            // result is 80x18.
            Size size = new Size(rect.right - rect.left, rect.bottom - rect.top);

            return size;
        }

        public static Size MeasureString(System.IntPtr hdc, String text, Rectangle rc)
        {
            // Uses one fixed format value; the Graphics and window-handle overloads build their
            // format from 0x400 instead.
            Size size = Native.MeasureString(hdc,
                                         text,
                                         rc,
                                         0x2410
                                         );
            return size;
        }

        public static Size MeasureString(System.Drawing.Graphics g, String text, Rectangle rc, bool bWordWrapped, System.Drawing.Font font)
        {
            // Borrows the Graphics HDC, selects a temporary font only when one is given, measures,
            // restores and deletes that font, then releases the HDC.
            IntPtr hdc = g.GetHdc();
            IntPtr hFont = IntPtr.Zero;
            IntPtr oldHfont = IntPtr.Zero;

            if (font != null)
            {
                hFont = font.ToHfont();
                oldHfont = Native.SelectObject(hdc, hFont);
            }

            // Base format 0x400; word wrapping ORs in 0x2810, giving 0x2C10.
            int dtFormat = 0x400;
            if (bWordWrapped) dtFormat |= 0x2810;

            Size ret = Native.MeasureString(hdc, text, rc, dtFormat);

            // Restore and delete run only when a font was selected; with a null font the
            // measurement uses whatever font the HDC already had.
            if (oldHfont != IntPtr.Zero) Native.SelectObject(hdc, oldHfont);
            if (hFont != IntPtr.Zero) Native.DeleteObject(hFont);

            g.ReleaseHdc(hdc);

            // On the desktop, half the font size (truncated) is added to the width only. Example:
            // 9.75 pt becomes (int)9.75 = 9, and 9/2 = 4 extra pixels.
            if (!Native.UsingWinCE && font != null)
                ret.Width += ((int)font.Size) / 2;

            return ret;
        }

        public static Size MeasureString(System.Drawing.Graphics g, String text, Rectangle rc, System.Drawing.Font font)
        {
            return Native.MeasureString(g, text, rc, true, font);
        }

        public static Size MeasureString(System.Drawing.Graphics g, String text, Rectangle rc, bool bWordWrapped)
        {
            return Native.MeasureString(g, text, rc, bWordWrapped, null);
        }

        public static Size MeasureString(System.Drawing.Graphics g, String text, RectangleF rc, bool bWordWrapped)
        {
            // Each RectangleF component is truncated toward zero, so a width of 10.9 becomes 10.
            return Native.MeasureString(g, text, new Rectangle((int)rc.Left, (int)rc.Top, (int)rc.Width, (int)rc.Height), bWordWrapped);
        }

        /// <summary>
        /// Same steps as the Graphics overload, but the DC comes from the window handle and goes
        /// back through ReleaseDC. font must not be null here, because ToHfont and font.Size are
        /// used without a check.
        /// </summary>
        public static Size MeasureString(IntPtr handle, string text, Rectangle rc, System.Drawing.Font font, bool bWordWrapped)
        {
            System.Drawing.Size ret = System.Drawing.Size.Empty;

            IntPtr hdc = GetDC(handle);
            IntPtr hFont = font.ToHfont();
            IntPtr oldHfont = Native.SelectObject(hdc, hFont);

            Int32 dtFormat = 0x400;
            if (bWordWrapped) dtFormat |= 0x2810;

            ret = Native.MeasureString(hdc, text, rc, dtFormat);

            Native.SelectObject(hdc, oldHfont);
            Native.DeleteObject(hFont);
            ReleaseDC(handle, hdc);

            // Same desktop width padding as the Graphics overload.
            if (!Native.UsingWinCE)
                ret.Width += ((int)font.Size) / 2;

            return ret;
        }

        public static Size MeasureString(IntPtr handle, string text, Rectangle rc, System.Drawing.Font font)
        {
            // Defaults to word wrapping on.
            return Native.MeasureString(handle, text, rc, font, true);
        }

        public static int FillRect(IntPtr hDC, RECT lprc, IntPtr hbr)
        {
            // The RECT is passed by value.
            if (UsingWinCE) return FillRectCE(hDC, lprc, hbr); else
                return FillRectWin(hDC, lprc, hbr);
        }

        /// <summary>
        /// 加载字体
        /// </summary>
        /// <param name="fontSource">字体路径(以.ttf或.ttc或.fon结尾)</param>
        public static int AddFontResource(string fontSource)
        {
            // Returns the native result unchanged; its summary expects a .ttf, .ttc or .fon path.
            if (UsingWinCE) return AddFontResourceCE(fontSource); else
                return AddFontResourceWin(fontSource);
        }

        /// <summary>
        /// 卸载字体
        /// </summary>
        /// <param name="fontSource">要卸载的字体文件名</param>
        /// <returns>成功则返回非0，否则返回0</returns>
        public static int RemoveFontResource(string fontSource)
        {
            if (UsingWinCE) return RemoveFontResourceCE(fontSource); else
                return RemoveFontResourceWin(fontSource);
        }

        /// <summary>
        /// 加载图像文件
        /// </summary>
        public static void LoadBitmapFromFile(Graphics g, int x, int y, int width, int height, string fileName)
        {
            // If the file cannot be loaded, the bitmap handle is zero and the method returns
            // without drawing or reporting anything.
            IntPtr hbitmap = SHLoadDIBitmap(fileName);
            if (hbitmap != IntPtr.Zero)
            {
                BITMAP bmap = new BITMAP();

                // Reads the bitmap's own width and height. These become the source extent, so the
                // whole image is scaled into width x height at (x, y).
                Native.GetObject(hbitmap, Marshal.SizeOf(bmap), ref bmap);

                IntPtr g_hdc = g.GetHdc();
                // The memory DC, compatible with the target, holds the bitmap so that StretchBlt
                // can copy from it.
                IntPtr hdcImage = Native.CreateCompatibleDC(g_hdc);
                IntPtr holdBitmap = Native.SelectObject(hdcImage, hbitmap);

                Native.StretchBlt(g_hdc, x, y, width, height, hdcImage, 0, 0, bmap.bmWidth, bmap.bmHeight, SRCCOPY);

                // Teardown order matters: restore the memory DC's original bitmap, then delete the
                // loaded bitmap, then delete the memory DC, and only then give the HDC back to the
                // Graphics.
                Native.SelectObject(hdcImage, holdBitmap);
                Native.DeleteObject(hbitmap);
                Native.DeleteDC(hdcImage);

                g.ReleaseHdc(g_hdc);
            }
        }

        /// <summary>
        /// 圆角矩形
        /// </summary>
        public static bool RoundRect(System.Drawing.Graphics graphics, DashStyle dashStyle, int penWidth, Color penColor, Color brushColor, Rectangle rc, int roundingWidth, int roundingHeight)
        {
            // Draws a filled rounded rectangle. It creates a pen whose style is the DashStyle
            // value cast to int, plus a solid brush; selects both; draws; then restores each
            // original object before deleting the one it created.
            IntPtr g_hdc = graphics.GetHdc();
            IntPtr hPen = Native.CreatePen((int)dashStyle, penWidth, Native.RGB(penColor.R, penColor.G, penColor.B));
            IntPtr hBrush = Native.CreateSolidBrush((int)Native.RGB(brushColor.R, brushColor.G, brushColor.B));
            IntPtr holdPen = Native.SelectObject(g_hdc, hPen);
            IntPtr oldhbrush = Native.SelectObject(g_hdc, hBrush);

            // Rectangle.Right and Bottom are X+Width and Y+Height. Example: rc (10, 20, 100, 50)
            // is drawn from (10, 20) to (110, 70).
            bool ret = Native.RoundRect(g_hdc, rc.Left, rc.Top, rc.Right, rc.Bottom, roundingWidth, roundingHeight);

            Native.SelectObject(g_hdc, holdPen);
            Native.DeleteObject(hPen);

            Native.SelectObject(g_hdc, oldhbrush);
            Native.DeleteObject(hBrush);

            graphics.ReleaseHdc(g_hdc);

            return ret;
        }

        /// <summary>
        /// 矩形
        /// </summary>
        public static bool RoundRect(System.Drawing.Graphics graphics, DashStyle dashStyle, int penWidth, Color penColor, Rectangle rc, int roundingWidth, int roundingHeight)
        {
            // Outline-only variant: the brush comes from the stock NULL_BRUSH object, so the
            // interior is left unpainted.
            IntPtr g_hdc = graphics.GetHdc();
            IntPtr hPen = Native.CreatePen((int)dashStyle, penWidth, Native.RGB(penColor.R, penColor.G, penColor.B));
            IntPtr hBrush = Native.GetStockObject((int)Constants.StockObjects.NULL_BRUSH);
            IntPtr holdPen = Native.SelectObject(g_hdc, hPen);
            IntPtr oldhbrush = Native.SelectObject(g_hdc, hBrush);

            // Same corner arithmetic as the filled overload.
            bool ret = Native.RoundRect(g_hdc, rc.Left, rc.Top, rc.Right, rc.Bottom, roundingWidth, roundingHeight);

            Native.SelectObject(g_hdc, holdPen);
            Native.DeleteObject(hPen);

            Native.SelectObject(g_hdc, oldhbrush);
            Native.DeleteObject(hBrush);

            graphics.ReleaseHdc(g_hdc);

            return ret;
        }


        /// <summary>
        /// Scroll
        /// </summary>
        public static Boolean GetScrollInfo(IntPtr hwnd, Int32 fnBar, ref SCROLLINFO lpsi)
        {
            // Dispatches on UsingWinCE; lpsi is filled in place.
            if (UsingWinCE) return GetScrollInfoCE(hwnd, fnBar, ref lpsi); else
                return GetScrollInfoWin(hwnd, fnBar, ref lpsi);
        }

        /// <summary> Scroll </summary>
        public static Int32 SetScrollInfo(IntPtr hwnd, Int32 fnBar, [In] ref SCROLLINFO lpsi, Boolean fRedraw)
        {
            // lpsi is marked [In], so the native call only reads it.
            if (UsingWinCE) return SetScrollInfoCE(hwnd, fnBar, ref lpsi, fRedraw); else
                return SetScrollInfoWin(hwnd, fnBar, ref lpsi, fRedraw);
        }

        /// <summary> Scroll position </summary>
        public static Int32 SetScrollPos(IntPtr hWnd, Int32 fnBar, Int32 nPos, bool bRedraw)
        {
            // Returns the native result unchanged.
            if (UsingWinCE) return SetScrollPosCE(hWnd, fnBar, nPos, bRedraw); else
                return SetScrollPosWin(hWnd, fnBar, nPos, bRedraw);
        }

        public static Int32 ScrollWindowEx(IntPtr hWnd, Int32 dx, Int32 dy, IntPtr prcScroll, IntPtr prcClip, IntPtr hrgnUpdate, IntPtr prcUpdate, uint flags)
        {
            // Raw pointer overload: each rectangle or region argument may be IntPtr.Zero.
            if (UsingWinCE) return ScrollWindowExCE(hWnd, dx, dy, prcScroll, prcClip, hrgnUpdate, prcUpdate, flags); else
                return ScrollWindowExWin(hWnd, dx, dy, prcScroll, prcClip, hrgnUpdate, prcUpdate, flags);
        }

        public static Int32 ScrollWindowEx(IntPtr hWnd, Int32 dx, Int32 dy, uint flags)
        {
            // Convenience form with no scroll rectangle, clip rectangle, update region or update
            // rectangle; all four are IntPtr.Zero.
            return ScrollWindowEx(hWnd, dx, dy, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, flags);
        }

        public static Int32 ScrollWindowEx(IntPtr hWnd, Int32 dx, Int32 dy, IntPtr prcScroll, ref RECT prcClip, IntPtr hrgnUpdate, IntPtr prcUpdate, uint flags)
        {
            // Overload that passes a clip rectangle by reference while the other area arguments
            // stay raw pointers.
            if (UsingWinCE) return ScrollWindowExCE(hWnd, dx, dy, prcScroll, ref prcClip, hrgnUpdate, prcUpdate, flags); else
                return ScrollWindowExWin(hWnd, dx, dy, prcScroll, ref prcClip, hrgnUpdate, prcUpdate, flags);
        }

        public static Int32 ScrollWindowEx(IntPtr hWnd, Int32 dx, Int32 dy, ref RECT prcScroll, ref RECT prcClip, IntPtr hrgnUpdate, IntPtr prcUpdate, uint flags)
        {
            // Overload that passes both the scroll and clip rectangles by reference.
            if (UsingWinCE) return ScrollWindowExCE(hWnd, dx, dy, ref prcScroll, ref prcClip, hrgnUpdate, prcUpdate, flags); else
                return ScrollWindowExWin(hWnd, dx, dy, ref prcScroll, ref prcClip, hrgnUpdate, prcUpdate, flags);
        }

        #endregion

        #region constructor

        /// <summary>
        /// Runs once, before any static member of Native is first used, so every dispatching
        /// wrapper sees UsingWinCE already set.
        /// </summary>
        static Native()
        {
            // -1 as a pointer-sized value, the usual invalid-handle sentinel.
            INVALID_HANDLE_VALUE = (IntPtr)(-1);
            HKEY_CLASSES_ROOT = new IntPtr(STORAGE_DEVICE_TYPE_REMOVABLE_MEDIA);
            // As 32-bit two's complement, -0x7fffffff is 0x80000001, -0x7ffffffe is 0x80000002 and
            // -0x7ffffffd is 0x80000003. In a 64-bit process the IntPtr keeps the sign-extended
            // value.
            HKEY_CURRENT_USER = new IntPtr(-0x7fffffff);
            HKEY_LOCAL_MACHINE = new IntPtr(-0x7ffffffe);
            HKEY_USERS = new IntPtr(-0x7ffffffd);

            // Utility.IsRunTime is read here once; a later change to it does not change how any
            // wrapper dispatches.
            UsingWinCE = Utility.IsRunTime;
        }

        #endregion

        #region static method area

        public static UInt32 GetLastError()
        {
            // Reads the last error of the chosen platform's call; it should be called right after
            // the failing wrapper, before any other native call.
            if (UsingWinCE) return GetLastErrorCE(); else
                return GetLastErrorWin();
        }

        public static bool CloseHandle(IntPtr hObject)
        {
            if (UsingWinCE)
            {
                return CloseHandleCE(hObject);
            }
            else
                return CloseHandleWin(hObject);
        }

        public static Int32 GetTickCount()
        {
            // Both branches return the millisecond count as Int32, the value GetCpuIdelPercent
            // subtracts.
            if (UsingWinCE) return GetTickCountCE(); else
                return GetTickCountWin();
        }

        public static Int16 LOWORD(int value)
        {
            // Keeps the low 16 bits and reads them as signed. Example: 0x0001FFFF gives -1.
            return (Int16)(value & 0xffff);
        }

        public static Int16 HIWORD(int value)
        {
            // An arithmetic shift followed by an Int16 cast yields the signed high word. Example:
            // 0xFFFE0005 (int -131067) shifted right by 16 gives -2.
            return (Int16)(value >> 16);
        }

        public static System.Drawing.Point LParamToPoint(Int32 lParam)
        {
            // Both halves are sign-extended, so positions left of or above the origin come back
            // negative. Example: 0x0014FFF6 gives (-10, 20).
            return new System.Drawing.Point(
            (Int16)(lParam & 0xffff),
            (Int16)(lParam >> 0x10));
        }

        public static Int32 PointToLParam(System.Drawing.Point pt)
        {
            // Y goes into the high 16 bits and X is ORed in without a mask, so a round trip
            // through LParamToPoint holds for X in 0..32767. Example: (30, 5) gives 0x0005001E.
            return (pt.Y << 0x10) | pt.X;
        }

        /// <summary>
        /// 加载库
        /// </summary>
        /// <param name="lpszLib">库名称</param>
        public static IntPtr LoadLibrary(String lpszLib)
        {
            // The desktop branch loads nothing and returns IntPtr.Zero.
            if (UsingWinCE) return LoadLibraryCE(lpszLib); else
                return IntPtr.Zero;
        }

        /// <summary>
        /// 获取电池能源状态信息
        /// </summary>
        /// <param name="pStatus">指向包含当前系统电源状态的结构体。</param>
        /// <param name="dwLen">传入的pStatus结构体长度。</param>
        /// <param name="fUpdate">指定是否更新电池信息</param>
        /// <returns>成功返回true，否则返回false</returns>
        /// <remarks>如果Windows进入待机或者休眠状态，那么返回的时间重置为0xFFFFFFF</remarks>
        public static bool GetSystemPowerStatusEx2(PowerStatus pStatus, int dwLen, bool fUpdate)
        {
            // The desktop branch returns false and leaves pStatus untouched.
            if (UsingWinCE) return GetSystemPowerStatusEx2CE(pStatus, dwLen, fUpdate); else
                return false;
        }

        /// <summary>
        /// 获取指定文件目录的磁盘使用信息
        /// </summary>
        public static bool GetDiskFreeSpaceEx(string directoryName, ref ulong freeBytesAvailable, ref ulong totalNumberOfBytes, ref ulong totalNumberOfFreeBytes)
        {
            // The desktop branch returns false and leaves all three counters unchanged.
            if (UsingWinCE) return GetDiskFreeSpaceExCE(directoryName, ref freeBytesAvailable, ref totalNumberOfBytes, ref totalNumberOfFreeBytes); else
                return false;
        }

        /// <summary>
        /// 设置本地时间
        /// </summary>
        public static bool SetLocalTime(SYSTEMTIME lpSystemTime)
        {
            // The time structure is passed by value; the result comes from the chosen platform's
            // call.
            if (UsingWinCE) return SetLocalTimeCE(lpSystemTime); else
                return SetLocalTimeWin(lpSystemTime);
        }

        /// <summary>
        /// 设置系统时间
        /// </summary>
        public static bool SetSystemTime(SYSTEMTIME lpSystemTime)
        {
            if (UsingWinCE) return SetSystemTimeCE(lpSystemTime); else
                return SetSystemTimeWin(lpSystemTime);
        }

        public static bool GetLocalTime(ref SYSTEMTIME lpSystemTime)
        {
            // The structure is filled in place through the reference.
            if (UsingWinCE) return GetLocalTimeCE(ref lpSystemTime); else
                return GetLocalTimeWin(ref lpSystemTime);
        }

        public static bool GetSystemTime(ref SYSTEMTIME lpSystemTime)
        {
            if (UsingWinCE) return GetSystemTimeCE(ref lpSystemTime); else
                return GetSystemTimeWin(ref lpSystemTime);
        }

        public static TimeZoneState GetTimeZoneInformation(byte[] tzice)
        {
            // The caller-supplied byte buffer receives the time-zone data, and the returned
            // TimeZoneState comes from whichever platform call ran.
            if (UsingWinCE) return GetTimeZoneInformationCE(tzice); else
                return GetTimeZoneInformationWin(tzice);
        }
        #endregion
    }
}
