/*
 * Borderless 800x800 startup screen, used as one shared instance and shown modally by Program on a
 * separate thread. In Waiting style it shows an animation and signals StartintUpClosedEvent, which
 * lets Program continue. In StandBy style it keeps that event reset. It shows the clock, a
 * charging battery and the remaining charge time. Timers poll the power button, drive the PWRON
 * watchdog GPIO pins while AC is online, and feed the battery percentage to a charge screen saver
 * through a named shared-memory block. A power-button press switches to Waiting, which tears the
 * standby state down and signals the event. Program sets the static voltage fields before showing
 * the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using VALDENOR.Core;
using VALDENOR.Core.Platform;
using VALDENOR.Core.Power;
using VALDENOR.UI.Components;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.Windows.Controls;
using SelreFen.Application.Core;
using SelreFen.OS;
using SelreFen.OS.IPC;
using VALDENOR.Resources;

namespace VALDENOR.UI
{
    public class StartingUpForm : ucWndProcForm
    {
        private ucLabel lblDate;
        private ucLabel lblTime;
        private ucLabel lblMessage;

        /// <summary>
        /// Volatile backs the double-checked lock in Entity.
        /// </summary>
        private static volatile StartingUpForm _Entity = null;
        private static object syncObject = new object();
        private IContainer components = null;

        /// <summary>
        /// Unsubscribes the clock handler so SystemClock stops calling this form, and disposes the
        /// button and charging timers.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            SystemClock.OnDateTimeChanged -= SystemClock_OnDateTimeChanged;
            if (_PowerButtonPressTimer != null)
            {
                _PowerButtonPressTimer.Dispose();
                _PowerButtonPressTimer = null;
            }
            if (_ChargingTimeUpdateTimer != null)
            {
                _ChargingTimeUpdateTimer.Dispose();
                _ChargingTimeUpdateTimer = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Clock labels sit in the upper part of the 800x800 client area; lblMessage sits near the
        /// bottom and stays hidden until the low-voltage message is shown.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblDate = new ucLabel();
            this.lblTime = new ucLabel();
            this.lblMessage = new ucLabel();
            this.SuspendLayout();
            // 
            // lblDate
            // 
            this.lblDate.DashBorder = false;
            this.lblDate.Location = new Point(200, 160);
            this.lblDate.Name = "lblDate";
            this.lblDate.Size = new Size(400, 50);
            this.lblDate.TabIndex = 7;
            this.lblDate.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.None;
            // 
            // lblTime
            // 
            this.lblTime.DashBorder = false;
            this.lblTime.Location = new System.Drawing.Point(200, 70);
            this.lblTime.Name = "lblTime";
            this.lblTime.Size = new System.Drawing.Size(400, 80);
            this.lblTime.TabIndex = 8;
            this.lblTime.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.None;
            // 
            // lblMessage
            // 
            this.lblMessage.DashBorder = false;
            this.lblMessage.Location = new Point(130, 592);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new Size(540, 60);
            this.lblMessage.TabIndex = 9;
            this.lblMessage.Text = "ucLabel1";
            this.lblMessage.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.None;
            this.lblMessage.Visible = false;
            // 
            // StartingUpForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.lblTime);
            this.Controls.Add(this.lblDate);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "StartingUpForm";
            this.Text = "Waiting";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The getter creates the single form lazily under a lock. The setter only acts on null: it
        /// disposes the current form so the next get builds a new one, and a non-null value does
        /// nothing.
        /// </summary>
        public static StartingUpForm Entity
        {
            get
            {
                if (_Entity == null)
                {
                    lock (syncObject)
                    {
                        if (_Entity == null)
                            _Entity = new StartingUpForm();
                    }
                }
                return _Entity;
            }
            internal set
            {
                if ((value == null) && (_Entity != null))
                {
                    _Entity.Dispose();
                    _Entity = null;
                }
            }
        }

        #region Members

        ucAnimation iAnimation = null;
        ucChargingBattery _ChargingBattery = null;
        ucLabel _lblRemainingTimeToFull = null;
        /// <summary>
        /// Polls the power button every 200 ms while in standby.
        /// </summary>
        private System.Windows.Forms.Timer _PowerButtonPressTimer = null;
        /// <summary>
        /// Updates the screen-saver text and the remaining-time label every 2000 ms while in
        /// standby.
        /// </summary>
        private System.Windows.Forms.Timer _ChargingTimeUpdateTimer = null;
        int powerButtonPressCount = 0;
        /// <summary>
        /// Last sampled WDO level, kept so that only a false-to-true change restarts the WDI
        /// pulses.
        /// </summary>
        bool PWRON_WDO_STATE = false;
        /// <summary>
        /// The WDO timer samples every 100 ms; the WDI timer pulses every 1100 ms once a rising
        /// edge starts it.
        /// </summary>
        System.Windows.Forms.Timer _PWRON_WDO_Timer = null;
        System.Windows.Forms.Timer _PWRON_WDI_Timer = null;
        /// <summary>
        /// Manual-reset and initially unsignalled; Program blocks on it until startup may proceed.
        /// </summary>
        public static ManualResetEvent StartintUpClosedEvent = new ManualResetEvent(false);

        /// <summary>
        /// Set by Program before the form is shown and read only when leaving standby.
        /// </summary>
        static float _SystemVoltAtPowerOn;
        static bool _IsCheckLowSystemVolt;
        #endregion

        #region Constructor & Destructor

        /// <summary>
        /// The 100x100 animation at (350,350) is centred in the 800x800 client area. Removing the
        /// handler before adding it prevents a duplicate subscription, and the direct call fills
        /// the labels before the first clock event.
        /// </summary>
        public StartingUpForm()
        {
            InitializeComponent();

            iAnimation = new ucAnimation();
            iAnimation.Location = new System.Drawing.Point(350, 350);
            iAnimation.Size = new Size(100, 100);
            iAnimation.Parent = this;
          

            this.lblTime.Font = new Font("Arial", 60F, FontStyle.Bold);
            this.lblDate.Font = new Font("Arial", 24F, FontStyle.Regular);

          
            SystemClock.OnDateTimeChanged -= SystemClock_OnDateTimeChanged;
            SystemClock.OnDateTimeChanged += SystemClock_OnDateTimeChanged;
            SystemClock_OnDateTimeChanged(this, DateTimeEx.Now);
           
            BackColor = VALDENOR.Resources.ThemesManager.Theme.MainScreenBackColor;

        }

        #endregion

        #region Win32 API

        /// <summary>
        /// WS_EX_NOACTIVATE keeps the window from becoming the active window. Only Waiting style
        /// signals here; in StandBy the event stays reset until the style changes.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            int wl = Native.GetWindowLong(Handle, GWL.EXSTYLE);
            int xl = wl | 0x08000000; // WS_EX_NOACTIVATE
            Native.SetWindowLong(Handle, GWL.EXSTYLE, xl);
            if (Style == StartupStyle.Waiting)
                StartintUpClosedEvent.Set();
        }

        #endregion

        /// <summary>
        /// Gets or Sets system voltage
        /// </summary>
        public static float SystemVoltAtPowerOn
        {
            get { return StartingUpForm._SystemVoltAtPowerOn; }
            set { StartingUpForm._SystemVoltAtPowerOn = value; }
        }

        /// <summary>
        /// If check low system voltage
        /// </summary>
        public static bool IsCheckLowSystemVolt
        {
            get { return StartingUpForm._IsCheckLowSystemVolt; }
            set { StartingUpForm._IsCheckLowSystemVolt = value; }
        }

        private StartupStyle _Style = StartupStyle.None;
        /// <summary>
        /// Acts only on an actual change, so repeating the same style does not rebuild controls or
        /// re-signal.
        /// </summary>
        public StartupStyle Style
        {
            get { return _Style; }
            set
            {
                if (_Style != value)
                {
                    _Style = value;
                    // Resets the press count so an earlier press is not carried into the new
                    // style.
                    powerButtonPressCount = 0;

                    if (_Style == StartupStyle.StandBy)
                    {
                        // Reset so Program keeps blocking for as long as the screen is in standby.
                        StartintUpClosedEvent.Reset();
                        this.UIThread(delegate
                        {
                            // The battery controls are created once and reused on later switches;
                            // the label goes 30 px below the battery, whose bottom is 240+320=560,
                            // so y=590.
                            if (_ChargingBattery == null)
                            {
                                _ChargingBattery = new VALDENOR.UI.Components.ucChargingBattery();
                                _ChargingBattery.Size = new System.Drawing.Size(320, 320);
                                _ChargingBattery.Location = new Point(240, 240);
                                _ChargingBattery.Parent = this;

                                _lblRemainingTimeToFull = new ucLabel();
                                _lblRemainingTimeToFull.IsVacateArc = false;
                                _lblRemainingTimeToFull.Size = new System.Drawing.Size(360, 100);
                                _lblRemainingTimeToFull.Location = new Point(220, _ChargingBattery.Bottom + 30);
                                _lblRemainingTimeToFull.Font = new System.Drawing.Font("Lucida Sans Unicode", 16F, FontStyle.Bold);
                                _lblRemainingTimeToFull.Visible = true;
                                _lblRemainingTimeToFull.Parent = this;
                            }

                            // Timers are created once; the WDI timer is not enabled here and is
                            // started only by the WDO tick on a rising edge.
                            if (_PWRON_WDO_Timer == null)
                            {
                                _PWRON_WDO_Timer = new System.Windows.Forms.Timer();
                                _PWRON_WDO_Timer.Tick += _PWRON_WDO_Timer_Tick;
                                _PWRON_WDO_Timer.Interval = 100;
                            }

                            if (_PWRON_WDI_Timer == null)
                            {
                                _PWRON_WDI_Timer = new System.Windows.Forms.Timer();
                                _PWRON_WDI_Timer.Tick += _PWRON_WDI_Timer_Tick;
                                _PWRON_WDI_Timer.Interval = 1100;
                            }

                            if (_PowerButtonPressTimer == null)
                            {
                                _PowerButtonPressTimer = new System.Windows.Forms.Timer();
                                _PowerButtonPressTimer.Tick += _PowerButtonPressTimer_Tick;
                                _PowerButtonPressTimer.Interval = 200;
                            }

                            if (_ChargingTimeUpdateTimer == null)
                            {
                                _ChargingTimeUpdateTimer = new System.Windows.Forms.Timer();
                                _ChargingTimeUpdateTimer.Tick += new EventHandler(_ChargingTimeUpdateTimer_Tick);
                                _ChargingTimeUpdateTimer.Interval = 2000;
                            }


                            _PWRON_WDO_Timer.Enabled = true;
                            _PowerButtonPressTimer.Enabled = true;
                            _ChargingTimeUpdateTimer.Enabled = true;
                            _ChargingBattery.Visible = true;
                            lblDate.Visible = lblTime.Visible = true;
                            iAnimation.Visible = false;
                            lblMessage.Visible = false;
                        });

                    }
                    else
                    {
                        // Any non-StandBy style: show the animation, stop every standby timer and
                        // hide the battery controls.
                        this.UIThread(delegate
                        {
                            iAnimation.Visible = true;
                            lblTime.Visible = lblDate.Visible = false;
                            lblMessage.Visible = false;
                           
                            if (_PWRON_WDO_Timer != null)
                            {
                                _PWRON_WDO_Timer.Enabled = false;
                            }
                            if (_PWRON_WDI_Timer != null)
                            {
                                _PWRON_WDI_Timer.Enabled = false;
                            }
                            if (_PowerButtonPressTimer != null)
                            {
                                _PowerButtonPressTimer.Enabled = false;
                            }
                            if (_ChargingTimeUpdateTimer != null)
                            {
                                _ChargingTimeUpdateTimer.Enabled = false;
                            }
                            if (_ChargingBattery != null && _ChargingBattery.Visible)
                            {
                                _ChargingBattery.Visible = false;
                            }
                            if (_lblRemainingTimeToFull != null && _lblRemainingTimeToFull.Visible)
                            {
                                _lblRemainingTimeToFull.Visible = false;
                            }

                            // Only when on battery at power-on and below the limit: show the red
                            // message, then run the same Kill, charger init and register write
                            // sequence as the WDO tick, with 500 ms sleeps.
                            if (IsCheckLowSystemVolt
                                && SystemVoltAtPowerOn < BatteryStatusInfo.SHUTDOWN_VOLTAGE_LIMIT)
                            {
                                lblMessage.ForeColor = Color.Red;
                                lblMessage.Text = StringsManager.GetString("Msg_SysVolt_TooLow");
                                lblMessage.Visible = true;

                                Thread.Sleep(500);
                                Gpios.Kill(true);
                                ChargerChipManager.Initialize();
                                Thread.Sleep(500);
                                BQ25890.WriteReg(0x09, 100);
                            }
                       
                            PowerManager.StopScreenSaver_Charge();
                            // Non-null only if standby was entered earlier. If the user is
                            // inactive, a two-byte buffer (length 1, then a space) overwrites the
                            // shared text, and then the timer stops.
                            if (_ChargingTimeUpdateTimer != null)
                            {
                                if (hEventUserInactiveC == IntPtr.Zero)
                                {
                                    hEventUserInactiveC = Native.OpenEvent((uint)EVENT.EVENT_ALL_ACCESS, false, "PowerManager/UserActivity_Inactive");
                                }

                                if (screenSaverMemWriterC == null)
                                {
                                    memFileC = new MemoryMappedFile(ScreenSaverMemoryMappedFileNameC, ScreenSaverMemExchangeSizeC);
                                    screenSaverMemWriterC = new MemoryMappedWriter(memFileC, 0, ScreenSaverMemExchangeSizeC);
                                }
                                if (Native.WaitForSingleObject(hEventUserInactiveC, 0) == 0) // inactive
                                {
                                    string msg = " ";
                                    int len = System.Text.Encoding.UTF8.GetByteCount(msg);
                                    byte[] buffer = new byte[1 + len];
                                    buffer[0] = (byte)len;
                                    System.Buffer.BlockCopy(System.Text.Encoding.UTF8.GetBytes(msg), 0, buffer, 1, len);
                                    screenSaverMemWriterC.Write(buffer);
                                }

                                _ChargingTimeUpdateTimer.Enabled = false;
                            }

                            // Handle, writer and mapping are released, so a later standby reopens
                            // them lazily in the tick.
                            if (hEventUserInactiveC != IntPtr.Zero)
                            {
                                Native.CloseHandle(hEventUserInactiveC);
                                hEventUserInactiveC = IntPtr.Zero;
                            }
                            if (screenSaverMemWriterC != null)
                            {
                                screenSaverMemWriterC.Dispose();
                                screenSaverMemWriterC = null;
                            }
                            if (memFileC != null)
                            {
                                memFileC.Dispose();
                                memFileC = null;
                            }
                        });
                        // Signalled after the teardown delegate, which releases Program's wait.
                        StartintUpClosedEvent.Set();

                    }
                }
            }
        }
        /// <summary>
        /// Drives WDI high for 100 ms, then low; each pulse blocks the UI thread for those 100 ms.
        /// </summary>
        private void _PWRON_WDI_Timer_Tick(object sender, EventArgs e)
        {
            Gpios.EnablePWRON_WDI(true);
            Thread.Sleep(100);
            Gpios.EnablePWRON_WDI(false);
        }
        private void _PWRON_WDO_Timer_Tick(object sender, EventArgs e)
        {
            // In standby with AC gone, each 100 ms tick repeats the charger Kill, init and
            // register write sequence, including a 500 ms sleep.
            if (Entity.Style == StartupStyle.StandBy && !PowerManager.IsACOnline)
            {

                Gpios.Kill(true);
                ChargerChipManager.Initialize();
                Thread.Sleep(500);

                BQ25890.WriteReg(0x09, 100);
            }

            if (PowerManager.IsACOnline)
            {
                // Only a false-to-true WDO change restarts the WDI timer (disable then enable
                // restarts its countdown) and sends one pulse at once; a level held true does not
                // retrigger.
                bool old_state = PWRON_WDO_STATE;
                PWRON_WDO_STATE = Gpios.IsPowerManagerOnWDO;
                if (old_state == false && PWRON_WDO_STATE == true)
                {
                    if (_PWRON_WDI_Timer != null)
                        _PWRON_WDI_Timer.Enabled = false;
                    _PWRON_WDI_Timer.Enabled = true;
                    _PWRON_WDI_Timer_Tick(null, new EventArgs());
                }
            }
            else
            {
                // With AC off, pulsing stops and PWRON_WDO_STATE keeps its last value, so if it
                // was true, reconnecting AC while WDO is already high is not a new edge.
                if (_PWRON_WDI_Timer != null)
                    _PWRON_WDI_Timer.Enabled = false;
            }

        }



        /// <summary>
        /// Counts 200 ms samples with the battery online and the button pressed, and resets
        /// otherwise; with a threshold of 1, the first such sample leaves standby. The timer stops
        /// itself before Style changes.
        /// </summary>
        private void _PowerButtonPressTimer_Tick(object sender, EventArgs e)
        {
            if (PowerManager.IsBatteryOnline && Gpios.IsPowerButtonPress)
                powerButtonPressCount++;
            else powerButtonPressCount = 0;


            if (powerButtonPressCount >= 1)
            {
                _PowerButtonPressTimer.Enabled = false;
                Style = StartupStyle.Waiting;
            }
        }
        /// <summary>
        /// Event handle and mapping are opened lazily; WaitForSingleObject with timeout 0 returns 0
        /// when the inactivity event is signalled, so nothing is written while the user is active.
        /// </summary>
        private void _ChargingTimeUpdateTimer_Tick(object sender, EventArgs e)
        {

            if (hEventUserInactiveC == IntPtr.Zero)
            {
                hEventUserInactiveC = Native.OpenEvent((uint)EVENT.EVENT_ALL_ACCESS, false, "PowerManager/UserActivity_Inactive");
            }

            if (screenSaverMemWriterC == null)
            {
                memFileC = new MemoryMappedFile(ScreenSaverMemoryMappedFileNameC, ScreenSaverMemExchangeSizeC);
                screenSaverMemWriterC = new MemoryMappedWriter(memFileC, 0, ScreenSaverMemExchangeSizeC);
            }
            if (Native.WaitForSingleObject(hEventUserInactiveC, 0) == 0) // inactive
            {
                string msg = PowerManager.BatteryInfo.LifePercent.ToString() + "%";
                int len = System.Text.Encoding.UTF8.GetByteCount(msg);
                byte[] buffer = new byte[1 + len];
                // Length-prefixed UTF-8, e.g. 85 gives "85%" and the buffer {3,'8','5','%'}.
                buffer[0] = (byte)len;
                System.Buffer.BlockCopy(System.Text.Encoding.UTF8.GetBytes(msg), 0, buffer, 1, len);
                screenSaverMemWriterC.Write(buffer);
            }
            // The screen saver starts on the tick where ticks is 5, the sixth tick or about 12 s
            // after enabling. If it is later found not running, ticks resets to 0 and it restarts
            // 5 ticks (about 10 s) after that.
            if (ticks > 5 && PowerManager.ScreenSaverRunning_Charge() == false)
            {
                ticks = 0;
            }
            if (ticks++ == 5)
            {
                PowerManager.StartScreenSaver_Charge();
            }

            // update battery percent & time
            if (_lblRemainingTimeToFull != null)
            {
                // At 100 % the full-charged text is shown; otherwise the PowerManager text is
                // shown.
                if (PowerManager.BatteryInfo.LifePercent == 100)
                {
                    _lblRemainingTimeToFull.Text = StringsManager.GetString("BatteryMgr_FullCharged");
                }
                else
                {
                    _lblRemainingTimeToFull.Text = PowerManager.GetBatteryRemainingOrChargingTimeText();
                }
                

            }
        }
        private int ticks = 0;

        /// <summary>
        /// One length byte plus up to 63 text bytes fit in this 64-byte block.
        /// </summary>
        private const int ScreenSaverMemExchangeSizeC = 64;
        private string ScreenSaverMemoryMappedFileNameC = "VALDENOR_ScreenSaverMemoryFileC";
        /// <summary>
        /// Created lazily by the charging tick and released when the style leaves StandBy.
        /// </summary>
        IntPtr hEventUserInactiveC = IntPtr.Zero;
        MemoryMappedWriter screenSaverMemWriterC = null;
        MemoryMappedFile memFileC = null;

        /// <summary>
        /// The label update goes through UIThread; the second delegate passed unsubscribes this
        /// handler from SystemClock.
        /// </summary>
        private void SystemClock_OnDateTimeChanged(object sender, DateTimeEx dt)
        {
            this.UIThread(delegate
            {
                lblTime.Text = dt.ToTimeString();
                lblDate.Text = dt.ToDateString();
            },
            delegate
            {
                SystemClock.OnDateTimeChanged -= SystemClock_OnDateTimeChanged;
            });
        }

        public override DialogResult ShowDialog()
        {
            return base.ShowDialog();
        }
    }
}
