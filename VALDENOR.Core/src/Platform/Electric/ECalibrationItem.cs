namespace VALDENOR.Core.Platform.Electric
{
    /// <summary>
    /// 电测量校准项。mA、Electric_mA、Current 是同一项（电流），V_30、Electric_V、Voltage 是同一项（30V 电压）。
    /// SCPI 以数字 0/1 选择。
    /// </summary>
    public enum ECalibrationItem : byte
    {
        mA = 0,
        Electric_mA = mA,
        Current = mA,

        V_30 = 1,
        Electric_V = V_30,
        Voltage = V_30
    }
}
