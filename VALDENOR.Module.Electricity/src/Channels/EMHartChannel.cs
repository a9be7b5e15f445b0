/*
 * Represents the HART measurement channel, whose circuit is one of the codes Hart, HartInternal or
 * HartExternal, chosen from a range or from the code saved in ChannelSettings. SetChannel switches
 * the electric board, turns HART on, saves the code and profile, and refreshes the decimals and
 * range. Value text, unit, decimals and range all follow the process item selected on the shared
 * HartService.Entity. LoopCurrent uses the locally sampled loop current with its own decimals,
 * while every other item uses the device's HartPVValue. SetProcessValues pushes the chosen value
 * through the trimmed, filtered, tared and scaled variables and then raises the change events.
 * RefreshTVarUnits and SetChannelRange re-derive units and range from the currently selected item.
 */
using System;
using VALDENOR.Core;
using VALDENOR.Core.Platform.Electric;
using VALDENOR.Module.Base;
using VALDENOR.Module.ChannelSettings;
using VALDENOR.Module.Common;
using VALDENOR.Module.Functions;
using VALDENOR.Resources;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using SelreFen.IO.Log;

namespace VALDENOR.Module.Electricity.Channels
{
    //HART通道
    public class EMHartChannel : MeasureChannel
    {
        //是否是外部电阻
        protected bool _TargetIsExternalResistance;

        //电流小数点位数
        protected int _LoopCurrentDecimals;

        //小数点位数
        protected int _Decimals;


        #region Inner Start

        //电流
        private double _LoopCurrent;

        //电流采样值
        private double _LoopCurrentRaw;

        #endregion

        #region Inner Range

        /// <summary>
        /// Inner hart IPIR
        /// </summary>
        public TRange InnerHartIPIR { get; private set; }
        /// <summary>
        /// Inner hart EPIR
        /// </summary>
        public TRange InnerHartEPIR { get; private set; }
        /// <summary>
        /// Inner hart EPER
        /// </summary>
        public TRange InnerHartEPER { get; private set; }

        /// <summary>
        /// HartIPIR
        /// </summary>
        public TRange HartIPIR { get; private set; }
        /// <summary>
        /// HartEPIR
        /// </summary>
        public TRange HartEPIR { get; private set; }
        /// <summary>
        /// HartEPER
        /// </summary>
        public TRange HartEPER { get; private set; }
        #endregion


        /// <summary>
        /// 是否可以设置零点
        /// </summary>
        public override bool ZeroEnable
        {
            // Zeroing is never offered for this channel.
            get { return false; }
        }


        //是否是外部电阻
        public bool TargetIsExternalResistance
        {
            set { _TargetIsExternalResistance = value; }
        }

        /// <summary>
        /// 是否开启回路供电
        /// </summary>
        public bool LoopPowerEnable
        {
            // Only the plain Hart code reports loop power, so HartInternal and HartExternal both
            // give false.
            get { return InternalElectricItemCode == EInternalChannelCode.Hart; }
        }

        /// <summary>
        /// 是否是外部电阻
        /// </summary>
        public bool IsExternalResistance
        {
            // True only for HartExternal, which SetChannel copies into TargetIsExternalResistance
            // after each switch.
            get { return InternalElectricItemCode == EInternalChannelCode.HartExternal; }
        }


        /// <summary>
        /// PV值
        /// </summary>
        public override string PVText
        {
            // In LoopCurrent mode this shows the loop current kept by SetProcessValues, using
            // LoopCurrentDecimals. For any other item it shows the device's HartPVValue using
            // Decimals, which then resolves to PvDecimals.
            get
            {
                //电路电流
                if (VALDENOR.Module.Electricity.Hart.HartService.Entity.ProccessItem == Hart.HartProcessItem.LoopCurrent) {
                    return TextConverter.Format(LoopCurrent, LoopCurrentDecimals);
                }
                return TextConverter.Format(VALDENOR.Module.Electricity.Hart.HartService.Entity.HartPVValue, Decimals);
            }
        }

        /// <summary>
        /// PVAO and LoopCurrent both report mA, and PercentOfRange builds a fresh "%" unit on each
        /// read. SDCEnable and any other value fall to Unit.Empty.
        /// </summary>
        public Unit Unit
        {
            get
            {
                VALDENOR.Module.Electricity.Hart.HartService service = VALDENOR.Module.Electricity.Hart.HartService.Entity;
                switch (service.ProccessItem) {
                    case Hart.HartProcessItem.PV:
                        return service.PVUnit;
                    case Hart.HartProcessItem.SV:
                        return service.SVUnit;
                    case Hart.HartProcessItem.TV:
                        return service.TVUnit;
                    case Hart.HartProcessItem.FV:
                        return service.FVUnit;
                    case Hart.HartProcessItem.PVAO:
                    case Hart.HartProcessItem.LoopCurrent:
                        return ElectricUnit.mA;
                    case Hart.HartProcessItem.PercentOfRange:
                        return new TextualUnit("%");
                    default:
                        return Unit.Empty;
                }
            }
        }

        //电流小数点位数
        public int LoopCurrentDecimals
        {
            get { return _LoopCurrentDecimals; }
            set
            {
                _LoopCurrentDecimals = value;
                // SensorRawVar gets Digits, fixed at 7, and Decimals. Decimals equals the new
                // loop-current value only while LoopCurrent is selected; otherwise it is
                // PvDecimals.
                TVar.SetDigits(SensorRawVar, Digits, Decimals);
            }
        }

        /// <summary>
        /// Switches between the two decimal counts on each read, so the result changes as soon as
        /// the service's process item changes.
        /// </summary>
        public override int Decimals
        {
            get
            {
                VALDENOR.Module.Electricity.Hart.HartService service = VALDENOR.Module.Electricity.Hart.HartService.Entity;
                if (service.ProccessItem == Hart.HartProcessItem.LoopCurrent) {
                    return _LoopCurrentDecimals;
                }
                else {
                    return _Decimals;
                }
            }
        }

        public int PvDecimals
        {
            get { return _Decimals; }
            set
            {
                // Storing first matters because SetInternalDecimals reads Decimals, which returns
                // _Decimals for every item except LoopCurrent.
                _Decimals = value;
                SetInternalDecimals();
            }
        }

        public override int Digits
        {
            get
            {
                // Digits is pinned at 7 and the setter discards any value, so digit settings from
                // outside have no effect.
                return 7;
            }
            set
            {
            }
        }

        /// <summary>
        /// Range Text
        /// </summary>
        public string RangeText
        {
            get
            {
                // Returns the channel name given to the base constructor rather than a range
                // description.
                return this.Name;
            }
        }

        /// <summary>
        /// Range Text without Unit
        /// </summary>
        public override string RangeTextWithoutUnit
        {
            get
            {
                // Returns DisplayRangeText, which the constructor sets to "HART".
                return DisplayRangeText;
            }
        }

        /// <summary>
        /// 电流值
        /// </summary>
        public double LoopCurrent
        {
            get { return _LoopCurrent; }
            // Written from outside only within this assembly; SetProcessValues also writes the
            // field directly with the filter result.
            internal set { _LoopCurrent = value; }
        }

        /// <summary>
        /// 电流采样点
        /// </summary>
        public double LoopCurrentRaw
        {
            get { return _LoopCurrentRaw; }
            set { _LoopCurrentRaw = value; }
        }

        /// <summary>
        /// LoopCurrent
        /// </summary>
        public string LoopCurrentText
        {
            get { return TextConverter.Format(LoopCurrent, LoopCurrentDecimals); }
        }


        /// <summary>
        /// Constructs an empty instance of EMHartChannel.
        /// </summary>
        public EMHartChannel()
            : base("HART", ChannelFunctionType.Hart, EInternalChannelCode.Hart, ImagesManager.Channel.Hart, ImagesManager.Channel.Hart_Active)
        {
            // All six ranges share the same limits and differ only by name. GetInternalCodeByRange
            // tells the public HartEPER and HartEPIR instances apart with ==.
            InnerHartIPIR = new TRange("HART IPIR", 6, -30, 30, -31, 31, ElectricUnit.mA, "0.005%");
            InnerHartEPIR = new TRange("HART EPIR", 6, -30, 30, -31, 31, ElectricUnit.mA, "0.005%");
            InnerHartEPER = new TRange("HART EPER", 6, -30, 30, -31, 31, ElectricUnit.mA, "0.005%");

            HartIPIR = new TRange("HART IPIR", 6, -30, 30, -31, 31, ElectricUnit.mA, "0.005%");
            HartEPIR = new TRange("HART EPIR", 6, -30, 30, -31, 31, ElectricUnit.mA, "0.005%");
            HartEPER = new TRange("HART EPER", 6, -30, 30, -31, 31, ElectricUnit.mA, "0.005%");

            // The IPIR inner copy is the inner range no matter which HART code is loaded later.
            this.InnerRange = InnerHartIPIR;

            // Only filtering is enabled; scale, tare, statistics and stability are all switched
            // off here.
            ScaleSupport = TareSupport = StatisticSupport = StableSupport = false;
            FilterSupport = true;

            DisplayRangeText = "HART";

            // Sets up the initial range for the plain Hart code before any Load.
            UpdateRangeByInternalItemCode(EInternalChannelCode.Hart);

            //初始化时，设置滤波器参数
            ChannelSettings.FilterConfig = new FilterConfig(true, FilterType.Average, 10, 2, 1);
        }


        /// <summary>
        /// Determines whether the specified channel code is the same as channel.
        /// </summary>
        /// <param name="channelCode">EInternalChannelCode object.</param>
        /// <returns></returns>
        public override bool IsSameChannel(EInternalChannelCode channelCode)
        {
            // Relies on the numeric order of EInternalChannelCode: any code whose value lies from
            // Hart to HartExternal inclusive counts as this channel. The stored code is not
            // consulted.
            return (channelCode >= EInternalChannelCode.Hart && channelCode <= EInternalChannelCode.HartExternal);

        }

        //设置通道的小数点位数
        protected void SetInternalDecimals()
        {
            // The same Digits and Decimals pair is applied to all four processed variables so they
            // display alike.
            TVar.SetDigits(SensorTrimmedVar, Digits, Decimals);
            TVar.SetDigits(FilterVar, Digits, Decimals);
            TVar.SetDigits(TaredVar, Digits, Decimals);
            TVar.SetDigits(ScaledVar, Digits, Decimals);
        }

        public override void UpdateRangeByInternalItemCode(EInternalChannelCode itemCode)
        {
            // Adds nothing beyond the base behaviour; Range for HART is rebuilt separately by
            // SetChannelRange.
            base.UpdateRangeByInternalItemCode(itemCode);
        }

        protected override EInternalChannelCode GetInternalCodeByRange(TRange range)
        {
            // HartEPER maps to HartExternal and HartEPIR to HartInternal. Anything else, HartIPIR
            // included, falls back to plain Hart.
            if (range == HartEPER)
                return EInternalChannelCode.HartExternal;
            else if (range == HartEPIR)
                return EInternalChannelCode.HartInternal;
            return EInternalChannelCode.Hart;
        }

        public override bool Load()
        {
            // The saved integer is compared with 0x16 and then cast straight to
            // EInternalChannelCode. SetChannel recomputes the external flag from
            // IsExternalResistance on both success and failure anyway.
            this.TargetIsExternalResistance = ChannelSettings.InternalCode == 0x16;
            InternalElectricItemCode = (EInternalChannelCode)ChannelSettings.InternalCode;
            EInternalChannelCode code = InternalElectricItemCode;
            // Load without a range restores whatever circuit code the last successful SetChannel
            // saved.
            return SetChannel(code);
        }

        public override bool Load(TRange range)
        {
            EInternalChannelCode itemCode = GetInternalCodeByRange(range);
            return SetChannel(itemCode);
        }

        private bool SetChannel(EInternalChannelCode itemCode)
        {
            // Every later step runs only after the board accepts the switch. HART is enabled only
            // when it is not already open.
            if (ElectricBoard.SetChannel(itemCode)) {
                //设置为HART通道
                if (!VALDENOR.Module.Electricity.Hart.HartService.Entity.HART.HARTFunctionOpened)
                    VALDENOR.Module.Electricity.Hart.HartService.Entity.HART.EnableHARTFunction(true);

                // Persisting the code lets a later Load() without a range restore the same
                // circuit.
                ChannelSettings.InternalCode = (int)itemCode;

                InternalElectricItemCode = itemCode;

                TargetIsExternalResistance = IsExternalResistance;

                // The reading takes the electric decimals that each load applies to a channel's PV.
                PvDecimals = ChannelGeneralSettings.Entity.EleDecimals;

                // The range is refreshed and the profile saved only after the code and decimals
                // are updated, so the saved profile holds the new InternalCode.
                UpdateRangeByInternalItemCode(InternalElectricItemCode);
                ElectricChannelSettings.SaveProfile(this.FunctionType, ChannelSettings);
                return true;
            }
            else {
                // On failure InternalElectricItemCode is unchanged, so the flag is resynced to the
                // previously loaded code.
                TargetIsExternalResistance = IsExternalResistance;
                return false;
            }
        }

        /// <summary>
        /// Re-applies Unit and a decimal count to the four processed variables, then rebuilds Range
        /// through SetChannelRange. This keeps units, resolution and limits in step with the
        /// selected HART item.
        /// </summary>
        public void RefreshTVarUnits()
        {
            if (VALDENOR.Module.Electricity.Hart.HartService.Entity.ProccessItem == Hart.HartProcessItem.LoopCurrent) {
                TVar.SetUnit(SensorTrimmedVar, Unit, Digits, LoopCurrentDecimals);
                TVar.SetUnit(FilterVar, Unit, Digits, LoopCurrentDecimals);
                TVar.SetUnit(TaredVar, Unit, Digits, LoopCurrentDecimals);
                TVar.SetUnit(ScaledVar, Unit, Digits, LoopCurrentDecimals);
            }
            else {
                TVar.SetUnit(SensorTrimmedVar, Unit, Digits, Decimals);
                TVar.SetUnit(FilterVar, Unit, Digits, Decimals);
                TVar.SetUnit(TaredVar, Unit, Digits, Decimals);
                TVar.SetUnit(ScaledVar, Unit, Digits, Decimals);
            }
            SetChannelRange();
        }

        /// <summary>
        /// Sets the process values.
        /// </summary>
        /// <param name="processValues">处理后的PV采样值、电路电流的采样值和原始采样值.</param>
        /// <returns><c>true</c> , if process values were set, <c>false</c> otherwise.</returns>
        public override bool SetProcessValues(params double[] processValues)
        {
            // The last element is taken as the raw sample and element 1 as the loop-current
            // sample. For example, {pv, loop, raw} gives rawValue = raw and _LoopCurrentRaw =
            // loop.
            double rawValue = processValues[processValues.Length - 1];
            this._LoopCurrentRaw = processValues[1];

            Unit unit = Unit;
            double lowerLimit = this.LRV;
            double upperLimit = this.URV;

            //1、根据选择的HART项目,设置当前值 
            double pvValue, processValue;
            VALDENOR.Module.Electricity.Hart.HartService service = VALDENOR.Module.Electricity.Hart.HartService.Entity;
            // For any item other than LoopCurrent, both the trimmed value and SensorRawVar get the
            // device's HartPVValue. In LoopCurrent mode the trimmed value is rawValue and
            // SensorRawVar gets the loop-current sample.
            if (service.ProccessItem != Hart.HartProcessItem.LoopCurrent) {
                pvValue = processValue = service.HartPVValue;
            }
            else {
                pvValue = rawValue;
                processValue = this._LoopCurrentRaw;
            }


            TVar.SetValue(SensorTrimmedVar, pvValue, unit);
            if (processValues.Length > 1 && SensorRawVar != null)
                TVar.SetValue(SensorRawVar, processValue, InternalUnit);

            double filtedValue = pvValue;


            #region Overrange

            // Thresholds widen the LRV..URV span by profile fractions. For example, with LRV 4,
            // URV 20 (span 16) and a low fraction of 0.1, values below 4 - 1.6 = 2.4 are over
            // range. When the profile option is off, both flags keep their previous values.
            if (VALDENOR.Core.Settings.OverRangeProfile.ApplyFielbusOverrangeAlarm) {
                //Overrange
                IsOverRange = SensorTrimmedVar.Value < lowerLimit - Math.Abs(upperLimit - lowerLimit) * VALDENOR.Core.Settings.OverRangeProfile.FieldbusLowLimit
                    || SensorTrimmedVar.Value > upperLimit + Math.Abs(upperLimit - lowerLimit) * VALDENOR.Core.Settings.OverRangeProfile.FieldbusHighLimit;

                //OverrangeAlarm
                IsOverRangeAlarm = SensorTrimmedVar.Value < lowerLimit - Math.Abs(upperLimit - lowerLimit) * VALDENOR.Core.Settings.OverRangeProfile.FieldbusLowLowLimit
                    || SensorTrimmedVar.Value > upperLimit + Math.Abs(upperLimit - lowerLimit) * VALDENOR.Core.Settings.OverRangeProfile.FieldbusHighHighLimit;
            }

            #endregion


            // The filter runs on rawValue and its result goes to _LoopCurrent, not to FilterVar.
            // FilterVar, TaredVar and ScaledVar all receive the unfiltered pvValue.
            if (Filter.IsRunning) {
                _LoopCurrent = Filter.GetFilterResult(rawValue, 16d);
            }
            TVar.SetValue(FilterVar, filtedValue, unit);


            #region Stable
            // Stability samples come from FilterVar, which here holds the same value as the
            // trimmed reading.
            if (IsStableRunning)
                Electricity.Entity.AddMeasureSampleData((float)FilterVar.Value);
            #endregion

            #region Scale、Tare、Stat

            // No tare or scale is applied; both variables simply mirror the value so downstream
            // readers see a consistent set.
            TVar.SetValue(TaredVar, filtedValue, unit);

            TVar.SetValue(ScaledVar, filtedValue, unit);

            #endregion

            // Events are raised only after all four variables are updated, so handlers read a
            // complete sample.
            TriggerOnTaredVarChanged(TaredVar);
            TriggerOnProcessValueChanged();

            return true;
        }

        /// <summary>
        /// 在当前单位制、展示范围变化、小数点位数变化，刷新通道范围
        /// </summary>
        public void SetChannelRange()
        {
            VALDENOR.Module.Electricity.Hart.HartService service = VALDENOR.Module.Electricity.Hart.HartService.Entity;
            // PV uses the device's own range values and limits, while PVAO and LoopCurrent use a
            // fixed 4–20 mA span with 3–22 mA limits. PercentOfRange uses 0–100 with -5..105
            // limits, and SV, TV, FV and any other item get NaN limits. The last argument is the
            // step 0.1^decimals, so 3 decimals gives about 0.001.
            switch (service.ProccessItem) {
                case Hart.HartProcessItem.PV:
                    Range = new TRange("PV", Digits, service.HartLRV, service.HartURV,
                        service.HartLowerLimit, service.HartUpperLimit, service.PVUnit, Math.Pow(0.1, Decimals).ToString());
                    break;
                case Hart.HartProcessItem.PVAO:
                    Range = new TRange("PVAO", Digits, 4, 20, 3, 22, ElectricUnit.mA, Math.Pow(0.1, Decimals).ToString());
                    break;
                case Hart.HartProcessItem.PercentOfRange:
                    Range = new TRange("PercentOfRange", Digits, 0, 100, -5, 105, new TextualUnit("%"), Math.Pow(0.1, Decimals).ToString());
                    break;
                case Hart.HartProcessItem.LoopCurrent:
                    // Reuses the "PVAO" name and limits but takes its resolution from
                    // LoopCurrentDecimals instead of Decimals.
                    Range = new TRange("PVAO", Digits, 4, 20, 3, 22, ElectricUnit.mA, Math.Pow(0.1, LoopCurrentDecimals).ToString());
                    break;
                case Hart.HartProcessItem.SV:
                    Range = new TRange("SV", Digits, Double.NaN, Double.NaN, Double.NaN, Double.NaN, service.SVUnit, Math.Pow(0.1, Decimals).ToString());
                    break;
                case Hart.HartProcessItem.TV:
                    Range = new TRange("TV", Digits, Double.NaN, Double.NaN, Double.NaN, Double.NaN, service.TVUnit, Math.Pow(0.1, Decimals).ToString());
                    break;
                case Hart.HartProcessItem.FV:
                    Range = new TRange("FV", Digits, Double.NaN, Double.NaN, Double.NaN, Double.NaN, service.FVUnit, Math.Pow(0.1, Decimals).ToString());
                    break;
                default:
                    Range = new TRange("", Digits, Double.NaN, Double.NaN, Double.NaN, Double.NaN, Unit.Empty, Math.Pow(0.1, Decimals).ToString());
                    break;
            }
        }
    }
}
