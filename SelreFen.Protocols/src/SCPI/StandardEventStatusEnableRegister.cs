/*
 * Holds eight single-bit flags, 1 through 128, one for each standard event. Each member after
 * PowerOn is an alias that reuses one of those bits.
 */
using System;

namespace SelreFen.Protocols.SCPI
{
    /// <summary>
    /// These are bit flags that line up with StandardEventStatusRegister.
    /// </summary>
    [Flags]
    public enum StandardEventStatusEnableRegister
    {
        None = 0,
        OperationComplete = 1,
        RequestControl = 2,
        QueryError = 4,
        DeviceSpecificError = 8,
        ExecutionError = 16,
        CommandError = 32,
        UserRequest = 64,
        PowerOn = 128,
        /// <summary>
        /// Because aliases share values, ToString may print either name for the same bit.
        /// </summary>
        Complete = OperationComplete,
        DeviceError = DeviceSpecificError,
        操作完成 = OperationComplete,
        设备错误 = DeviceSpecificError,
        执行错误 = ExecutionError,
        命令错误 = CommandError,
        上电 = PowerOn
    }
}
