/*
 * Drives one pressure module over a command dispatcher and presents it as its own single channel.
 * Initialize runs a retrying step machine that reads the firmware version (which also sets the
 * model and factory-calibration support), switches quartz sensors to absolute mode when needed,
 * reads the serial number and sensor range, derives over-range limits, builds the value variables
 * and applies the stored channel settings. SetProcessValues is the per-sample path: it stores raw,
 * trimmed and offset values, filters, checks over-range and alarm limits, tares, feeds statistics
 * and publishes the tared value to a shared static. Over-range limits are kept in both gauge and
 * absolute kPa, so a sample is compared without converting it. Changes to status, range and
 * pressure type are made under pressurePropertyLocker.
 */
using System;
using System.Drawing;
using SelreFen.OS;
using SelreFen.Application.Core;
using SelreFen.Conversion;

using VALDENOR.Core;
using VALDENOR.Module.Base;
using VALDENOR.Module.ChannelSettings;
using VALDENOR.Module.Common;
using SelreFen.IO.Log;
using SelreFen.Comm.Core;
using SelreFen.Comm.Dispatcher;
using SelreFen.Protocols.Ascii;
using SelreFen.Protocols;
using VALDENOR.Core.Settings;

namespace VALDENOR.Module.Channels
{
    /// <summary>
    /// A pressure channel that is also its own module: Channels and Channel both hand back this
    /// instance, so the module has exactly one channel.
    /// </summary>
    public class PressureModule : PressureChannel, IModule
    {
        #region //////////////////////// Fields, Constants ////////////////////////
        /// <summary>
        /// Filled directly by GetSerialNumber in step 10 of Initialize, bypassing the SN setter;
        /// channel settings are loaded and saved under this value.
        /// </summary>
        protected string sn = string.Empty;
        /// <summary>
        /// Written only through SWVersion, whose setter also reclassifies Model and
        /// factory-calibration support.
        /// </summary>
        private iVersion swVersion = iVersion.Default;
        private iVersion hwVersion = iVersion.Default;
        /// <summary>
        /// Starts as None; IsOnline is true only while this is Online.
        /// </summary>
        private ModuleStatus moduleStatus = ModuleStatus.None;
        /// <summary>
        /// Copied from the host in the constructor; Initialize uses it to choose between the saved
        /// pressure type and the host's factory type.
        /// </summary>
        private bool isSupportPressureTypeChange = false;
        /// <summary>
        /// Created once in the constructor; every device read and write in this class goes through
        /// it, and Dispatcher is taken from it.
        /// </summary>
        private PressureModuleCommand pmCommand = null;

        /// <summary>
        /// Holds the filtered, untared kPa value of the latest sample; NaN until SetProcessValues
        /// first runs.
        /// </summary>
        protected float stabilizingPoint = float.NaN;

        #endregion

        #region //////////////////////// Properties ////////////////////////
        public string SN
        {
            get { return sn; }
            protected set
            {
                sn = value;
            }
        }

        public virtual iVersion SWVersion
        {
            get { return swVersion; }
            // The setter runs SetPressureModuleFeatures, so Model is already updated when
            // Initialize checks it right after assigning the version.
            protected set
            {
                swVersion = value;
                SetPressureModuleFeatures(this, value);
            }
        }

        public virtual iVersion HWVersion
        {
            get { return hwVersion; }
            private set
            {
                hwVersion = value;
            }
        }

        public virtual ModuleStatus ModuleStatus
        {
            get
            {
                return moduleStatus;
            }
            protected set
            {
                // Status and the emptied range change together under the property lock, so other
                // code locking pressurePropertyLocker sees both changes at once.
                lock (pressurePropertyLocker)
                {
                    moduleStatus = value;
                    if (moduleStatus == ModuleStatus.None || moduleStatus == ModuleStatus.Offline)
                    {
                        // None or Offline empties InnerRange; Initialize has to run again to
                        // rebuild it.
                        InnerRange = TPressureRange.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// A new one-element array on every read.
        /// </summary>
        public virtual IChannel[] Channels { get { return new IChannel[] { this }; } }

        public override bool IsOnline
        {
            get { return (ModuleStatus == ModuleStatus.Online); }
            // True maps to Online and false to Offline; this setter never produces None.
            protected set { ModuleStatus = value ? ModuleStatus.Online : ModuleStatus.Offline; }
        }

        public IChannel Channel { get { return this; } }

        // 包含一个子Channel的PressureModule只需实现这一个Initialize()
        public virtual bool Initialize()
        {
            // step is the state: 0 reads firmware, 1 sets quartz mode, 10 reads the serial number,
            // 20 reads the range, int.MaxValue ends the loop. tririal counts failed passes of the
            // same step.
            int step = 0, lastStep = step, tririal = 0;
            // A failed step leaves step unchanged and raises tririal; with tririal at 0, 1, 2 and
            // 3 the test tririal++ > 2 first holds at 3, so each step gets four attempts before
            // Initialize returns false. Moving to a new step resets the counter.
            while (true)
            {
                switch (step)
                {
                    case 0:
                        //读取软件版本
                        string firmwareVer;
                        // On failure step stays 0 and the version read is retried.
                        if (PMCommand.GetFirmwareVersion(out firmwareVer))
                        {
                            SWVersion = new iVersion(firmwareVer);
                            // Quartz sensors are recognised from the model and firmware major
                            // version, the same rule GetDigitLimits applies in step 20.
                            step = ((Model == PressureModelCategory.CDP) &&
                                ((SWVersion.Major == 3) || (SWVersion.Major == 4) || (SWVersion.Major == 8))) ? 1 : 10;
                        }
                        break;

                    case 1:
                        // Quartz sensors are put into absolute mode; a sensor already reporting
                        // absolute needs no write. A failed read or write stays in step 1 and
                        // counts as an attempt.
                        PressureType pTypeFromDevice = PressureType.Undefined;
                        if (PMCommand.GetQuartzSensorWorkMode(out pTypeFromDevice))
                        {
                            if (pTypeFromDevice != PressureType.AbsolutePressure)
                            {
                                if (PMCommand.SetQuartzSensorWorkMode(PressureType.AbsolutePressure))
                                    step = 10;
                            }
                            else
                                step = 10;
                        }
                        break;

                    // The serial number is written straight into sn through the out parameter.
                    case 10:
                        //读取序列号
                        if (PMCommand.GetSerialNumber(Model, out sn))
                            step = 20;
                        break;

                    case 20:
                        //读取SensorRange：LRL,URL
                        float lowerRange, upperRange;
                        int unitId;
                        PressureType PT;
                        string accuracy;
                        int digitLower, digitUpper;
                        // The device reports range bounds, unit id, pressure type and an accuracy
                        // string together; a failed read repeats step 20.
                        if (PMCommand.GetRange(out lowerRange, out upperRange, out unitId, out PT, out accuracy))
                        {
                            PressureUnit pu = Units.GetUnitById(unitId) as PressureUnit;
                            Accuracy = accuracy;
                            // Accuracy is assigned first because GetDigitLimits parses pm.Accuracy
                            // to decide whether the sensor is high precision; the call also sets
                            // IsQuartzSensor for the same model and version rule as above.
                            GetDigitLimits(this, SWVersion, out digitLower, out digitUpper);

                            // Limits are the sensor range scaled by Range_Limit_Ratio.
                            double lowerLimit = lowerRange * Range_Limit_Ratio;
                            double upperLimit = upperRange * Range_Limit_Ratio;

                            // An absolute pressure cannot be below zero, so a negative scaled
                            // lower limit is clamped to 0; a range starting below zero would
                            // otherwise give a negative limit.
                            if (PT == PressureType.AbsolutePressure)
                            {
                                if (lowerLimit < 0)
                                    lowerLimit = 0;
                            }

                            // Bounds are rounded to 7 decimals because widening a float leaves
                            // tails, e.g. 0.1f becomes 0.100000001490116 as a double.
                            InnerRange = new TPressureRange("", 5, Math.Round(lowerRange, 7), Math.Round(upperRange, 7), lowerLimit, upperLimit, pu, PT, accuracy);
                            // Over-range limits come from the fresh device range before PRange is
                            // copied from it.
                            SetOverrangeLimits(InnerRange);
                            step = int.MaxValue;
                        }
                        break;
                }
                if (step == int.MaxValue)
                {
                    break;
                }
                if (lastStep == step)
                {
                    if (tririal++ > 2)
                        return false;
                }
                else
                {
                    tririal = 0;
                    lastStep = step;
                }
            }

            string mfrDate;
            // Read once without retry; whatever the out value holds is stored.
            PMCommand.GetMFRDate(out mfrDate);
            MFRDate = mfrDate;
            // InnerRange keeps the device's native range, while PRange is the copy that unit and
            // pressure-type changes act on; only SensorRawVar is built on InnerRange.
            PRange = new TPressureRange(InnerRange);
            SensorRawVar = new TPressureVar(InnerRange);
            SensorTrimmedVar = new TPressureVar(PRange);
            SensorOffsetedVar = new TPressureVar(PRange);
            FilterVar = new TPressureVar(PRange);
            TaredVar = new TPressureVar(PRange);
            ScaledVar = new TVar(PRange);
            // PV and SV point at the same object as TaredVar, so each tared update in
            // SetProcessValues is what PV shows.
            PV = SV = TaredVar;

            // Settings are looked up by serial number, so this has to follow step 10.
            LoadChannelSettings();
            PressureUnit pUnit = Units.GetUnitById(ChannelSettings.UnitID) as PressureUnit;
            // A unit id with no matching pressure unit, or id 0x7FFF, falls back to the unit the
            // device reported.
            if ((pUnit == null) || (pUnit.Id == 0x7FFF))
            {
                pUnit = InnerRange.PUnit;
            }

            lock (pressurePropertyLocker)
            {
                // Status must be Online before PType is set, because the PType setter does nothing
                // while offline.
                ModuleStatus = ModuleStatus.Online;
                PUnit = pUnit;
                // Without pressure-type change support the host's factory type wins and is also
                // written into ChannelSettings, so the stored value is replaced.
                if (IsSupportPressureTypeChange)
                {
                    PType = ChannelSettings.PType;
                }
                else
                {
                    PType = ChannelSettings.PType = VALDENORHost.FactoryPtype;
                }
                // Digits and AbsDelta_kPa come from the stored settings, not from the device.
                Digits = ChannelSettings.Digits;
                AbsDelta_kPa = ChannelSettings.AbsDelta_kPa;
            }
            return true;
        }

        /// <summary>
        /// Reaches the serial client behind either dispatcher kind and sets its baud rate; the
        /// async dispatcher first drops anything already received. Returns false for any other
        /// dispatcher or for a client that is not a serial client.
        /// </summary>
        protected bool SetCommClientBaudRate(IDispatcher dispacther, int baudRate)
        {
            iSerialCommClient commClient = null;
            if (dispacther is AsciiDispatcher)
            {
                AsciiDispatcher adp = dispacther as AsciiDispatcher;
                commClient = adp.Client as iSerialCommClient;
            }
            else if (dispacther is AsyncAsciiDispatcher)
            {
                AsyncAsciiDispatcher aadp = dispacther as AsyncAsciiDispatcher;
                aadp.ClearReceived();
                commClient = aadp.Client as iSerialCommClient;
            }

            if ((commClient != null))
            {
                commClient.Client.BaudRate = baudRate; return true;
            }
            else
                return false;
        }

        /// <summary>
        /// The device is told the new rate first, then the local port follows, then a firmware read
        /// over the new rate confirms both sides agree. Each failure is logged and returns false;
        /// once the device accepts, the local port stays at the new rate even if the confirmation
        /// read fails.
        /// </summary>
        public bool ChangeBaudRate(int baudrate)
        {
            if (PMCommand.SetBaudRate(baudrate))
            {
                SetCommClientBaudRate(Dispatcher, baudrate);
                string swVersion;
                if (PMCommand.GetFirmwareVersion(out swVersion))
                {
                    return true;
                }
                else
                {
                    LogHelper.WriteInfo(typeof(PressureModule), "GetFirmwareVersion       False  baudrate  " + baudrate.ToString());
                }
            }
            else
            {
                LogHelper.WriteInfo(typeof(PressureModule), "SetBaudRate       False   baudrate  " + baudrate.ToString());
            }
            return false;
        }

        /// <summary>
        /// The order in which MatchBaudRate probes rates.
        /// </summary>
        public static readonly int[] BaudRates = new int[] { 4800, 38400, 9600, 19200 };

        /// <summary>
        /// Sets the local port to each rate in turn and tries the firmware read up to three times;
        /// the first rate that answers is returned. Returns 0 when none answers, leaving the port
        /// at the last rate tried, 19200.
        /// </summary>
        public int MatchBaudRate()
        {
            string swVer;
            for (int i = 0; i < BaudRates.Length; i++)
            {
                SetCommClientBaudRate(Dispatcher, BaudRates[i]);
                for (int j = 0; j < 3; j++)
                {
                    if (PMCommand.GetFirmwareVersion(out swVer))
                    {
                        return BaudRates[i];
                    }
                }
            }
            return 0;
        }

        public bool IsSupportPressureTypeChange
        {
            get { return isSupportPressureTypeChange; }
            protected set { isSupportPressureTypeChange = value; }
        }

        public PressureModuleCommand PMCommand
        {
            get { return pmCommand; }
            private set { pmCommand = value; }
        }
        #endregion

        public IDispatcher Dispatcher { get { return PMCommand.Dispatcher; } }

        #region //////////////////////// GetProperties ////////////////////////
        /// <summary>
        /// Absolute ranges always report false. For other ranges the filtered value is converted to
        /// kPa and fails only when its magnitude exceeds MaxAbsValue times ModuleZeroLimit, also in
        /// kPa; with factor f a 100 kPa range fails above 100·f kPa.
        /// </summary>
        public virtual bool ZeroLimitedMatched
        {
            get
            {
                bool matched = false;
                if (!PRange.IsAbsolute)
                {
                    matched = true;
                    double zero = PressureUnit.ConverttoKPa(FilterVar.Value, FilterVar.Unit as PressureUnit);
                    if (Math.Abs(zero) > PressureUnit.ConverttoKPa(InnerRange.MaxAbsValue * OverRangeProfile.ModuleZeroLimit, InnerRange.PUnit))
                    {
                        matched = false;
                    }
                }
                return matched;
            }
        }

        /// <summary>
        /// Over-range limits in kPa, the G set for gauge and the A set for absolute; they stay NaN
        /// until SetOverrangeLimits runs, and every comparison with NaN is false, so no over-range
        /// is flagged before then.
        /// </summary>
        public double OverRangeHighLimitInkPaG { get { return _OverRangeHighLimitInkPaG; } protected set { _OverRangeHighLimitInkPaG = value; } }

        public double OverRangeHighHighLimitInkPaG { get { return _OverRangeHighHighLimitInkPaG; } protected set { _OverRangeHighHighLimitInkPaG = value; } }

        public double OverRangeLowLimitInkPaG { get { return _OverRangeLowLimitInkPaG; } protected set { _OverRangeLowLimitInkPaG = value; } }

        public double OverRangeLowLowLimitInkPaG { get { return _OverRangeLowLowLimitInkPaG; } protected set { _OverRangeLowLowLimitInkPaG = value; } }

        public double OverRangeHighLimitInkPaA { get { return _OverRangeHighLimitInkPaA; } protected set { _OverRangeHighLimitInkPaA = value; } }

        public double OverRangeHighHighLimitInkPaA { get { return _OverRangeHighHighLimitInkPaA; } protected set { _OverRangeHighHighLimitInkPaA = value; } }

        public double OverRangeLowLimitInkPaA { get { return _OverRangeLowLimitInkPaA; } protected set { _OverRangeLowLimitInkPaA = value; } }

        public double OverRangeLowLowLimitInkPaA { get { return _OverRangeLowLowLimitInkPaA; } protected set { _OverRangeLowLowLimitInkPaA = value; } }

        /// <summary>
        /// 低值告警值，存储的值是Abs值
        /// </summary>
        public double AlarmLow_kPa_Abs
        {
            // Alarm limits are stored as absolute kPa in CustomAlarmConfig; the setter copies the
            // config back into the settings and saves them at once.
            get { return CustomAlarmConfig.AlarmLow_kPa_Abs; }
            protected set { CustomAlarmConfig.AlarmLow_kPa_Abs = value; this.ChannelSettings.CustomAlarmConfig = CustomAlarmConfig; SaveChannelSettings(); }
        }

        /// <summary>
        /// 高值告警值，存储的值是Abs值
        /// </summary>
        public double AlarmHigh_kPa_Abs
        {
            // Same save-on-set path as the low alarm limit.
            get { return CustomAlarmConfig.AlarmHigh_kPa_Abs; }
            protected set { CustomAlarmConfig.AlarmHigh_kPa_Abs = value; this.ChannelSettings.CustomAlarmConfig = CustomAlarmConfig; SaveChannelSettings(); }
        }

        /// <summary>
        /// 低值告警值，存储的值是Abs值
        /// </summary>
        public double AlarmLow_kPa_G { get { return this.ChannelSettings.CustomAlarmConfig.AlarmLow_kPa_Abs - 100; } }
        /// <summary>
        /// 高值告警值，存储的值是Abs值
        /// </summary>
        public double AlarmHigh_kPa_G { get { return this.ChannelSettings.CustomAlarmConfig.AlarmHigh_kPa_Abs - 100; } }

        public double PressureOffsetKpa
        {
            get { return _pressureOffsetKpa; }
            set { _pressureOffsetKpa = value; }
        }

        /// <summary>
        /// Zeroes the base, total and current offset values together.
        /// </summary>
        public void ResetPressureOffset()
        {
            TotalPressureOffsetKpa = 0;
            BasePressureOffsetKpa = 0;
            PressureOffsetKpa = 0;
        }

        /// <summary>
        /// Auto-zero applies only when the host enables it and the device range is not absolute.
        /// </summary>
        public bool IsAutoZeroNeed
        {
            get { return (VALDENORHost.AutoZeroEnable && (InnerRange.PType != PressureType.AbsolutePressure)); }
        }

        /// <summary>
        /// Loads the settings lazily on first read, with a second null check inside the lock so
        /// only one thread loads them.
        /// </summary>
        public override PressureChannelSettings ChannelSettings
        {
            get
            {
                if (_channelSettings == null)
                {
                    lock (settingLocker)
                    {
                        if (_channelSettings == null)
                            _channelSettings = PressureChannelSettings.GetPressureChSettings(this, SN);
                    }

                    // After loading, the change handler is wired and all five function configs are
                    // pushed into their function objects; a null load leaves the field null and
                    // the next read tries again.
                    if (_channelSettings != null)
                    {
                        _channelSettings.OnChFuncItemConfigChanged = _channelSetting_OnChFuncItemConfigChanged;
                        _channelSetting_OnChFuncItemConfigChanged(ChFuncItem.DataFiltering);
                        _channelSetting_OnChFuncItemConfigChanged(ChFuncItem.Tare);
                        _channelSetting_OnChFuncItemConfigChanged(ChFuncItem.Stabilize);
                        _channelSetting_OnChFuncItemConfigChanged(ChFuncItem.Statistic);
                        _channelSetting_OnChFuncItemConfigChanged(ChFuncItem.CustomAlarm);
                    }
                }
                return _channelSettings;
            }
        }

        /// <summary>
        /// Unit type should change together
        /// </summary>
        public override PressureType PType
        {
            // The type is read from PRange, not from the device range.
            get
            {
                return PRange.PType;
            }
            // Ignored while offline, when the type is unchanged, or for Undefined. Otherwise the
            // range, variable types and function parameters change first, then the settings are
            // saved and the change event is raised last with the new type.
            set
            {
                lock (pressurePropertyLocker)
                {
                    if (IsOnline && (PRange.PType != value) && (value != PressureType.Undefined))
                    {
                        TPressureRange.SetPUnitAndPType(PRange, PRange.PUnit, value, InnerRange);
                        SetInternalVarType();
                        RefreshFunctionParameters();
                        ChannelSettings.PType = PRange.PType;
                        SaveChannelSettings();
                        TriggerOnPressureTypeChanged(value);
                    }
                }
            }
        }

        #endregion

        #region //////////////////////// Private Properties ////////////////////////
        /// <summary>
        /// NaN until SetOverrangeLimits fills them; ResetToInitialState sets them back to NaN.
        /// </summary>
        private double _OverRangeHighLimitInkPaG = Double.NaN;
        private double _OverRangeHighHighLimitInkPaG = Double.NaN;
        private double _OverRangeLowLimitInkPaG = Double.NaN;
        private double _OverRangeLowLowLimitInkPaG = Double.NaN;
        private double _OverRangeHighLimitInkPaA = Double.NaN;
        private double _OverRangeHighHighLimitInkPaA = Double.NaN;
        private double _OverRangeLowLimitInkPaA = Double.NaN;
        private double _OverRangeLowLowLimitInkPaA = Double.NaN;

        public double BasePressureOffsetKpa = 0;
        public double TotalPressureOffsetKpa = 0;
        private double _pressureOffsetKpa = 0;
        protected PressureChannelSettings _channelSettings = null;

        /// <summary>
        /// Static, so one value is shared by every module instance; each processed sample
        /// overwrites it, and the last module to process a sample wins.
        /// </summary>
        static internal TUnitValue PressureValuesForSwitch = new TUnitValue(TValue.Undefined, Unit.Empty);


        #endregion

        #region //////////////////////// Constructor ////////////////////////
        /// <summary>
        /// PressureModule是一个抽象的物理模块，包含一个以上的PressureChannel（目前仅支持一个PressureChannel）
        /// </summary>
        /// <param name="name">Pressure Module name</param>
        /// <param name="dispatcher">通讯dispatcher</param>
        /// <param name="address">通讯地址</param>
        /// <param name="isProxied">由于PGC修改，pressure gauge channel状态交由PGC来维护，改成false是为了让pressureModule不再去检测功能状态。</param>
        /// <param name="normal">热键模块的正常图标</param>
        /// <param name="active">热键模块的选中图标</param>
        public PressureModule(string name, IDispatcher dispatcher, ChannelType channelType, ChannelFunctionType funcType, byte address, bool isProxied, Image normal, Image active)
            : base(new Guid("00000000-0064-0001-0000-000000000000"), name, channelType, funcType, TPressureRange.Empty, normal, active)
        {
            // The value variables start with Undefined type and an empty unit, so PV and the other
            // variables are non-null before Initialize replaces them.
            IsSupportPressureTypeChange = VALDENORHost.IsSupportPTypeChange;
            PMCommand = new PressureModuleCommand(address, dispatcher, isProxied);
            SensorRawVar = new TPressureVar(PressureType.Undefined, Unit.Empty, 0, 0);
            SensorTrimmedVar = new TPressureVar(PressureType.Undefined, Unit.Empty, 0, 0);
            SensorOffsetedVar = new TPressureVar(PressureType.Undefined, Unit.Empty, 0, 0);
            FilterVar = new TPressureVar(PressureType.Undefined, Unit.Empty, 0, 0);
            TaredVar = new TPressureVar(PressureType.Undefined, Unit.Empty, 0, 0);
            ScaledVar = new TVar(Unit.Empty, 0, 0);
            PV = SV = TaredVar;
        }

        /// <summary>
        /// Same as the main constructor with isProxied set to false.
        /// </summary>
        public PressureModule(string name, IDispatcher dispatcher, ChannelType channelType, ChannelFunctionType funcType, byte address, Image normal, Image active)
            : this(name, dispatcher, channelType, funcType, address, false, normal, active)
        { }
        #endregion

        /// <summary>
        /// Copies one function config from the settings into its function object and raises the
        /// state event with that function's running state; CustomAlarm only copies the config and
        /// raises nothing.
        /// </summary>
        protected void _channelSetting_OnChFuncItemConfigChanged(ChFuncItem item)
        {
            switch (item)
            {
                case ChFuncItem.DataFiltering:
                    Filter.Config = ChannelSettings.FilterConfig;
                    TriggerOnChFuncItemStateChanged(item, Filter.IsRunning);
                    break;
                case ChFuncItem.Tare:
                    TareFunc.TareConfig = ChannelSettings.TareConfig;
                    TriggerOnChFuncItemStateChanged(item, TareFunc.IsRunning);
                    break;
                case ChFuncItem.Stabilize:
                    //当稳定功能正在运行时，设置了新稳定参数，需要重新稳定
                    if (IsStableRunning)
                    {
                        // The tolerance is a percentage of the device span: a tolerance of 0.5 on
                        // a 200 kPa span gives 0.5 × 0.01 × 200 = 1 kPa, passed for both tolerance
                        // arguments. Samples are updated only while stabilizing is running.
                        UpdateMeasureSamples(ChannelSettings.StableConfig.StableTimeSeconds, ChannelSettings.StableConfig.StableTolerance * 0.01 * PressureUnit.ConverttoKPa(InnerRange.Span, InnerRange.PUnit), ChannelSettings.StableConfig.StableTolerance * 0.01 * PressureUnit.ConverttoKPa(InnerRange.Span, InnerRange.PUnit));
                        ClearMeasureSampleData();
                    }
                    TriggerOnChFuncItemStateChanged(item, IsStableRunning);
                    break;
                case ChFuncItem.Statistic:
                    DataStatisticFunc.DataStatisticConfig = ChannelSettings.DataStatisticsConfig;
                    TriggerOnChFuncItemStateChanged(item, DataStatisticFunc.IsRunning);
                    break;
                case ChFuncItem.CustomAlarm:
                    CustomAlarmConfig = ChannelSettings.CustomAlarmConfig;
                    break;
            }
        }

        #region Common methods.
        /// <summary>
        /// Returns the module to its constructed state: identity, version, ranges and limits are
        /// cleared, and running functions are flushed without being stopped.
        /// </summary>
        public void ResetToInitialState()
        {
            lock (pressurePropertyLocker)
            {
                // Setting None already empties InnerRange through the ModuleStatus setter, which
                // takes the same lock; C# locks are re-entrant, so this does not block.
                ModuleStatus = ModuleStatus.None;
                InnerRange = TPressureRange.Empty;
                PRange = TPressureRange.Empty;
                SN = string.Empty;
                // Assigning the default version reruns SetPressureModuleFeatures, and Model is
                // then set to Unkown explicitly afterwards.
                SWVersion = iVersion.Default;
                HWVersion = iVersion.Default;
                Model = PressureModelCategory.Unkown;
                Accuracy = string.Empty;
                MFRDate = string.Empty;
                OverRangeHighHighLimitInkPaG = Double.NaN;
                OverRangeHighLimitInkPaG = Double.NaN;
                OverRangeLowLimitInkPaG = Double.NaN;
                OverRangeLowLowLimitInkPaG = Double.NaN;
                OverRangeHighHighLimitInkPaA = Double.NaN;
                OverRangeHighLimitInkPaA = Double.NaN;
                OverRangeLowLimitInkPaA = Double.NaN;
                OverRangeLowLowLimitInkPaA = Double.NaN;

                TVar.SetValue(PV, Double.NaN, PV.Unit);

                if (Filter.IsRunning)
                    Filter.Clear();

                if (DataStatisticFunc.IsRunning)
                    DataStatisticFunc.Reset();

                // The measure samples are set to a length of 2 with NaN tolerances.
                UpdateMeasureSamples(2, Double.NaN, Double.NaN);
                ClearMeasureSampleData();
                Stabled = false;
                IsOverRange = IsOverRangeWarning = false;
            }
        }

        /// <summary>
        /// Clears the filter, rebuilds the stability samples from the current span and resets
        /// statistics; called after a pressure-type change, when earlier samples no longer match.
        /// </summary>
        public virtual void RefreshFunctionParameters()
        {
            if (Filter.IsRunning)
                Filter.Clear();

            if (StableSupport)
            {
                UpdateMeasureSamples(ChannelSettings.StableConfig.StableTimeSeconds, ChannelSettings.StableConfig.StableTolerance * 0.01 * PressureUnit.ConverttoKPa(InnerRange.Span, InnerRange.PUnit), ChannelSettings.StableConfig.StableTolerance * 0.01 * PressureUnit.ConverttoKPa(InnerRange.Span, InnerRange.PUnit));
                ClearMeasureSampleData();
                Stabled = false;
            }

            if (DataStatisticFunc.IsRunning)
                DataStatisticFunc.Reset();
        }

        /// <param name="dataPType">传入带回来的值的类型， 这个值用处不大，Range几个边界值通记得作为比较条件</param>
        /// <param name="processValues">0：trimmed sensor raw measurement value; 1:sensor raw count; 2: offsetted sensor raw measurement value. 这个值从arr转过来，是绝对值</param>
        public override bool SetProcessValues(PressureType dataPType, params double[] processValues)
        {
            // Index 2 is read unconditionally, so callers must pass at least three values. For an
            // absolute range AbsDelta_kPa is added to the offset value.
            double snsrOffset = processValues[2];
            if (InnerRange.PType == PressureType.AbsolutePressure)
                snsrOffset += AbsDelta_kPa;

            // The offset value, cast to float, is what gets passed as the last argument of
            // SetTypeAndValue below.
            float stableTolerance = (float)snsrOffset;
            double pressureKpa = processValues[0];

            //---Update SensorRawVar
            if (processValues.Length > 1 && SensorRawVar != null)
            {
                // Index 1 is stored as the raw variable with kPa as its unit.
                TVar.SetValue(SensorRawVar, processValues[1], PressureUnit.kPa);
            }

            //---Update SensorTrimmedVar
            TVar.SetValue(SensorTrimmedVar, pressureKpa, PressureUnit.kPa);

            //---Update SensorOffsetValuesVar
            TVar.SetValue(SensorOffsetedVar, snsrOffset, PressureUnit.kPa);


            //---Update SensorFilterVar
            if (Filter.IsRunning)
            {
                // The filter receives the device span in kPa along with the sample.
                pressureKpa = Filter.GetFilterResult(pressureKpa, PressureUnit.ConverttoKPa(InnerRange.Span, InnerRange.PUnit));
            }
            // FilterVar holds the filtered value before tare, in kPa and in the device range's
            // pressure type.
            TPressureVar.SetTypeAndValue((TPressureVar)FilterVar, pressureKpa, PressureUnit.kPa, InnerRange.PType, stableTolerance);

            //the code below mark is update overrange  ( absolute unit to end the form with A )

            if (InnerRange.PType == PressureType.AbsolutePressure)
            {
                // The limit set is chosen by the device range's type: IsOverRange uses Low/High
                // and IsOverRangeWarning uses LowLow/HighHigh. With NaN limits both stay false.
                IsOverRange = ((pressureKpa < OverRangeLowLimitInkPaA) || (pressureKpa > OverRangeHighLimitInkPaA));

                IsOverRangeWarning = ((pressureKpa < OverRangeLowLowLimitInkPaA) || (pressureKpa > OverRangeHighHighLimitInkPaA));
            }
            else
            {
                IsOverRange = ((pressureKpa < OverRangeLowLimitInkPaG) || (pressureKpa > OverRangeHighLimitInkPaG));

                IsOverRangeWarning = ((pressureKpa < OverRangeLowLowLimitInkPaG) || (pressureKpa > OverRangeHighHighLimitInkPaG));

            }
            // Gauge alarm limits are the stored absolute limits minus 100 kPa; with alarms
            // disabled the flag is forced to false.
            if (IsAlarmEnable)
            {
                if (InnerRange.PType == PressureType.AbsolutePressure)
                    IsOverAlarmRange = ((pressureKpa < AlarmLow_kPa_Abs) || (pressureKpa > AlarmHigh_kPa_Abs));
                else
                    IsOverAlarmRange = ((pressureKpa < AlarmLow_kPa_G) || (pressureKpa > AlarmHigh_kPa_G));
            }
            else
                IsOverAlarmRange = false;

            // Kept before tare, so it follows the filtered reading.
            stabilizingPoint = (float)pressureKpa;


            //the code below mark is update PV 
            if (TareFunc.IsRunning)
            {
                // Tare applies only while the tare function runs; otherwise the filtered value
                // passes through.
                pressureKpa = TareFunc.GetTaredValue(pressureKpa, PressureUnit.kPa);
            }

            TPressureVar.SetTypeAndValue((TPressureVar)TaredVar, pressureKpa, PressureUnit.kPa, InnerRange.PType, stableTolerance);
            
            

            // Raised only after TaredVar holds the new value, so handlers read the current sample.
            TriggerOnTaredVarChanged(TaredVar);
            // 将数值添加到统计功能中
            if (DataStatisticFunc.IsRunning)
                DataStatisticFunc.AddNewValue(TaredVar.Value);
            
            // Published with TaredVar's decimals and unit for GetPressureValuesForSwitch.
            PressureValuesForSwitch = new TUnitValue(new TValue(TaredVar.Value, TaredVar.Decimals), TaredVar.Unit);

            return true;
        }

        public static TUnitValue GetPressureValuesForSwitch()
        {
            return PressureValuesForSwitch;
        }

        /// <summary>
        /// Builds the limit set for the device's own pressure type, then
        /// SetOverRangeLimitInkPaNonRawType derives the other set from it. For an absolute range of
        /// 20 to 120 kPa (span 100) the low limit is 20 − 100·PLowLimit kPa, clamped to 0 if
        /// negative.
        /// </summary>
        protected bool SetOverrangeLimits(TPressureRange innerRange)
        {
            bool success = false;
            PressureType rawType = innerRange.PType;
            double lowOverrange = Double.NaN, lowlowOverrange = Double.NaN;

            if (innerRange != null)
            {
                if (innerRange.IsAbsolute)
                {
                    // 针对绝压模块LRV<0的情况设置特殊处理
                    if (innerRange.LRV > 0)
                    {
                        lowOverrange = PressureUnit.ConverttoKPa(innerRange.LRV - innerRange.Span * OverRangeProfile.PLowLimit, innerRange.PUnit);
                        lowlowOverrange = PressureUnit.ConverttoKPa(innerRange.LRV - innerRange.Span * OverRangeProfile.PLowLowLimit, innerRange.PUnit);

                        OverRangeHighLimitInkPaA = PressureUnit.ConverttoKPa(innerRange.URV + innerRange.Span * OverRangeProfile.PHighLimit, innerRange.PUnit);
                        OverRangeHighHighLimitInkPaA = PressureUnit.ConverttoKPa(innerRange.URV + innerRange.Span * OverRangeProfile.PHighHighLimit, innerRange.PUnit);

                        OverRangeLowLimitInkPaA = (lowOverrange > 0) ? lowOverrange : 0;
                        OverRangeLowLowLimitInkPaA = (lowlowOverrange > 0) ? lowlowOverrange : 0;

                        // 根据工作传感器类型，转换另外一种类型
                        SetOverRangeLimitInkPaNonRawType(rawType);
                        success = true;
                    }
                    else
                    {
                        OverRangeHighLimitInkPaA = PressureUnit.ConverttoKPa(innerRange.URV + innerRange.Span * OverRangeProfile.PHighLimit, innerRange.PUnit);
                        OverRangeHighHighLimitInkPaA = PressureUnit.ConverttoKPa(innerRange.URV + innerRange.Span * OverRangeProfile.PHighHighLimit, innerRange.PUnit);

                        OverRangeLowLimitInkPaA = 0;
                        OverRangeLowLowLimitInkPaA = 0;

                        // 根据工作传感器类型，转换另外一种类型
                        SetOverRangeLimitInkPaNonRawType(rawType);
                        success = true;
                    }
                    // Absolute high limits are raised to at least 110 kPa, so a computed 60 kPa
                    // becomes 110 for both High and HighHigh; the gauge set has already been
                    // derived by this point and keeps the computed values.
                    if (OverRangeHighLimitInkPaA < 110)
                    {
                        OverRangeHighLimitInkPaA = 110;
                        OverRangeHighHighLimitInkPaA = 110;
                    }
                }
                else
                {
                    //针对压差传感器KPaG的情况进行特殊处理
                    if (innerRange.LRV < 0)
                    {
                        // For a differential range below zero the low margins scale with |LRV|: an
                        // LRV of −50 gives −50 − 50·PLowLimit.
                        if (innerRange.PType == PressureType.Differential)
                        {

                            double c = PressureUnit.ConverttoKPa(innerRange.LRV - Math.Abs(innerRange.LRV) * OverRangeProfile.PLowLimit, innerRange.PUnit);
                            OverRangeLowLimitInkPaG = c;
                            c = PressureUnit.ConverttoKPa(innerRange.LRV - Math.Abs(innerRange.LRV) * OverRangeProfile.PLowLowLimit, innerRange.PUnit);
                            OverRangeLowLowLimitInkPaG = c;
                        }
                        else
                        {
                            // Other gauge ranges below zero get no lower bound, so the low checks
                            // never trip.
                            OverRangeLowLimitInkPaG = Double.NegativeInfinity;
                            OverRangeLowLowLimitInkPaG = Double.NegativeInfinity;
                        }
                        // When URV is zero (|URV| < 1e-4) a URV-based margin would be zero, so
                        // |LRV| is used instead: a −100 to 0 range gives a high limit of
                        // 100·PHighLimit.
                        if (Math.Abs(innerRange.URV) < 1e-4)
                        {
                            OverRangeHighLimitInkPaG = PressureUnit.ConverttoKPa(innerRange.URV + Math.Abs(innerRange.LRV) * OverRangeProfile.PHighLimit, innerRange.PUnit);
                            OverRangeHighHighLimitInkPaG = PressureUnit.ConverttoKPa(innerRange.URV + Math.Abs(innerRange.LRV) * OverRangeProfile.PHighHighLimit, innerRange.PUnit);
                        }
                        else
                        {
                            OverRangeHighLimitInkPaG = PressureUnit.ConverttoKPa(innerRange.URV + Math.Abs(innerRange.URV) * OverRangeProfile.PHighLimit, innerRange.PUnit);
                            OverRangeHighHighLimitInkPaG = PressureUnit.ConverttoKPa(innerRange.URV + Math.Abs(innerRange.URV) * OverRangeProfile.PHighHighLimit, innerRange.PUnit);
                        }

                        // 根据工作传感器类型，转换另外一种类型
                        SetOverRangeLimitInkPaNonRawType(rawType);
                        success = true;
                    }
                    else
                    {
                        // Gauge ranges starting at or above zero put both low limits at minus half
                        // the atmosphere reading; with no reading, or a NaN or infinite one, 100
                        // is used, giving −50 kPa.
                        float atmosphere = Single.NaN;
                        if (GetAtmosphere != null)
                            atmosphere = GetAtmosphere();

                        if (Single.IsNaN(atmosphere) || Single.IsInfinity(atmosphere))
                            atmosphere = 100;

                        OverRangeLowLowLimitInkPaG = OverRangeLowLimitInkPaG = -atmosphere / 2;
                        OverRangeHighLimitInkPaG = PressureUnit.ConverttoKPa(innerRange.URV + innerRange.Span * OverRangeProfile.PHighLimit, innerRange.PUnit); ;
                        OverRangeHighHighLimitInkPaG = PressureUnit.ConverttoKPa(innerRange.URV + innerRange.Span * OverRangeProfile.PHighHighLimit, innerRange.PUnit);

                        // 根据工作传感器类型，转换另外一种类型
                        SetOverRangeLimitInkPaNonRawType(rawType);
                        success = true;
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Converts the four limits of the device's type into the other type through
        /// Helper.PTypeConvert: absolute sources fill the G set, and any other type fills the A
        /// set.
        /// </summary>
        protected void SetOverRangeLimitInkPaNonRawType(PressureType rawType)
        {
            PressureType dstType = (rawType == PressureType.AbsolutePressure) ? PressureType.GaugePressure : PressureType.AbsolutePressure;

            if (rawType == PressureType.AbsolutePressure)
            {
                OverRangeHighLimitInkPaG = Helper.PTypeConvert(OverRangeHighLimitInkPaA, PressureUnit.kPa, rawType, dstType);
                OverRangeHighHighLimitInkPaG = Helper.PTypeConvert(OverRangeHighHighLimitInkPaA, PressureUnit.kPa, rawType, dstType);
                OverRangeLowLimitInkPaG = Helper.PTypeConvert(OverRangeLowLimitInkPaA, PressureUnit.kPa, rawType, dstType);
                OverRangeLowLowLimitInkPaG = Helper.PTypeConvert(OverRangeLowLowLimitInkPaA, PressureUnit.kPa, rawType, dstType);
            }
            else
            {
                OverRangeHighLimitInkPaA = Helper.PTypeConvert(OverRangeHighLimitInkPaG, PressureUnit.kPa, rawType, dstType);
                OverRangeHighHighLimitInkPaA = Helper.PTypeConvert(OverRangeHighHighLimitInkPaG, PressureUnit.kPa, rawType, dstType);
                OverRangeLowLimitInkPaA = Helper.PTypeConvert(OverRangeLowLimitInkPaG, PressureUnit.kPa, rawType, dstType);
                OverRangeLowLowLimitInkPaA = Helper.PTypeConvert(OverRangeLowLowLimitInkPaG, PressureUnit.kPa, rawType, dstType);
            }
        }
        #endregion

        public override void LoadChannelSettings()
        {
            // This always reloads from storage and replaces the cached settings, then reapplies
            // every function config. The alarm config is in place before the settings are stored:
            // another thread that finds them (the main form at start-up) reads IsAlarmEnable.
            PressureChannelSettings settings = PressureChannelSettings.GetPressureChSettings(this, SN);
            _CustomAlarmConfig = settings.CustomAlarmConfig;
            _channelSettings = settings;
            _channelSettings.OnChFuncItemConfigChanged = _channelSetting_OnChFuncItemConfigChanged;

            if (_channelSettings != null)
            {
                _channelSettings.OnChFuncItemConfigChanged = _channelSetting_OnChFuncItemConfigChanged;
                _channelSetting_OnChFuncItemConfigChanged(ChFuncItem.DataFiltering);
                _channelSetting_OnChFuncItemConfigChanged(ChFuncItem.Tare);
                _channelSetting_OnChFuncItemConfigChanged(ChFuncItem.Stabilize);
                _channelSetting_OnChFuncItemConfigChanged(ChFuncItem.Statistic);
                _channelSetting_OnChFuncItemConfigChanged(ChFuncItem.CustomAlarm);
            }
        }

        /// <summary>
        /// Saved under the function type and serial number, using the lazily loaded settings.
        /// </summary>
        public override void SaveChannelSettings()
        {
            PressureChannelSettings.SaveProfile(FunctionType, SN, ChannelSettings);
        }

        /// <summary>
        /// Classifies the model by substring of the version category, in order; DPS-EX is tested
        /// before DPS because a DPS-EX category also contains DPS. An empty category gives Unkown,
        /// and any other unmatched category gives CDP.
        /// </summary>
        protected static void SetPressureModuleFeatures(PressureModule pm, iVersion swVersion)
        {
            if ((pm == null) || (swVersion == null)) return;

            if (swVersion.Category.IndexOf("DPS-EX") != -1)
            {
                pm.Model = PressureModelCategory.DPS_EX;
            }
            else if (swVersion.Category.IndexOf("DPS") != -1)
            {
                pm.Model = PressureModelCategory.DPS;
            }
            else if (swVersion.Category.IndexOf("PMK") != -1)
            {
                pm.Model = PressureModelCategory.PMK;
            }
            else if (swVersion.Category.IndexOf("273") != -1)
            {
                pm.Model = PressureModelCategory.DPG;
            }
            else if (string.IsNullOrEmpty(swVersion.Category))
            {
                pm.Model = PressureModelCategory.Unkown;
            }
            else
            {
                pm.Model = PressureModelCategory.CDP;
            }

            // Factory calibration is off for Unkown, for CDP 1.0 and 1.1, and for PMK 1.0 to 1.2;
            // every other model and version has it on.
            if ((pm.Model == PressureModelCategory.Unkown) ||
                ((pm.Model == PressureModelCategory.CDP) && (swVersion.Major == 1 && swVersion.Minor < 2)))
            {
                pm.IsFactoryCalibrationEnable = false;
            }
            else if ((pm.Model == PressureModelCategory.PMK) && (swVersion.Major == 1 && swVersion.Minor < 3))
            {
                pm.IsFactoryCalibrationEnable = false;
            }
            else
                pm.IsFactoryCalibrationEnable = true;

            // Range digits are 7 for high-precision sensors and 6 otherwise, applied only if a
            // device range exists.
            if (pm.IsHighPrecisionSensor)
            {
                if (pm.InnerRange != null) TRange.SetDigits(pm.InnerRange, 7);
            }
            else
            {
                if (pm.InnerRange != null) TRange.SetDigits(pm.InnerRange, 6);
            }
        }

        /// <summary>
        /// Defaults to limits of 4 and 6. CDP models with major version 3, 4 or 8 are flagged
        /// quartz and get 5 and 7. Otherwise the accuracy string decides; this method only ever
        /// sets the quartz and high-precision flags to true.
        /// </summary>
        protected static void GetDigitLimits(PressureModule pm, iVersion swVersion, out int digitLower, out int digitUpper)
        {
            digitLower = 4;
            digitUpper = 6;

            if ((pm == null) || (swVersion == null))
                return;

            if ((pm.Model == PressureModelCategory.CDP) &&
                ((swVersion.Major == 3) || (swVersion.Major == 4) || (swVersion.Major == 8)))
            {
                pm.IsQuartzSensor = true;
                digitLower = 5; digitUpper = 7;
            }
            else
            {
                float accuracy;
                bool isContainSlash = false;
                string accuracyStr = string.Empty;
                // isContainSlash marks that a percent sign was present; it is trimmed along with
                // spaces before parsing.
                if (pm.Accuracy.IndexOf('%') > -1)
                {
                    isContainSlash = true;
                    accuracyStr = pm.Accuracy.Trim(' ', '%');
                }
                else
                {
                    isContainSlash = false;
                    accuracyStr = pm.Accuracy.Trim(' ');
                }

                if (TextConverter.TryParse(accuracyStr, out accuracy))
                {
                    // A percent value is divided by 100: "0.01%" gives 1e-4, which meets the
                    // threshold and marks the sensor high precision, while "0.05%" gives 5e-4 and
                    // does not. A value without a percent sign is compared as it stands.
                    if (isContainSlash) accuracy /= 100;
                    if (TextConverter.IsLessEqual(accuracy, 1e-4))
                    {
                        pm.IsHighPrecisionSensor = true;
                        digitLower = 5; digitUpper = 7;
                    }
                }
            }
        }
    }
}
