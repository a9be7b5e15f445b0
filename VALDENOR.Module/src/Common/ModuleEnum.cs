/*
 * Defines the enumerations and delegates shared by switch, HART, step and scaling code. Described
 * members carry an EnumDescription string, and each enum adds alias names that other parts use for
 * the same numbers. Aliases add no new values, so code that compares or stores these enums sees
 * only the numbers of the described members. The exception is an alias that is itself a new value,
 * such as HARTProcessType.None.
 */
using VALDENOR.Module.ChannelSettings;
using VALDENOR.Module.Common;
using VALDENOR.Module.Functions;
using VALDENOR.Module.Functions.CustomAlarm;
using SelreFen.Application.Core;

namespace VALDENOR.Module.Common
{
    /// <summary>
    /// 开关量类型
    /// </summary>
    public enum Stroke
    {
        /// <summary>
        /// 往返
        /// </summary>
        [EnumDescription("Stroke_RoundTrip")]
        NUpNDown = 0x00,

        /// <summary>
        /// 单向
        /// </summary>
        [EnumDescription("Stroke_Oneway")]
        NUp = 0x01,

        // 其他部分用的名称
        Oneway = NUp,
        /// <summary>
        /// UP, Increasing and Oneway all equal the one-way value 1, while Gauge equals the
        /// round-trip value 0.
        /// </summary>
        UP = NUp,
        Increasing = NUp,
        Gauge = NUpNDown,
    }

    /// <summary>
    /// IPM输出模式：
    /// 0	Controller mode	        200 times /second
    /// 1	Normal Mode              50 times /second
    /// 2	Low Power Mode            1 times /second
    /// </summary>
    public enum IPMReadingRate
    {
        [EnumDescription("ControllerMode")]
        ControllerMode = 0x00,

        [EnumDescription("NormalMode")]
        NormalMode = 0x01,

        [EnumDescription("LowPowerMode")]
        LowPowerMode = 0x02,

        /// <summary>
        /// Faster is ControllerMode, the 200 readings per second mode, and umSecure is NormalMode
        /// at 50 per second.
        /// </summary>
        Faster = ControllerMode,
        umSecure = NormalMode,
    }

    /// <summary>
    /// HART变量类型
    /// </summary>
    public enum HARTProcessType
    {
        /// <summary>
        /// Values step by ten: PV 0, PERCENT 10, AO 20, CA 30, SV 40 and TV 50.
        /// </summary>
        [EnumDescription("HART_PV")]
        PV = 0x00,

        [EnumDescription("HART_Percent_Of_Range")]
        PERCENT = 0X0A,

        [EnumDescription("HART_PVAO")]
        AO = 0x14,

        [EnumDescription("HART_Loop_Current")]
        CA = 0X1E,

        // 其他部分用的名称。None 是尚未选择，与 PV 不同；快速测试按 0、10、20、30 取 PV 与第二变量的组合
        None = -1,
        /// <summary>
        /// XMTR, Transmitter and kPressure share None's value -1, which names no HART variable.
        /// </summary>
        XMTR = None,
        Transmitter = None,
        kPressure = None,
        NoProcessType = PV,
        /// <summary>
        /// Each PVAnd name reuses one of the values 0, 10, 20 and 30; for example, PVAndOutput
        /// equals AO, 20.
        /// </summary>
        PVAndSV = PERCENT,
        PVAndOutput = AO,
        PVAndTV = CA,
        DI = PERCENT,
        PV_PERCENT = PERCENT,
        AI = CA,
        Electrion = CA,
        /// <summary>
        /// SV and TV are real members with their own values and descriptions, placed after the
        /// aliases.
        /// </summary>
        [EnumDescription("HART_SV")]
        SV = 0x28,
        [EnumDescription("HART_TV")]
        TV = 0x32,
    }

    /// <summary>
    /// 阶梯设置模式
    /// </summary>
    public enum StepMode
    {
        /// <summary>
        /// 分度
        /// </summary>
        [EnumDescription("StepMode_Point")]
        Point = 0x00,

        /// <summary>
        /// 百分比
        /// </summary>
        [EnumDescription("StepMode_Percent")]
        Percent = 0x01,

        /// <summary>
        /// 量程值
        /// </summary>
        [EnumDescription("StepMode_Value")]
        Value = 0x02,

        /// <summary>
        /// 自定义
        /// </summary>
        [EnumDescription("StepMode_Custom")]
        Custom = 0x03,
    }

    /// <summary>
    /// 开关量模式
    /// </summary>
    public enum SwitchCategory
    {
        // 其他部分用的名称（开关信息页按数值顺序列出后三个）；别名写在原名之前或之后，使按值查名（ToString）仍得到原名
        Analog = Normal,

        [EnumDescription("Switch_Mechanical")]
        Normal = 0x00,

        [EnumDescription("Switch_NPN")]
        NPN = 0x01,

        [EnumDescription("Switch_PNP")]
        PNP = 0x02,

        /// <summary>
        /// Process and PressureSwitch are 0, SingleSwitchNPN and PressureProtectionSwitch are 1,
        /// and SingleSwitchPNP and PressureInterlock are 2.
        /// </summary>
        Process = Normal,
        SingleSwitchNPN = NPN,
        SingleSwitchPNP = PNP,
        PressureSwitch = Normal,
        PressureProtectionSwitch = NPN,
        PressureInterlock = PNP,
    }

    /// <summary>
    /// 开关量状态
    /// </summary>
    public enum SwitchStatus
    {
        // 其他部分用的名称；别名写在原名之前或之后，使按值查名（ToString）仍得到原名
        Off = Open,
        /// <summary>
        /// Every name from Off to Open equals 0, and every name from On to Engage equals Closed, 1.
        /// </summary>
        OPEN = Open,
        Disengage = Open,
        Break = Open,
        Open = 0x00,

        On = Closed,
        Closed = 0x01,
        Close = Closed,
        Engage = Closed,
    }

    /// <summary>
    /// The action is passed by ref, so a handler can replace the caller's SwitchAction value.
    /// </summary>
    public delegate void OnSwitchStatusChangedEventHandler(object sender, ref SwitchAction swAction);

    public delegate void AddSwitchActionHandler(SwitchStatus swStatus);

	/// <summary>
	/// 变送器变量值传递函数
	/// </summary>
	public enum XferFunType
	{
		#region 通用功能

		/// <summary>
		/// 线性
		/// </summary>
		[EnumDescription("Scale_Linear")]
		Linear = 0x00,

		/// <summary>
		/// 平方根
		/// </summary>
		[EnumDescription("Scale_SquareRoot")]
		SquareRoot = 0x01,

		SQUARE = Square,
		/// <summary>
		/// 方形
		/// </summary>
		[EnumDescription("Scale_Square")]
		Square = 0x02,

		/// <summary>
		/// 3/2次方
		/// </summary>
		[EnumDescription("Scale_Pow3SquareRoot")]
		Pow3SquareRoot = 0x03,

		/// <summary>
		/// 5/2次方
		/// </summary>
		[EnumDescription("Scale_Pow5SquareRoot")]
		Pow5SquareRoot = 0x04,

		#endregion

		/// <summary>
		/// 开关量
		/// </summary>
		[EnumDescription("Scale_Switch")]
		Switch = 0x10,

		/// <summary>
		/// 自定义
		/// </summary>
		[EnumDescription("Scale_Formula")]
		Formula = 0x20,

		// 其他部分用的名称
		LINEAR = Linear,
		/// <summary>
		/// EXTRACT is the square root function, 1; UserDefined is the formula type, 0x20 (32), well
		/// apart from the general functions 0 to 4.
		/// </summary>
		EXTRACT = SquareRoot,
		UserDefined = Formula,
	}
}
