/*
 * Lists diagnosis fault codes as 16-bit values grouped by range: module presence from 101, main
 * board from 111, pressure sensor capacitance at 212 and 213, and pressure module self-test from
 * 1001.
 */
namespace VALDENOR.Diagnosis
{
    /// <summary>
    /// 诊断故障码。数值即 TException 的 ErrorCode，也是界面文字 "Exception{码}" 的资源键，
    /// 以及 RunningDiagnosisManager.IsFake 所用的编号。
    /// </summary>
    public enum ExceptionCode : ushort
    {
        // 模块存在性
        WiFiAbnormal = 101,
        BlueToothAbnormal = 102,
        SDCardAbsent = 103,
        SDCardAbnormal = 104,
        BMP388Absent = 105,
        BMP388CaliAbsent = 106,
        BMP388CaliAbnormal = 107,
        PressureModuleIsOffline = 109,

        // 主板
        ElecrticCaliMemoryAbnormal = 111,
        ADProcError = 112,
        ADCIsolationAbnormal = 114,
        ADCPole2Abnormal = 118,
        MainBoard5VAbnormal = 119,
        MainBoard3P3VAbnormal = 120,
        MainBoard1P2VAbnormal = 121,

        // 压力传感器电容
        PressureSensorCap1 = 212,
        PressureSensorCap2 = 213,

        // 压力模块自检
        LowVoltageWarn = 1001,
        HighVoltageWarn = 1002,
        PowerAbsent = 1003,
        /// <summary>
        /// From here the self-test codes step by ten and 1091 has no member, so the values cannot
        /// be walked as a contiguous range.
        /// </summary>
        MCUVolAbnormal = 1011,
        MCUTempAbnormal = 1021,
        ADCRCError = 1031,
        ADAnaAbnormal = 1041,
        ADDigAbnormal = 1051,
        ADTempAbnormal = 1061,
        ADReferenceAbnormal = 1071,
        MBTempAbnormal = 1081,
        PSensorConstE = 1101,
        PSensorConstV = 1111,
        InnerEEPROMWrong = 1121,
        ExternEEPROMWrong = 1131
    }
}
