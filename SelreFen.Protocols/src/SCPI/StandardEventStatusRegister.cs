/*
 * Standard event status bits from OperationComplete (1) to PowerOn (128); the remaining names are
 * aliases of existing values.
 */
using System;

namespace SelreFen.Protocols.SCPI
{
    [Flags]
    public enum StandardEventStatusRegister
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
        NoEvent = None,
        Operation_Completed = OperationComplete,
        上电 = PowerOn
    }
}
