/*
 * Models one pressure channel that holds its display range (PRange), its inner range, its process
 * variables, its stability timing, its over-range and alarm flags, and its filter, tare and
 * statistics helpers, which are built on first access from ChannelSettings. The PUnit, PType and
 * Digits setters all take pressurePropertyLocker and act only while online and only when the value
 * really changes. Each of them updates PRange through a static range helper, copies the result
 * onto FilterVar and TaredVar, writes the settings object, calls SaveChannelSettings and then
 * raises the matching events, in that order. SetProcessValues, LoadChannelSettings and
 * SaveChannelSettings do nothing useful here and take effect only through overrides.
 * ChannelSettings must be assigned before those setters or the lazy helpers are used, or they
 * throw on a null reference.
 */
using System;
using System.Linq;
using System.Text;
using VALDENOR.Module.Common;
using VALDENOR.Module.Base;
using VALDENOR.Module.ChannelSettings;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using VALDENOR.Core;
using VALDENOR.Core.Stability;
using System.Drawing;
using VALDENOR.Module.Functions.CustomAlarm;
using VALDENOR.Module.Functions;

namespace VALDENOR.Module.Channels
{
    /// <summary>
    /// 压力通道类
    /// 例如：PACE6000, DPI620, V6000ACE
    /// </summary>
    public class PressureChannel : IChannel
    {
        public const float Range_Limit_Ratio = 1.05f;
        /// <summary>
        /// StabledTimeText switches to "+OL" once whole stable hours exceed this value, so 100
        /// hours still prints as a time and 101 hours does not.
        /// </summary>
        private const int Max_Stabled_Hours = 100;

        #region 采样和统计
        /// <summary>
        /// Starts with 600 entries. UpdateMeasureSamples rebuilds the attached statistics whenever
        /// the capacity it computes differs from this sample's Count.
        /// </summary>
        private SampledData measureFuncSample = new SampledData(600);
        /// <summary>
        /// Stays the shared empty statistics object until UpdateMeasureSamples first creates real
        /// statistics for measureFuncSample.
        /// </summary>
        private IStatistics measureFuncStatistics = VALDENOR.Core.Stability.SampledData.EmptyStatistics;
        #endregion

        /// <summary>
        /// Backing fields for IsOverRange, IsOverRangeWarning and IsOverAlarmRange, whose setters
        /// fire events only on a real change.
        /// </summary>
        private bool _isOverRange;
        private bool _isOverRangeAlarm;
        private bool _isOverAlarmRange;

        /// <summary>
        /// Read and written through CustomAlarmConfig. IsAlarmEnable dereferences it, so it must be
        /// assigned before that property is used.
        /// </summary>
        protected CustomAlarmConfig _CustomAlarmConfig;

        #region ---private members---
        /// <summary>
        /// The Stabled flag and the DateTime.Now tick count at which it last became true. The tick
        /// count is not cleared when the flag turns false, so it only means something while the
        /// flag is true.
        /// </summary>
        private bool _stabled=false;
        private long stableStartTicks = 0;

        private Guid id;
        private string name;
        private bool isOnline;
        private VALDENOR.Module.Base.ChannelType chType;
        private Image image;
        private Image activeImage;
        private string accuracy;
        private DateTime? calDate;
        private TVar pv;
        private TVar sv;
        private TVar fv;
        private TVar tv;
        private TVar scaledVar;
        private TVar taredVar;
        private TVar filterVar;
        private TVar sensorTrimmedVar;
        private TVar sensorOffsetedVar;
        private TVar sensorRawVar;
        private bool filterSupport;
        private bool stableSupport;
        private bool tareSupport;
        private bool statisticSupport;
        private bool scaleSupport;
        private TPressureRange innerRange;
        private TPressureRange pRange;

        /// <summary>
        /// Replaced by the constructor's funcType argument, and only the constructor can change it
        /// after that.
        /// </summary>
        private ChannelFunctionType funcType = VALDENOR.Module.Base.ChannelFunctionType.None;

        #endregion
        #region ---events definition---

        public event OnResolutionChangedEventHandler OnResolutionChanged = null;
        public event OnStabledStatusChangedEventHandler OnStabledStatusChanged = null;
        public event OnOverrangeChangedEventHandler OnOverrangeChanged = null;
        public event OnOverrangeWarningChangedEventHandler OnOverrangeWarningChanged = null;
        public event OnAlarmConfigChangedEventHandler OnAlarmConfigChanged = null;
        public event OnOverAlarmStatusChangedEventHandler OnOverAlarmStatusChanged = null;
        public event OnProcessValueChangedEventHandler OnProcessValueChanged = null;
        public event OnTaredVarChangedEventHandler OnTaredVarChanged = null;
        public event OnChFuncItemStateChangedEventHandler OnChFuncItemStateChanged = null;
        public event OnPressureUnitChangedEventHnadler OnPressureUnitChanged = null;
        public event OnPressureTypeChangedEventHandler OnPressureTypeChanged = null;


        /// <summary>
        /// Each Trigger method raises its event only when at least one handler is attached, passing
        /// this channel as the sender.
        /// </summary>
        public void TriggerOnResolutionChanged(int digits, int decimals)
        {
            if (null != OnResolutionChanged)
                OnResolutionChanged(this, digits, decimals);
        }
        public void TriggerOnStabledStatusChanged(bool isStable)
        {
            if (null != OnStabledStatusChanged)
                OnStabledStatusChanged(this, isStable);
        }
        public void TriggerOnOverrangeChanged(bool isOverRange)
        {
            if (null != OnOverrangeChanged)
                OnOverrangeChanged(this, isOverRange);
        }
        /// <summary>
        /// The alarm name maps onto OnOverrangeWarningChanged, which is the event that
        /// IsOverRangeWarning raises.
        /// </summary>
        public void TriggerOnOverrangeAlarmChanged(bool isOverRangeAlarm)
        {
            if (null != OnOverrangeWarningChanged)
                OnOverrangeWarningChanged(this, isOverRangeAlarm);
        }
        public void TriggerOnAlarmConfigChanged()
        {
            if (null != OnAlarmConfigChanged)
                OnAlarmConfigChanged(this);
        }
        public void TriggerOnOverAlarmStatusChanged(bool isOverAlarm)
        {
            if (null != OnOverAlarmStatusChanged)
                OnOverAlarmStatusChanged(this, isOverAlarm);
        }
        public void TriggerOnProcessValueChanged()
        {
            if (null != OnProcessValueChanged)
                OnProcessValueChanged(this);
        }
        public void TriggerOnTaredVarChanged(TVar taredVar)
        {
            if (null != OnTaredVarChanged)
                OnTaredVarChanged(this, taredVar);
        }
        public void TriggerOnChFuncItemStateChanged(ChFuncItem item, bool isRunning)
        {
            if (null != OnChFuncItemStateChanged)
                OnChFuncItemStateChanged(this, item, isRunning);
        }
        public void TriggerOnPressureTypeChanged(PressureType type)
        {
            if (null != OnPressureTypeChanged)
                OnPressureTypeChanged(this, type);
        }
        public void TriggerOnPressureUnitChanged(PressureUnit unit)
        {
            if (null != OnPressureUnitChanged)
                OnPressureUnitChanged(this, unit);
        }

        #endregion
        #region ---public members---

        public Guid Id
        {
            get { return id; }
            protected set { id = value; }
        }
        public string Name
        {
            get { return name; }
            protected set { name = value; }
        }
        /// <summary>
        /// While this is false, the PUnit, PType and Digits setters ignore every assignment and
        /// UnitName shows "---".
        /// </summary>
        public virtual bool IsOnline
        {
            get
            {
                return isOnline;
            }
            protected set { isOnline = value; }
        }
        public ChannelType ChannelType
        {
            get { return chType; }
            protected set { chType = value; }
        }
        public Image Image
        {
            get { return image; }
            protected set { image = value; }
        }
        public Image ActiveImage
        {
            get { return activeImage; }
            protected set { activeImage = value; }
        }
        public String Accuracy
        {
            get { return accuracy; }
            protected set { accuracy = value; }
        }

        /// <summary>
        /// Exposes PRange as the general TRange, so Range.DigitsLimit in IsQualifiedPressureUnit
        /// reads the current pressure range.
        /// </summary>
        public virtual TRange Range
        {
            get
            {
                return PRange; 
            }
        }
        public DateTime? CalDate
        {
            get { return calDate; }
            private set { calDate = value; }
        }
        public virtual bool IsCanMeasure
        {
            get { return true; }
        }
        public virtual bool IsCanSource
        {
            get { return true; }
        }
        public virtual bool IsCanAutoSource
        {
            get { return false; }
        }
        public virtual bool IsIndication
        {
            get { return false; }
        }
        /// <summary>
        /// Zeroing is offered for every pressure type except Absolute.
        /// </summary>
        public virtual bool ZeroEnable
        {
            get
            {
                return PType != PressureType.Absolute;
            }
        }

        //--------- properties of variables---------------

        public TVar PV
        {
            get { return pv; }
            protected set { pv = value; }
        }
        public TVar SV
        {
            get { return sv; }
            protected set { sv = value; }
        }
        public TVar FV
        {
            get { return fv; }
            protected set { fv = value; }
        }
        public TVar TV
        {
            get { return tv; }
            protected set { tv = value; }
        }
        public TVar ScaledVar
        {
            get { return scaledVar; }
            protected set { scaledVar = value; }
        }
        public TVar TaredVar
        {
            get { return taredVar; }
            protected set { taredVar = value; }
        }
        public TVar FilterVar
        {
            get { return filterVar; }
            protected set { filterVar = value; }
        }
        public TVar SensorTrimmedVar
        {
            get { return sensorTrimmedVar; }
            protected set { sensorTrimmedVar = value; }
        }
        public TVar SensorOffsetedVar
        {
            get { return sensorOffsetedVar; }
            protected set { sensorOffsetedVar = value; }
        }
        public TVar SensorRawVar
        {
            get { return sensorRawVar; }
            protected set { sensorRawVar = value; }
        }

        //--------- properties of functions ---------------
        public bool FilterSupport
        {
            get { return filterSupport; }
            protected set { filterSupport = value; }
        }
        public bool StableSupport
        {
            get { return stableSupport; }
            protected set { stableSupport = value; }
        }
        public bool TareSupport
        {
            get { return tareSupport; }
            protected set { tareSupport = value; }
        }
        public bool StatisticSupport
        {
            get { return statisticSupport; }
            protected set { statisticSupport = value; }
        }
        public bool ScaleSupport
        {
            get { return scaleSupport; }
            protected set { scaleSupport = value; }
        }
        #endregion

        #region 主机对压力通道的装配信息
        /// <summary>
        /// Handlers the host assigns. SetInternalVarType calls GetAtmosphere when it is set and
        /// falls back to 100 when it is null.
        /// </summary>
        public GetReadingRateHandler GetReadingRate = null;
        public GetAtmosphereHandler GetAtmosphere = null;
        #endregion

        #region 压力属性方法和事件
        public TPressureRange InnerRange
        {
            get
            {
                return innerRange;
            }
            protected set
            {
                innerRange = value;
            }
        }
        public TPressureRange PRange
        {
            get
            {
                return pRange;
            }
            protected set
            {
                pRange = value;
            }
        }
        /// <summary>
        /// The unit always lives in PRange. There is no separate field, so replacing PRange also
        /// changes the unit this property reports.
        /// </summary>
        public PressureUnit PUnit
        {
            get
            {
                return PRange.PUnit;
            }
            set
            {
                lock (pressurePropertyLocker)
                {
                    // A null unit, an unchanged unit or an offline channel leaves everything
                    // untouched, including the events and the saved settings.
                    if (IsOnline && value != null && PRange.PUnit != value)
                    {
                        // Keeps the current PType and passes InnerRange so the helper can rebuild
                        // PRange in the new unit. SetInternalUnit must follow so FilterVar and
                        // TaredVar format values with the new unit and resolution.
                        TPressureRange.SetPUnitAndPType(this.PRange, value, PType, this.InnerRange);
                        SetInternalUnit();
                        // The unit's Id is stored, not the object, and is saved before the events
                        // fire, so listeners already see persisted settings.
                        this.ChannelSettings.UnitID = this.PRange.PUnit.Id;
                        SaveChannelSettings();
                        TriggerOnPressureUnitChanged(value);
                        // Digits and Decimals are read after the conversion, so listeners receive
                        // whatever resolution the range helper chose for the new unit.
                        TriggerOnResolutionChanged(Digits, Decimals);
                    }
                }
            }
        }
        /// <summary>
        /// Appends ".a" for absolute pressure. For example, a kPa unit with PType Absolute shows
        /// "kPa.a", and the same unit in another type shows "kPa".
        /// </summary>
        public String UnitName
        {
            get
            {
                // 离线时，不需要显示内部单位
                if (PUnit == null || !IsOnline)
                    return "---";
                else return string.Format("{0}{1}", PUnit.Name, PType == PressureType.Absolute ? ".a" : "");
            }
        }
        public virtual PressureType PType
        {
            get
            {
                return PRange.PType;
            }
            set
            {
                lock (pressurePropertyLocker)
                {
                    // An offline channel or an unchanged type is ignored. Otherwise the unit is
                    // kept and only the type is rebuilt against InnerRange.
                    if (IsOnline && PRange.PType != value)
                    {
                        TPressureRange.SetPUnitAndPType(this.PRange, PRange.PUnit, value, this.InnerRange);
                        // Re-types FilterVar and TaredVar using the host's atmosphere value, so
                        // readings switch between absolute and gauge-style references together
                        // with the range.
                        SetInternalVarType();
                        this.ChannelSettings.PType = this.PRange.PType;
                        SaveChannelSettings();
                        TriggerOnPressureTypeChanged(value);
                    }
                }
            }
        }
        public bool IsAbsolute
        {
            get
            {
                return PRange.IsAbsolute;
            }
        }
        public string RangeText
        {
            get
            {
                return PRange.RangeText;
            }
        }
        public string RangeTextWithoutUnit
        {
            get
            {
                return PRange.RangeTextWithoutUnit;
            }
        }
        public double LRV
        {
            get
            {
                return PRange.LRV;
            }
        }
        public double URV
        {
            get
            {
                return PRange.URV;
            }
        }
        public double LRVLimit
        {
            get
            {
                return PRange.LrvLimit;
            }
        }
        public double URVLimit
        {
            get
            {
                return PRange.UrvLimit;
            }
        }
        public int Digits
        {
            get
            {
                return PRange.Digits;
            }
            set
            {
                lock (pressurePropertyLocker)
                {
                    // The settings store PRange.Digits read after TRange.SetDigits, not the
                    // requested value, so they persist whatever digit count the range accepted.
                    // The resolution event reports the same values.
                    if (IsOnline && this.PRange.Digits != value)
                    {
                        TRange.SetDigits(this.PRange, value);
                        SetInternalDigit();
                        ChannelSettings.Digits = this.PRange.Digits;
                        SaveChannelSettings();
                        TriggerOnResolutionChanged(this.PRange.Digits, this.PRange.Decimals);
                    }
                }
            }
        }
        public int Decimals
        {
            get
            {
                return PRange.Decimals;
            }
        }
        #endregion

        #region Var
        public String PVText
        {
            get
            {
                // Gives an empty string, not "---", when no PV variable has been assigned.
                return PV != null ? PV.ValueText : string.Empty;
            }
        }
        #endregion

        #region 高精度、石英传感器相关

        private PressureModelCategory model = PressureModelCategory.Unkown;
        private bool isFactoryCalibrationEnable = false;
        private bool isQuartzSensor = false;
        private bool isHighPrecisionSensor = false;

        /// <summary>
        /// 型号类别
        /// </summary>
        public PressureModelCategory Model
        {
            get { return model; }
            protected set { model = value; }
        }

        /// <summary>
        /// 是否支持厂内校准
        /// </summary>
        public bool IsFactoryCalibrationEnable
        {
            get { return isFactoryCalibrationEnable; }
            protected set { isFactoryCalibrationEnable = value; }
        }

        /// <summary>
        /// 是否属于石英晶振传感器
        /// </summary>
        public bool IsQuartzSensor
        {
            get { return isQuartzSensor; }
            set { isQuartzSensor = value; }
        }

        /// <summary>
        /// 是否属于高精度传感器
        /// </summary>
        public bool IsHighPrecisionSensor
        {
            // A quartz sensor always counts as high precision, whatever the separate flag holds.
            get { return IsQuartzSensor || isHighPrecisionSensor; }
            set { isHighPrecisionSensor = value; }
        }

        private string mfrDate = string.Empty;
        public string MFRDate
        {
            get { return mfrDate; }
            protected set { mfrDate = value; }
        }

        #endregion

        #region 功能函数

        /// <summary>
        /// Built once on first read from FilterSupport and ChannelSettings.FilterConfig. Changes
        /// made later to either are not applied to the instance that already exists.
        /// </summary>
        public virtual DataFilter Filter
        {
            get
            {
                if (_dataFilter == null)
                    _dataFilter = new DataFilter(FilterSupport, this.ChannelSettings.FilterConfig);

                return _dataFilter;
            }
        }

        protected DataFilter _dataFilter = null;

        public virtual CustomAlarmConfig CustomAlarmConfig
        {
            get { return _CustomAlarmConfig; }
            set { _CustomAlarmConfig = value; }
        }

        public bool IsOverRange
        {
            get
            {
                return _isOverRange;
            }
            protected set
            {
                // Assigning the same value again raises no event.
                if (_isOverRange != value)
                {
                    _isOverRange = value;
                    TriggerOnOverrangeChanged(value);
                }
            }
        }
        public bool IsOverRangeWarning
        {
            get
            {
                return _isOverRangeAlarm;
            }
            protected set
            {
                if (_isOverRangeAlarm != value)
                {
                    _isOverRangeAlarm = value;

                    // IsOverRangeWarning and IsOverAlarmRange drive the same over-range sound.
                    // Setting either one false calls StopOverRangeAlarm whatever the other flag
                    // holds.
                    if (value)
                        Sound.StartOverRangeAlarm();
                    else Sound.StopOverRangeAlarm();

                    TriggerOnOverrangeAlarmChanged(value);
                }
            }
        }
        public bool IsOverAlarmRange
        {
            get
            {
                return _isOverAlarmRange;
            }
            protected set
            {
                if (_isOverAlarmRange != value)
                {
                    _isOverAlarmRange = value;

                    if (value)
                        Sound.StartOverRangeAlarm();
                    else Sound.StopOverRangeAlarm();

                    TriggerOnOverAlarmStatusChanged(value);
                }
            }
        }
        /// <summary>
        /// Reads and writes CustomAlarmConfig directly. A change copies the config into
        /// ChannelSettings and saves it, and setting the current value does nothing.
        /// </summary>
        public bool IsAlarmEnable
        {
            get
            {
                return CustomAlarmConfig.AlarmEnable;
            }
            set
            {
                if (CustomAlarmConfig.AlarmEnable != value)
                {
                   CustomAlarmConfig.AlarmEnable = value;
                   this.ChannelSettings.CustomAlarmConfig = CustomAlarmConfig;
                   SaveChannelSettings();
                }
            }
        }

        /// <summary>
        /// Created lazily like Filter, from TareSupport and ChannelSettings.TareConfig as they are
        /// at first access.
        /// </summary>
        public virtual TareFunction TareFunc
        {
            get
            {
                if (_tareFunction == null)
                    _tareFunction = new TareFunction(TareSupport, this.ChannelSettings.TareConfig);

                return _tareFunction;
            }
        }

        protected TareFunction _tareFunction = null;

        /// <summary>
        /// Created lazily from StatisticSupport and ChannelSettings.DataStatisticsConfig. Later
        /// changes to either do not rebuild it.
        /// </summary>
        public DataStatistics DataStatisticFunc
        {
            get
            {
                if (_dataStatisticFunc == null)
                    _dataStatisticFunc = new DataStatistics(StatisticSupport, this.ChannelSettings.DataStatisticsConfig);

                return _dataStatisticFunc;
            }
        }

        protected DataStatistics _dataStatisticFunc = null;


        #region 测量方面的 采样和统计

        public SampledData MeasureFuncSample
        {
            get
            {
                return measureFuncSample;
            }
        }

        /// <summary>
        /// True only when the channel supports stability and the stored stable config is enabled,
        /// so it needs ChannelSettings to be assigned.
        /// </summary>
        public bool IsStableRunning
        {
            get
            {
                return (StableSupport && this.ChannelSettings.StableConfig.Enable);
            }
        }

        /// <summary>
        /// Capacity is three times the dwell time, so a dwell of 20 seconds gives 60. New
        /// statistics are created and attached only when that capacity differs from the sample's
        /// Count. Stability and target deviation are then pushed on every call.
        /// </summary>
        public void UpdateMeasureSamples(int dwellSeconds, double stability, double targetDeviation)
        {
            int speed = 3;
            int capacity = speed * dwellSeconds;

            if (capacity != measureFuncSample.Count)
            {
                measureFuncStatistics = VALDENOR.Core.Stability.SampledData.CreateStatistics(measureFuncSample, capacity);
                measureFuncSample.Statistics = measureFuncStatistics;
            }
            MeasureFuncSample.Statistics.UpdateStatisticInfo(stability, targetDeviation);
        }

        /// <summary>
        /// Appends one measured value to the shared sample that the statistics created in
        /// UpdateMeasureSamples were built over.
        /// </summary>
        public void AddMeasureSampleData(float measureValue)
        {
            measureFuncSample.Add(measureValue);
        }//AddMeasureSampleData

        public void ClearMeasureSampleData()
        {
            measureFuncSample.Clear();
        }

        #endregion

        public bool Stabled
        {
            get { return _stabled; }
            // Only a real transition acts. Turning true records the start tick that StabledTicks
            // and StabledTimeText count from. The event is raised directly, in the same way
            // TriggerOnStabledStatusChanged would raise it.
            set
            {
                if (_stabled != value)
                {
                    _stabled = value;
                    if (_stabled)
                    {
                        stableStartTicks = DateTime.Now.Ticks;
                    }
                    if (null != OnStabledStatusChanged)
                        OnStabledStatusChanged(this, value);
                }
            }
        }

        /// <summary>
        /// Elapsed time in 100-nanosecond DateTime ticks since the channel last became stable.
        /// </summary>
        public long StabledTicks
        {
            get
            {
                return DateTime.Now.Ticks - stableStartTicks;
            }
        }

        /// <summary>
        /// An empty string while not stable. Otherwise the text is "+h:mm:ss" with hours not
        /// padded; for example, 3725 seconds gives hours 1, minutes (3725 - 3600) / 60 = 2 and
        /// seconds 3725 % 60 = 5, which prints "+1:02:05".
        /// </summary>
        public string StabledTimeText
        {
            get
            {
                string symbol = string.Empty;
                if (_stabled)
                {

                    long num = StabledTicks; //ticks value
                    symbol = "+";
                    // One second is 10,000,000 DateTime ticks, and integer division drops the
                    // fractional second.
                    num = (num / 10000000); //seconds value
                    int hours = (int)(num / 3600);

                    if (hours <= Max_Stabled_Hours)
                    {
                        int minutes = (int)((num - 3600 * hours) / 60);
                        int seconds = (int)(num % 60);

                        return string.Format("{3}{0}:{1}:{2}", hours.ToString(),
                            minutes < 10 ? "0" + minutes.ToString() : minutes.ToString(),
                            seconds < 10 ? "0" + seconds.ToString() : seconds.ToString(), symbol);
                    }
                    else return string.Format("+OL");
                }
                else return symbol;
            }
        }

        #endregion

        public ChannelFunctionType FunctionType
        {
            get { return funcType; }
            private set { funcType = value; }
        }

        #region 通道设置
        public double AbsDelta_kPa { get; protected set; }
        /// <summary>
        /// Virtual and settable from outside. The lazy helpers, IsStableRunning and the PUnit,
        /// PType and Digits setters all dereference it.
        /// </summary>
        public virtual PressureChannelSettings ChannelSettings { get; set; }
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public PressureChannel(Guid id, string name, ChannelType chType, ChannelFunctionType funcType, TRange range, Image normal, Image active)
        {
            this.id = id;
            this.name = name;

            // A null image argument leaves the field null rather than replacing it with a default.
            if (normal != null) this.image = normal;
            if (active != null) this.activeImage = active;

            this.chType = chType;
            // Both ranges start as TPressureRange.Empty, so the unit, type and digit properties
            // report the empty range until a derived class or caller assigns real ranges.
            this.InnerRange = TPressureRange.Empty;
            this.FunctionType = funcType;

            this.PRange = TPressureRange.Empty;
            // Filtering, stability, taring and statistics start as supported and scaling does not.
            // The lazy helpers read these flags when they are first built.
            this.statisticSupport = this.stableSupport = this.filterSupport = this.tareSupport = true;
            this.scaleSupport = false;
        }//constructor

        public virtual bool SetProcessValues(PressureType controllerPType, params double[] processValues)
        {
            // With this base version no values are ever accepted.
            return false;
        }

        public bool IsQualifiedPressureUnit(Unit value)
        {
            // Convenience overload that discards the integer digit count.
            int integerbits = 0;
            return IsQualifiedPressureUnit(value, out integerbits);
        }
        public bool IsQualifiedPressureUnit(Unit value, out int integerbits)
        {
            // Converts the inner range's largest absolute value from the current unit into the
            // candidate unit and truncates it to a whole number; for example, 700 kPa becomes
            // 700000 Pa. The unit qualifies when the digit count TextConverter.Integerbits returns
            // for that number is within Range.DigitsLimit.
            double max = InnerRange.MaxAbsValue;
            max = Unit.Convert(max, PUnit, value);
            integerbits = TextConverter.Integerbits((long)(max));
            return integerbits <= Range.DigitsLimit;
        }

        #region 功能项属性

        protected object settingLocker = new object();

        #endregion

        #region Settings

        /// <summary>
        /// Empty here, so the setters that call SaveChannelSettings persist nothing unless an
        /// override supplies storage.
        /// </summary>
        public virtual void LoadChannelSettings()
        {
        }

        public virtual void SaveChannelSettings()
        {
        }

        /// <summary>
        /// Shared by the unit, type and digit setters and by the SetInternal methods they call. C#
        /// lock is re-entrant on the same thread, so those nested locks do not deadlock.
        /// </summary>
        protected object pressurePropertyLocker = new object();

        protected virtual void SetInternalVarType()
        {
            // 100 is used when no GetAtmosphere handler is assigned.
            var atmosphere = 100f;
            if (GetAtmosphere != null)
                atmosphere = GetAtmosphere();

            lock (pressurePropertyLocker)
            {
                // FilterVar and TaredVar must really be TPressureVar instances, or these casts
                // throw InvalidCastException.
                TPressureVar.SetPType((TPressureVar)FilterVar, PRange.PType, atmosphere);
                TPressureVar.SetPType((TPressureVar)TaredVar, PRange.PType, atmosphere);
            }
        }

        protected virtual void SetInternalUnit()
        {
            lock (pressurePropertyLocker)
            {
                // Passes the range's unit together with its digits and decimals, so both variables
                // format exactly like PRange.
                TVar.SetUnit(FilterVar, PRange.Unit, this.PRange.Digits, PRange.Decimals);
                TVar.SetUnit(TaredVar, PRange.Unit, this.PRange.Digits, PRange.Decimals);
            }
        }

        protected virtual void SetInternalDigit()
        {
            lock (pressurePropertyLocker)
            {
                // Called after TRange.SetDigits, so it copies the resolution the range accepted
                // rather than the value that was requested.
                TVar.SetDigits(FilterVar, PRange.Digits, PRange.Decimals);
                TVar.SetDigits(TaredVar, PRange.Digits, PRange.Decimals);
            }
        }

        #endregion

    }
}
