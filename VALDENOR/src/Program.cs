/*
 * Startup entry point for the device application. It first mirrors a few profile files from flash
 * to the SD card, then hides the cursor, taskbar and input panel, starts logging and runs a
 * factory reset step. It then starts the popup manager and initializes the system, theme and
 * language. On battery it reads the system voltage and may show an authorization prompt. The
 * startup screen runs on its own thread, and the main thread blocks on
 * StartingUpForm.StartintUpClosedEvent until that screen releases it. After that it initializes
 * the application, optionally pins CPU affinity, and runs MainForm until it closes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VALDENOR;
using VALDENOR.UI;

using SelreFen.Application.Core;
using VALDENOR.UI.Components;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;
using VALDENOR.Resources;
using VALDENOR.Resources.Themes;

using SelreFen.OS;
using System.Diagnostics;
using System.Threading;
using VALDENOR.Windows;
using System.IO;
using VALDENOR.Core.Settings;
using VALDENOR.FactoryReset;
using VALDENOR.UI.Setup.Service.Authorization;
using SelreFen.IO.Log;
using VALDENOR.Core;
using VALDENOR.Marketing.Authoriaztion;

namespace VALDENOR
{
    /// <summary>
    /// Copies a fixed list of profile files from flash storage to the SD card at power-on; one
    /// shared instance is reached through Instance.
    /// </summary>
    public class ApplicationBackup
    {
        private const string prefixSD = "\\SD Card\\BackUp\\Data\\";
        private const string prefixFlash = "\\FlashDisk\\VALDENOR\\";
        private static ApplicationBackup _instance = null;

        private static object syncObj = new object();

        public static ApplicationBackup Instance
        {
            get
            {
                // Double-checked lock: the outer test skips locking once the instance exists, and
                // the inner test stops two racing threads from each creating one.
                if (_instance == null)
                {
                    lock (syncObj)
                    {
                        if (_instance == null)
                        {
                            _instance = new ApplicationBackup();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// 开机容错备份程序,备份最新文件
        /// </summary>
        public void BackUpLatestFiles()
        {
            // Without the SD card root directory nothing is copied; otherwise each listed file is
            // handled on its own.
            if (Directory.Exists(@"\SD Card")) //已插入SD卡
            {
                foreach (var item in this.backupList)
                {
                    // An exception for one file is swallowed, so the other files are still tried
                    // and startup goes on.
                    try
                    {
                        //源路径FLASH，根据文件修改时间判断是否需要备份到SD Dir
                        CheckAndCopy(item);
                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }

        private void CheckAndCopy(string path)//从Flash同步到SD
        {
            //源路径FLASH，根据文件修改时间判断是否需要备份到SD Dir

            string srcPath = prefixFlash + path;
            string tarPath = prefixSD + path;//返回目标路径
            if (File.Exists(srcPath))
            {
                if (!File.Exists(tarPath))
                {
                    CopyFileWithDir(srcPath, tarPath); //备份到SD Dir
                }
                else
                {
                    FileInfo fiF = new FileInfo(srcPath); //Flash 文件信息
                    FileInfo fiS = new FileInfo(tarPath);//SD文件信息
                    // Write times are compared as default strings, which stop at whole seconds, so
                    // sub-second differences do not trigger a copy; any other difference does,
                    // whether the SD copy is older or newer.
                    if (fiF.LastWriteTime.ToString() != fiS.LastWriteTime.ToString())
                    {
                        CopyFileWithDir(srcPath, tarPath); //备份到SD Dir
                    }
                }
            }
        }

        /// <summary>
        /// The target directory is created first because File.Copy does not create missing
        /// directories; overwrite is true so an existing backup is replaced.
        /// </summary>
        private void CopyFileWithDir(string srcPath, string tarPath)
        {
            string tarDir = Path.GetDirectoryName(tarPath);
            if (!Directory.Exists(tarDir))
            {
                Directory.CreateDirectory(tarDir);
            }
            File.Copy(srcPath, tarPath, true);
        }

        /// <summary>
        /// Relative paths, each appended to both the flash and SD prefixes by CheckAndCopy.
        /// </summary>
        List<string> backupList;

        public ApplicationBackup()
        {
            backupList = new List<string>();
            backupList.Add("userdata\\Profiles\\VALDENOR.Host");
            backupList.Add("userdata\\Profiles\\VALDENOR.Configuration.Host");
        }
    }



    static class Program
    {
        /// <summary>
        /// Set just before the message loop starts, so it is null during all earlier startup steps.
        /// </summary>
        static public MainForm Mainform = null;

        [MTAThread]
        static void Main()
        {
            // Runs before FactoryReset.Reset, so the SD copy is taken from the files as they are
            // before that step.
            ApplicationBackup.Instance.BackUpLatestFiles();    //开机容错备份最新文件

            CursorEx.Hide(); //抓取鼠标移出屏蔽界面外
			
			SelreFen.OS.Native.HideTaskBar();
			SelreFen.OS.Native.HideIMPanel();

            // Logging must be started before the first WriteInfo below.
            SelreFen.IO.Log.LogHelper.Start();

            LogHelper.WriteInfo(typeof(Program), "******************************************");
            LogHelper.WriteInfo(typeof(Program), string.Format("Program Start V{0}, {1}!", VALDENORHost.AppVersion.ToString(), SelreFen.OS.Utility.StartupPath));
            LogHelper.WriteInfo(typeof(Program), "******************************************");

            FactoryReset.FactoryReset.Reset();

            GlobalPopupManager.Start();
            // Waits at most 2000 ms for the popup manager to signal readiness; startup continues
            // whether it was signalled or timed out.
            GlobalPopupManager.InitializedEvent.WaitOne(2000, false);

            ApplicationInitializer.InitializeSystem();
            ThemeResourceManager.CurrentThemeName = SystemSettings.SelectedThemeName;
            StringsManager.SetCurrentLanguage(Helper.GetCurrentLanguageName());
            //获取系统电压
            ushort sysMilliVolt;
            bool isCheckLowSysVolt = false;
            // On battery only: the results of the three retry reads are overwritten, and the value
            // is logged only when the final read returns true; sysMilliVolt holds whatever that
            // final call wrote.
            if (VALDENOR.Core.Power.PowerManager.IsACOnline == false)
            {
                isCheckLowSysVolt = true;
                int readSysVoltRetryTimes = 3;
                for (int i = 0; i < readSysVoltRetryTimes; i++)
                {
                    Core.Platform.SMBus.GetVoltage(out sysMilliVolt);
                    Thread.Sleep(100);
                }
                if (Core.Platform.SMBus.GetVoltage(out sysMilliVolt))
                {
                    LogHelper.WriteInfo(typeof(Program), string.Format("Battery MilliVolt:{0}", sysMilliVolt));
                }
            }
            else
            {
                // On AC the flag stays false, so StartingUpForm never runs its low-voltage branch;
                // 65535 mV becomes 65.535 V there.
                sysMilliVolt = ushort.MaxValue; //正常启动
                LogHelper.WriteInfo(typeof(Program), "AC Online, low System Voltage no check!");
            }


            // Shown modally on the main thread before the startup screen exists. On OK, a
            // password-type prompt calls AuthorizeRemindDate, otherwise AuthorizeSameDate with
            // MinUnauthorized; any other result leaves the authorization state unchanged.
            if (AuthorizationExpirationManager.Entity.isNeedPrompt)
            {
                bool nPwd = AuthorizationExpirationManager.Entity.IsNeedPassword;
                using (AuthorizationExpirationForm expirationForm = new AuthorizationExpirationForm(nPwd))
                {
                    if (expirationForm.ShowDialog() == DialogResult.OK)
                    {

                        if (nPwd)
                            AuthorizationExpirationManager.Entity.AuthorizeRemindDate();
                        else
                            AuthorizationExpirationManager.Entity.AuthorizeSameDate(AuthorizationExpirationManager.Entity.MinUnauthorized);                     
                    }
                }
            }

            // The startup screen gets its own foreground thread and modal loop, so it keeps
            // running while the main thread blocks below; IsBackground false keeps the process
            // alive while it is shown.
            Thread startingupThread = new Thread(delegate()
            {
                // Millivolts to volts, e.g. 3700 becomes 3.7F.
                StartingUpForm.SystemVoltAtPowerOn = (sysMilliVolt / 1000F);
                StartingUpForm.IsCheckLowSystemVolt = isCheckLowSysVolt;
                // StandBy only when battery and AC are both online and the power-manager GPIO is
                // off; otherwise Waiting. Style is set before ShowDialog, so OnLoad already sees
                // it.
                if (Core.Power.PowerManager.IsBatteryOnline && Core.Power.PowerManager.IsACOnline && !Core.Platform.Gpios.IsPowerManagerOn)
                {
                    StartingUpForm.Entity.Style = StartupStyle.StandBy;
                }
                else
                    StartingUpForm.Entity.Style = StartupStyle.Waiting;


                StartingUpForm.Entity.TopMost = true;
                StartingUpForm.Entity.ShowDialog();
                // Clears the captured local once the dialog has closed.
                startingupThread = null;
            });
            startingupThread.IsBackground = false;
            startingupThread.Start();
            Application.DoEvents();

            // Registered before the main thread blocks, so the shutdown watcher is active while
            // the startup screen is up.
            VALDENOR.Core.Power.PowerManager.StartPowerWillShutdownWacther(ApplicationInitializer.PowerManager_OnWillShutdown);

            // Released when the startup form loads in Waiting style or leaves StandBy; it is a
            // manual-reset event, so the extra Set keeps it signalled.
            StartingUpForm.StartintUpClosedEvent.WaitOne();
            StartingUpForm.StartintUpClosedEvent.Set();
            ApplicationInitializer.InitializeApplication();
            VALDENOR.Windows.Forms.ArcForm.Entity.Show();
              

            // Affinity is set only after the startup screen has released the main thread and
            // before the main form runs.
            if (SystemSettings.MultiCPU)
            {
                // CPU Affienity ----------------------------------
                IntPtr ptr = Native.OpenProcess(PROCESS.PROCESS_ALL_ACCESS, false, System.Diagnostics.Process.GetCurrentProcess().Id);
                Native.CeSetProcessAffinity(ptr, 0x02);  // cpu1
                uint threadID = (uint)System.Threading.Thread.CurrentThread.ManagedThreadId;
                IntPtr mainThreadPtr = Native.OpenThread(THREAD.THREAD_ALL_ACCESS, false, threadID);
                Native.CeSetThreadAffinity(mainThreadPtr, 0x01);   // main thread run on cpu0

                threadID = (uint)VALDENOR.UI.Components.PopupForms.GlobalPopupManager.WorkingThread.ManagedThreadId;
                IntPtr popupThreadPtr = Native.OpenThread(THREAD.THREAD_ALL_ACCESS, false, threadID);
                Native.CeSetThreadAffinity(popupThreadPtr, 0x01);  // PopupForm run on cpu0
                // CPU Affienity End ----------------------------------
            }


            // Application.Run blocks until the main form closes; only then is the popup manager
            // stopped.
            Mainform = new MainForm();
            Application.Run(Mainform);

            // 关掉全局对话框管理器
            GlobalPopupManager.Stop();
        }
    }


}
