/*
 * Applies a fixed device setup to the registry and related system settings, then persists it.
 * InitializeAllRegistry runs the whole sequence, including SetLanuchExe's boot entries under
 * HKLM\init, and ends with SaveRegistry. CancelLanuchExe blanks the launch entry and shows
 * Explorer before saving. SaveRegistry opens one update handle lazily, caches it in s_hUpd and
 * reuses it for every later save. All paths are built from PROGRAM_PATH, and ReBoot sends a HAL
 * reboot control code to the kernel.
 */
using System;
using System.IO;
using System.Collections.Generic;
using SelreFen.OS;
using SelreFen.OS.IO;
using SelreFen.OS.Platform;
using Microsoft.Win32;
using TdxAllLibraries;

namespace App.InitialRegistry
{
    public class RegistryHelper
    {

        #region UI参数

        /// <summary>
        /// 显示桌面Explorer
        /// </summary>
        public static bool ExplorerShowable
        {
            set
            {
                // Setter and getter both work on the Show value of HKLM\Explorer, stored as 1 or
                // 0. If the key is missing, the setter does nothing.
                RegistryKey shellKey = Registry.LocalMachine.OpenSubKey("Explorer", true);
                if (null != shellKey)
                {
                    shellKey.SetValue("Show", value ? 1 : 0);
                    shellKey.Close();
                }
            }
            get
            {
                // Defaults to true when the key or the Show value is absent; any nonzero stored
                // integer also reads as true.
                bool retvalue = true;
                RegistryKey shellkey = Registry.LocalMachine.OpenSubKey("Explorer", true);
                if (null != shellkey)
                {

                    object value = shellkey.GetValue("Show");
                    if (null != value)
                        retvalue = ((int)value == 0 ? false : true);
                    shellkey.Close();
                }

                return retvalue;
            }
        }

        #endregion

        #region Registry

        /// <summary>
        /// 保存设置
        /// </summary>
        public static void SaveRegistry()
        {
            // Opens the handle once with a null path and keeps it for later calls. A zero result
            // leaves s_hUpd zero, so the open is tried again on the next call. The save's return
            // value is ignored.
            if (s_hUpd == IntPtr.Zero)
                s_hUpd = update_imx7.Imx7Upd_Init(null);

            update_imx7.Imx7Upd_RegistrySave(s_hUpd);
        }

        // Ioctl to reboot the system  
        private static readonly uint IOCTL_HAL_REBOOT =
           IOCtrl.CTL_CODE(IODevice.HAL, 15, IOMethod.BUFFERED, IOFileAccess.SPECIAL);

        /// <summary>
        /// Cached update handle, zero until the first SaveRegistry call opens it.
        /// </summary>
        static IntPtr s_hUpd = IntPtr.Zero;

        /// <summary>
        /// 设置字库
        /// </summary>
        public static void InitializeFonts()
        {
            // PROGRAM_PATH has no leading backslash, so this gives FlashDisk\VALDENOR\system\Fonts.
            string ttfspath = string.Format(@"{0}\system\Fonts", PROGRAM_PATH);
            // Each face name is linked to the same simsun.ttc,NSimSun entry. Dictionary.Add throws
            // on a repeated key, so the names added here must stay distinct.
            Dictionary<String, String> tables = new Dictionary<string, string>();
            tables.Add(@"Lucida Sans Unicode", string.Format(@"{0}\simsun.ttc,NSimSun", ttfspath));
            tables.Add(@"Tahoma", string.Format(@"{0}\simsun.ttc,NSimSun", ttfspath));
            tables.Add(@"Arial Narrow", string.Format(@"{0}\simsun.ttc,NSimSun", ttfspath));
            tables.Add(@"Arial", string.Format(@"{0}\simsun.ttc,NSimSun", ttfspath));
            tables.Add(@"Bitstream Vera Sans Mono", string.Format(@"{0}\simsun.ttc,NSimSun", ttfspath));
            FontManager.SetRegFontLink(tables);
        }

        /// <summary>
        /// 初始化进程桌面的注册表信息
        /// </summary>
        public static void InitializeAllRegistry()
        {
            // Steps run in this order and stop at the first exception, which also skips the final
            // SaveRegistry. Keys that fail to open are skipped silently.
            InitializeFonts();

            SetLanuchExe();

            #region 系统声音

            RegistryKey volumeKey = Registry.CurrentUser.OpenSubKey(@"ControlPanel\Volume", true);
            if (volumeKey != null)
            {
                volumeKey.SetValue("Screen", 0);
                volumeKey.SetValue("Mute", 3);
                volumeKey.Close();
            }

            #endregion

            #region DMA绘图

            RegistryKey gdiKey = Registry.LocalMachine.OpenSubKey(@"SYSTEM\GDI\Drivers", true);
            if (gdiKey != null)
            {
                gdiKey.SetValue("EnableDMABlts", 0);
                gdiKey.Close();
            }

            #endregion

            #region USB主机 高速模式

            RegistryKey identKey = Registry.LocalMachine.OpenSubKey(@"Ident", false);

            if (identKey != null)
            {
                // An absent BoardVersion reads as an empty string, so it is treated like any other
                // board.
                string boardVer = Convert.ToString(identKey.GetValue("BoardVersion"));
                RegistryKey dcdKey = Registry.LocalMachine.OpenSubKey(@"Drivers\BuiltIn\USBOTG\Hcd", true);
                if (dcdKey != null)
                {
                    // Only this exact version string, compared case-sensitively, forces HighSpeed
                    // to 0. Every other board has the value removed, and DeleteValue with false
                    // does not throw when the value is already absent.
                    if (boardVer == "MX700 V00.00.00.00")
                    {
                        dcdKey.SetValue("HighSpeed", 0);
                    }
                    else
                    {
                        dcdKey.DeleteValue("HighSpeed", false);
                    }

                    dcdKey.Close();
                }

                identKey.Close();
            }

            #endregion

            #region 关闭资源管理器

            ExplorerShowable = false;

            #endregion

            #region ClearType字体

            FontManager.ClearTypeEnabled = true;

            #endregion

            #region 关闭自动夏令时

            Utility.CloseAutoDST();

            #endregion

            #region UTC时区

            Utility.InitializeUTCTimeZone();

            #endregion

            #region 关闭沙漏

            Native.HourglassCursorEnabled = false;

            #endregion

            #region 保存连接凭证

            Native.NTLMSetUserInfo("selveno", "PASSWORD_PLACEHOLDER");

            #endregion

            #region FTP

            // Enables the FTP service with authentication on and anonymous access off. It sets a
            // single backslash as the default directory and lists, as the only user, the same
            // account name given to NTLMSetUserInfo.
            RegistryKey ftpKey = Registry.LocalMachine.OpenSubKey(@"Comm\FTPD", true);

            if (ftpKey != null)
            {
                ftpKey.SetValue("IsEnabled", 1);
                ftpKey.SetValue("UseAuthentication", 1);
                ftpKey.SetValue("AllowAnonymous", 0);
                ftpKey.SetValue("DefaultDir", "\\");
                ftpKey.SetValue("UserList", "selveno");
                ftpKey.Close();
            }

            #endregion

            // Runs last, so every value written above is handed to the update library in one call.
            SaveRegistry();
        }

        public static void SetLanuchExe()
        {
            // Writes boot entries only when Bootloader.exe exists; otherwise HKLM\init is left as
            // it is.
            string fileName = BootloaderExeFileName;

            if (File.Exists(fileName))
                SetBootAppByBootloader(fileName);
        }

        /// <summary>
        /// PGC下的应用程序的目录
        /// </summary>
        public static string BootloaderExeFileName
        {
            // Gives FlashDisk\VALDENOR\Bootloader.exe, a relative path without a leading
            // backslash.
            get { return string.Format(@"{0}\Bootloader.exe", PROGRAM_PATH); }
        }

        /// <summary>
        /// 取消引导进程
        /// </summary>
        public static void CancelLanuchExe()
        {
            // 取消引导进程
            RegistryKey lmKey = Registry.LocalMachine;
            // Blanks Launch51 rather than deleting it. A missing init key raises
            // NullReferenceException, which Main's catch swallows before Explorer or the save are
            // touched.
            RegistryKey initKey = lmKey.OpenSubKey("init", true);
            initKey.SetValue("Launch51", string.Empty);

            // 显示桌面
            ExplorerShowable = true;

            // 保存设置
            SaveRegistry();
        }

        private static void SetBootAppByReplaceExplorer(string fullName)
        {
            RegistryKey lmKey = Registry.LocalMachine;
            RegistryKey initKey = lmKey.OpenSubKey("init", true);
            // Writes the given full path to the Launch52 value of HKLM\init.
            initKey.SetValue("Launch52", fullName);
        }

        // 设置boot下的启动选项
        private static void SetBootAppByBootloader(string bootloaderFullName)
        {
            RegistryKey lmKey = Registry.LocalMachine;
            RegistryKey initKey = lmKey.OpenSubKey("init", true);

            // The data and bitmap paths sit under PROGRAM_PATH, while the recovery exe path points
            // to a separate relative folder. All three are stored as ExpandString.
            initKey.SetValue("boot_data", string.Format(@"{0}\{1}", PROGRAM_PATH, "boot.data"), RegistryValueKind.ExpandString);
            initKey.SetValue("boot_usbchecktime", 10000, RegistryValueKind.DWord);
            initKey.SetValue("boot_usbrecovery_exe", @"VALDENOR.Recovery\recovery.exe", RegistryValueKind.ExpandString);
            initKey.SetValue("boot_usbrecovery_bmp", string.Format(@"{0}\{1}", PROGRAM_PATH, "USBDiskRecovery.bmp"), RegistryValueKind.ExpandString);


            // This Launch51 slot is the one CancelLanuchExe later blanks.
            initKey.SetValue("Launch51", bootloaderFullName);

            // A two-byte binary value with only its first byte set, stored as Depend51 next to
            // Launch51.
            byte[] depend = new byte[2];
            depend[0] = 0x31;
            initKey.SetValue("Depend51", depend, RegistryValueKind.Binary);

            initKey.Close();
        }

        /// <summary>
        /// 主程序的路径
        /// </summary>
        public const string PROGRAM_PATH = @"FlashDisk\VALDENOR";

        /// <summary>
        /// 重启系统
        /// </summary>
        /// <returns></returns>
        public static bool ReBoot()
        {
            // Reboot the system  
            return Native.KernelIoControl(IOCTL_HAL_REBOOT, IntPtr.Zero, 0, null, 0, IntPtr.Zero);
        }

        #endregion
    }
}
