/*
 * Entry point that prepares the device and then runs MainForm.Entity as the main form. It reads a
 * screen angle from an optional config file, pins the process to one CPU, loads two click sounds,
 * sets full backlight and rotates the display to match. Other helpers set or blank a boot launch
 * entry under the registry init key and persist the registry through the update library. They also
 * reboot through a HAL control code and play the touch sound used by the test forms.
 */
using System;
using System.Windows.Forms;

using VALDENOR.Windows.Controls;
using VALDENOR.Core.Platform;

using SelreFen.OS;
using SelreFen.OS.IO;
using SelreFen.IO.Profile;
using SelreFen.Media.Audios;


namespace Tools.ScreenCheck
{
    static class Program
    {
        /// <summary>
        /// Handle from the update library. It is created on the first SaveRegistry call and reused
        /// after that.
        /// </summary>
        static IntPtr s_hUpd = IntPtr.Zero;

        static readonly uint IOCTL_HAL_REBOOT = IOCtrl.CTL_CODE(IODevice.FILE_DEVICE_HAL, 15, IOMethod.METHOD_BUFFERED, IOFileAccess.FILE_ANY_ACCESS);

        static IAudio _TouchSound = null;
        static IAudio _NotifySound = null;

        [MTAThread]
        static void Main(string[] args)
        {
            #region Get Screen Orientation
            int angle = 0;
            string configFile = string.Empty;
            bool bUseConfigFlle = false;

            //First step
            if ((null != args) && (args.Length > 0) && !string.IsNullOrEmpty(args[0]))
            {
                configFile = args[0];

                // The first argument is a profile file path. If its Angle value is missing or not
                // an integer, the parse throws and angle stays 0.
                var angleValue = iProfile.GetValueFrom(configFile, "Angle");
                try
                {
                    angle = int.Parse(angleValue);
                    bUseConfigFlle = true;
                }
                catch
                {
                }
            }
            #endregion

            #region
            //set process affinity
            IntPtr ip = Native.OpenProcess(PROCESS.PROCESS_ALL_ACCESS, false, System.Diagnostics.Process.GetCurrentProcess().Id);
            // Mask 0x1 restricts the process to the first processor.
            Native.CeSetProcessAffinity(ip, 0x1);
            #endregion

            #region Initializeing mulimedia attribute
            Multimedia.InitializeVolume();

            // If either wave file fails to load, its field stays null and startup goes on.
            try
            {
                if (_TouchSound == null)
                    _TouchSound = new SelreFen.Media.Audios.Wave(
                        string.Format(@"{0}\menusel.wav", @"FlashDisk\VALDENOR\system\Waves"));

                if (_NotifySound == null)
                    _NotifySound = new SelreFen.Media.Audios.Wave(
                        string.Format(@"{0}\notify.wav", @"FlashDisk\VALDENOR\system\Waves"));
            }
            catch { }

            BackLight.SetBackLightPercent(100);
            #endregion

            #region judge which LandScap

            Native.DMDO value = Native.DMDO.DMDO_0;
            // Values up to 45, negatives included, map to 0. Values 46–135 map to 90, 136–225 to
            // 180 and 226–315 to 270, and anything above 315 keeps the initial 0. For example, 100
            // gives DMDO_90.
            if (angle <= 45)
                value = Native.DMDO.DMDO_0;
            else if (angle <= 135)
                value = Native.DMDO.DMDO_90;
            else if (angle <= 225)
                value = Native.DMDO.DMDO_180;
            else if (angle <= 315)
                value = Native.DMDO.DMDO_270;
            #endregion

            Native.Rotate(value);//set landscap by analysis result

            MainForm.IsScreenCheckOnly = false;

            Application.Run(MainForm.Entity);
        }

        private static void SetLanuchExe()
        {
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine;
            Microsoft.Win32.RegistryKey rg = key.OpenSubKey(@"init", true);
            string exe = string.Format(@"{0}\{1}.bat",
                SelreFen.OS.Utility.StartupPath,
                System.Reflection.Assembly.GetExecutingAssembly().GetName().Name);
            // Launch51 points at a batch file in the startup folder named after this assembly.
            rg.SetValue("Launch51", exe);

            Byte[] RegBinary = new Byte[2];
            RegBinary[0] = 0x31; //Placing "1" to the value
            // The two-byte binary value keeps its second byte zero.
            rg.SetValue("Depend51", RegBinary, Microsoft.Win32.RegistryValueKind.Binary);
            rg.Close();

            // The changed keys are written out through SaveRegistry.
            SaveRegistry();
        }

        public static void CancelLanuchExe()
        {
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine;
            Microsoft.Win32.RegistryKey rg = key.OpenSubKey(@"init", true);
            // Only the launch entry is blanked; Depend51 is left as it was.
            rg.SetValue("Launch51", "");
            SaveRegistry();
        }

        public static void SaveRegistry()
        {
            // 加载SAVE DLL文件并初始化
            if (s_hUpd == IntPtr.Zero)
                s_hUpd = TdxAllLibraries.update_imx7.Imx7Upd_Init(null);

            // 将REGISTRY域数据写入到相应文件
            TdxAllLibraries.update_imx7.Imx7Upd_RegistrySave(s_hUpd);
        }

        public static bool ReBoot()
        {
            // 系统重启
            return Native.KernelIoControl(IOCTL_HAL_REBOOT, IntPtr.Zero, 0, null, 0, IntPtr.Zero);
        }

        public static void TouchBeep()
        {
            // Nothing plays if the touch sound failed to load, even when the notify sound loaded.
            // Otherwise the notify sound plays first.
            if (_TouchSound != null)
            {
                if (_NotifySound != null)
                {
                    _NotifySound.PlaySound();
                }
                _TouchSound.PlaySound();
            }
        }
    }
}
