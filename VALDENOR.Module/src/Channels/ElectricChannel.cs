/*
 * Base electrical measurement channel: it holds the channel's identity, range, a set of TVar
 * readings, lazily built channel functions (filter, tare, statistics, stability) and change events
 * that subclasses raise through the Trigger methods. Range starts as TRange.Empty, and
 * UpdateRangeByInternalItemCode later creates the readings from the current Range. On first
 * creation PV and SV are set to the same object as TaredVar. Settings are loaded on the first read
 * of ChannelSettings. That read also wires the config-change hook and replays it for filtering,
 * scale and statistic. Filter, TareFunc, DataStatisticFunc and IsStableRunning read
 * ChannelSettings, so touching any of them can trigger that load. The IsOverRange,
 * IsOverRangeAlarm and Stabled setters raise their events only when the value actually flips.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;

using SelreFen.Application;
using SelreFen.Application.Core;

using VALDENOR.Core;
using VALDENOR.Core.Platform;
using VALDENOR.Core.Platform.Electric;
using VALDENOR.Module.Base;
using VALDENOR.Module.Common;
using VALDENOR.Module.ChannelSettings;
using VALDENOR.Module.Functions;

namespace VALDENOR.Module.Channels
{
    public class ElectricChannel : IChannel
    {
        #region Fields
        /// <summary>
        /// Cap for StabledTimeText. Elapsed stable time up to 100 whole hours is shown as h:mm:ss,
        /// and from 101 hours on the text becomes "+OL".
        /// </summary>
        private const int Max_Stabled_Hours = 100;

        /// <summary>
        /// Taken only around the first creation of _channelSettings in the ChannelSettings getter.
        /// </summary>
        protected Object settingLocker = new Object();

        private EInternalChannelCode _internalElectricItemCode;

        /// <summary>
        /// Backing flags for IsOverRange and IsOverRangeAlarm, whose setters compare against them
        /// to detect a real change.
        /// </summary>
        private bool _isOverRange;
        private bool _isOverRangeAlarm;

        /// <summary>
        /// Backing delegates for the events below. The Trigger methods read these fields directly,
        /// without the lock used by the add/remove accessors.
        /// </summary>
        private OnResolutionChangedEventHandler onResolutionChanged = null;
        private OnStabledStatusChangedEventHandler onStabledStatusChanged = null;
        private OnOverrangeChangedEventHandler onOverRangeChanged = null;
        private OnOverrangeWarningChangedEventHandler onOverRangeWarningChanged = null;
        private OnProcessValueChangedEventHandler onProcessValueChanged = null;
        private OnTaredVarChangedEventHandler onTaredValueChanged = null;
        private OnChFuncItemStateChangedEventHandler onChFuncItemStateChanged = null;

        private bool _isAutoRange = false;

        /// <summary>
        /// Lazily created by Filter, TareFunc and DataStatisticFunc. _tXferFunction is not created
        /// here and stays null unless a subclass assigns it.
        /// </summary>
        protected DataFilter _dataFilter = null;
        protected TareFunction _tareFunction = null;
        protected TXferFunction _tXferFunction = null;
        protected DataStatistics _dataStatisticFunc = null;

        private bool _stabled;
        /// <summary>
        /// Value of DateTime.Now.Ticks at the last moment Stabled turned true; 0 until that first
        /// happens.
        /// </summary>
        private long stableStartTicks = 0;

        /// <summary>
        /// Filled on the first read of ChannelSettings; null until then.
        /// </summary>
        protected ElectricChannelSettings _channelSettings = null;
        #endregion

        #region Properties

        public Guid Id { get; protected set; }
        public String Name { get; protected set; }
        public virtual bool IsOnline { get; protected set; }
        public ChannelType ChannelType { get; protected set; }
        public Image Image { get; protected set; }
        public Image ActiveImage { get; protected set; }

        public String Accuracy { get { return Range.Accuracy; } }

        public TRange Range { get; protected set; }
        public DateTime? CalDate { get; private set; }

        public virtual bool IsCanMeasure { get { return true; } }
        public virtual bool IsCanSource { get { return false; } }
        public virtual bool IsCanAutoSource { get { return false; } }
        public virtual bool IsIndication { get { return false; } }
        public virtual bool ZeroEnable { get { return true; } }

        #region Variables

        public TVar PV { get; protected set; }
        public TVar SV { get; protected set; }
        public TVar FV { get; protected set; }
        public TVar TV { get; protected set; }
        public TVar ScaledVar { get; protected set; }
        public TVar TaredVar { get; protected set; }
        public TVar FilterVar { get; protected set; }
        public TVar SensorTrimmedVar { get; protected set; }
        public TVar SensorRawVar { get; protected set; }

        public bool FilterSupport { get; protected set; }
        public bool StableSupport { get; protected set; }
        public bool TareSupport { get; protected set; }
        public bool StatisticSupport { get; protected set; }
        public bool ScaleSupport { get; protected set; }         

        #endregion

        #region ChannelFuncItem Events

        /// <summary>
        /// MethodImplOptions.Synchronized on each accessor makes subscribe and unsubscribe on one
        /// channel instance run under a lock on that instance.
        /// </summary>
        public event OnResolutionChangedEventHandler OnResolutionChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { onResolutionChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { onResolutionChanged -= value; }
        }

        public event OnStabledStatusChangedEventHandler OnStabledStatusChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { onStabledStatusChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { onStabledStatusChanged -= value; }
        }

        public event OnOverrangeChangedEventHandler OnOverrangeChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { onOverRangeChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { onOverRangeChanged -= value; }
        }

        public event OnOverrangeWarningChangedEventHandler OnOverrangeAlarmChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { onOverRangeWarningChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { onOverRangeWarningChanged -= value; }
        }

        public event OnProcessValueChangedEventHandler OnProcessValueChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { onProcessValueChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { onProcessValueChanged -= value; }
        }

        public event OnTaredVarChangedEventHandler OnTaredVarChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { onTaredValueChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { onTaredValueChanged -= value; }
        }

        public event OnChFuncItemStateChangedEventHandler OnChFuncItemStateChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { onChFuncItemStateChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { onChFuncItemStateChanged -= value; }
        }

        #endregion

        #region Functions

        /// <summary>
        /// Each Trigger method invokes its delegate only if someone subscribed. A handler that
        /// throws stops the remaining handlers and propagates to the caller.
        /// </summary>
        public void TriggerOnResolutionChanged(int digits, int decimals)
        {
            if (onResolutionChanged != null) onResolutionChanged(this, digits, decimals);
        }

        public void TriggerOnStabledStatusChanged(bool isStable)
        {
            if (onStabledStatusChanged != null) onStabledStatusChanged(this, isStable);
        }

        public void TriggerOnOverrangeChanged(bool isOverRange)
        {
            if (onOverRangeChanged != null) onOverRangeChanged(this, isOverRange);
        }

        public void TriggerOnOverrangeAlarmChanged(bool isOverRangeAlarm)
        {
            if (onOverRangeWarningChanged != null) onOverRangeWarningChanged(this, isOverRangeAlarm);
        }

        public void TriggerOnProcessValueChanged()
        {
            if (onProcessValueChanged != null) onProcessValueChanged(this);
        }

        public void TriggerOnTaredVarChanged(TVar taredVar)
        {
            if (onTaredValueChanged != null) onTaredValueChanged(this, taredVar);
        }

        public void TriggerOnChFuncItemStateChanged(ChFuncItem item, bool isRunning)
        {
            if (onChFuncItemStateChanged != null) onChFuncItemStateChanged(this, item, isRunning);
        }

        /// <summary>
        /// Drops every subscriber of the item-state event at once, outside the synchronized
        /// accessors.
        /// </summary>
        public void ClearOnChFuncItemStateChangedEvents()
        {
            onChFuncItemStateChanged = null;
        }

        #endregion

        #region Channel Range

        public bool IsAutoRange
        {
            get { return _isAutoRange; }
            protected set { _isAutoRange = value; }
        }

        public string DisplayRangeText { get; set; }

        public TRange InnerRange { get; protected set; }

        public EInternalChannelCode InternalElectricItemCode
        {
            get { return _internalElectricItemCode; }
            protected set
            {
                // The comparison only skips a redundant write; no event is raised either way.
                if (_internalElectricItemCode != value) _internalElectricItemCode = value;
            }
        }

        public Unit InternalUnit { get { return Range.Unit; } }
        public String RangeText { get { return Range.RangeText; } }
        public virtual String RangeTextWithoutUnit { get { return Range.RangeTextWithoutUnit; } }
        public virtual double LRV { get { return Range.LRV; } }
        public virtual double URV { get { return Range.URV; } }
        /// <summary>
        /// On a real change, Range is updated first, because SetInternalDigit reads Digits and
        /// Decimals back from Range. Then the new value is stored in the settings, the profile is
        /// saved under FunctionType, and OnResolutionChanged reports the resulting Range.Digits and
        /// Range.Decimals. Setting the current value does nothing.
        /// </summary>
        public virtual int Digits
        {
            get { return Range.Digits; }
            set
            {
                if (Digits != value)
                {
                    TRange.SetDigits(Range, value);
                    this.SetInternalDigit();
                    ChannelSettings.Digits = value;
                    ElectricChannelSettings.SaveProfile(this.FunctionType, ChannelSettings);
                    TriggerOnResolutionChanged(Range.Digits, Range.Decimals);
                }
            }
        }
        public virtual int Decimals { get { return Range.Decimals; } }

        #endregion

        #region Variable Text
        /// <summary>
        /// Empty until the variable exists, which happens in UpdateRangeByInternalItemCode.
        /// </summary>
        public virtual String PVText { get { return PV != null ? PV.ValueText : String.Empty; } }
        public String SensorRawVarText { get { return SensorRawVar != null ? SensorRawVar.ValueText : String.Empty; } }
        public String SensorTrimmedVarText { get { return SensorTrimmedVar != null ? SensorTrimmedVar.ValueText : String.Empty; } }
        #endregion

        public bool IsOverRange
        {
            get { return _isOverRange; }
            // Raises OnOverrangeChanged only when the flag actually changes.
            protected set
            {
                if (_isOverRange != value)
                {
                    _isOverRange = value;
                    this.TriggerOnOverrangeChanged(value);
                }
            }
        }

        public bool IsOverRangeAlarm
        {
            get { return _isOverRangeAlarm; }
            protected set
            {
                if (_isOverRangeAlarm != value)
                {
                    _isOverRangeAlarm = value;
                    // The alarm sound is started or stopped before subscribers are notified of the
                    // new state.
                    if (value) Sound.StartOverRangeAlarm(); else Sound.StopOverRangeAlarm();
                    this.TriggerOnOverrangeAlarmChanged(value);
                }
            }
        }

        #region Channel Functions

        #region Filter

        /// <summary>
        /// Built on first read from FilterSupport and ChannelSettings.FilterConfig. Changing
        /// FilterSupport later does not rebuild an existing filter.
        /// </summary>
        public DataFilter Filter
        {
            get
            {
                if (_dataFilter == null)
                    _dataFilter = new DataFilter(this.FilterSupport, this.ChannelSettings.FilterConfig);
                return _dataFilter;
            }
        }

        #endregion

        #region Tare

        public TareFunction TareFunc
        {
            get
            {
                // Same lazy pattern as Filter. It also reads ChannelSettings, which may load the
                // settings.
                if (_tareFunction == null)
                    _tareFunction = new TareFunction(this.TareSupport, this.ChannelSettings.TareConfig);
                return _tareFunction;
            }
        }

        #endregion

        #region Transfer Function

        public TXferFunction TXferFunc { get { return _tXferFunction; } }

        #endregion

        #region Data Statistic

        public DataStatistics DataStatisticFunc
        {
            get
            {
                if (_dataStatisticFunc == null)
                {
                    _dataStatisticFunc = new DataStatistics(this.StatisticSupport, this.ChannelSettings.DataStatisticsConfig);
                }

                return _dataStatisticFunc;
            }
        }

        #endregion

        #region Stable

        /// <summary>
        /// True only when the channel supports stability and the loaded settings enable it.
        /// </summary>
        public bool IsStableRunning
        {
            get { return StableSupport && this.ChannelSettings.StableConfig.Enable; }
        }

        public bool Stabled
        {
            get { return _stabled; }
            // Turning true records the start ticks. Turning false keeps the old start, so
            // StabledTicks is meaningful only while Stabled is true.
            set
            {
                if (_stabled != value)
                {
                    _stabled = value;
                    if (_stabled)
                    {
                        stableStartTicks = DateTime.Now.Ticks;
                    }
                    if (onStabledStatusChanged != null) onStabledStatusChanged(this, value);
                }
            }
        }

        /// <summary>
        /// Elapsed 100-ns ticks since stability was last reached. Before the first stable moment it
        /// counts from tick 0.
        /// </summary>
        public long StabledTicks
        {
            get
            {
                return DateTime.Now.Ticks - stableStartTicks;
            }
        }

        /// <summary>
        /// Example: 3725 elapsed seconds gives hours 1, minutes (3725 - 3600) / 60 = 2 and seconds
        /// 3725 % 60 = 5. The result is "+1:02:05", with the "+" prefix always placed first.
        /// Returns an empty string when not stable.
        /// </summary>
        public string StabledTimeText
        {
            get
            {
                if (_stabled)
                {
                    long ticks = StabledTicks;
                    string str_maxTime = "+";
                    // Converts ticks to whole seconds, dropping any fraction.
                    ticks = (int)(ticks / TimeSpan.TicksPerSecond);


                    int hours = (int)ticks / 3600;
                    if (hours <= Max_Stabled_Hours)
                    {
                        // Minutes come from the seconds left after removing full hours. Minutes
                        // and seconds are zero-padded to two digits; hours are not padded.
                        int minutes = (int)((ticks - (3600 * hours)) / 60);
                        int seconds = (int)(ticks % 60);

                        return String.Format("{3}{0}:{1}:{2}",
                                             hours.ToString(),
                                             minutes < 10 ? "0" + minutes.ToString() : minutes.ToString(),
                                             seconds < 10 ? "0" + seconds.ToString() : seconds.ToString(),
                                             str_maxTime);
                    }
                    else
                        return String.Format("{0}OL", str_maxTime);
                }
                else
                    return String.Empty;
            }
        }

        #endregion

        #endregion

        #endregion

        public ChannelFunctionType FunctionType { get; private set; }

        /// <summary>
        /// Double-checked lazy load under settingLocker. If GetElectricChSettings returns null, the
        /// getter returns null and the next read tries again.
        /// </summary>
        public virtual ElectricChannelSettings ChannelSettings
        {
            get
            {
                if (this._channelSettings == null)
                {
                    lock (settingLocker)
                    {
                        if (this._channelSettings == null)
                            this._channelSettings = ElectricChannelSettings.GetElectricChSettings(this);
                    }
                    // Runs on the read that loaded the settings. It wires the hook, then replays
                    // it for DataFiltering, Scale and Statistic so an override can apply those
                    // configs immediately.
                    if (this._channelSettings != null)
                    {
                        // Assigned with =, not +=, so any handler already set on the settings
                        // object is replaced.
                        this._channelSettings.OnChFuncItemConfigChanged = new OnChFuncItemConfigChangedEventHandler(_channelSetting_OnChFuncItemConfigChanged);
                        this._channelSetting_OnChFuncItemConfigChanged(ChFuncItem.DataFiltering);
                        this._channelSetting_OnChFuncItemConfigChanged(ChFuncItem.Scale);
                        this._channelSetting_OnChFuncItemConfigChanged(ChFuncItem.Statistic);
                    }
                }
                return this._channelSettings;
            }
        }

        /// <summary>
        /// Range starts as TRange.Empty, so Range-derived members such as Accuracy and Digits
        /// reflect an empty range until a subclass loads a real one.
        /// </summary>
        public ElectricChannel(String name, ChannelFunctionType functionType, EInternalChannelCode itemCode, Image image, Image active)
        {
            // The Id depends only on functionType, placed in the last byte. For example, 5 gives
            // 00000000-0001-0000-0000-000000000005, so channels with the same function type share
            // an Id.
            this.Id = new Guid(0, 1, 0, 0, 0, 0, 0, 0, 0, 0, (byte)functionType);
            this.Name = name;
            this.ChannelType = ChannelType.Electricity;
            this.FunctionType = functionType;
            this.InternalElectricItemCode = itemCode;
            this.Image = image;
            this.ActiveImage = active;
            this.Range = TRange.Empty;
        }

        /// <summary>
        /// Empty hook called from the ChannelSettings getter and by the settings object. Subclasses
        /// override it to react to the given item's config.
        /// </summary>
        protected virtual void _channelSetting_OnChFuncItemConfigChanged(ChFuncItem item)
        {
        }

        /// <summary>
        /// Resets the channel. Clearing a set overrange flag raises its event, and clearing the
        /// alarm stops its sound. Stabled is reset only when stability is supported.
        /// </summary>
        public virtual void ResetToInitialState()
        {
            // The right-hand assignment runs first, so the alarm is cleared before IsOverRange.
            this.IsOverRange = this.IsOverRangeAlarm = false;
            if (this.StableSupport) this.Stabled = false;
        }

        /// <summary>
        /// Base version accepts and ignores the values, reporting success.
        /// </summary>
        public virtual bool SetProcessValues(params double[] processValues)
        {
            return true;
        }

        /// <summary>
        /// On the first call each reading is created from the current Range unit and
        /// Digits/Decimals. Later calls only pass the new digits and decimals to TVar.SetDigits.
        /// </summary>
        public virtual void UpdateRangeByInternalItemCode(EInternalChannelCode itemCode)
        {
            #region new UUT item value

            if (this.SensorRawVar == null) this.SensorRawVar = new TVar(this.Range.Unit, this.Digits, this.Decimals);
            else TVar.SetDigits(this.SensorRawVar, this.Digits, this.Decimals);

            if (this.SensorTrimmedVar == null) this.SensorTrimmedVar = new TVar(this.Range.Unit, this.Digits, this.Decimals);
            else TVar.SetDigits(this.SensorTrimmedVar, this.Digits, this.Decimals);

            if (this.TV == null) this.TV = new TVar(this.Range.Unit, this.Digits, this.Decimals);
            else TVar.SetDigits(this.TV, this.Digits, this.Decimals);

            if (this.FV == null) this.FV = new TVar(this.Range.Unit, this.Digits, this.Decimals);
            else TVar.SetDigits(this.FV, this.Digits, this.Decimals);

            if (this.FilterVar == null) this.FilterVar = new TVar(this.Range.Unit, this.Digits, this.Decimals);
            else TVar.SetDigits(this.FilterVar, this.Digits, this.Decimals);

            if (this.TaredVar == null) this.TaredVar = new TVar(this.Range.Unit, this.Digits, this.Decimals);
            else TVar.SetDigits(this.TaredVar, this.Digits, this.Decimals);

            // Built from InnerRange rather than Range, and only when absent; it is not resized
            // afterwards.
            if (this.ScaledVar == null) this.ScaledVar = new TVar(this.InnerRange);

            if (this.PV == null)
            {
                // Only on the first call. PV and SV then refer to the TaredVar object itself, so
                // updates to TaredVar show through them.
                this.PV = this.SV = this.TaredVar;
            }
            #endregion
        }

        /// <summary>
        /// Base default: no channel code matches.
        /// </summary>
        public virtual bool IsSameChannel(EInternalChannelCode channelCode)
        {
            return false;
        }

        /// <summary>
        /// Base defaults report that nothing was loaded; subclasses override both overloads.
        /// </summary>
        public virtual bool Load() { return false; }

        public virtual bool Load(TRange range) { return false; }

        protected virtual EInternalChannelCode GetInternalCodeByRange(TRange range)
        {
            // Base default: no range maps to an internal code.
            return EInternalChannelCode.NULL;
        }

        /// <summary>
        /// Resyncs only FilterVar and TaredVar to Range. PV and SV follow because they alias
        /// TaredVar.
        /// </summary>
        protected virtual void SetInternalDigit()
        {
            #region internal
            TVar.SetDigits(this.FilterVar, this.Digits, this.Decimals);
            TVar.SetDigits(this.TaredVar, this.Digits, this.Decimals);
            #endregion
        }
    }
}
