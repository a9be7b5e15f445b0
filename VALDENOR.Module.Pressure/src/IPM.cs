/*
 * Runs one pressure module over a shared serial port as a lazily created singleton, moving it
 * through Unknown/OffLine, InProcessOnline, InitializeOK and InReading. A static initializer
 * thread repeatedly power-cycles, connects, handshakes, switches baud rate, configures and finally
 * starts burst output, retrying on failure. The ModuleStatus setter is the hinge: entering
 * InReading or InitializeOK suspends the initializer and wakes the live-data loop, while OffLine
 * does the reverse. Once reading, Start launches a polling thread (pressure, auto-zero, offline
 * detection), a display thread (change events, periodic temperature, shared-memory text) and a
 * stabilization sampling thread. Zero and CancelZero either store a barometer-based delta for
 * absolute sensors or send module commands.
 */
using System;
using System.IO.Ports;
using System.Threading;
using VALDENOR.Core;
using VALDENOR.Module.Base;
using VALDENOR.Module.Channels;
using VALDENOR.Module.Common;
using VALDENOR.Module.Functions;
using SelreFen.Protocols.Ascii;
using SelreFen.Comm.Core;
using SelreFen.Application.Core;
using SelreFen.IO.Log;
using VALDENOR.Core.Settings;
using VALDENOR.Core.Settings.Configs;
using System.Text;
using SelreFen.Conversion;
using VALDENOR.Module.Functions.CustomAlarm;
using SelreFen.OS.IPC;
using VALDENOR.Core.Platform;
using SelreFen.OS;

namespace VALDENOR.Module.Pressure
{
    public class IPM : PressureModule
    {
        /// <summary>
        /// Rate the initializer switches to after a successful handshake; the port itself is opened
        /// at 4800.
        /// </summary>
        public const int RunningBaudRate = 38400;

        /// <summary>
        /// Name of the 64-byte shared memory region that the display thread fills with the current
        /// reading text.
        /// </summary>
        public const string ScreenSaverMemoryMappedFileName = "VALDENOR_ScreenSaverMemoryFile";

        /// <summary>
        /// One static port shared by every caller; the initializer closes and reconnects it on each
        /// offline pass, and Dispose closes it.
        /// </summary>
        public static readonly iSerialCommClient CommClient
            = new iSerialCommClient("COM3", 4800, Parity.None, 8, StopBits.Two);

        /// <summary>
        /// 异步指令内核对象
        /// </summary>
        public static readonly AsyncAsciiDispatcher AsyncDispatcher
            = new AsyncAsciiDispatcher(CommClient);


        /// <summary>
        /// 通讯波特率
        /// </summary>
        public static int BaudRate
        {
            get
            {
                // Reads the live port setting, so the value reflects any ChangeBaudRate already
                // applied.
                return CommClient.Client.BaudRate;
            }
        }

        private static object syncObject = new object();
        private static volatile IPM entity = null;
        /// <summary>
        /// Double-checked locking: the volatile field lets readers skip the lock once set, and the
        /// second null check inside the lock stops two threads from both constructing an instance.
        /// </summary>
        public static IPM Entity
        {
            get
            {
                if (entity == null)
                {
                    lock (syncObject)
                    {
                        if (entity == null)
                        {
                            entity = new IPM();
                        }
                    }
                }
                return entity;
            }
        }
        /// <summary>
        /// Raised only from the ModuleStatus setter: true on entering InReading, false on entering
        /// OffLine, and not at all for InitializeOK.
        /// </summary>
        public event OnIPMOnlineStateChangedEventHandler OnIPMOnlineStateChanged;

        /// <summary>
        /// Its PV is the atmospheric reference used by GetAtmosphereHandle, GetPressureTypeDelta,
        /// Zero and the live loop.
        /// </summary>
        public BPM BarotemerModule
        {
            get { return BPM.Entity; }
        }

        /// <summary>
        /// Setting a status here also switches which background loop runs, so status changes made
        /// from the polling or initializer threads drive the whole reconnect cycle.
        /// </summary>
        public override ModuleStatus ModuleStatus
        {
            get
            {
                return base.ModuleStatus;
            }
            protected set
            {
                // Early return keeps repeated assignments, such as OffLine after every 30
                // failures, from re-raising the event or toggling the wait handles again.
                if (base.ModuleStatus == value)
                    return;
                base.ModuleStatus = value;
                if (base.ModuleStatus == ModuleStatus.InReading)
                {
                    // Parking the initializer (infinite interval) before waking the live loop
                    // keeps both loops from talking to the port at once.
                    SuspendInitialRunning();
                    ResumeLiveDataRunning();
                    if (OnIPMOnlineStateChanged != null)
                        OnIPMOnlineStateChanged(true);
                }
                else if (base.ModuleStatus == ModuleStatus.OffLine)
                {
                    // Parks the polling loop and restarts the initializer at a 500 ms interval so
                    // OnDoIPMInitializeProc begins reconnecting.
                    SuspendLiveDataRunning();
                    ResumeInitialRunning();
                    if (OnIPMOnlineStateChanged != null)
                        OnIPMOnlineStateChanged(false);
                }
                else if (base.ModuleStatus == ModuleStatus.InitializeOK)
                {
                    SuspendInitialRunning();
                    ResumeLiveDataRunning();
                }
            }
        }

        /// <summary>
        /// Uses the persisted temperature unit id and the same 4 and 2 arguments that
        /// SetTemperatureUnit applies later.
        /// </summary>
        public IPM()
            : base("", AsyncDispatcher, ChannelType.MBP, ChannelFunctionType.PMCAL, 1, null, null)
        {
            GetAtmosphere = GetAtmosphereHandle;
            TemperatureVar = new TVar(Units.GetUnitById(SystemSettings.TempUnitID), 4, 2);
        }
        private float GetAtmosphereHandle()
        {
            // Converts the barometer PV to kPa on every call, so the value always follows its
            // latest reading.
            return (float)PressureUnit.Convert(BarotemerModule.PV.Value, BarotemerModule.PV.Unit, PressureUnit.kPa);
        }
        public void SetTemperatureUnit(TemperatureUnit unit)
        {
            // Persists the unit id before changing the variable, so a later construction starts
            // with the same unit.
            SystemSettings.TempUnitID = unit.Id;
            TVar.SetUnit(TemperatureVar, unit, 4, 2);
        }
        /// <summary>
        /// Stops the threads before closing the port; any exception is swallowed, and an exception
        /// from Stop skips the Close call.
        /// </summary>
        public void Dispose()
        {
            try
            {
                Stop();
                CommClient.Close();
            }
            catch
            {
            }
            finally
            {
            }
        }

        /// <summary>
        /// Bool值，表示表示模块是否扫描
        /// </summary>
        public bool IsBurst { get; private set; }

        /// <summary>
        /// 标记模块扫描数据
        /// </summary>
        /// <returns></returns>
        public bool StartBurst()
        {
            // IsBurst changes only when the module accepts the command; while it is true
            // GetLiveData reads buffered burst lines instead of polling with ReadPV.
            if (PMCommand.SetBurstStart())
            {
                IsBurst = true;
                return true;
            }
            return false;
        }


        /// <summary>
        /// 启用指令模块
        /// </summary>
        /// <returns></returns>
        public bool StopBurst()
        {
            // Mirrors StartBurst: a rejected command leaves IsBurst unchanged and returns false.
            if (PMCommand.SetBurstStop())
            {
                IsBurst = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取IPM模块压力对应数据
        /// </summary>
        /// <returns></returns>
        public double GetPressureTypeDelta()
        {
            // For an absolute-range sensor the stored AbsDelta_kPa is added to the barometer
            // reading first, e.g. barometer 101.3 kPa and delta 0.2 give 101.5 kPa, then converted
            // to PUnit; otherwise the barometer reading is converted directly.
            if (InnerRange.PType == PressureType.ABS)
            {
                var val1 = PressureUnit.Convert(BarotemerModule.PV.Value, BarotemerModule.PV.Unit, PressureUnit.kPa);
                val1 = val1 + AbsDelta_kPa;
                return PressureUnit.Convert(val1, PressureUnit.kPa, PUnit);
            }
            return PressureUnit.Convert(BarotemerModule.PV.Value, BarotemerModule.PV.Unit, PUnit);

        }

        /// <summary>
        /// 使IPM模块上电
        /// </summary>
        /// <returns></returns>
        public static bool PowerOn()
        {
            // Returns true unconditionally; nothing confirms the module actually powered up.
            Gpios.EnableCDP_PWROn(true);
            return true;
        }


        /// <summary>
        /// 使IPM模块下电
        /// </summary>
        /// <returns></returns>        
        public static bool PowerOff()
        {
            Gpios.EnableCDP_PWROn(false);
            return true;
        }

        public static int GetIPMRate()
        {
            return IPMProfile.IPMReadingRate;
        }


        /// <summary>
        /// Set sample rate
        /// </summary>
        /// <param name="rate"></param>
        /// <returns></returns>
        public static bool SetIPMRate(int rate)
        {
            // Sends the rate to the module first and stores it in the profile only on success, so
            // the saved rate matches what the device accepted.
            var r = Entity.PMCommand.SetMeasurementSpeed(rate);
            if (r)
            {
                IPMProfile.IPMReadingRate = rate;
            }
            return r;
        }

        /// <summary>
        /// Every assignment raises the config-changed notification, even when the same object is
        /// assigned again.
        /// </summary>
        public override CustomAlarmConfig CustomAlarmConfig
        {
            get
            {
                return _CustomAlarmConfig;
            }
            set
            {
                _CustomAlarmConfig = value;
                TriggerOnAlarmConfigChanged();
            }
        }

        /// <summary>
        /// Limits are always stored as absolute kPa: absolute inputs are kept, other inputs have
        /// 100 added, e.g. 0..50 becomes 100..150.
        /// </summary>
        public void SetAlarmRange(bool enable, double lrv_kPa, double urv_kPa, bool isAbs)
        {
            if (isAbs == true)
            {

                AlarmLow_kPa_Abs = lrv_kPa;
                AlarmHigh_kPa_Abs = urv_kPa;
            }
            else
            {
                AlarmLow_kPa_Abs = lrv_kPa + 100;
                AlarmHigh_kPa_Abs = urv_kPa + 100;
            }


            IsAlarmEnable = enable;

            // Fired after both limits and the enable flag are set, so listeners see a consistent
            // configuration.
            TriggerOnAlarmConfigChanged();
        }

        /// <summary>
        /// A value of 0 is passed as true to ReadLastBurstData; any other value passes false.
        /// </summary>
        private int m_RunMode;

        public int RunMode
        {
            get { return m_RunMode; }
            set { m_RunMode = value; }
        }

        /// <summary>
        /// Created lazily in Start; OnDoUpdating writes to it without a null check, so Start must
        /// run before the display thread does.
        /// </summary>
        private MemoryMappedWriter screenSaverMemWriter = null;
        /// <summary>
        /// Named event handle opened once in Start; the display thread polls it with a zero timeout
        /// on every cycle.
        /// </summary>
        private IntPtr hEventUserInactive = IntPtr.Zero;
        
        /// <summary>
        /// Both thread fields double as "already started" markers for Start and are nulled by Stop.
        /// </summary>
        private Thread tRunning = null; //实时数据读取线程
        private bool bExitRunningThread = false; // 线程是否退出

        private Thread tUpdating = null; //显示更新线程
        private bool bExitUpdatingThread = false; // 

        #region IPM Data and properties

        /// <summary>
        /// 实时数据读取线程时间间隔（100ms）
        /// </summary>
        private int prePollingInterval = 100;//ms convert from 0.1s
        /// <summary>
        /// Also the WaitOne timeout of the polling loop; -1 means wait until the event is
        /// signalled, which is how the loop is paused.
        /// </summary>
        private int pollingInterval = 100;//ms convert from 0.1s

        /// <summary>
        /// Remembers the last positive interval before overwriting, e.g. 100 then Suspend(-1) keeps
        /// prePollingInterval 100; a second Suspend leaves it at 100 because the current value is
        /// already -1, so Resume restores 100.
        /// </summary>
        private int PollingInterval
        {
            get { return pollingInterval; }
            set
            {
                if (pollingInterval > 0)
                    prePollingInterval = pollingInterval;
                pollingInterval = value;
            }
        }

        /// <summary>
        /// 实时数据读取计时器
        /// </summary>
        private AutoResetEvent _LiveDataRunningEvent = new AutoResetEvent(false);

        /// <summary>
        /// IPM live data
        /// </summary>
        private IPMLiveData livedata;
        /// <summary>
        /// IPM live data
        /// </summary>
        public IPMLiveData Livedata
        {
            get { return livedata; }
            private set { livedata = value; }
        }

        /// <summary>
        /// IPM temperature variable
        /// </summary>
        public TVar TemperatureVar { get; private set; }

        /// <summary>
        /// 是否是第一次采集温度
        /// </summary>
        private bool firstTem = true;

        /// <summary>
        /// Counts display cycles skipped since the last temperature read.
        /// </summary>
        private int temperatureReadCount = 0;
        #endregion

        #region Stabilized support
        private Thread _stabilizingUpdateTask = null;
        private bool stabilizeUpdateThreadRunning = false;
        /// <summary>
        /// Milliseconds between stabilization samples added by UpdateSamplePoint.
        /// </summary>
        private int updateStabilizeInterval = 333;

        /// <summary>
        /// Registered with StabilizationManager once in Start and removed in Stop.
        /// </summary>
        private StabilzingTask _StabilizingTask = null;
        #endregion

        #region Open()
        /// <summary>
        /// Start all actions. inclue 
        /// </summary>
        public void Start()
        {
            //screen saver event
            if (hEventUserInactive == IntPtr.Zero)
                hEventUserInactive = Native.OpenEvent(0x001F0003, false, "PowerManager/UserActivity_Inactive");

            // Each resource in Start is created only when missing, so calling Start again after a
            // reconnect does not open duplicate handles or start duplicate threads.
            if (screenSaverMemWriter == null)
            {
                MemoryMappedFile mfile = new MemoryMappedFile(ScreenSaverMemoryMappedFileName, 64);
                screenSaverMemWriter = new MemoryMappedWriter(mfile, 0, 64);
            }

            // add stabilized update module
            if (_StabilizingTask == null)
            {
                // Registers ControllerStabilizingTask so the manager can refresh the Stabled flag.
                _StabilizingTask = new StabilzingTask(null, ControllerStabilizingTask);
                StabilizationManager.Entity.Add(_StabilizingTask);
            }

            // start stabilized update task
            if (_stabilizingUpdateTask == null)
            {
                stabilizeUpdateThreadRunning = true;
                _stabilizingUpdateTask = new Thread(UpdateSamplePoint);
                _stabilizingUpdateTask.Start();
            }

            //start live data running
            if (tRunning == null)
            {
                bExitRunningThread = false;
                // The poller runs above normal priority so display work does not delay pressure
                // reads.
                tRunning = new Thread(OnLiveDataRunning);
                tRunning.IsBackground = true;
                tRunning.Priority = ThreadPriority.AboveNormal;
                tRunning.Start();
            }
            if (tUpdating == null)
            {
                bExitUpdatingThread = false;
                tUpdating = new Thread(OnDoUpdating);
                tUpdating.IsBackground = true;
                tUpdating.Start();
            }
            // Logged after every step, whether or not any thread was actually started on this
            // call.
            LogHelper.WriteInfo(typeof(IPM), "IPM Start OK");
        }
        
        /// <summary>
        /// Shutdown
        /// </summary>
        public void Stop()
        {
            #region stabilized update and live running
            try
            {
                // Clearing the flag ends UpdateSamplePoint after its current sleep; nulling the
                // field lets a later Start create a new sampler.
                stabilizeUpdateThreadRunning = false;
                StabilizationManager.Entity.Remove(_StabilizingTask);
                _stabilizingUpdateTask = null;

                // Signalling wakes the poller if it is parked in an infinite wait, so the exit
                // flag and abort can take effect.
                _LiveDataRunningEvent.Set();
                bExitRunningThread = true;
                if (tRunning != null)
                {
                    // Abort followed by a bounded 200 ms join; any exception is ignored and the
                    // field is nulled regardless.
                    tRunning.Abort();
                    tRunning.Join(200);
                }
            }
            catch { }
            finally
            {
                tRunning = null;
            }
            #endregion

            #region Updating


            try
            {
                // OnDoUpdating also exits by itself once tRunning is null, which the block above
                // has just ensured.
                bExitUpdatingThread = true;
                if (tUpdating != null)
                {
                    tUpdating.Abort();
                    tUpdating.Join(100);
                }
            }
            catch { }
            finally
            {
                tUpdating = null;
            }
            #endregion
        }
        private void SuspendLiveDataRunning()
        {
            // -1 turns the poller's WaitOne into an indefinite wait; Reset discards a pending
            // signal that would otherwise run one more poll.
            PollingInterval = -1; // stop running.
            _LiveDataRunningEvent.Reset();
        }
        private void ResumeLiveDataRunning()
        {
            // Set wakes the waiting poller immediately rather than after the restored interval.
            PollingInterval = prePollingInterval;// resuming running.
            _LiveDataRunningEvent.Set();
        }

        /// <summary>
        /// Adds stabilizingPoint as a sample every 333 ms while stable running is on; the sample
        /// statistics feed ControllerStabilizingTask.
        /// </summary>
        private void UpdateSamplePoint()
        {
            while (stabilizeUpdateThreadRunning)
            {
                if (IsStableRunning)
                    AddMeasureSampleData(stabilizingPoint);
                Thread.Sleep(updateStabilizeInterval);
            }
        }

        /// <summary>
        /// IPM实时数据读取线程中调用
        /// </summary>
        private void OnLiveDataRunning()
        {
            // Counts consecutive failed reads; any success resets it to zero.
            int errorCount = 0;
            IPMLiveData temp_livedata = new IPMLiveData();

            bool bZeroStart = false;
            double BaseOffset = 0;
            double BaseOffsetMax = 0;

            // Limits are fixed when the thread starts, as the span times a settings fraction
            // converted to kPa, e.g. a 100 kPa span with a 0.01 limit gives 1 kPa; later range or
            // setting changes need a thread restart.
            double nearZeroLimit = PressureUnit.ConverttoKPa(InnerRange.Span * AutoZeroSettings.AutoZeroLimit, InnerRange.PUnit);
            double nearStableLimit = PressureUnit.ConverttoKPa(InnerRange.Span * AutoZeroSettings.StableLimit, InnerRange.PUnit);
            DateTime tmstart = DateTime.Now;
            int autoZeroAdjustTimeCnt = 0;
            while (!bExitRunningThread)
            {
                if (GetLiveData(out temp_livedata))
                {
                    errorCount = 0;
                    Livedata = temp_livedata;

                    // Publishes the same kPa reading for both pressure arguments together with the
                    // barometer reading in kPa.
                    SetProcessValues(PType, Livedata.PressurekPa, Livedata.PressurekPa,
                           PressureUnit.Convert(BarotemerModule.PV.Value, BarotemerModule.PV.Unit, PressureUnit.kPa));

                    //AutoZero
                    if (IsAutoZeroNeed)
                    {
                        // Auto-zero first waits for a reading within nearZeroLimit of zero, then
                        // tracks the lowest and highest readings seen since that point.
                        if (!bZeroStart)//找初始位置
                        {
                            if (Math.Abs(temp_livedata.PressurekPa) < nearZeroLimit)
                            {
                                bZeroStart = true;
                                BaseOffset = temp_livedata.PressurekPa;
                                BaseOffsetMax = temp_livedata.PressurekPa;
                                tmstart = DateTime.Now;
                            }
                        }
                        else
                        {
                            if (temp_livedata.PressurekPa > BaseOffsetMax)
                                BaseOffsetMax = temp_livedata.PressurekPa;
                            if (temp_livedata.PressurekPa < BaseOffset)
                                BaseOffset = temp_livedata.PressurekPa;
                            // The window survives only while max minus min stays below
                            // nearStableLimit and the reading stays near zero; otherwise it is
                            // discarded and the search restarts.
                            if ((BaseOffsetMax - BaseOffset) < nearStableLimit
                                && Math.Abs(temp_livedata.PressurekPa) < nearZeroLimit)
                            {
                                // Compares the seconds component of the time since the window
                                // opened with IntervalSecond; until it is reached, samples just
                                // keep widening the min/max window.
                                if ((DateTime.Now - tmstart).Seconds < AutoZeroSettings.IntervalSecond) //N秒钟采集数据
                                {
                                }
                                else
                                {
                                    // Freezes the current offset as the ramp start and targets the
                                    // negated reading, e.g. reading 0.3 kPa with offset 0 gives a
                                    // target of -0.3 kPa; resetting the counter starts a new ramp.
                                    BasePressureOffsetKpa = PressureOffsetKpa;
                                    TotalPressureOffsetKpa = -temp_livedata.PressurekPa;
                                    autoZeroAdjustTimeCnt = 0;
                                    bZeroStart = false;
                                }

                            }
                            else
                            {
                                bZeroStart = false;//舍弃此次校零数据
                            }
                        }
                        // Linear ramp: the counter grows by pollingInterval per good read, e.g.
                        // AdjustTime 1000 and interval 100 give offsets at 10%, 20% … 100% of the
                        // way from base to total over ten reads; once the counter exceeds
                        // AdjustTime the offset is left alone.
                        if (autoZeroAdjustTimeCnt <= AutoZeroSettings.AdjustTime)
                            autoZeroAdjustTimeCnt = autoZeroAdjustTimeCnt + pollingInterval;
                        if (autoZeroAdjustTimeCnt <= AutoZeroSettings.AdjustTime)
                        {
                            PressureOffsetKpa = (TotalPressureOffsetKpa - BasePressureOffsetKpa) * autoZeroAdjustTimeCnt /
                                                AutoZeroSettings.AdjustTime + BasePressureOffsetKpa;
                        }

                    }
                }
                else
                {
                    errorCount++;
                }

                // 30 consecutive failures, about 3 s at the default 100 ms interval plus read
                // time; going OffLine parks this loop and hands control to the initializer.
                if (errorCount >= 30) //30 pollingInterval = 3sec
                {
                    errorCount = 0;
                    ModuleStatus = ModuleStatus.OffLine;
                }

                // Returns after pollingInterval or as soon as the event is signalled; with -1 it
                // blocks until ResumeLiveDataRunning or Stop sets the event.
                _LiveDataRunningEvent.WaitOne(pollingInterval, false);
            }
        }


        /// <summary>
        /// IPM显示更新接口
        /// </summary>
        private void OnDoUpdating()
        {
            // The loop ends when Stop sets the flag or tRunning becomes null.
            while (!bExitUpdatingThread)
            {
                if (tRunning != null)
                {
                    // Listeners are notified every 200 ms cycle, independent of how often the
                    // poller updates values.
                    TriggerOnProcessValueChanged();

                    #region temp

                    float temperature = 0;
                    // The first cycle reads immediately; afterwards the count goes from 0 to 16
                    // over 16 skipped cycles, so a read happens every 17th cycle, roughly every
                    // 3.4 s.
                    if (temperatureReadCount <= 15 && firstTem == false)
                    {
                        temperatureReadCount++;
                    }
                    else
                    {
                        if (PMCommand.GetModuleTemperature(out temperature))
                        {
                            // Stored in Celsius rounded to two decimals; a failed read keeps the
                            // previous value but still resets the counter.
                            TVar.SetValue(TemperatureVar, Math.Round(temperature, 2), TemperatureUnit.C);
                        }
                        temperatureReadCount = 0;
                        firstTem = false;
                    }
                    #endregion

                    #region screen saver
                    //处于激活状态,则刷新当前标题
                    if (Native.WaitForSingleObject(hEventUserInactive, 0) == 0)
                    {
                        // When the event wait returns 0 (signalled), the PV text plus unit name is
                        // written with a one-byte length prefix, e.g. "12.345kPa" is 9 UTF-8
                        // bytes, so 10 bytes are written starting with 9.
                        string windowText = string.Format("{0}{1}", PVText, UnitName);
                        int length = Encoding.UTF8.GetByteCount(windowText);
                        byte[] source = new byte[length + 1];
                        source[0] = (byte)(length);
                        Array.Copy(Encoding.UTF8.GetBytes(windowText), 0, source, 1, length);

                        screenSaverMemWriter.Write(source);
                    }
                    #endregion
                    Thread.Sleep(200);//Current Thread(Display) Sleep 200ms.
                }
                else
                {
                    break;
                }
            }
        }

        #endregion
        #region stabilized zone

        /// <summary>
        /// Called by StabilizationManager; while online, Stabled follows the sample statistics
        /// during stable running and is false otherwise, and it is left unchanged while offline.
        /// </summary>
        void ControllerStabilizingTask()
        {
            var bpm = this;
            if (bpm.IsOnline)
            {
                //stablizing running
                if (bpm.IsStableRunning)
                {
                    bpm.Stabled = bpm.MeasureFuncSample.Statistics.StatisticInfo.IsStabled();
                }
                else
                {
                    bpm.Stabled = false;
                }
            }
        }
        #endregion

        #region IPM Methods

        /// <summary>
        /// 获取实时数据
        /// </summary>
        /// <param name="liveData"></param>
        /// <returns></returns>
        public bool GetLiveData(out IPMLiveData liveData)
        {
            // All five values start as NaN, so a failed read returns NaN values tagged with kPa.
            float[] pv = new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN };
            string unitText = string.Empty;
            if (this.IsBurst)
            {
                // Only the most recent buffered burst line is used, and only when it starts with
                // "*P"; otherwise the read counts as a failure.
                var temp = IPM.AsyncDispatcher.ReadLastBurstData(RunMode == 0);
                if (!string.IsNullOrEmpty(temp) && temp.StartsWith("*P"))
                {
                    AnalizeStr(temp, out pv, out unitText);
                    // The as cast yields null when the name does not resolve to a pressure unit.
                    var unit = Units.GetUnitByName(unitText) as PressureUnit;
                    liveData = new IPMLiveData(pv, unit);
                    return true;
                }
            }
            else
            {
                if (PMCommand.ReadPV(out pv, out unitText))
                {
                    var unit = Units.GetUnitByName(unitText) as PressureUnit;
                    liveData = new IPMLiveData(pv, unit);
                    return true;

                }
            }
            liveData = new IPMLiveData(pv, PressureUnit.kPa);
            return false;
        }

        /// <summary>
        /// 获取一次连续读笔数据数组
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        public bool GetContinuousLiveData(out System.Collections.Generic.List<float> datas)
        {
            // Drains all buffered burst lines; the unit is resolved from the first "*P" line that
            // names one, and each line's first value is converted to PUnit, while lines seen
            // before a unit resolves are dropped. Always returns true, possibly with an empty
            // list.
            PressureUnit unit = null;
            float[] pv; string unitText = string.Empty;
            datas = new System.Collections.Generic.List<float>();
            var list = IPM.AsyncDispatcher.ReadBurstDataList();

            for (int i = 0; i < list.Count; i++)
            {
                if (!string.IsNullOrEmpty(list[i]) && list[i].StartsWith("*P"))
                {
                    AnalizeStr(list[i], out pv, out unitText);
                    if (unit == null)
                        unit = Units.GetUnitByName(unitText) as PressureUnit;

                    if (unit != null)
                        datas.Add((float)PressureUnit.Convert(pv[0], unit, PUnit));
                }
            }

            return true;
        }



        /// <summary>
        /// Parses "*P" lines: the two-character prefix is dropped and the rest split on ':'. Only
        /// '-', '.' and digits form numbers, e.g. "*P 12.5kPa:1:2:3:4" gives pv[0]=12.5, unitText
        /// "kPa", pv[1..4]=1,2,3,4. The four extra fields are parsed only when at least five fields
        /// exist; the first non-numeric character in field 0 starts the unit text.
        /// </summary>
        private void AnalizeStr(string temp, out float[] pv, out string unitText)
        {
            pv = new float[] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN };
            unitText = string.Empty;
            string readData = temp.Substring(2).Trim();
            var values = readData.Split(new char[] { ':' });
            var sb = new StringBuilder();


            int len = values[0].Length;
            for (int i = 0; i < len; i++)
            {
                char c = values[0][i];

                if (c == '-' || c == '.' || (c >= '0' && c <= '9'))
                    sb.Append(c);
                else
                {
                    unitText = values[0].Substring(i).Trim();
                    break;
                }
            }
            TextConverter.TryParse(sb.ToString(), out pv[0]);

            if (values.Length >= 5)
            {
                for (int i = 1; i < 5; i++)
                {
                    sb = new StringBuilder();
                    len = values[i].Length;
                    for (int j = 0; j < len; j++)
                    {
                        char c = values[i][j];
                        if (c == '-' || c == '.' || (c >= '0' && c <= '9'))
                            sb.Append(c);
                    }
                    TextConverter.TryParse(sb.ToString(), out pv[i]);
                }

            }
        }

        #endregion

        #region IPM Initializer
        public delegate void OnIPMInitializedHandle(bool bInitialized);

        public static IPM.OnIPMInitializedHandle OnIPMInitialized;
        /// <summary>
        /// Set together by TriggerOnIPMInitializedEvent once the module first reaches InReading.
        /// </summary>
        public static bool IsIPMInitializedFinish = false;
        public static bool IsIPMInitializedOk = false;
        private static Thread _initialRunningThread = null;
        /// <summary>
        /// 计时器
        /// </summary>
        private static AutoResetEvent _initialRunningEvent = new AutoResetEvent(false);
        /// <summary>
        /// -1 makes the initializer's WaitOne block until signalled; ResumeInitialRunning changes
        /// it to 500.
        /// </summary>
        private static int _initialInterval = -1;
        private static bool _exitInitialRunning = false;

        /// <summary>
        /// The initial Resume sets a 500 ms interval and signals, so the first initialization pass
        /// runs right away.
        /// </summary>
        public static void StartInitializer()
        {
            _initialRunningThread = new Thread(OnDoIPMInitializeProc);
            _initialRunningThread.IsBackground = true;
            _initialRunningThread.Start();

            ResumeInitialRunning();
        }
        private static void SuspendInitialRunning()
        {
            _initialInterval = -1;
            _initialRunningEvent.Reset();
        }
        private static void ResumeInitialRunning()
        {
            _initialInterval = 500;
            _initialRunningEvent.Set();
        }
        
        public delegate int GetSwitchTestFlagHandler();
        public static GetSwitchTestFlagHandler GetSwitchTestHandle = null;
        /// <summary>
        /// Returns 0 when no handler is assigned; a positive value makes initialization use a fixed
        /// rate of 10.
        /// </summary>
        public static int SwitchTestFlag
        {
            get
            {
                if (GetSwitchTestHandle != null)
                    return GetSwitchTestHandle();
                return 0;
            }
        }


        /// <summary>
        /// Each pass handles one status step; successful steps signal the event so the next step
        /// runs without waiting the interval.
        /// </summary>
        private static void OnDoIPMInitializeProc()
        {
            var lastModuleStatus = ModuleStatus.Unknown;
            int Retry = 0;
            while (!_exitInitialRunning)
            {
                _initialRunningEvent.WaitOne(_initialInterval, false);
                // Snapshot taken before the step so the retry check can tell whether the status
                // advanced.
                lastModuleStatus = IPM.Entity.ModuleStatus;
                switch (lastModuleStatus)
                {
                    case ModuleStatus.Unknown:
                    case ModuleStatus.OffLine:
                        // Full recovery: close the port, power-cycle the module, reconnect at the
                        // port's initial settings, let the module settle 500 ms, handshake, stop
                        // any burst output, then move to the running baud rate.
                        CommClient.Close();
                        PowerOff();
                        if (PowerOn())
                        {
                            if (CommClient.Connect())
                            {
                                Thread.Sleep(500);
                                if (IPM.Entity.Handshake())
                                {
                                    // The result is ignored; a module that is not bursting still
                                    // proceeds.
                                    IPM.Entity.StopBurst();
                                    if (IPM.Entity.ChangeBaudRate(IPM.RunningBaudRate) == true)
                                    {
                                        IPM.Entity.ModuleStatus = ModuleStatus.InProcessOnline;
                                        _initialRunningEvent.Set();
                                        Retry = 0;
                                    }
                                }
                            }
                            else
                            {
                                LogHelper.WriteError(typeof(IPM), "IPMInitializeProc: CommClient.Connect() false.");
                            }
                        }
                        break;
                    case ModuleStatus.InProcessOnline:

                        // Rate is set before Initialize, and GetReadingRate is wired to the stored
                        // profile rate.
                        if (IPM.SwitchTestFlag > 0)
                            IPM.SetIPMRate(10);//测试流程，该笔设置为ipm 10HZ
                        else
                            IPM.SetIPMRate(IPMProfile.IPMReadingRate);
                        IPM.Entity.GetReadingRate = IPM.GetPMRate;
                        IPM.Entity.PMCommand.SetRTC(DateTime.Now);
                        if (IPM.Entity.Initialize())
                        {
                            // The setter parks this loop (-1 interval, reset), but the Set below
                            // wakes it once more so the next pass handles InitializeOK and starts
                            // the burst.
                            IPM.Entity.ModuleStatus = ModuleStatus.InitializeOK;
                            Thread.Sleep(1000);
                            _initialRunningEvent.Set();
                            Retry = 0;
                        }
                        else
                        {
                            LogHelper.WriteError(typeof(IPM), "IPMInitializeProc: IPM.Entity.Initialize() false.");
                        }
                        break;
                    case ModuleStatus.InitializeOK:
                        // Entering InReading raises the online event, then Start launches the
                        // worker threads; on reconnects Start only creates what is missing.
                        if (IPM.Entity.StartBurst())
                        {
                            IPM.Entity.ModuleStatus = ModuleStatus.InReading;
                            Retry = 0;

                            IPM.Entity.Start();

                            PModuleHistoryConfig config = null;
                            if (PModuleHistoryConfig.LoadProfile(out config))
                            {
                                // A history entry is appended only when the list is empty or the
                                // last entry has a different serial number, so repeated reconnects
                                // of the same module add nothing.
                                if (config.History.Count == 0 || (config.History.Count > 0 && config.History[config.History.Count - 1].SN != IPM.Entity.SN))
                                {
                                    config.History.Add(new PModuleHistoryInfo(IPM.Entity.SN, IPM.Entity.InnerRange.RangeText, IPM.Entity.SWVersion.Text, DateTime.Now));
                                    PModuleHistoryConfig.SaveProfile(config);
                                }
                            }

                            Thread.Sleep(500);
                            TriggerOnIPMInitializedEvent(true);
                        }
                        else
                        {
                            LogHelper.WriteError(typeof(IPM), "IPMInitializeProc: IPM.Entity.StartBurst() false.");
                        }
                        break;

                }


                // Unchanged status below InReading counts as a failure: the first three trigger a
                // quick retry after 500 ms; the fourth resets the counter and restores the 500 ms
                // interval, which also revives a loop left parked at -1 after a failed StartBurst.
                if (IPM.Entity.ModuleStatus != ModuleStatus.InReading && lastModuleStatus == IPM.Entity.ModuleStatus)
                {
                    if (Retry++ < 3)
                    {
                        LogHelper.WriteError(typeof(IPM), string.Format("IPMInitializeProc: retry {0}, {1}", Retry, lastModuleStatus));
                        _initialRunningEvent.Set();
                        Thread.Sleep(500);
                    }
                    else
                    {
                        Retry = 0;
                        _initialInterval = 500;
                    }
                }
            }
        }

        private static int GetPMRate()
        {
            return IPM.GetIPMRate();
        }

        private static void TriggerOnIPMInitializedEvent(bool isOk)
        {
            IPM.IsIPMInitializedOk = isOk;
            IPM.IsIPMInitializedFinish = true;
            if (OnIPMInitialized != null)
                OnIPMInitialized(isOk);
        }
        /// <summary>
        /// The loop body runs once, since only retryTime 0 passes the test; a failed baud match
        /// power-cycles the module with a 1 s off time and the method returns false.
        /// </summary>
        internal bool Handshake()
        {
            int handshakeTryBaudRate = 0;
            int retryTime = 0;
            while ((retryTime++) < 1)
            {
                handshakeTryBaudRate = MatchBaudRate();
                if (handshakeTryBaudRate <= 0)
                {
                    PowerOff();
                    Thread.Sleep(1000);
                    PowerOn();
                    continue;
                }
                else
                    break;
            }
            return handshakeTryBaudRate > 0 ? true : false;
        }
        #endregion

        #region ZeroAndSpan

        /// <summary>
        /// Refused for an absolute channel type. For an absolute sensor on another channel type it
        /// stores sensor minus barometer in kPa, e.g. 101.5 − 101.3 = 0.2, persists it, and
        /// GetPressureTypeDelta adds it back; otherwise it clears the software offset and zeroes
        /// the module, but only when the zero limit is matched.
        /// </summary>
        public bool Zero()
        {
            if (PType == PressureType.ABS)
                return false;
            if (InnerRange.PType == PressureType.ABS)
            {
                AbsDelta_kPa = PressureUnit.Convert(SensorTrimmedVar.Value, SensorTrimmedVar.Unit, PressureUnit.kPa) -
                               PressureUnit.Convert(BarotemerModule.PV.Value, BarotemerModule.PV.Unit, PressureUnit.kPa); ;
                ChannelSettings.AbsDelta_kPa = AbsDelta_kPa;
                SaveChannelSettings();
                
                return true;
            }

            if (ZeroLimitedMatched)
            {
                ResetPressureOffset();
                return PMCommand.Zero();
            }
            return false;

        }

        /// <summary>
        /// module cancel zero submit
        /// </summary>
        /// <returns></returns>
        public bool CancelZero()
        {
            // Mirrors Zero: for absolute sensors it clears and persists the stored delta;
            // otherwise the module is told to cancel its zero.
            if (InnerRange.PType == PressureType.ABS)
            {
                AbsDelta_kPa = 0;
                ChannelSettings.AbsDelta_kPa = AbsDelta_kPa;
                SaveChannelSettings();

                return true;
            }
            return PMCommand.CancelZero();
        }

        #endregion

    }
}
