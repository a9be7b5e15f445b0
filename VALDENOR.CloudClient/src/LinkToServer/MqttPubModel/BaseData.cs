/*
 * Defines the protobuf payloads describing a channel's live state. BaseData is the root; EBaseData
 * adds electric-board state and branches into ElectricLD, SwitchLD and HartLD. Each constructor
 * copies the channel's current values once, so an object is a snapshot taken when it is built.
 * Subtypes are tied to their parent through ProtoInclude tags, so the receiver can rebuild the
 * concrete type.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using VALDENOR.Module.Base;
using VALDENOR.Module.Channels;
using VALDENOR.Core.Platform.Electric;
using VALDENOR.Module.Pressure;
using VALDENOR.Module.Electricity.Hart;
using VALDENOR.Module.Common;
using VALDENOR.Module.Electricity.Channels;

namespace VALDENOR.CloudClient.LinkToServer.MqttPubModel 
{
    /// <summary>
    /// Within one type, ProtoInclude tags and ProtoMember tags share a number space; here 1 is the
    /// member and 2–3 are subtypes. Renumbering any of them breaks data already encoded with the
    /// old tags.
    /// </summary>
    [ProtoInclude(2, typeof(EBaseData))]
    [ProtoInclude(3, typeof(PressureLD))]
    [ProtoContract]
    public class BaseData
    {
        [ProtoMember(1)]
        public ChannelFunctionType Type { get; set; }

        public BaseData(ElectricChannel channel) 
        {
            Type = channel.FunctionType;
        }

        public BaseData(PressureChannel channel) 
        {
            Type = channel.FunctionType;
        }
    }

    /// <summary>
    /// Member 1 plus subtype tags 2–4 use this type's numbers; a new field here needs a tag above
    /// 4.
    /// </summary>
    [ProtoInclude(2, typeof(ElectricLD))]
    [ProtoInclude(3, typeof(SwitchLD))]
    [ProtoInclude(4,typeof(HartLD))]
    [ProtoContract]
    public class EBaseData : BaseData
    {
        [ProtoMember(1)]
        public bool Is24VEnable { get; set; }

        public EBaseData(ElectricChannel channel) : base(channel)
        {
            // Comes from a static board-wide flag rather than the channel, so every electric
            // payload built at the same moment carries the same value.
            Is24VEnable = ElectricBoard.Is24VEnable;
        }
    }

    [ProtoContract]
    public class ElectricLD : EBaseData
    {
        [ProtoMember(1)]
        public LDValue Value { get; set; }

        [ProtoMember(2)]
        public string RangeText { get; set; }

        [ProtoMember(3)]
        public int IsOverRange { get; set; }

        [ProtoMember(4)]
        public bool IsStable { get; set; }

        [ProtoMember(5)]
        public bool IsScaleEnable { get; set; }

        [ProtoMember(6)]
        public string ScaleText { get; set; }

        [ProtoMember(7)]
        public string ScaleUnit { get; set; }

        [ProtoMember(8)]
        public bool IsPeakEnable { get; set; }

        [ProtoMember(9)]
        public double PeakMax { get; set; }

        [ProtoMember(10)]
        public double PeakMin { get; set; }

        [ProtoMember(11)]
        public bool IsFilterEnable { get; set; }

        public ElectricLD(ElectricChannel channel) : base(channel)
        {
            Value = new LDValue();
            Value.Value = channel.PV.Value;
            Value.UnitId = channel.PV.Unit.Id;
            Value.Decimals = channel.PV.Decimals;
            Value.Digits = channel.PV.Digits;
            RangeText = channel.RangeText;
            // Three-state encoding: 0 in range, 1 over range without alarm, 2 over range with
            // alarm enabled; e.g. over range with alarm gives 2.
            IsOverRange = channel.IsOverRange ? ( channel.IsOverRangeAlarm ? 2 : 1 ) : 0;
            IsStable = channel.Stabled;
            IsScaleEnable = channel.ChannelSettings.ScaleConfig.ScaleEnable;
            // When scaling is off, ScaleText and ScaleUnit stay null.
            if(IsScaleEnable)
            {
                ScaleText = channel.ScaledVar.ValueText;
                ScaleUnit = channel.ChannelSettings.ScaleConfig.OutputUnitName;
            }
            IsPeakEnable = channel.ChannelSettings.DataStatisticsConfig.Enable;
            // When statistics are off, PeakMax and PeakMin stay 0.
            if (IsPeakEnable)
            {
                PeakMax = channel.DataStatisticFunc.Max;
                PeakMin = channel.DataStatisticFunc.Min;
            }
            IsFilterEnable = channel.ChannelSettings.FilterConfig.Enable;
        }
    }

    [ProtoContract]
    public class SwitchLD : EBaseData 
    {
        [ProtoMember(1)]
        public string SwitchType { get; set; }

        [ProtoMember(2)]
        public int CurrentState { get; set; }

        [ProtoMember(3)]
        public List<LDSwitchAction> Actions { get; set; }

        /// <summary>
        /// Expects an EMSwitchChannel; with any other channel the as-cast yields null and the next
        /// line throws NullReferenceException.
        /// </summary>
        public SwitchLD(ElectricChannel channel) : base(channel)
        {
            EMSwitchChannel swChannel = channel as EMSwitchChannel;
            SwitchType = swChannel.GetSwitchCategory().ToString();
            // Inverted mapping: On is sent as 0 and every other status as 1; actions use the same
            // mapping.
            CurrentState = swChannel.SwitchStatus == SwitchStatus.On ? 0 : 1;
            Actions = new List<LDSwitchAction>();
            // Only counts of 1 or 2 add entries; any other count sends an empty Actions list.
            int actionCount = swChannel.GetSwitchValueCount();
            if (actionCount == 1)
            {
                LDSwitchAction action = new LDSwitchAction();
                SwitchAction sAction = swChannel.GetSwitchActionFirst();
                action.Status = sAction.Status == SwitchStatus.On ? 0 : 1;
                action.Value = (float)sAction.Value.Value;
                // A negative unit id is sent as 2000 instead.
                action.UnitId = sAction.Unit.Id < 0 ? 2000 : sAction.Unit.Id;
                action.UnitName = sAction.Unit.Name;
                action.Decimals = sAction.Value.Decimals;
                // The absolute-pressure flag comes from the global pressure entity, not from the
                // switch action, so all actions carry the same value.
                action.IsAbsolutePressureUnit = ((PressureChannel)IPM.Entity).IsAbsolute;
                Actions.Add(action);
            }
            else if (actionCount == 2)
            {
                LDSwitchAction action = new LDSwitchAction();
                LDSwitchAction action1 = new LDSwitchAction();
                SwitchAction sAction = swChannel.GetSwitchActionFirst();
                action.Status = sAction.Status == SwitchStatus.On ? 0 : 1;
                action.Value = (float)sAction.Value.Value;
                action.UnitId = sAction.Unit.Id < 0 ? 2000 : sAction.Unit.Id;
                action.UnitName = sAction.Unit.Name;
                action.Decimals = sAction.Value.Decimals;
                action.IsAbsolutePressureUnit = ((PressureChannel)IPM.Entity).IsAbsolute;
                // The second action is filled the same way and added after the first, so list
                // order matches first/second.
                sAction = swChannel.GetSwitchActionSecond();
                action1.Status = sAction.Status == SwitchStatus.On ? 0 : 1;
                action1.Value = (float)sAction.Value.Value;
                action1.UnitId = sAction.Unit.Id < 0 ? 2000 : sAction.Unit.Id;
                action1.UnitName = sAction.Unit.Name;
                action1.Decimals = sAction.Value.Decimals;
                action1.IsAbsolutePressureUnit = ((PressureChannel)IPM.Entity).IsAbsolute;
                Actions.Add(action);
                Actions.Add(action1);
            }
        }
    }

    [ProtoContract]
    public class HartLD : EBaseData 
    {
        [ProtoMember(1)]
        public bool IsConnected { get; set; }

        [ProtoMember(2)]
        public LDValue Value { get; set; }

        [ProtoMember(3)]
        public string PVUnitName { get; set; }

        [ProtoMember(4)]
        public string RangeText { get; set; }

        [ProtoMember(5)]
        public int IsOverRange { get; set; }

        [ProtoMember(6)]
        public double LoopCurrent { get; set; }

        [ProtoMember(7)]
        public int LoopCurrentDecimals { get; set; }

        [ProtoMember(8)]
        public string DeviceType { get; set; }

        /// <summary>
        /// Expects an EMHartChannel; otherwise hartChannel is null and reading DisplayRangeText
        /// throws.
        /// </summary>
        public HartLD(ElectricChannel channel) : base(channel) 
        {
            EMHartChannel hartChannel = channel as EMHartChannel;
            IsConnected = HartService.Entity.IsHartConnected;
            RangeText = hartChannel.DisplayRangeText;
            IsOverRange = hartChannel.IsOverRange ? (hartChannel.IsOverRangeAlarm ? 2 : 1) : 0;
            // When disconnected, only IsConnected, RangeText, IsOverRange and the base fields are
            // set; Value and PVUnitName stay null and LoopCurrent 0.
            if (IsConnected) 
            {
                PVUnitName = hartChannel.PV.UnitName;
                // Throws InvalidCastException unless the online device is a HartUniversalDevice.
                DeviceType = ((VALDENOR.FieldBus.HART.Device.HartUniversalDevice)HartService.Entity.HART.OnlineHartDDDevice).DeviceType;
                Value = new LDValue();
                // With process item LoopCurrent, Value shows the loop current and, below, its
                // decimals; otherwise the HART PV with the channel's decimals. Both lines must use
                // the same test or digits and value will disagree.
                Value.Value = (HartService.Entity.ProccessItem == HartProcessItem.LoopCurrent) ? hartChannel.LoopCurrent : HartService.Entity.HartPVValue;
                Value.UnitId = hartChannel.Unit.Id;
                Value.Digits = hartChannel.Digits;
                Value.Decimals = (HartService.Entity.ProccessItem == HartProcessItem.LoopCurrent) ? hartChannel.LoopCurrentDecimals : hartChannel.Decimals;
                LoopCurrent = hartChannel.LoopCurrent;
                LoopCurrentDecimals = hartChannel.LoopCurrentDecimals;
            }
        }
    }
}
