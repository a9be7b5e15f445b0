/*
 * Bit flags for operation status condition bits 0 to 14; a value of 17 means Calibrating and
 * Measuring are both set, and NoEvent equals None.
 */
using System;

namespace SelreFen.Protocols.SCPI
{
    [Flags]
    public enum OperationStatusRegister
    {
        None = 0,
        Calibrating = 1,
        Setting = 2,
        Ranging = 4,
        Sweeping = 8,
        Measuring = 16,
        WaitingForTrigger = 32,
        WaitingForARM = 64,
        Correcting = 128,
        UserDefined1 = 256,
        UserDefined2 = 512,
        UserDefined3 = 1024,
        UserDefined4 = 2048,
        UserDefined5 = 4096,
        InstrumentSummary = 8192,
        ProgramRunning = 16384,
        NoEvent = None
    }
}
