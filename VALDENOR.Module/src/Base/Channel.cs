using VALDENOR.Core;
using VALDENOR.Module.Common;
using System;
using System.Drawing;

namespace VALDENOR.Module.Base
{
    /// <summary>
    /// 通道类型
    /// </summary>
    public enum ChannelType
    {
        /// <summary>
        /// The values are not contiguous: Pressure is 100 and not next to Electricity.
        /// </summary>
        None = -1,

        /// <summary>
        /// 指示量
        /// </summary>
        Indication = 0x00,

        /// <summary>
        /// 电量
        /// </summary>
        Electricity = 0x01,

        /// <summary>
        /// 压力
        /// </summary>
        Pressure = 100,

        // 其他部分对同一通道类型用的名称
        MBP = Pressure,
        BPM = Pressure,
    }

    /// <summary>
    /// 通道功能类型
    /// </summary>
    public enum ChannelFunctionType
    {
        /// <summary>
        /// 未知
        /// </summary>
        Unknown = -1,
        None = Unknown,

        #region 电流电压功能

        /// <summary>
        /// 电压
        /// </summary>
        Measure_Voltage = 0x00,

        /// <summary>
        /// 电流测量功能
        /// </summary>
        Measure_Current = 0x01,

        /// <summary>
        /// 开关量
        /// </summary>
        Measure_Switch = 0x02,

        /// <summary>
        /// HART
        /// </summary>
        Measure_HART = 0x03,

        /// <summary>
        /// 电阻
        /// </summary>
        Resistance = 0x04,

        // 其他部分对同一功能用的名称
        Voltage = Measure_Voltage, EVoltage = Measure_Voltage, ReadV = Measure_Voltage, VMETER = Measure_Voltage,
        VDC = Measure_Voltage, AIcV = Measure_Voltage, Power = Measure_Voltage, Electrical_V_TC_MV_CJC = Measure_Voltage,
        Current = Measure_Current, ECurrent = Measure_Current, ReadI = Measure_Current, AMETER = Measure_Current,
        MADC = Measure_Current, AIcI = Measure_Current,
        Switch = Measure_Switch, SWITCH = Measure_Switch, ESwitch = Measure_Switch, EMSwitch = Measure_Switch,
        Electrical_Switch = Measure_Switch, SWT = Measure_Switch, SWPN = Measure_Switch, Relay = Measure_Switch,
        HART = Measure_HART, Hart = Measure_HART, ElectrionHart = Measure_HART, Electrical_HART = Measure_HART,
        ReadHart = Measure_HART, HartPv = Measure_HART,
        Electrical_RTD_Thermal = Resistance,

        #endregion

        #region 压力功能

        /// <summary>
        /// 压力IPM
        /// </summary>
        Pressure_IPM = 20,

        /// <summary>
        /// 压力AT模块
        /// </summary>
        Pressure_AT = 21,

        PMCAL = Pressure_IPM,
        Pressure = Pressure_AT,

        #endregion
    }

	/// <summary>
	/// Values step by 10 in the order Initialized, Offline, Connected, Online.
	/// </summary>
	public enum ModuleStatus
    {
		None = -1,

        /// <summary>
        /// 已初始化
        /// </summary>
        Initialized = 10,
        
        /// <summary>
        /// 离线状态
        /// </summary>
        Offline = 20,
        
        InProcessOnline = Connected,
        /// <summary>
        /// 连接状态
        /// </summary>
        Connected = 30,
        
        InReading = Online,
        Normal = Online,
        /// <summary>
        /// 在线状态
        /// </summary>
        Online = 40,

        // IPM、BPM 与电测模块的状态名称（InProcessOnline、InReading、Normal 在上面）；别名写在原名之前或之后，使按值查名（ToString）仍得到原名
        Unknown = None,
        OffLine = Offline,
        TimeOut = Offline,
        InitializeOK = Initialized,
        Ready = Online,
    }

    /// <summary>
    /// 读取速率
    /// </summary>
    public delegate int GetReadingRateHandler();
    
    /// <summary>
    /// 通道接口
    /// </summary>
    public interface IChannel
    {
        /// <summary>
        /// ID标识
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// 名称
        /// </summary>
        string Name { get; }
        
        /// <summary>
        /// 在线状态
        /// </summary>
        bool IsOnline { get; }
        
        /// <summary>
        /// 通道类型
        /// </summary>
        ChannelType ChannelType { get; }
        
        /// <summary>
        /// 通道图片
        /// </summary>
        Image Image { get; }
        
        /// <summary>
        /// 通道带文字说明图片
        /// </summary>
        Image ActiveImage { get; }
        
        /// <summary>
        /// 精度
        /// </summary>
        string Accuracy { get; }
        
        /// <summary>
        /// 量程
        /// </summary>
        TRange Range { get; }

		/// <summary>
		/// 校准日期
		/// </summary>
		DateTime? CalDate { get; }
        
        /// <summary>
        /// 可用作测量
        /// </summary>
        bool IsCanMeasure { get; }
        
        /// <summary>
        /// 可用作源
        /// </summary>
        bool IsCanSource { get; }

        /// <summary>
        /// 自动源
        /// </summary>
        bool IsCanAutoSource { get; }

        /// <summary>
        /// 用作指示量
        /// </summary>
        bool IsIndication { get; }

        /// <summary>
        /// 置零支持
        /// </summary>
        bool ZeroEnable { get; }
        
        #region ==========变量==========

        /// <summary>
        /// 首要值
        /// </summary>
        TVar PV { get; }

        /// <summary>
        /// 次要值
        /// </summary>
        TVar SV { get; }

        /// <summary>
        /// 第三值
        /// </summary>
        TVar FV { get; }

        /// <summary>
        /// 第四值
        /// </summary>
        TVar TV { get; }

        /// <summary>
        /// 转化后的数据
        /// </summary>
        TVar ScaledVar { get; }

        /// <summary>
        /// 置零后数据
        /// </summary>
        TVar TaredVar { get; }

        /// <summary>
        /// 滤波后数据
        /// </summary>
        TVar FilterVar { get; }

        /// <summary>
        /// 传感器信号输入
        /// </summary>
        TVar SensorTrimmedVar { get; }

        /// <summary>
        /// 传感器原始数据
        /// </summary>
        TVar SensorRawVar { get; }

        #endregion

        #region ==========特性支持==========

        /// <summary>
        /// 滤波功能
        /// </summary>
        bool FilterSupport { get; }

        /// <summary>
        /// 稳定性监测功能
        /// </summary>
        bool StableSupport { get; }

        /// <summary>
        /// 置零功能
        /// </summary>
        bool TareSupport { get; }

        /// <summary>
        /// 数据统计功能
        /// </summary>
        bool StatisticSupport { get; }

        /// <summary>
        /// 缩放功能
        /// </summary>
        bool ScaleSupport { get; }

        #endregion

        /// <summary>
        /// 数据更改事件
        /// </summary>
        event OnTaredVarChangedEventHandler OnTaredVarChanged;
    }

    /// <summary>
    /// 模块接口
    /// </summary>
    public interface IModule
    {
        /// <summary>
        /// 指令调度器
        /// </summary>
        SelreFen.Comm.Dispatcher.IDispatcher Dispatcher { get; }
        
        /// <summary>
        /// 名称
        /// </summary>
        string Name { get; }
        
        /// <summary>
        /// 图标
        /// </summary>
        Image Image { get; }
        
        /// <summary>
        /// SN
        /// </summary>
        string SN { get; }
        
        /// <summary>
        /// 软件版本
        /// </summary>
        SelreFen.Application.Core.iVersion SWVersion { get; }
        
        /// <summary>
        /// 硬件版本
        /// </summary>
        SelreFen.Application.Core.iVersion HWVersion { get; }

        /// <summary>
        /// 模块状态
        /// </summary>
        ModuleStatus ModuleStatus { get; }
        
        /// <summary>
        /// 通道
        /// </summary>
        IChannel[] Channels { get; }

        /// <summary>
        /// 模块在线状态
        /// </summary>
        bool IsOnline { get; }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <returns></returns>
        bool Initialize();
    }

	/// <summary>
	/// Channel events pass the raising channel as sender so one handler can serve many channels.
	/// </summary>
	public delegate void OnAlarmConfigChangedEventHandler(IChannel sender);

	public delegate void OnChFuncItemStateChangedEventHandler(IChannel sender, ChFuncItem item, bool isRunning);

	public delegate void OnProcessValueChangedEventHandler(IChannel sender);

	/// <summary>
	/// Carries both the digits and the decimal count of the channel's resolution.
	/// </summary>
	public delegate void OnResolutionChangedEventHandler(IChannel sender, int digits, int decimials);

	public delegate void OnStabledStatusChangedEventHandler(IChannel sender, bool stabled);

	public delegate void OnTaredVarChangedEventHandler(IChannel sender, TVar value);
}
