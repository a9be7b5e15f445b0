namespace VALDENOR.Core.Platform.Electric
{
    /// <summary>
    /// 电测量板的内部通道。各部分对同一通道用了不同的名称，这里都作为别名列出。
    /// 开关三种（普通、NPN、PNP）和 HART 三种（内供电内阻、外供电内阻、外供电外阻）各自连续排列，调用方依赖这一顺序。
    /// </summary>
    public enum EInternalChannelCode
    {
        NULL = 0,

        MEA_SW = 1,
        BV_SWITCH_OUT = MEA_SW,
        TestSW_DryContact = MEA_SW,
        SW_OFF = MEA_SW,
        MEA_SW_NPN = 2,
        BV_NPN_OUT = MEA_SW_NPN,
        TestSW_Current = MEA_SW_NPN,
        SW_NPN_OFF = MEA_SW_NPN,
        MEA_SW_PNP = 3,
        BV_PNP_OUT = MEA_SW_PNP,
        TestSW_Voltage = MEA_SW_PNP,
        SW_PNP_OFF = MEA_SW_PNP,

        /// <summary>内部 24V 回路供电、内部 HART 电阻</summary>
        MEA_HART_IPIR = 4,
        Hart = MEA_HART_IPIR,
        HART_IPIR = MEA_HART_IPIR,
        HartIPIR = MEA_HART_IPIR,
        PIR = MEA_HART_IPIR,
        HART_RES = MEA_HART_IPIR,
        /// <summary>外部供电、内部 HART 电阻</summary>
        MEA_HART_EPIR = 5,
        HartInternal = MEA_HART_EPIR,
        HART_EPIR = MEA_HART_EPIR,
        HartEPIR = MEA_HART_EPIR,
        EPIR = MEA_HART_EPIR,
        /// <summary>外部供电、外部 HART 电阻</summary>
        MEA_HART_EPER = 6,
        HartExternal = MEA_HART_EPER,
        HART_EPER = MEA_HART_EPER,
        HartEPER = MEA_HART_EPER,
        EPER = MEA_HART_EPER,

        MEA_30V = 7,
        VInternal = MEA_30V,
        MEA_30MA = 8,
        IInternal = MEA_30MA
    }

    /// <summary>
    /// AD 转换器的测量项：None 为开关（不用 AD），V_30 为 30V 电压，MA 为电流。
    /// </summary>
    public enum InternalADItem
    {
        None = 0,
        V_30 = 1,
        MA = 2
    }

    /// <summary>
    /// 24V 输出开关状态改变。
    /// </summary>
    public delegate void On24VStateChangedEventHandler(bool isEnabled);
}
