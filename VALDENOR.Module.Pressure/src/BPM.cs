/*
 * Exposes one lazily created pressure module that reads pressure and temperature through the
 * BMP388 class and pushes them into the module's process variables. The constructor calls
 * Initialize only when VALDENORHost.ATMEnable is false. Initialize takes the serial number, loads
 * channel settings by it and builds the range and the variables. Start launches a background
 * thread running OnLiveDataRunning. Each cycle calls GetLiveData and, on success,
 * SetProcessValues, which writes the variables and raises the change events. Between cycles the
 * loop waits on an AutoResetEvent for pollingInterval milliseconds, and CalibrateStateChange and
 * the suspend and resume helpers change that interval.
 */
using System.Linq;
using System.Threading;

using SelreFen.Comm;
using SelreFen.Comm.Dispatcher;
using SelreFen.Application.Core;

using VALDENOR.Core;
using VALDENOR.Core.Settings;
using VALDENOR.Module.Base;
using VALDENOR.Module.Common;
using VALDENOR.Module.Channels;
using VALDENOR.Module.ChannelSettings;
using VALDENOR.Core.Platform.BMP;

namespace VALDENOR.Module.Pressure
{
    public class BPM : PressureModule
    {
        /// <summary>
        /// Lock held only while the single instance is being created.
        /// </summary>
        private static object syncObject = new object();
        /// <summary>
        /// Gets an instance of the BPM class.
        /// </summary>
        public static BPM Entity
        {
            get
            {
                // The outer test skips the lock once the instance exists; the inner test stops a
                // second thread that was waiting on the lock from building another instance.
                if (entity == null)
                {
                    lock (syncObject)
                    {
                        if (entity == null)
                        {
                            entity = new BPM(); 
                        }
                    }
                }
                return entity;
            }
        }

        /// <summary>
        /// Volatile, so a thread that sees a non-null value in the unlocked test reads the stored
        /// reference rather than a cached one.
        /// </summary>
        private static volatile BPM entity = null;

        /// <summary>
        /// Fixed at false, so this module reports it cannot act as a source.
        /// </summary>
        public override bool IsCanSource
        {
            get
            {
                return false; 
            }
        }

        /// <summary>
        /// Also fixed at false for automatic sourcing.
        /// </summary>
        public override bool IsCanAutoSource
        {
            get
            {
                return false;
            }
        }


        /// <summary>
        /// Holds the last successful reading; the polling loop replaces it on each successful read
        /// and leaves it unchanged when a read fails.
        /// </summary>
        private BPMLiveData _Livedata;
        public BPMLiveData Livedata
        {
            get { return _Livedata; }
            private set { _Livedata = value; }
        }

        #region temperature

        private TVar _TemperatureVar;
        public TVar TemperatureVar
        {
            get { return _TemperatureVar; }
            private set { _TemperatureVar = value; }
        }
        #endregion temperature

        /// <summary>
        /// Created unsignaled, so the polling wait normally ends by timeout; Set ends the wait
        /// early.
        /// </summary>
        AutoResetEvent _LiveDataRunningEvent = new AutoResetEvent(false);

        Thread tRunning = null;
        /// <summary>
        /// Checked at the top of each loop pass, so setting it ends the loop at the next pass.
        /// </summary>
        bool bExitRunningThread = false;

        Thread tUpdating = null;
        bool bExitUpdatingThread = false;

        /// <summary>
        /// Keeps the last positive interval so that ResumeLiveDataRunning can restore it after a
        /// suspend has set the interval to -1.
        /// </summary>
        int prePollingInterval = 1000;
        int pollingInterval = 1000;

        private BPM()
            : base("ATM", null,
            ChannelType.BPM,
            ChannelFunctionType.Pressure,
            1, //RefMethod
            null, //LOGO2Image
            null//LOGO1Image
            )
        {
            // On this path the tared variable is preset to 100.0 kPa, so it holds a value before
            // the first reading arrives.
            if (!VALDENORHost.ATMEnable)
            {
                Initialize();

                TVar.SetValue(TaredVar, 100.0, PressureUnit.kPa);
            }
        }

        /// <summary>
        /// IChannel呭缓实现
        /// </summary>
        /// <returns></returns>
        public override bool Initialize()
        {
            // Falls back to "BMP388" when no serial number is returned, so LoadChannelSettings
            // always has a key; SN must be set before settings are loaded.
            SN = BMP388.GetSerialnumber();
            if (string.IsNullOrEmpty(SN))
            {
                SN = "BMP388";
            }
            //启动时加载对应设置
            LoadChannelSettings();

            //量程
            InnerRange = new TPressureRange("", 6, (int)6e2, (int)11e2, double.MinValue, double.MaxValue, PressureUnit.hPa, PressureType.A, "");
            // PRange is built from InnerRange and then switched to the unit in the channel
            // settings, while InnerRange keeps its hPa definition.
            PRange = new TPressureRange(InnerRange);
            TRange.SetUnit(PRange, Units.GetUnitById(_channelSettings.UnitID));

            SensorRawVar = new TPressureVar(PRange);

            SensorTrimmedVar = new TPressureVar(PRange);

            TV = new TPressureVar(PRange);

            FV = new TPressureVar(PRange);

            TaredVar = new TPressureVar(PRange);

            // PV and SV are set to TaredVar, the variable that SetProcessValues writes the reading
            // into.
            PV = SV = TaredVar;

            TemperatureVar = new TVar(Units.GetUnitById(SystemSettings.TempUnitID), 4, 2);

            ScaleSupport =
                StatisticSupport =
                StableSupport =
                FilterSupport = TareSupport = false;

            // Status becomes Normal only if the sensor is online at this point; otherwise it is
            // left as it was.
            if (BMP388.IsOnline) ModuleStatus = ModuleStatus.Normal;

            return true;
        }

        public override void LoadChannelSettings()
        {
            _channelSettings = PressureChannelSettings.GetPressureChSettings(this, SN);
        }

        /// <summary>
        /// Expects values in the order raw, trimmed, TV, FV, reading, temperature. A null array or
        /// one with fewer than six entries returns false and writes nothing, and entries past the
        /// sixth are ignored. The first four are stored as kPa. The reading is converted from
        /// dataPType to the pressure type of SensorTrimmedVar. Both events fire only after every
        /// value is written.
        /// </summary>
        public override bool SetProcessValues(PressureType dataPType, params double[] processValues)
        {
            if (processValues == null || processValues.Length < 6) return false;
            else
            {
                PressureType destPType = (SensorTrimmedVar as TPressureVar).PType;
                if (SensorRawVar != null)
                    TVar.SetValue(SensorRawVar, processValues[0], PressureUnit.kPa);
                if (SensorTrimmedVar != null)
                    TVar.SetValue(SensorTrimmedVar, processValues[1], PressureUnit.kPa);
                if (TV != null)
                    TVar.SetValue(TV, processValues[2], PressureUnit.kPa);
                if (FV != null)
                    TVar.SetValue(FV, processValues[3], PressureUnit.kPa);

                double value = processValues[4];
                value = Helper.PTypeConvert(value, PressureUnit.kPa, dataPType, destPType);
                TVar.SetValue(TaredVar, value, PressureUnit.kPa);

                TVar.SetValue(TemperatureVar, processValues[5], TemperatureUnit.C);
                TriggerOnTaredVarChanged(TaredVar);
                TriggerOnProcessValueChanged();
                return true;
            }
        }

        /// <summary>
        /// Stores the unit id in SystemSettings as well as reformatting TemperatureVar.
        /// </summary>
        public void SetTemperatureUnit(TemperatureUnit unit)
        {
            SystemSettings.TempUnitID = unit.Id;
            TVar.SetUnit(TemperatureVar, unit, 4, 2);
        }

        private int PollingInterval
        {
            get { return pollingInterval; }
            // The saved value is replaced only when the current one is positive. Example: interval
            // 1000, suspend makes pre 1000 and interval -1; a second suspend leaves pre at 1000;
            // resume sets the interval back to 1000.
            set
            {
                if (pollingInterval > 0)
                    prePollingInterval = pollingInterval;

                pollingInterval = value;
            }
        }

        /// <summary>
        /// Does nothing if a thread already exists; the thread is a background thread, so it does
        /// not keep the process running.
        /// </summary>
        public void Start()
        {
            if (tRunning == null)
            {
                bExitRunningThread = false;
                tRunning = new Thread(new ThreadStart(OnLiveDataRunning));
                tRunning.IsBackground = true;
                tRunning.Priority = ThreadPriority.AboveNormal;
                tRunning.Start();
            }
        }

        /// <summary>
        /// Signals the event first so a waiting loop wakes, then sets the exit flag, aborts and
        /// waits up to 200 ms; clearing tRunning lets Start create a new thread.
        /// </summary>
        public void Stop()
        {
            try
            {
                _LiveDataRunningEvent.Set();//void terminate
                bExitRunningThread = true;

                if (tRunning != null)
                {
                    tRunning.Abort();
                    tRunning.Join(200);
                }
            }
            catch { }
            finally
            {
                tRunning = null;
            }
        }

        private void SuspendLiveDataRunning()
        {
            // A -1 interval makes the loop's WaitOne wait without timeout, so polling pauses until
            // the event is set.
            PollingInterval = -1;
            _LiveDataRunningEvent.Reset();
        }

        private void ResumeLiveDataRunning()
        {
            PollingInterval = prePollingInterval;
            _LiveDataRunningEvent.Set();
        }

        /// <summary>
        /// failConut counts consecutive failures and is reset by any success. After 30 failures the
        /// status becomes TimeOut and the count restarts, so TimeOut is set again every 30
        /// failures. With the 1000 ms interval that takes at least about 30 seconds. The next
        /// successful read restores Normal.
        /// </summary>
        private void OnLiveDataRunning()
        {
            int failConut = 0;
            BPMLiveData liveData = new BPMLiveData();
            while (!bExitRunningThread)
            {
                if (GetLiveData(out liveData))
                {
                    failConut = 0;
                    if (ModuleStatus == ModuleStatus.TimeOut)
                        ModuleStatus = ModuleStatus.Normal;
                    this.Livedata = liveData;

                    // PType, the module's current pressure type, is passed as the source type for
                    // converting the reading.
                    this.SetProcessValues(PType,
                        Livedata.PressureRaw, //raw sensor value  ADC
                        Livedata.PressureProduce, //production value
                        Livedata.PressureMulti,   //reference value
                        Livedata.PressureOffset,  //calibrate value
                        Livedata.Pressure,        //reading value
                        Livedata.Temperature); //temperature
                }
                else
                {
                    failConut++;
                }
                if (failConut >= 30)
                {
                    failConut = 0;
                    ModuleStatus = ModuleStatus.TimeOut;
                }

                _LiveDataRunningEvent.WaitOne(pollingInterval, false);
            }
        }

        /// <summary>
        /// liveData is assigned a default first, so the out value is set even when the read fails;
        /// the result is that of BMP388.ReadValue.
        /// </summary>
        public bool GetLiveData(out BPMLiveData liveData)
        {
            liveData = new BPMLiveData();

            float raw, produce, multi, offset, atm, temperature;
            if (BMP388.ReadValue(out raw, out produce, out multi, out offset, out atm, out temperature))
            {
                liveData = new BPMLiveData(raw, produce, multi, offset, atm, temperature);
                return true;
            }
            else
                return false;
        }

        public void CalibrateStateChange(bool isHighSpeed)
        {
            if (isHighSpeed)
            {
                // 1000 / 3.0 is 333.33, which the cast truncates to 333 ms, about three reads a
                // second; going through the setter saves the previous interval.
                PollingInterval = (int)(1000 / 3.0);
            }
            else
            {
                PollingInterval = 1000;
            }
        }
    }//class BPM
}
