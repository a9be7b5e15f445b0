/*
 * Captures a pressure channel's live reading, range, status flags and feature settings as a
 * protobuf message, built in one pass by the constructor from a PressureChannel. LDValue carries a
 * number together with its unit id and display precision. LDSwitchAction is a separate
 * switch-action message with its own flat value and unit fields.
 */
using VALDENOR.Module.Channels;
using ProtoBuf;
using VALDENOR.Module;

namespace VALDENOR.CloudClient.LinkToServer.MqttPubModel
{
    // 压力通道实时数据
    [ProtoContract]
    public class PressureLD : BaseData
    {
       
        /// <summary>
        /// The ProtoMember numbers are the field identities on the wire, so changing or reusing one
        /// breaks existing readers of this message.
        /// </summary>
        [ProtoMember(1)]
        public LDValue Value { get; set; }                          // 压力值
        [ProtoMember(2)]
        public string RangeText { get; set; }                       // 对应量程的坐标值
        [ProtoMember(3)]
        public int IsOverRange { get; set; }                        // 是否超量程   0：未超量程  1：已超量程  2：即将超量程
        [ProtoMember(4)]
        public bool IsStable { get; set; }                          // 数据稳定（只有在使能时才有效）
        [ProtoMember(5)]
        public bool IsAbsolute { get; set; }                        // 是否为绝压
        [ProtoMember(6)]
        public string UnitName { get; set; }
        [ProtoMember(7)]
        public bool IsStableEnable { get; set; }                    // 是否启用数据稳定
        [ProtoMember(8)]
        public bool IsPeak { get; set; }                            // 是否具有峰值功能
        [ProtoMember(9)]
        public double PeakMax { get; set; }                         // 最大峰值
        [ProtoMember(10)]
        public double PeakMin { get; set; }                         // 最小峰值
        [ProtoMember(11)]
        public bool IsFilterEnable { get; set; }                    // 是否启用滤波
        [ProtoMember(12)]
        public bool IsTareEnable { get; set; }                      // 是否启用置零功能
        [ProtoMember(13)]
        public float TareValue { get; set; }                        // 置零数值
       
   

        /// <summary>
        /// The base constructor runs first with the same channel, then every field is copied from
        /// the channel's current value, ChannelSettings and DataStatisticFunc.
        /// </summary>
        public PressureLD(PressureChannel channel)
            : base(channel)
        {
            Value = new LDValue();
            Value.Value = channel.PV.Value;
            Value.UnitId = channel.PV.Unit.Id;
            Value.Decimals = channel.PV.Decimals;
            Value.Digits = channel.PV.Digits;
            RangeText = channel.RangeText;

            // The warning flag is consulted only when over range: over range with warning gives 2,
            // over range without warning gives 1, and anything not over range gives 0 whatever the
            // warning flag says.
            IsOverRange = channel.IsOverRange ? (channel.IsOverRangeWarning ? 2 : 1) : 0;
            IsStable = channel.Stabled;
            IsAbsolute = channel.IsAbsolute;
            UnitName = channel.PV.UnitName;

            IsStableEnable = channel.ChannelSettings.StableConfig.Enable;

            IsPeak = channel.ChannelSettings.DataStatisticsConfig.Enable;
            // When statistics are disabled, PeakMax and PeakMin keep their default of 0.
            if (IsPeak)
            {
                PeakMax = channel.DataStatisticFunc.Max;
                PeakMin = channel.DataStatisticFunc.Min;
            }

            IsFilterEnable = channel.ChannelSettings.FilterConfig.Enable;
            IsTareEnable = channel.ChannelSettings.TareConfig.Enable;
            // The tare value is copied even when tare is disabled, so readers should check
            // IsTareEnable first.
            TareValue = channel.ChannelSettings.TareConfig.TareValue;
        }
    }

    #region 公共数据结构
    /// <summary>
    /// Shared value type; Decimals and Digits travel with the number so the receiver can format it
    /// as the channel does.
    /// </summary>
    [ProtoContract]
    public class LDValue
    {
        [ProtoMember(1)]
        public double Value { get; set; }       // 值
        [ProtoMember(2)]
        public int UnitId { get; set; }         // 单位id
        [ProtoMember(3)]
        public int Decimals { get; set; }       // 小数位
        [ProtoMember(4)]
        public int Digits { get; set; }         // 有效位
    }
    #endregion

    #region action数据结构

    // 开关量动作
    [ProtoContract]
    public class LDSwitchAction
    {
        [ProtoMember(1)]
        public int Status { get; set; }         // 状态
        /// <summary>
        /// This value is a float, while LDValue.Value is a double.
        /// </summary>
        [ProtoMember(2)]
        public float Value { get; set; }        // 当前值
        [ProtoMember(3)]
        public int UnitId { get; set; }         // 单位ID
        [ProtoMember(4)]
        public int Decimals { get; set; }       // 小数位
        [ProtoMember(5)]
        public bool IsAbsolutePressureUnit { get; set; }       // 是否绝压单位
        [ProtoMember(6)]
        public string UnitName { get; set; }    // 单位名称
    }
    #endregion
}
