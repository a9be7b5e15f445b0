/*
 * Runs the electrical measurement module as a lazily created singleton. Start opens a
 * user-inactivity event and a 64-byte shared memory block, loads the channel chosen in the general
 * settings and launches a background polling thread. Each loop pass reads four values from
 * ElectricBoard, stores them in LiveData, pushes them into the active ElectricChannel and, while
 * the inactivity event is signalled, writes that channel's value text for the screen saver.
 * Switching channels goes through LoadChannel, which starts or stops the HART service, resets the
 * stability sample window and adjusts the IPM reading rate through the static delegates. The
 * active channel's events are re-raised through this object's own events, and a registered
 * stabilizing task compares the window's peak-to-peak value with the channel's tolerance.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using VALDENOR.Module.ChannelSettings;
using System.Threading;
using SelreFen.Application.Core;
using System.Drawing;
using VALDENOR.Core.Platform;
using VALDENOR.Module.Base;
using VALDENOR.Core;
using VALDENOR.Module.Common;
using VALDENOR.Module.Channels;
using VALDENOR.Module.Functions;
using SelreFen.OS;
using VALDENOR.Core.Platform.Electric;
using System.Diagnostics;
using SelreFen.Conversion;
using VALDENOR.Module.Electricity.Channels;
using VALDENOR.Module.Electricity.Hart;
using SelreFen.IO.Log;
using VALDENOR.Core.Stability;
using VALDENOR.Core;
using System.Reflection;

namespace VALDENOR.Module.Electricity
{
    public class Electricity
    {
        static object syncObject = new object();
        static volatile Electricity entity = null;
        /// <summary>
        /// Double-checked locking: the volatile field is tested once without the lock and again
        /// inside it, so threads racing on first access still create only one instance.
        /// </summary>
        static public Electricity Entity{ get{ if (entity == null){ lock (syncObject){ if (entity == null){ entity = new Electricity();}}}  return entity;}}

        /// <summary>
        /// Name of the shared memory block; Start maps 64 bytes of it, and the polling thread
        /// writes the screen saver text there.
        /// </summary>
        public const string ScreenSaverMemoryMappedFileNameE = "VALDENOR_ScreenSaverMemoryFileE";
        /// <summary>
        /// Set once by Start; the polling loop tests it with a zero timeout, so the test never
        /// blocks the loop.
        /// </summary>
        IntPtr hEventUserInactiveE = IntPtr.Zero;
        SelreFen.OS.IPC.MemoryMappedWriter screenSaverMemWriterE = null;

        /// <summary>
        /// Wakes the polling thread from its interval wait; Suspend and Resume both set it so a new
        /// interval takes effect at once instead of after the current wait ends.
        /// </summary>
        System.Threading.AutoResetEvent suspendRunningEvent = new AutoResetEvent(false);
        Thread tRunning = null;
        bool bExitRunningThread = false;
        /// <summary>
        /// Last positive interval, kept so Resume can restore it after Suspend has set -1.
        /// </summary>
        private int prePollingInterval = 200; 
        private int pollingInterval = 200;
        public int PollingInterval
        {
            get { return pollingInterval; }
            // Only a positive current value is saved before overwriting. Example: 200 then 500
            // saves 200, stores 500 and, because they differ, resizes the stable window if
            // stability is running; 200 then -1 saves 200, and the later change from -1 back to
            // 200 leaves the saved value at 200.
            private set
            {
                if (pollingInterval > 0)
                    prePollingInterval = pollingInterval;
                pollingInterval = value;
                if(pollingInterval > 0 && prePollingInterval!=pollingInterval)
                {
                    if (MeasurementChannel.IsStableRunning)
                    {
                        UpdateMeasureSamples(MeasurementChannel.ChannelSettings.StableConfig.StableTimeSeconds);
                    }
                }
            }
        }
        bool _LastMeasurementOverRangeFlag = false;

        /// <summary>
        /// Created in Start and handed to StabilizationManager, which runs
        /// ElectricityMeasureStabilizingTask.
        /// </summary>
        StabilzingTask _EMeasureStabilizingTask = null;

        /// <summary>
        /// Set by the Is24VEnable setter when the board state actually changes; other code reads it
        /// and clears it through the static property.
        /// </summary>
        static bool _Is24VStatusChanged = false;
        static object _24Vlockobj = new object();

        /// <summary>
        /// Optional hooks. LoadChannel skips all reading-rate handling when SetIPMReadingRate is
        /// null, and saves the old rate only when GetIPMReadingRate is also set.
        /// </summary>
        public static Func<TUnitValue> GetPressureValuesForSwitch = null;
        public static Func<int,bool> SetIPMReadingRate = null;
        public static Func<int> GetIPMReadingRate = null;
        public static bool Is24VStatusChanged
        {
            get { return _Is24VStatusChanged; }
            set{ lock (_24Vlockobj){  _Is24VStatusChanged = value; }}
        }

        public bool Is24VEnable
        {
            get { return ElectricBoard.Is24VEnable; }
            set
            {
                // The |= keeps the flag true once a real change is seen; writing the same value
                // again neither sets nor clears it.
                Is24VStatusChanged |= ElectricBoard.Is24VEnable != value;
                ElectricBoard.Is24VEnable = value;
                // Stored in the general settings, which Start reads back to apply the same 24 V
                // state.
                ChannelGeneralSettings.Entity.E24VEnable = value;
            }
        }

        /// <summary>
        /// Private so the instance can only be obtained through Entity.
        /// </summary>
        private Electricity() { }

        /// <summary>
        /// Order matters here: the module is marked Ready and the 24 V state applied before the
        /// configured channel is loaded, and the polling thread starts last, after the channel and
        /// the stabilizing task exist.
        /// </summary>
        public void Start()
        {
            // The event handle and the memory mapping are created only once; a repeated Start
            // keeps the existing ones.
            if (hEventUserInactiveE == IntPtr.Zero)
                {
                    hEventUserInactiveE = Native.OpenEvent(0x1F0003, false, @"PowerManager/UserActivity_Inactive");
                }
                if (screenSaverMemWriterE == null)
                {
                    SelreFen.OS.IPC.MemoryMappedFile mapm = new SelreFen.OS.IPC.MemoryMappedFile(ScreenSaverMemoryMappedFileNameE, 64);
                    screenSaverMemWriterE = new SelreFen.OS.IPC.MemoryMappedWriter(mapm, 0, 64);
                }
            Entity.Initialize();
            Entity.Is24VEnable = VALDENOR.Module.ChannelSettings.ChannelGeneralSettings.Entity.E24VEnable;

            // EMeasureType is cast to ChannelFunctionType and used as a dictionary key; a value
            // that is not one of the four keys makes the indexer throw KeyNotFoundException.
            Entity.LoadChannel(MeasurementChannelDic[(ChannelFunctionType)ChannelGeneralSettings.Entity.EMeasureType]);

            _EMeasureStabilizingTask = new StabilzingTask(null, ElectricityMeasureStabilizingTask);
            StabilizationManager.Entity.Add(_EMeasureStabilizingTask);
            // Only one polling thread is started; Stop clears tRunning so a later Start can create
            // a new one.
            if (tRunning == null)
            {
                bExitRunningThread = false;
                tRunning = new Thread(OnRunning);
                tRunning.Priority = ThreadPriority.AboveNormal;
                // A background thread does not keep the process alive on exit.
                tRunning.IsBackground = true;
                tRunning.Start();
            }
        }

        public void Stop()
        {
            try
            {
                // The flag is set before the abort so the loop also ends at its next check if the
                // abort does not stop it; Join waits at most 100 ms, and any exception is
                // swallowed with tRunning still cleared.
                bExitRunningThread = true;
                if (tRunning != null)
                {
                    tRunning.Abort();
                    tRunning.Join(100);
                }
            }
            catch { }
                finally
                {
                    tRunning = null;
                }
            
        }

        private void Suspend()
        {
            // The event is set first to end the current wait; the loop then runs one more pass and
            // next waits with -1, which WaitOne treats as infinite, so the thread stays parked
            // until Resume sets the event again.
            suspendRunningEvent.Set();
            PollingInterval = -1;
        }

        private void Resume()
        {
            // prePollingInterval still holds the interval from before Suspend, because the setter
            // did not save the -1.
            PollingInterval = prePollingInterval;
            suspendRunningEvent.Set();
        }

        private void OnRunning()
        {
            while (!bExitRunningThread)
            {
                ElectricLiveData liveData;
                // GetLiveData always returns true, so every pass publishes a new reading.
                if (GetLiveData(out liveData))
                {
                    LiveData = liveData;
                    if (MeasurementChannel != null)
                    {
                        ElectricChannel channel = MeasurementChannel;
                        // Values go to the channel in the order raw, linear, multi-calibration,
                        // offset.
                        channel.SetProcessValues(new double[] { LiveData.RawValue, LiveData.LinearValue, LiveData.MultiCaliValue, LiveData.OffsetValue });
                        // WaitForSingleObject returns 0 when the event is signalled; with a zero
                        // timeout it only tests the state.
                        if (Native.WaitForSingleObject(hEventUserInactiveE, 0) == 0)
                        {
                            string text = string.Format("{0}{1}", _MeasurementChannel.PVText, _MeasurementChannel.InternalUnit);
                            int byteCount = Encoding.UTF8.GetByteCount(text);
                            // Layout is one length byte followed by the UTF-8 text. Example:
                            // PVText "12.345" and unit "V" give 7 bytes, so the buffer has 8 bytes
                            // and buffer[0] is 7.
                            byte[] buffer = new byte[1 + byteCount];
                            buffer[0] = (byte)byteCount;
                            Array.Copy(Encoding.UTF8.GetBytes(text), 0, buffer, 1, byteCount);
                            screenSaverMemWriterE.Write(buffer);
                        }
                    }
                }
                // Returns after the polling interval, or earlier when Suspend or Resume sets the
                // event.
                suspendRunningEvent.WaitOne(pollingInterval, false);
            }
        }

        public bool GetLiveData(out ElectricLiveData liveData)
        {
            liveData = new ElectricLiveData();
            float rawValue, linearValue, multiCaliValue, offsetValue;
            // The board fills the four values through out parameters, and a new ElectricLiveData
            // is built from them.
            ElectricBoard.GetLiveData(out rawValue, out linearValue, out multiCaliValue, out offsetValue);
            liveData = new ElectricLiveData(rawValue, linearValue, multiCaliValue, offsetValue);
            return true;
        }

        /// <summary>
        /// One shared channel object per function type for the life of the program; loading a type
        /// reuses that object, which is why the MeasurementChannel setter resets the outgoing
        /// channel.
        /// </summary>
        public static readonly Dictionary<ChannelFunctionType, ElectricChannel> MeasurementChannelDic = new Dictionary<ChannelFunctionType, ElectricChannel>{
          {ChannelFunctionType.Voltage,new EMVoltageChannel()},
          {ChannelFunctionType.Current,new EMCurrentChannel()},
          {ChannelFunctionType.Switch,new EMSwitchChannel()},
          {ChannelFunctionType.HART,new EMHartChannel()},
        };
        /// <summary>
        /// The voltage channel is active until Start loads the configured type.
        /// </summary>
        private ElectricChannel _MeasurementChannel = MeasurementChannelDic[ChannelFunctionType.Voltage];

        public ElectricChannel MeasurementChannel
        {
            get { return _MeasurementChannel; }
            // Order: the old channel is unsubscribed and reset before the swap, then the new one
            // is subscribed and listeners are told of the change.
            set
            {
                RegisterMeasurementChannelEvents(_MeasurementChannel, false);
                _MeasurementChannel.ResetToInitialState();

                _MeasurementChannel = value;

                // Registering also replays the new channel's current state to subscribers.
                RegisterMeasurementChannelEvents(_MeasurementChannel, true);
                TriggerOnMeasureChannelChanged();
            }
        }

        public EMHartChannel HARTChannel
        {
            get
            {
                // Always the dictionary's HART instance, whether or not it is the active channel.
                return MeasurementChannelDic[VALDENOR.Module.Base.ChannelFunctionType.HART] as EMHartChannel;
            }
        }

        /// <summary>
        /// Reading rate saved while a switch channel is loaded, restored when another type is
        /// loaded; starts at 10.
        /// </summary>
        public int oldReadingRate = 10;
        /// <summary>
        /// True while a rate saved on a switch-channel load is waiting to be restored.
        /// </summary>
        private bool fromEMSwitchChannel = false;
        /// <summary>
        /// Loads the new channel first and only switches to it when Load returns true; otherwise
        /// the active channel stays and false is returned.
        /// </summary>
        public bool LoadChannel(ElectricChannel channel)
        {
            if (channel != null)
            {
                // Applied to the outgoing channel before Load, so it happens even when Load fails.
                MeasurementChannel.ClearOnChFuncItemStateChangedEvents();
                if (channel.Load())
                {
                    // MeasurementChannel is still the outgoing channel here. HART services start
                    // only when moving into HART from another type and stop only when leaving it;
                    // reloading HART while HART is active touches neither block.
                    if (channel is EMHartChannel && !(MeasurementChannel is EMHartChannel))
                    {
                        HartService.Entity.HART.ClearAllConnectedDevices();
                        HartService.Entity.StartToPollDevice();
                        HartService.Entity.AsyncWorker.Start();
                    }
                    if ((MeasurementChannel is EMHartChannel) && !(channel is EMHartChannel))
                    {
                        if (HartService.Entity.HART != null)
                        {
                            HartService.Entity.HART.ClearAllConnectedDevices();
                            HartService.Entity.StopToReadHart();
                            HartService.Entity.DeviceConnectedPublished(null, false);
                            HartService.Entity.ClearHartProcessItemEvents();
                            HartService.Entity.AsyncWorker.Stop();
                            // The HART function is switched off only if it is currently open.
                            if (HartService.Entity.HART.HARTFunctionOpened) HartService.Entity.HART.EnableHARTFunction(false);
                        }
                    }
                    MeasurementChannel = channel;
                    // The sample window is sized for the new channel's stable time and emptied,
                    // and Stabled is cleared, so stability is judged only on data taken after the
                    // switch.
                    if(MeasurementChannel.StableSupport)
                    {
                        UpdateMeasureSamples(MeasurementChannel.ChannelSettings.StableConfig.StableTimeSeconds);
                        ClearMeasureSampleData();
                        MeasurementChannel.Stabled = false;
                    }
                    // A running statistics function starts over for the new channel.
                    if (MeasurementChannel.DataStatisticFunc.IsRunning)
                        MeasurementChannel.DataStatisticFunc.Reset();
                    if (SetIPMReadingRate != null)
                    {
                        // Example: rate 5 is saved and raised to 10, and a later voltage load
                        // restores 5; rate 20 is saved and left alone. Comparing the int with 9.5
                        // raises any rate of 9 or less.
                        if (channel is EMSwitchChannel)
                        {
                            (MeasurementChannel as EMSwitchChannel).ClearSwitchAction();
                            if (GetIPMReadingRate != null)
                            {
                                oldReadingRate = GetIPMReadingRate();
                                fromEMSwitchChannel = true;
                            }
                            if (oldReadingRate < 9.5)
                            {
                                SetIPMReadingRate(10);
                            }
                        }
                        else
                        {
                            if (fromEMSwitchChannel)
                            {
                                SetIPMReadingRate(oldReadingRate);
                                fromEMSwitchChannel = false;
                            }
                        }
                    }
                    // Applies the EleDecimals setting to the new channel's PV; the range overload
                    // below does not do this.
                    TVar.SetDigits(Entity.MeasurementChannel.PV, Entity.MeasurementChannel.PV.Digits, ChannelGeneralSettings.Entity.EleDecimals);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same flow as the other overload, but loads with the given range.
        /// </summary>
        public bool LoadChannel(ElectricChannel channel, TRange range)
        {
            if (channel != null)
            {
                MeasurementChannel.ClearOnChFuncItemStateChangedEvents();
                if (channel.Load(range))
                {
                    if (channel is EMHartChannel && !(MeasurementChannel is EMHartChannel))
                    {
                        HartService.Entity.HART.ClearAllConnectedDevices();
                        HartService.Entity.StartToPollDevice();
                        HartService.Entity.AsyncWorker.Start();
                    }
                    if ((MeasurementChannel is EMHartChannel) && !(channel is EMHartChannel))
                    {
                        if (HartService.Entity.HART != null)
                        {
                            HartService.Entity.HART.ClearAllConnectedDevices();
                            HartService.Entity.StopToReadHart();
                            HartService.Entity.DeviceConnectedPublished(null, false);
                            HartService.Entity.ClearHartProcessItemEvents();
                            HartService.Entity.AsyncWorker.Stop();
                            if (HartService.Entity.HART.HARTFunctionOpened) HartService.Entity.HART.EnableHARTFunction(false);
                        }
                    }
                    MeasurementChannel = channel;
                    if (MeasurementChannel.StableSupport)
                    {
                        UpdateMeasureSamples(MeasurementChannel.ChannelSettings.StableConfig.StableTimeSeconds);
                        ClearMeasureSampleData();
                        MeasurementChannel.Stabled = false;
                    }
                    if (MeasurementChannel.DataStatisticFunc.IsRunning)
                        MeasurementChannel.DataStatisticFunc.Reset();
                    if (SetIPMReadingRate != null)
                    {
                        // This overload differs from the other: it always forces 10 for a switch
                        // channel. For any other channel it restores oldReadingRate only if a
                        // switch channel load saved it.
                        if (channel is EMSwitchChannel)
                        {
                            (MeasurementChannel as EMSwitchChannel).ClearSwitchAction();
                            if (GetIPMReadingRate != null)
                            {
                                oldReadingRate = GetIPMReadingRate();
                                fromEMSwitchChannel = true;
                            }
                            SetIPMReadingRate(10);
                        }
                        else if (fromEMSwitchChannel)
                        {
                            SetIPMReadingRate(oldReadingRate);
                            fromEMSwitchChannel = false;
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        public void SaveMeasureCHSettings()
        {
            // Stores the active channel's settings under its own function type.
            ElectricChannelSettings.SaveProfile(MeasurementChannel.FunctionType, MeasurementChannel.ChannelSettings);
        }

        /// <summary>
        /// Last reading published by the polling thread.
        /// </summary>
        public ElectricLiveData LiveData { get; private set; }

        /// <summary>
        /// Sample window behind the stabilizing task; UpdateMeasureSamples replaces its statistics
        /// when the window size changes.
        /// </summary>
        private Core.Stability.SampledData measureFuncSample = new Core.Stability.SampledData(300);
        private Core.Stability.IStatistics measureFuncStatistics = Core.Stability.SampledData.EmptyStatistics;

        int MeasureSamplesPerSecond
        {
            get
            {
                // Samples per second from the polling interval, capped at 5. Example: 200 ms gives
                // ceil(5) = 5, 500 ms gives 2, 100 ms gives 10 and is capped to 5.
                int result = (int)Math.Ceiling(1 / (PollingInterval / 1000.0d));
                if (result > 5)
                    result = 5;
                return result;
            }
        }

        public void UpdateMeasureSamples(int dwellSeconds)
        {
            // Example: 10 s at a 200 ms interval gives 10 × 5 = 50 samples.
            int samplePerSeconds = dwellSeconds * MeasureSamplesPerSecond;
            // A new statistics object is built only when the size differs from
            // measureFuncSample.Count.
            if (samplePerSeconds != measureFuncSample.Count)
            {
                measureFuncStatistics = SampledData.CreateStatistics(measureFuncSample, samplePerSeconds);
                measureFuncSample.Statistics = measureFuncStatistics;
            }
        }

        public void AddMeasureSampleData(float measureValue)
        {
            measureFuncSample.Add(measureValue);
        }

        public void ClearMeasureSampleData()
        {
            measureFuncSample.Clear();
        }

#region Reporting Changed Events

        /// <summary>
        /// Re-published events of the active channel, raised with this object as sender, so
        /// listeners need not resubscribe when the channel changes.
        /// </summary>
        public event OnMeasureChannelStableStatusChangedEventHandler OnMeasureChannelStableStatusChanged = null;
        public event OnMeasureChannelResolutionChangedEventHandler OnMeasureChannelResolutionChanged = null;
        public event OnChannelProcessValueChangedEventHandler OnMeasureChannelProcessValueChanged = null;
        public event OnChannelFunctionItemChangedEventHandler OnMeasureChannelFunctionItemChanged = null;
        public event OnChannelOverrangeChangedEventHandler OnMeasureChannelOverrangeChanged = null;
        public event OnChannelOverrangeAlarmChangedEventHandler OnMeasureChannelOverrangeAlarmChanged = null;
        public event OnMeasureChannelChangedEventHandler OnMeasureChannelChanged = null;

        private void TriggerOnMeasureChannelChanged()
        {
            if (OnMeasureChannelChanged != null) OnMeasureChannelChanged(this);
        }

        /// <summary>
        /// Removing each handler before adding makes registration idempotent; with isRegister false
        /// it only unsubscribes, and a null channel is ignored.
        /// </summary>
        private void RegisterMeasurementChannelEvents(ElectricChannel measurementChannel, bool isRegister)
        {
            if (measurementChannel != null)
            {
                measurementChannel.OnResolutionChanged -= measurementChannel_OnResolutionChanged;
                measurementChannel.OnStabledStatusChanged -= measurementChannel_OnStabledStatusChanged;
                measurementChannel.OnChFuncItemStateChanged -= measurementChannel_OnChFuncItemStateChanged;
                measurementChannel.OnOverrangeAlarmChanged -= measurementChannel_OnOverrangeAlarmChanged;
                measurementChannel.OnOverrangeChanged -= measurementChannel_OnOverrangeChanged;
                measurementChannel.OnProcessValueChanged -= measurementChannel_OnProcessValueChanged;

                if (isRegister)
                {
                    measurementChannel.OnResolutionChanged += measurementChannel_OnResolutionChanged;
                    measurementChannel.OnStabledStatusChanged += measurementChannel_OnStabledStatusChanged; 
                    measurementChannel.OnChFuncItemStateChanged += measurementChannel_OnChFuncItemStateChanged;
                    measurementChannel.OnOverrangeAlarmChanged += measurementChannel_OnOverrangeAlarmChanged;
                    measurementChannel.OnOverrangeChanged+=measurementChannel_OnOverrangeChanged;
                    measurementChannel.OnProcessValueChanged += measurementChannel_OnProcessValueChanged;

                    // Handlers are called directly once so subscribers see the new channel's state
                    // at once instead of waiting for its next change.
                    measurementChannel_OnResolutionChanged(measurementChannel, measurementChannel.Digits, measurementChannel.Decimals);
                    measurementChannel_OnStabledStatusChanged(measurementChannel, measurementChannel.Stabled); 
                    measurementChannel_OnOverrangeAlarmChanged(measurementChannel, measurementChannel.IsOverRangeAlarm);
                    measurementChannel_OnOverrangeChanged(measurementChannel, measurementChannel.IsOverRange);
                    InitiallizeMeasureChannelFunctionItemStatus(measurementChannel);
                }
            }
        }

        void measurementChannel_OnProcessValueChanged(IChannel sender)
        {
            TriggerOnMeasureChannelProcessValueChanged();
        }

        void measurementChannel_OnChFuncItemStateChanged(IChannel sender, ChFuncItem item, bool isRunning)
        {
            TriggerOnMeasureChannelFunctionItemChanged(item, isRunning);
      
        }

        void measurementChannel_OnOverrangeAlarmChanged(IChannel sender, bool isOverrangeAlarm)
        {
            TriggerOnMeasureChannelOverrangeAlarmChanged(isOverrangeAlarm);
        }

        void measurementChannel_OnOverrangeChanged(IChannel sender, bool isOverrange)
        {
            TriggerOnMeasureChannelOverrangeChanged(isOverrange);
        }


        void measurementChannel_OnStabledStatusChanged(IChannel sender, bool stabled)
        {
            TriggerOnMeasureChannelStableStatusChanged(stabled);
        }

        void measurementChannel_OnResolutionChanged(IChannel sender, int digits, int decimials)
        {
            if (OnMeasureChannelResolutionChanged != null)
            {
                OnMeasureChannelResolutionChanged(this, digits, decimials);
            }
        }

        /// <summary>
        /// Reports all five function items; any item the channel does not support is reported as
        /// not running. Nothing is sent when there are no subscribers.
        /// </summary>
        private void InitiallizeMeasureChannelFunctionItemStatus(ElectricChannel emChannel)
        {
            if (emChannel != null)
            {
                if (OnMeasureChannelFunctionItemChanged != null)
                {
                    if (emChannel.FilterSupport) OnMeasureChannelFunctionItemChanged(ChFuncItem.Filter, emChannel.Filter.IsRunning);
                    else OnMeasureChannelFunctionItemChanged(ChFuncItem.Filter, false);
                    // Scale counts as running when a transfer function is set.
                    if (emChannel.ScaleSupport) OnMeasureChannelFunctionItemChanged(ChFuncItem.Scale, emChannel.TXferFunc != null);
                    else OnMeasureChannelFunctionItemChanged(ChFuncItem.Scale, false);
                    if (emChannel.StableSupport) OnMeasureChannelFunctionItemChanged(ChFuncItem.Stable, emChannel.IsStableRunning);
                    else OnMeasureChannelFunctionItemChanged(ChFuncItem.Stable, false);
                    if (emChannel.StatisticSupport) OnMeasureChannelFunctionItemChanged(ChFuncItem.Statistics, emChannel.DataStatisticFunc.IsRunning);
                    else OnMeasureChannelFunctionItemChanged(ChFuncItem.Statistics, false);
                    if (emChannel.TareSupport) OnMeasureChannelFunctionItemChanged(ChFuncItem.Tare, emChannel.TareFunc.IsRunning);
                    else OnMeasureChannelFunctionItemChanged(ChFuncItem.Tare, false);
                }
            }
        }

        private void TriggerOnMeasureChannelStableStatusChanged(bool isStabled)
        {
            if (OnMeasureChannelStableStatusChanged != null)
            {
                OnMeasureChannelStableStatusChanged(this, isStabled);
            }
        }

        private void TriggerOnMeasureChannelOverrangeChanged(bool isOverrange)
        {
            if (OnMeasureChannelOverrangeChanged != null)
            {
                OnMeasureChannelOverrangeChanged(this, isOverrange);
            }
        }


        private void TriggerOnMeasureChannelOverrangeAlarmChanged(bool isOverrangeAlarm)
        {
            if (OnMeasureChannelOverrangeAlarmChanged != null)
            {
                OnMeasureChannelOverrangeAlarmChanged(this, isOverrangeAlarm);
            }
        }

        private void TriggerOnMeasureChannelFunctionItemChanged(ChFuncItem funcItem, bool isRunning)
        {
            if (OnMeasureChannelFunctionItemChanged != null)
            {
                OnMeasureChannelFunctionItemChanged(funcItem, isRunning);
            }
        }

        private void TriggerOnMeasureChannelProcessValueChanged()
        {
            if (OnMeasureChannelProcessValueChanged != null)
                OnMeasureChannelProcessValueChanged(this);
        }
#endregion

        #region Module Interface Members
        /// <summary>
        /// Nothing in this class assigns these fields, so they keep the empty and default values
        /// given here.
        /// </summary>
        private string name = string.Empty;
        public string Name { get { return name; } }
        public Image Image { get { return null; } }


        private string sn = string.Empty;
        public string SN { get { return sn; } }

        private iVersion swEMVersion = iVersion.Default;
        public virtual iVersion SWVersion { get { return swEMVersion; } }

        private iVersion hwVersion = iVersion.Default;
        public virtual iVersion HWVersion { get { return hwVersion; } }

        private bool isLoaderError = false;
        public bool IsLoaderError { get { return isLoaderError; } }

        private iVersion loaderVersion = iVersion.Default;
        public iVersion LoaderVersion { get { return loaderVersion; } }

        public bool Initialize()
        {
            // Start calls this; Ready is the only status IsOnline accepts.
            ModuleStatus = ModuleStatus.Ready;
            return true;
        }

        public bool Zero()
        {
            // Zero passes false and CancelZero passes true to the same board call.
            return ElectricBoard.Zero(false);
        }

        public bool CancelZero()
        {
            return ElectricBoard.Zero(true);
        }

        public void Dispose()
        {
            try
            {
                // Only the polling thread is stopped; any exception from it is ignored.
                Stop();
            }
            catch { }
            finally
            {

            }
        }

        /// <summary>
        /// Starts as the cast value -1 until Initialize sets Ready.
        /// </summary>
        private ModuleStatus moduleStatus = (ModuleStatus)(-1);
        public ModuleStatus ModuleStatus { get { return moduleStatus; } protected set { moduleStatus = value; } }
        public Boolean IsOnline { get { return (ModuleStatus == ModuleStatus.Ready); } }

        public IChannel[] Channels
        {
            get
            {
                // Returns a new one-element array on each call; the element is null.
                return new VALDENOR.Module.Base.IChannel[1];
            }
        }
        #endregion


        public int SwitchTestFlag {
           get 
           { 
               // 0 for any non-switch channel; for a switch channel 2 when its range equals
               // SwitchPNP, otherwise 1.
               if(MeasurementChannel is EMSwitchChannel)
               {
                   if ((MeasurementChannel as EMSwitchChannel).Range == (MeasurementChannel as EMSwitchChannel).SwitchPNP)
                       return 2;
                   else
                       return 1;
               }
               return 0;
           }
        }

        void ElectricityMeasureStabilizingTask()
        {
            // The channel is read once so the check and the assignment use the same object even if
            // another thread switches channels.
            ElectricChannel channel = MeasurementChannel;
            if (channel.IsStableRunning)
            {
                float deltaPressure = Math.Abs(measureFuncSample.Statistics.StatisticInfo.PeakToPeak);

                // Stable when the window's peak-to-peak is within the tolerance share of the inner
                // range span. Example: tolerance 0.001 and span 20 give 0.02, so a peak-to-peak of
                // 0.015 sets Stabled true.
                channel.Stabled = (deltaPressure <= channel.ChannelSettings.StableConfig.StableTolerance * channel.InnerRange.Span);
            }
            else
                channel.Stabled = false;
        }
    }
}
