/*
 * Carries the logger settings sent as a protobuf command, declared with protobuf-net attributes;
 * SaveConfigCMD reads SwitchCat and HARTType from it directly.
 */
using ProtoBuf;

using VALDENOR.Module.Base;
using VALDENOR.Module.Electricity;
using VALDENOR.Module.Electricity.Hart;
using VALDENOR.Module.Common;

namespace VALDENOR.UI.DataLogger
{
    /// <summary>
    /// The ProtoMember numbers, not the property names, identify each field on the wire.
    /// Renumbering or reusing one breaks messages from existing senders, while renaming a property
    /// does not.
    /// </summary>
    [ProtoContract]
    public class LoggerConfigPB
    {
        /// <summary>
        /// 设置记录名称
        /// </summary>
        [ProtoMember(1)]
        public string Name
        {
            get;
            set;
        }
        /// <summary>
        /// 设置记录间隔
        /// </summary>
        [ProtoMember(2)]
        public float IntervalMilliseconds
        {
            // This is a float in milliseconds, whereas LoggerConfig and LoggerHeader hold the
            // interval as an int, so any copy between them needs a conversion.
            get;
            set;
        }
        /// <summary>
        /// 设置测试总时间
        /// </summary>
        [ProtoMember(3)]
        public double TestTimeSeconds
        {
            // Seconds as a double, against the int TotalSeconds held by LoggerConfig and
            // LoggerHeader.
            get;
            set;
        }
        /// <summary>
        /// 设置时间轴模式：相对时间/本地时间
        /// </summary>
        [ProtoMember(4)]
        public bool IsRelativeTime
        {
            get;
            set;
        }

        /// <summary>
        /// 设置操作人名称
        /// </summary>
        [ProtoMember(5)]
        public string Operator
        {
            get;
            set;
        }
        /// <summary>
        /// 备注信息
        /// </summary>
        [ProtoMember(6)]
        public string Note
        {
            get;
            set;
        }
        /// <summary>
        /// 压力类型
        /// </summary>
        [ProtoMember(7)]
        public SelreFen.Application.Core.PressureType PressureType
        {
            get;
            set;
        }
        /// <summary>
        /// 决定是否记录环境温度模块的温度
        /// </summary>
        [ProtoMember(8)]
        public bool RecordEnvironmentTemperature
        {
            get;
            set;
        }
        /// <summary>
        /// 决定是否更新大气压
        /// </summary>
        [ProtoMember(9)]
        public bool RecordATMPressure
        {
            get;
            set;
        }
        /// <summary>
        /// 压力单位
        /// </summary>
        [ProtoMember(10)]
        public int PressureUnit
        {
            get;
            set;
        }
        /// <summary>
        /// 温度单位
        /// </summary>
        [ProtoMember(11)]
        public int TemperatureUnit
        {
            get;
            set;
        }
        /// <summary>
        /// 电通道类型
        /// </summary>
        [ProtoMember(12)]
        public ChannelFunctionType ElectricalChannelType
        {
            get;
            set;
        }
        /// <summary>
        /// 电子压力+Hart类型
        /// </summary>
        [ProtoMember(13)]
        public HARTProcessType HARTType
        {
            // Read by ConfigHARTCMD, which maps each listed type to one HART process item; it is
            // used only when the logger config's EFuncType is ElectrionHart.
            get;
            set;
        }
        /// <summary>
        /// 开关量类型0=NONE, 1=NPN, 2=PNP
        /// </summary>
        [ProtoMember(14)]
        public SwitchCategory SwitchCat
        {
            // Used only for the switch channel: NPN and PNP choose their matching ranges, and any
            // other value falls back to the normal range.
            get;
            set;
        }
    }
}
