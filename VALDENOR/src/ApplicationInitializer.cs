/*
 * Brings the device up in two phases. InitializeSystem sets up the charger chip, GPIOs, fonts, the
 * clock, locale profiles, sound, UI callbacks and the power manager. InitializeApplication then
 * starts the measurement modules that the host settings enable, and arms a one-shot timer that
 * runs InitializePeripheric on a timer thread 5 s later. That method registers the SCPI handlers,
 * starts the comm clients, runs power-on diagnosis and enables the cloud link. ExitApplication is
 * installed as ApplicationEx.ExitFunc. It stops worker threads and the burst, optionally restores
 * explorer, and then kills its own process.
 */
using System;
using System.Text;
using System.Threading;
using VALDENOR.Core;

namespace VALDENOR
{
    public class ApplicationInitializer
    {
        public static void InitializeSystem()
        {
            VALDENOR.Core.Platform.ChargerChipManager.Initialize();
            // Waits 500 ms after the charger chip is initialized before a BQ25890 register is
            // written directly.
            System.Threading.Thread.Sleep(500);
            VALDENOR.Core.Platform.BQ25890.WriteReg(0x09, 0x44);

            // Installs ExitApplication as the exit function, so exits routed through ApplicationEx
            // run the shutdown sequence defined below.
            ApplicationEx.ExitFunc = ExitApplication;
            VALDENOR.Core.Platform.Gpios.Initialize();
            ApplicationEx.InitializeFonts();

            // SystemClock reads and writes time only through these RTC delegates.
            SelreFen.Application.Core.SystemClock.InitializeSystemTime(VALDENOR.Core.RTC.GetSysTime, VALDENOR.Core.RTC.SetSysTime);

            // DateTimeEx, TimeZoneEx and CsvFormatEx are all initialized from the same
            // SystemSettings profile.
            SelreFen.Application.Core.DateTimeEx.Profile = VALDENOR.Core.Settings.SystemSettings.Profile;
            SelreFen.Application.Core.TimeZoneEx.Initialize(VALDENOR.Core.Settings.SystemSettings.Profile, true);
            SelreFen.Application.Core.CsvFormatEx.Initialize(VALDENOR.Core.Settings.SystemSettings.Profile, true);

            VALDENOR.Core.Sound.Initialize();
            // Prompt and touch sounds are wired only after Sound.Initialize has run.
            VALDENOR.Windows.Utils.PromptAction = VALDENOR.Core.Sound.Prompt;
            VALDENOR.Windows.Utils.TouchingAction = VALDENOR.Core.Sound.Touch;
            VALDENOR.Windows.Forms.ucForm.OnucFormActivated = OnUcFormActivated;
            VALDENOR.Windows.Forms.ucForm.OnucFormClosing = OnucFormClosing;
            VALDENOR.UI.Components.ucTitleBar.OnCallControlCenter = OnucTitleBarCallControlCenter;
            InitializePowerManager();
        }

        private static void OnUcFormActivated(VALDENOR.Windows.Forms.ucForm form, string title)
        {
            // The single shared status bar is moved onto whichever form was just activated.
            VALDENOR.UI.Base.ucStatusBar.Entity.Parent = form;
        }

        private static void OnucFormClosing()
        {
            // When a form closes, the status bar moves to the form that ucFormManager picks.
            VALDENOR.UI.Base.ucStatusBar.Entity.Parent = VALDENOR.Windows.Forms.ucFormManager.GetStatusBarParentForm();
        }

        private static void OnucTitleBarCallControlCenter(System.Windows.Forms.Control parent)
        {
            // The using block disposes the control center form once its modal dialog returns.
            using (VALDENOR.UI.Base.SettingForms.ControlCenterForm form = new VALDENOR.UI.Base.SettingForms.ControlCenterForm(parent))
            {
                form.ShowDialog();
            }
        }

        public static void InitializeApplication()
        {
            // The electricity module is started, and given IPM rate and pressure delegates, only
            // when the electric function is enabled.
            if (VALDENOR.Core.Settings.VALDENORHost.ElectricEnable) //if electric function is enable
            {
                VALDENOR.Module.Electricity.Electricity.Entity.Start();
                VALDENOR.Module.Electricity.Electricity.GetPressureValuesForSwitch = VALDENOR.Module.Channels.PressureModule.GetPressureValuesForSwitch;
                VALDENOR.Module.Electricity.Electricity.GetIPMReadingRate = VALDENOR.Module.Pressure.IPM.GetIPMRate;
                VALDENOR.Module.Electricity.Electricity.SetIPMReadingRate = VALDENOR.Module.Pressure.IPM.SetIPMRate;
            }

            // IPM gets its switch-test flag through a delegate that reads Electricity.Entity.
            VALDENOR.Module.Pressure.IPM.GetSwitchTestHandle = Controller_GetSwitchTestFlagHandle;
            VALDENOR.Module.Pressure.IPM.StartInitializer();

            if (VALDENOR.Core.Settings.VALDENORHost.ATMEnable)//if atm function is enable
            {
                // The BMP388 sensor is initialized before the BPM entity that is started after it.
                VALDENOR.Core.Platform.BMP.BMP388.Initialize();

                VALDENOR.Module.Pressure.BPM.Entity.Initialize();
                VALDENOR.Module.Pressure.BPM.Entity.Start();
            }



            // A due time of 5000 ms with period 0 fires InitializePeripheric exactly once; the
            // static field keeps the timer referenced.
            periphericInitTimer = new System.Threading.Timer(new System.Threading.TimerCallback(InitializePeripheric), null, 5000, 0);

            // A KeypadBox is constructed and disposed straight away, so its construction happens
            // here during startup.
            VALDENOR.UI.Components.KeypadBox kpb = new VALDENOR.UI.Components.KeypadBox(true, false);
            kpb.Dispose();
            VALDENOR.App.Base.Applications.StartInitializer();
            VALDENOR.Core.DataManager.DataManagers.StartInitializer();
            // Custom units come from CustomUnit.config in Profiles_Config, the same file that
            // FactoryReset deletes.
            SelreFen.Application.Core.PressureUnit.LoadCustomUnits(new SelreFen.IO.Profile.iProfile(String.Format("{0}\\CustomUnit.config", VALDENOR.Core.FilePath.Profiles_Config)));
        }

        private static int Controller_GetSwitchTestFlagHandle()
        {
            return VALDENOR.Module.Electricity.Electricity.Entity.SwitchTestFlag;
        }

        private static void InitializePeripheric(object state)
        {
            // 诊断服务
            VALDENOR.Diagnosis.RunningDiagnosisManager.InitialRunningDiagnosis();

            #region SCPI
            //Use the callback method for Forward-ASCII commands
            //All command handle methods are in VALDENOR.SCPI.SCPICommand
            VALDENOR.SCPI.SCPICommand.InitialApplicationCommands();
            // Command handlers and the forward-ASCII handler are registered before
            // CommClients.Initialize, so they are in place when the clients start.
            VALDENOR.Communication.SCPI.SCPICommand.InitialSystemCommands();
            VALDENOR.Communication.Comm.CommClients.ProcessForwardAsciiCommandWithHexAddressCommandHandle = VALDENOR.SCPI.SCPICommand.ProcessForwardAsciiCommandWithHexAddress;
            #endregion

            VALDENOR.Communication.Comm.CommClients.Initialize();

            //必须放在TCP Client 或 HID Client启动之后，否则无法获取此信息
            System.Threading.Thread.Sleep(5000);
            // Power-on diagnosis runs about 10 s after InitializeApplication: 5 s of timer delay
            // plus 5 s of sleep.
            VALDENOR.Diagnosis.MainBoardPowerOnDiagnosis.PowerOnDiagnosis();
            // The cloud client is enabled only if the link profile says the device is linked.
            if (VALDENOR.CloudClient.LinkProfile.LinkedToServer)
                VALDENOR.CloudClient.LinkToServer.ClientWrapper.Enable();
        }

        private static void ExitThreads()
        {
            VALDENOR.Communication.Comm.CommClients.ExitThread();
            VALDENOR.Module.Electricity.Electricity.Entity.Dispose();
            VALDENOR.Module.Pressure.IPM.Entity.Dispose();

            SelreFen.Application.Core.SystemClock.Stop();
        }

        private static bool ExitApplication(bool bShowExplorer)
        {
            ExitThreads();
            bool oldExplorerShownState = VALDENOR.Core.Platform.PlatformHelper.ExplorerShowable;
            // StopBurst is tried up to four times with 100 ms between tries: the counter is tested
            // at 3, 2 and 1, then the test at 0 ends the loop.
            int burstStopRetry = 3;
            while (!VALDENOR.Module.Pressure.IPM.Entity.StopBurst() && burstStopRetry-- > 0)
            {
                System.Threading.Thread.Sleep(100);
            }

            if (bShowExplorer)
            {
                // If explorer was not showable, any running explorer is killed and the flag is
                // raised before a new explorer is started.
                if (!oldExplorerShownState)
                {
                    IntPtr explorerPtr;
                    if (SelreFen.Diagnostics.CEProcess.IsRunning("explorer.exe", out explorerPtr))
                    {
                        SelreFen.Diagnostics.CEProcess.Kill(explorerPtr);
                    }
                    VALDENOR.Core.Platform.PlatformHelper.ExplorerShowable = true;
                }
                System.Diagnostics.Process.Start("explorer.exe", "");

                // Waits 500 ms after starting explorer, then restores the earlier showable state.
                System.Threading.Thread.Sleep(500);
                // restore explorer shown state.
                VALDENOR.Core.Platform.PlatformHelper.ExplorerShowable = oldExplorerShownState;

                SelreFen.OS.Native.ShowTaskBar();
                VALDENOR.Windows.Helper.CursorEx.Show();
            }
            System.Threading.Thread.Sleep(500);
            // The process terminates itself after a further 500 ms.
            System.Diagnostics.Process.GetCurrentProcess().Kill();
            return true;
        }

        #region PowerManager

        public static void InitializePowerManager()
        {

            // The screensaver executable is expected in the application's startup directory.
            string exePath = string.Format("{0}\\App.ScreenSaver.exe", SelreFen.OS.Utility.StartupPath);
            VALDENOR.Core.Power.PowerManager.Initialize(exePath);
        }

        internal static void PowerManager_OnWillShutdown(bool isShutdownByKill)
        {
            // The arc timer is stopped before the shutdown program is launched.
            VALDENOR.Windows.Forms.ArcForm.Entity.SetArcTimer(false);

            var exePath = string.Format("{0}\\App.Shuttingdown.exe", SelreFen.OS.Utility.StartupPath);
            // The shutdown program gets one quoted argument of three semicolon-separated fields:
            // the localized "ShuttingDown" text, this assembly's CodeBase, and "true" or "false"
            // for AC power. If that program is missing, the device reboots instead.
            if (System.IO.File.Exists(exePath))
                System.Diagnostics.Process.Start(exePath,
                    string.Format("\"{0};{1};{2}\"",
                    VALDENOR.Resources.StringsManager.GetString("ShuttingDown"),
                    System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase,
                    VALDENOR.Core.Power.PowerManager.IsACOnline ? "true" : "false"));
            else
            {
                SelreFen.OS.Native.Reboot();
            }
        }
        #endregion

        /// <summary>
        /// Holds the one-shot peripheral timer created in InitializeApplication.
        /// </summary>
        private static System.Threading.Timer periphericInitTimer = null;
    }
}
