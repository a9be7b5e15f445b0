/*
 * Runs each incoming sample through a fixed chain. It stores the raw and intermediate readings,
 * flags over-range against InnerRange, then passes the fourth value through optional filter, tare,
 * scale and statistics stages, with each stage's result kept in its own variable. When a settings
 * item changes, the matching stage is rebuilt from ChannelSettings and its running state is
 * reported. For EMSwitchChannel instances, each sample also compares the live switch status with
 * PreSwitchStatus and records a pressure-tagged action on a change.
 */
using System;
using System.Drawing;
using SelreFen.Application.Core;
using SelreFen.IO.Log;
using VALDENOR.Resources;
using VALDENOR.Resources.Strings;
using VALDENOR.Core.Platform.Electric;
using VALDENOR.Module.Base;
using VALDENOR.Module.Common;
using VALDENOR.Module.ChannelSettings;
using VALDENOR.Module.Functions;
using VALDENOR.Module.Channels;

namespace VALDENOR.Module.Electricity.Channels
{
	public class MeasureChannel : ElectricChannel
	{
		/// <summary>
		/// Starts as Close, so a switch reading Open on the first processed sample is recorded as a
		/// change unless Load has refreshed this first.
		/// </summary>
		private SwitchStatus preSwitchStatus = SwitchStatus.Close;

		public SwitchStatus PreSwitchStatus
		{
			get { return preSwitchStatus; }
			protected set { preSwitchStatus = value; }
		}

		public MeasureChannel(string name, ChannelFunctionType functionType, EInternalChannelCode itemCode, Image image, Image active)
			: base(name, functionType, itemCode, image, active)
		{
		}

		protected override void _channelSetting_OnChFuncItemConfigChanged(ChFuncItem item)
		{
			// Each case copies the new configuration from ChannelSettings into its stage and then
			// reports whether that stage is now active.
			switch (item)
			{
				case ChFuncItem.Filter:
					Filter.Config = ChannelSettings.FilterConfig;
					TriggerOnChFuncItemStateChanged(item, Filter.IsRunning);
					break;
				case ChFuncItem.Offset:
					TareFunc.TareConfig = ChannelSettings.TareConfig;
					TriggerOnChFuncItemStateChanged(item, TareFunc.IsRunning);
					break;
				case ChFuncItem.Scale:
					ScaleConfig sc = ChannelSettings.ScaleConfig;
					// When scaling is off, ScaledVar takes TaredVar's unit and digits so the
					// scaled output mirrors the tared value; both branches reset statistics
					// because the scaled unit may have changed.
					if (sc != null && sc.ScaleEnable == true)
					{
						_tXferFunction = new TStandardXferFunction(sc);

						Unit outputUnit = Units.GetUnitById(sc.OutputUnitID);
						if (outputUnit is TextualUnit)
							outputUnit.Name = sc.OutputUnitName;
						TVar.SetUnit(ScaledVar, outputUnit, sc.OutputDigits, sc.OutputDecimals);
						DataStatisticFunc.Reset();
					}
					else
					{
						_tXferFunction = null;
						TVar.SetUnit(ScaledVar, TaredVar.Unit, TaredVar.Digits, TaredVar.Decimals);
						DataStatisticFunc.Reset();
					}

					TriggerOnChFuncItemStateChanged(item, _tXferFunction != null);
					break;

				case ChFuncItem.Stable:
					// The sample window is resized only while stability detection is running, but
					// the state event is raised either way.
					if (IsStableRunning)
						Electricity.Entity.UpdateMeasureSamples(ChannelSettings.StableConfig.StableTimeSeconds);
					TriggerOnChFuncItemStateChanged(item, IsStableRunning);
					break;
				
				case ChFuncItem.Statistic:
					DataStatisticFunc.DataStatisticConfig = ChannelSettings.DataStatisticsConfig;
					TriggerOnChFuncItemStateChanged(item, DataStatisticFunc.IsRunning);
					break;
				
				default:
					break;
			}
		}

		/// <summary>
		/// Dirve Channel to process data
		/// </summary>
		public override bool SetProcessValues(params double[] processValues)
		{
			// processValues must hold at least four entries: index 0 raw, 1 trimmed, 2 and 3 for
			// TV and FV.
			if (SensorRawVar != null)
				TVar.SetValue(SensorRawVar, processValues[0], InternalUnit);
			if (SensorTrimmedVar != null)
				TVar.SetValue(SensorTrimmedVar, processValues[1], InternalUnit);
			if (TV != null)
				TVar.SetValue(TV, processValues[2], InternalUnit);
			if (FV != null)
				TVar.SetValue(FV, processValues[3], InternalUnit);

			// Example: with limits 0 and 1, a trimmed value of 1.2 sets both flags and 0.5 clears
			// both.
			IsOverRange = SensorTrimmedVar.Value < InnerRange.LrvLimit || SensorTrimmedVar.Value > InnerRange.UrvLimit;
			IsOverRangeAlarm = SensorTrimmedVar.Value < InnerRange.LrvLimit || SensorTrimmedVar.Value > InnerRange.UrvLimit;

			// The processing chain starts from index 3, not from the trimmed value; the stability
			// samples take the filtered value before tare is applied.
			double measureResult = processValues[3];
			if (Filter.IsRunning)
				measureResult = Filter.GetFilterResult(measureResult, InnerRange.Span);
			TVar.SetValue(FilterVar, measureResult, InternalUnit);

			if (IsStableRunning)
				Electricity.Entity.AddMeasureSampleData((float)FilterVar.Value);

			if (TareFunc.IsRunning)
				measureResult = TareFunc.GetTaredValue(measureResult, InternalUnit);
			TVar.SetValue(TaredVar, measureResult, InternalUnit);

			// The transfer function is read once, so the null check and the call use the same
			// instance.
			TXferFunction xferFunc = TXferFunc;
			if (xferFunc != null)
				measureResult = xferFunc.GetNominalOutput(measureResult);
			TVar.SetValue(ScaledVar, measureResult, ScaledVar.Unit);

			if (DataStatisticFunc.IsRunning)
				DataStatisticFunc.AddNewValue(ScaledVar.Value);

			// process PV value to switch output
			if (this is EMSwitchChannel) {
				// Get pressure value for status compare
				if (Electricity.GetPressureValuesForSwitch != null) {
					// An action is recorded only when the status changes and a pressure source is
					// set; it carries the pressure value, decimals and unit at that moment.
					if (preSwitchStatus != ((this) as EMSwitchChannel).SwitchStatus) {
						preSwitchStatus = ((this) as EMSwitchChannel).SwitchStatus;
						
						// Get Pressure
						TUnitValue pv = Electricity.GetPressureValuesForSwitch();
						SwitchAction switchTuple = new SwitchAction(((this) as EMSwitchChannel).SwitchStatus, pv.Value.Value, pv.Value.Decimals, pv.Unit);
						((this) as EMSwitchChannel).AddSwitchAction(switchTuple);
						((this) as EMSwitchChannel).TriggerSwitchStatusChanged(ref switchTuple);
					}
				}
			}

			// The change events fire only after every variable has been updated, and the method
			// always returns true.
			TriggerOnTaredVarChanged(TaredVar);
			TriggerOnProcessValueChanged();
			return true;
		}
	}
}
