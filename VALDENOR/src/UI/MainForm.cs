/*
 * Runs the main 800×800 window and the modal shutdown countdown it raises. MainForm lays out a
 * flip tab control with two or three screen pages and moves the shared status bar between them. It
 * also answers global events on the UI thread: power-button snapshots, screen lock, power and
 * battery changes, pressure alarm limits and SCPI captcha popups. A shutdown request from
 * PowerManager blocks its calling thread until PowerOffWaitingForm, shown on the UI thread,
 * returns. The countdown form is created and disposed only through its static Show, and the static
 * Close can cancel it from elsewhere.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using VALDENOR.Core.Platform;
using VALDENOR.Core.Power;
using VALDENOR.Core.Settings;
using VALDENOR.Core.Snapshot;
using VALDENOR.Module.Pressure;
using VALDENOR.Resources;
using VALDENOR.SCPI;
using VALDENOR.UI.Base;
using VALDENOR.UI.Components;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.Windows;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;
using SelreFen.Application.ExceptionV2;
using SelreFen.OS;
using IChannel = VALDENOR.Module.Base.IChannel;

#endregion

namespace VALDENOR.UI
{
    public class MainForm : ucWndProcForm
    {
        #region Fields

        /// <summary>
        /// Sized to the whole 800×800 client area; CycleEnable lets flipping wrap from the last
        /// page to the first.
        /// </summary>
        private ucFlipTabControl _tabControl
            = null;
        /// <summary>
        /// Created and added only when VALDENORHost.ElectricEnable is set, so it and _screen1 stay
        /// null otherwise.
        /// </summary>
        private ucFlipTabPage _firstTabPage
            = null;
        private ucFlipTabPage _secondTabPage
            = null;

        private ucFlipTabPage _thirsTabPage
            = null;

        private MainScreen1 _screen1
            = null;
        private MainScreen2 _screen2
            = null;
        private MainScreenCustom _screen3
            = null;

        /// <summary>
        /// Polls the power button every 200 ms once OnLoad has run; powerButtonPressCount holds how
        /// many consecutive ticks saw the button held.
        /// </summary>
        private Timer shotTimer = new Timer();
        private int powerButtonPressCount = 0;
        /// <summary>
        /// One-shot 500 ms timer that hides ShottingForm after a successful snapshot.
        /// </summary>
        private Timer shotFormTimer = new Timer();

        /// <summary>
        /// Created in OnLoad and disposed by tmr_Tick once the form is visible; null before and
        /// after that window.
        /// </summary>
        private Timer delayTimer = null;

        /// <summary>
        /// Fixed id of the single low-battery popup, so the same popup can be shown and later
        /// hidden by id.
        /// </summary>
        private Guid lowPowerMSGID = Guid.NewGuid();
        private bool lowPowerAlarmed = false;
        /// <summary>
        /// Set when a low-voltage shutdown has been started, so repeated battery updates don't
        /// start it again. Cleared when AC returns or when ShutDownNoticeTimer fires.
        /// </summary>
        private bool isShutDownNoticeExited = false;
        private Timer ShutDownNoticeTimer = new Timer();

        /// <summary>
        /// Signalled by the UI-thread delegate in OnPowerToShutdownEvent once the countdown dialog
        /// has returned.
        /// </summary>
        System.Threading.AutoResetEvent powerOffEvent = new System.Threading.AutoResetEvent(false);

        /// <summary>
        /// Fixed id of the SCPI captcha popup, so show and hide calls reach the same popup.
        /// </summary>
        Guid boxGuid = Guid.NewGuid();

        private System.ComponentModel.IContainer components = null;

        #endregion

        public MainForm()
        {
            InitializeComponent();

            VALDENOR.UI.Base.ucStatusBar.Entity.MainForm = this;
            ucFormManager.Add(this);

            this.StatusBarVisible = true;

            InitialFlipTabControl();

            shotFormTimer.Interval = 500;
            shotFormTimer.Tick += new EventHandler(snapshotTimer_Tick);

            VALDENOR.Core.Snapshot.Entity.OnSnapshotStateChanged += Entity_OnSnapshotStateChanged;
            ScreenLocker.Entity.OnScreentLockPrompt += OnLockedPrompt;
            ScreenLocker.Entity.OnScreenLockChanged += Entity_OnScreenLockChanged;

            // Assigned with '=' rather than '+=', so this handler replaces any earlier shutdown
            // handler.
            VALDENOR.Core.Power.PowerManager.OnPowerToShutdown = OnPowerToShutdownEvent;

            VALDENOR.Core.Power.PowerManager.OnPowerToStandBy += PowerManager_OnPowerToStandBy;

            VALDENOR.Core.Power.PowerManager.OnPowerResumed += PowerManager_OnPowerResumed;

            VALDENOR.Core.Power.PowerManager.OnPowerToSleeped += PowerManager_OnPowerToSleeped;

            ShutDownNoticeTimer.Tick += new EventHandler(ShutDownNoticeTimer_Tick);
            // One minute, after which ShutDownNoticeTimer_Tick re-arms the low-voltage shutdown.
            ShutDownNoticeTimer.Interval = 60000;


            VALDENOR.SCPI.SCPICommand.CaptchaBoxEvent += new SCPICommand.CaptchaBoxEventHandler(SCPICommand_CaptchaBoxEvent);
            VALDENOR.Module.Pressure.IPM.Entity.OnAlarmConfigChanged += Entity_OnAlarmConfigChanged;
            // Called once directly so the arc display gets the current limits before any change
            // event arrives.
            Entity_OnAlarmConfigChanged(VALDENOR.Module.Pressure.IPM.Entity);

        }

        /// <summary>
        /// LRV and URV are converted from the module's PUnit to kPa. Then the alarm pair matching
        /// PType is chosen: the _Abs limits for Abs and the _G limits for every other type. All of
        /// it goes to ArcForm together with the enable flag.
        /// </summary>
        private void Entity_OnAlarmConfigChanged(VALDENOR.Module.Base.IChannel channel)
        {
            double lrv = SelreFen.Application.Core.PressureUnit.ConverttoKPa(Module.Pressure.IPM.Entity.LRV,
                                                                           Module.Pressure.IPM.Entity.PUnit);
            double urv = SelreFen.Application.Core.PressureUnit.ConverttoKPa(Module.Pressure.IPM.Entity.URV,
                                                                           Module.Pressure.IPM.Entity.PUnit);
            if (Module.Pressure.IPM.Entity.PType == SelreFen.Application.Core.PressureType.Abs)
                ArcForm.Entity.SetLimitData(VALDENOR.Module.Pressure.IPM.Entity.AlarmLow_kPa_Abs,
                                            VALDENOR.Module.Pressure.IPM.Entity.AlarmHigh_kPa_Abs
                                            , lrv, urv, Module.Pressure.IPM.Entity.IsAlarmEnable);
            else
            {
                ArcForm.Entity.SetLimitData(VALDENOR.Module.Pressure.IPM.Entity.AlarmLow_kPa_G,
                                            VALDENOR.Module.Pressure.IPM.Entity.AlarmHigh_kPa_G
                                            , lrv, urv, Module.Pressure.IPM.Entity.IsAlarmEnable);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // Closes the startup splash on its own thread by giving it a Cancel result, then
            // clears its singleton.
            UIHelper.UIThread(StartingUpForm.Entity, delegate
            {
                StartingUpForm.Entity.DialogResult = DialogResult.Cancel;
                StartingUpForm.Entity = null;
            });
            // Guards against a second delayTimer if OnLoad runs again while one is still pending.
            if (delayTimer == null)
            {
                delayTimer = new Timer();
                delayTimer.Interval = 500;
                delayTimer.Tick += tmr_Tick;
                delayTimer.Enabled = true;
            }
            if (shotTimer != null)
            {
                shotTimer.Interval = 200;
                shotTimer.Tick += shotTimer_Tick;
                shotTimer.Enabled = true;
            }


            base.OnLoad(e);
        }

        /// <summary>
        /// Re-applies the current page on every activation, so the status bar and arc drawing are
        /// restored after another form had the foreground.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {

            base.OnActivated(e);
            _tabControl_OnFlipTabControlSelectIndexChanged(_tabControl.SelectedIndex);
            if (PermitShowDialog != null)
                PermitShowDialog();
        }

        /// <summary>
        /// Page order depends on ElectricEnable. With it set, 0 is MainScreen1, 1 is MainScreen2
        /// and 2 is MainScreenCustom. Without it, 0 is MainScreen2 and 1 is MainScreenCustom. The
        /// index switch in the selection handler relies on this order.
        /// </summary>
        private void InitialFlipTabControl()
        {
            _tabControl = new ucFlipTabControl();
            _tabControl.Location = new Point(0, 0);
            _tabControl.Size = new Size(800, 800);
            _tabControl.FooterEnable = false;
            _tabControl.CycleEnable = true;

            _tabControl.Parent = this;

            if (VALDENORHost.ElectricEnable)
                _firstTabPage = new ucFlipTabPage();

            _secondTabPage = new ucFlipTabPage();

            _thirsTabPage = new ucFlipTabPage();

            if (VALDENORHost.ElectricEnable)
                _tabControl.Controls.Add(_firstTabPage);

            _tabControl.Controls.Add(_secondTabPage);

            _tabControl.Controls.Add(_thirsTabPage);

            

            if (VALDENORHost.ElectricEnable)
            {
                _screen1 = new MainScreen1();
                _screen1.Location = new Point(0, 0);
                _screen1.Parent = _firstTabPage;
            }
            _screen2 = new MainScreen2();
            _screen2.Location = new Point(0, 0);
            _screen2.Parent = _secondTabPage;

            _screen3 = new MainScreenCustom();
            _screen3.Location = new Point(0, 0);
            _screen3.Parent = _thirsTabPage;

            // Subscribed before SelectedIndex is set, so the initial selection goes through the
            // same handler as later flips.
            _tabControl.OnFlipTabControlSelectIndexChanged +=
                _tabControl_OnFlipTabControlSelectIndexChanged;
            _tabControl.SelectedIndex = 0;
        }

        /// <summary>
        /// Maps the page index to the arc scale mode and the status bar parent, following the page
        /// order set up in InitialFlipTabControl. Example: with ElectricEnable off, index 1 is the
        /// custom page, so IsScaleMode becomes true and the status bar stays on _screen2. On the
        /// custom page the status bar parent is left as it was.
        /// </summary>
        private void _tabControl_OnFlipTabControlSelectIndexChanged(int index)
        {
            // Set before marshalling, so the next arc draw repaints everything for the new page.
            ArcForm.Entity.NeedDrawAll = true;
            UIHelper.UIThreadSafe(this, () =>
            {
                switch (index)
                {
                    case 0:
                        ArcForm.Entity.IsScaleMode = false;
                        if (VALDENORHost.ElectricEnable)
                        {
                            ucStatusBar.Entity.Location = new Point(0, 0);
                            ucStatusBar.Entity.Parent = this._screen1;
                        }
                        else
                        {
                            ucStatusBar.Entity.Location = new Point(0, 0);
                            ucStatusBar.Entity.Parent = this._screen2;
                        }

                        break;

                    case 1:
                        ArcForm.Entity.IsScaleMode = !VALDENORHost.ElectricEnable;
                        if (VALDENORHost.ElectricEnable)
                        {
                            ucStatusBar.Entity.Location = new Point(0, 0);
                            ucStatusBar.Entity.Parent = _screen2;
                        }
                        break;

                    case 2:
                        ArcForm.Entity.IsScaleMode = true;
                        break;
                }
            });
        }

        /// <summary>
        /// A press is counted in 200 ms ticks while the button is held and the device is not
        /// asleep. On release, 1 to 4 ticks count as a click and take a screenshot. 5 or more ticks
        /// (about a second or longer) are ignored here. Example: held across 3 ticks (about 600
        /// ms), so on release the count is 3 and CopyScreen runs. The count is reset to 0 in every
        /// release branch.
        /// </summary>
        private void shotTimer_Tick(object sender, EventArgs e)
        {
            if (Gpios.IsPowerButtonPress && !PowerManager.IsSleeped)
                powerButtonPressCount++;
            else
            {
                if (powerButtonPressCount > 0 &&
                    powerButtonPressCount < 5)
                {
                    powerButtonPressCount = 0; //单击
                    Core.Snapshot.Entity.CopyScreen();
                }
                powerButtonPressCount = 0;
            }
        }

        /// <summary>
        /// On success the arc timer is paused, so ShottingForm is not painted over, and
        /// shotFormTimer is started to close it. On failure the arc is resumed and message is used
        /// as a string key for the localized error text.
        /// </summary>
        private void Entity_OnSnapshotStateChanged(bool succeed, string message)
        {
            UIHelper.UIThreadSafe(this, () =>
            {
                if (succeed)
                {
                    ArcForm.Entity.SetArcTimer(false);
                    Core.Sound.Camera();
                    ShottingForm.Entity.Show();
                    shotFormTimer.Enabled = true;
                }
                else
                {
                    ArcForm.Entity.SetArcTimer(true);
                    shotFormTimer.Enabled = false;
                    GlobalPopupManager.ShowMessagePopup(StringsManager.GetString(message), StringsManager.GetString("Snapshot"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            });
        }

        /// <summary>
        /// Runs 500 ms after a successful snapshot and undoes the success branch: it resumes the
        /// arc, stops itself, closes ShottingForm and redraws everything.
        /// </summary>
        private void snapshotTimer_Tick(object sender, EventArgs e)
        {
            ArcForm.Entity.SetArcTimer(true);
            shotFormTimer.Enabled = false;
            ShottingForm.Entity.Close();
            ArcForm.Entity.DrawAllBmp();
        }

        /// <summary>
        /// On first use LockParent defaults to the current foreground form, and it keeps that value
        /// for later lock changes. A ucUserControl parent also gets its Locked flag set before its
        /// controls are locked or unlocked.
        /// </summary>
        private void Entity_OnScreenLockChanged(bool locked)
        {
            UIHelper.UIThread(ucFormManager.ForegroundForm, () =>
                {
                    if (ScreenLocker.Entity.LockParent == null)
                        ScreenLocker.Entity.LockParent = ucFormManager.ForegroundForm;
                    if (ScreenLocker.Entity.LockParent != null)
                    {
                        if (ScreenLocker.Entity.LockParent is ucUserControl)
                            (ScreenLocker.Entity.LockParent as ucUserControl).Locked = locked;
                        Utils.LockControls(ScreenLocker.Entity.LockParent, locked);
                    }
                });
        }

        /// <summary>
        /// Lock state is checked again inside the delegate, so no LockedForm appears if the screen
        /// was unlocked before the delegate ran.
        /// </summary>
        private void OnLockedPrompt()
        {
            UIHelper.UIThread(ucFormManager.ForegroundForm,
                              new UIThreadDelegate(delegate
                                  {
                                      if (ScreenLocker.Entity.Locked)
                                      {
                                          LockedForm lockForm
                                              = new LockedForm();
                                          lockForm.Showup();
                                      }
                                  }));
        }

        /// <summary>
        /// OnLoad runs before the form is shown, so this waits until Visible is true and then runs
        /// once. It disposes delayTimer, subscribes to battery changes and replays the current
        /// BatteryInfo at once. Only after that does it route exception prompts to this form.
        /// </summary>
        private void tmr_Tick(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                delayTimer.Enabled = false;
                delayTimer.Dispose();
                delayTimer = null;

                VALDENOR.Core.Power.PowerManager.OnBatteryStatusInfoChanged += PowerManager_OnBatteryStatusInfoChanged;
                PowerManager_OnBatteryStatusInfoChanged(null, VALDENOR.Core.Power.PowerManager.BatteryInfo);
                ExceptionManager.OnExceptionPrompted =
                    new OnExceptionPromptedHandler(ExceptionPrompted);
            }
        }

        /// <summary>
        /// Each message is followed by a newline in one popup. An empty list gives no sound and no
        /// popup.
        /// </summary>
        private void ExceptionPrompted(List<TException> exceptions)
        {
            string title = StringsManager.GetString("Exception_Title");
            if (exceptions.Count > 0)
            {
                Core.Sound.Error();
                StringBuilder message = new StringBuilder();
                foreach (TException t in exceptions)
                {
                    message.Append(t.Message);
                    message.Append("\n");
                }
                VALDENOR.UI.Components.PopupForms.GlobalPopupManager.ShowExceptionPopup(message.ToString(), title);
            }
        }

        /// <summary>
        /// AC online resets both alarm flags and stops the notice timer. It also closes any running
        /// countdown (its Show then returns None), re-enables the power manager and hides the
        /// low-battery popup. On battery with IsBatteryOk set, low voltage is checked before low
        /// life. Each case acts only once until its flag is cleared. When IsBatteryOk is false
        /// nothing happens.
        /// </summary>
        private void PowerManager_OnBatteryStatusInfoChanged(object sender, BatteryStatusInfo batteryStatus)
        {
            UIHelper.UIThread(this, delegate
                {
                    if (batteryStatus.IsACOnline)
                    {
                        lowPowerAlarmed = false;
                        isShutDownNoticeExited = false;
                        ShutDownNoticeTimer.Enabled = false;

                        PowerOffWaitingForm.Close();

                        PowerManager.SetPowerManagerEnabled(true);
                        VALDENOR.UI.Components.PopupForms.GlobalPopupManager.CreateOrUpdateMessagePopup(lowPowerMSGID, false, StringsManager.GetString("Battery_Msg_LowEnergy"), StringsManager.GetString("Battery_Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning, -1, false); //低电量报警取消.
                    }
                    else
                    {
                        if (batteryStatus.IsBatteryOk)
                        {
                            if (batteryStatus.IsLowVoltage)
                            {
                                if (!isShutDownNoticeExited)
                                {
                                    isShutDownNoticeExited = true;
                                    Core.Sound.Prompt();
                                    // The power manager is disabled before the shutdown path is
                                    // entered directly.
                                    PowerManager.SetPowerManagerEnabled(false);
                                    PowerManager.PowerOffTimerCallback(null);  
                                }
                            }

                            else if (batteryStatus.IsLifeTooLow)
                            {
                                if (!lowPowerAlarmed)
                                {
                                    lowPowerAlarmed = true;
                                    Core.Sound.Prompt();
                                    VALDENOR.UI.Components.PopupForms.GlobalPopupManager.CreateOrUpdateMessagePopup(lowPowerMSGID, true, StringsManager.GetString("Battery_Msg_LowEnergy"), StringsManager.GetString("Battery_Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning, -1, false); //低电量报警
                                }
                            }
                        }
                    }
                });
        }

        /// <summary>
        /// One-shot: it clears the flag so a later low-voltage report can start shutdown again,
        /// then stops itself.
        /// </summary>
        private void ShutDownNoticeTimer_Tick(object sender, EventArgs e)
        {
            isShutDownNoticeExited = false;  //重置标志位.
            ShutDownNoticeTimer.Enabled = false;
        }

        /// <summary>
        /// Standby stops the arc timer. Leaving standby restarts it and redraws every bitmap.
        /// </summary>
        private void PowerManager_OnPowerToStandBy(bool standByMode)
        {
            UIHelper.UIThread(this, delegate
            {
                ArcForm.Entity.SetArcTimer(!standByMode);
                if (!standByMode)
                    ArcForm.Entity.DrawAllBmp();
            });
        }

        /// <summary>
        /// May be raised off the UI thread, so the dialog is marshalled to the UI thread and the
        /// caller blocks on powerOffEvent until it returns. result is written inside the closure
        /// before Set. WaitOne returns whether Set ran before or after it, since an AutoResetEvent
        /// stays signalled until one wait consumes it. Only Yes powers off; Cancel and None
        /// (countdown closed by AC return) both keep the device on.
        /// </summary>
        private void OnPowerToShutdownEvent(out bool bpowerOff)
        {
            Core.Sound.Touch();
            //如果电源键关机，需要询问关机
            DialogResult result = DialogResult.None;
            UIHelper.UIThread(this, delegate
            {
                result = PowerOffWaitingForm.Show();
                 // Started only after the modal dialog has returned, so the one-minute re-arm
                 // counts from the dialog's close.
                 ShutDownNoticeTimer.Enabled = true;
                 powerOffEvent.Set();
            });

            powerOffEvent.WaitOne();

            bpowerOff = (result == DialogResult.Yes);
           
        }

        /// <summary>
        /// Restores the saved backlight brightness on resume and reports false through the out
        /// parameter.
        /// </summary>
        private void PowerManager_OnPowerResumed(out bool bIntoSleep)
        {
            BackLight.SetBackLightPercent(SystemSettings.Brightness);
            bIntoSleep = false;
        }

        /// <summary>
        /// Always answers true when asked about going to sleep.
        /// </summary>
        private void PowerManager_OnPowerToSleeped(out bool bIntoSleep)
        {
            bIntoSleep =  true;
        }

        /// <summary>
        /// show true creates or updates the popup under boxGuid, and false hides it; timeout is
        /// passed through unchanged.
        /// </summary>
        private void SCPICommand_CaptchaBoxEvent(bool show, string captcha,int timeout)
        {
            UIHelper.UIThread(this, delegate
            {
                GlobalPopupManager.CreateOrUpdateMessagePopup(boxGuid, show, captcha, StringsManager.GetString("CloudServices"), MessageBoxButtons.OK, MessageBoxIcon.Warning, timeout, false);
            });
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // MainForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "MainForm";
            this.Text = "VALDENOR";
            this.ResumeLayout(false);

        }

        #endregion
    }

    /// <summary>
    /// Modal shutdown countdown that resolves to Yes after 20 seconds or on the shutdown button,
    /// and to Cancel on the cancel button. External code uses only the static Show and Close.
    /// </summary>
    public class  PowerOffWaitingForm : ucForm
    {
        #region Field
        private ucButton btnShutDown;
        private ucButton btnCancel;
        private ucLabel lblMessage;

        private System.ComponentModel.IContainer components = null;

        Image _background = ImagesManager.MainScreen.BackGround;

        /// <summary>
        /// Seconds left before automatic shutdown, shown in lblMessage and lowered once per second
        /// by _timer.
        /// </summary>
        int _shutDownTimeout = 20;
        System.Windows.Forms.Timer _timer = new Timer();
        /// <summary>
        /// The instance currently shown. It is non-null only while Show waits on ShowDialog, which
        /// lets the static Close reach it.
        /// </summary>
        static PowerOffWaitingForm _powerOffOrWakeUpForm = null;
        #endregion

        #region Constructor

        /// <summary>
        /// Private, so instances come only from Show. Buttons and label are built in code, and the
        /// countdown timer starts before the form is even shown.
        /// </summary>
        private PowerOffWaitingForm()
        {
            InitializeComponent();

            this.SuspendLayout();

            btnCancel = new ucButton();
            btnCancel.Size = new System.Drawing.Size(140, 140);
            btnCancel.Location = new System.Drawing.Point(480, 450);
            btnCancel.TransParent = false;
            btnCancel.Image = ImagesManager.General.ShutdownCancel;
            btnCancel.ActiveImage = ImagesManager.General.ShutdownCancelActive;
            btnCancel.Tapped += new EventHandler(btnCancel_Tapped);

            btnCancel.Parent = this;


            btnShutDown = new ucButton();
            btnShutDown.Size = new System.Drawing.Size(140, 140);
            btnShutDown.Location = new System.Drawing.Point(180, 450);
            btnShutDown.TransParent = false;
            btnShutDown.Image = ImagesManager.General.Shutdown;
            btnShutDown.ActiveImage = ImagesManager.General.ShutdownActive;
            btnShutDown.Tapped += new EventHandler(btnShutDown_Tapped);

            btnShutDown.Parent = this;



            lblMessage = new ucLabel();
            lblMessage.Size = new System.Drawing.Size(300, 300);
            lblMessage.Location = new System.Drawing.Point(250, 145);
            lblMessage.Font = new System.Drawing.Font("Lucida Sans Unicode", 60f, System.Drawing.FontStyle.Bold);
            lblMessage.Text = _shutDownTimeout.ToString();
            lblMessage.BackColor = ThemesManager.Theme.MainScreenBackColor;
            lblMessage.Transparent = false;
            lblMessage.Parent = this;

            _timer.Interval = 1000;
            _timer.Tick += new System.EventHandler(_timer_Tick);
            _timer.Enabled = true;


            this.ResumeLayout(false);
        }

        #endregion

        #region EventHandler
        /// <summary>
        /// Each one-second tick lowers the counter. At 0 it stops and unhooks the timer and sets
        /// Yes, which ends ShowDialog. Example: from 20, the 20th tick reaches 0, so shutdown is
        /// confirmed after about 20 seconds. Otherwise only the label is updated.
        /// </summary>
        void _timer_Tick(object sender, EventArgs e)
        {
            _shutDownTimeout--;
            if (_shutDownTimeout <= 0)
            {
                _timer.Enabled = false;
                _timer.Tick -= new System.EventHandler(_timer_Tick);
                DialogResult = DialogResult.Yes;
            }
            else
                UIHelper.UIThread(this, delegate
                    {
                        lblMessage.Text = _shutDownTimeout.ToString();
                    });
        }

        #endregion

        #region Override Method
        /// <summary>
        /// Also disposes the countdown timer, so no tick fires on a disposed form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (_timer != null)
            {
                _timer.Dispose();
                _timer = null;
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // PowerOffWaitingForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "PowerOffWaitingForm";
            this.Text = "PowerOffWaitingForm";
            this.ResumeLayout(false);

        }

        #endregion
        #endregion

        /// <summary>
        /// Stops the countdown so a later tick can't override the chosen result, then confirms
        /// shutdown.
        /// </summary>
        void btnShutDown_Tapped(object sender, EventArgs e)
        {
            _timer.Enabled = false;
            _timer.Tick -= new System.EventHandler(_timer_Tick);
            DialogResult = DialogResult.Yes;
        }

        /// <summary>
        /// Stops the countdown the same way, then answers Cancel.
        /// </summary>
        void btnCancel_Tapped(object sender, EventArgs e)
        {
            _timer.Enabled = false;
            _timer.Tick -= new System.EventHandler(_timer_Tick);
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Paints the background with black as the colour key, then asks the arc display to redraw
        /// its bitmaps.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, this.ClientRectangle, this.ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }

        /// <summary>
        /// If Close disposed the form and cleared the field while ShowDialog was open, the dialog
        /// result is dropped and None is returned. Example: AC returns mid-countdown, Close sets
        /// Cancel and clears the field, so Show returns None.
        /// </summary>
        public static DialogResult Show()
        {
            _powerOffOrWakeUpForm = new PowerOffWaitingForm();
            var result = _powerOffOrWakeUpForm.ShowDialog();
            if (_powerOffOrWakeUpForm != null)
            {
                _powerOffOrWakeUpForm.Dispose();
                _powerOffOrWakeUpForm = null;
                return result;
            }
            else
                return DialogResult.None;
          
        }

        /// <summary>
        /// Does nothing when no countdown is showing. Otherwise it ends the dialog with Cancel and
        /// clears the field so Show returns None.
        /// </summary>
        public static void Close()
        {
            if (_powerOffOrWakeUpForm != null)
            {        
                _powerOffOrWakeUpForm.DialogResult = DialogResult.Cancel;
                _powerOffOrWakeUpForm.Dispose();
                _powerOffOrWakeUpForm = null;
            }
        }
    }
}
