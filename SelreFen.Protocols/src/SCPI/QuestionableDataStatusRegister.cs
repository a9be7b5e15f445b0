/*
 * Bit flags for questionable data, one bit per measured quantity plus user and summary bits; 6
 * means Current and Time are both set.
 */
using System;

namespace SelreFen.Protocols.SCPI
{
    [Flags]
    public enum QuestionableDataStatusRegister
    {
        None = 0,
        Voltage = 1,
        Current = 2,
        Time = 4,
        Power = 8,
        Temperature = 16,
        Frequency = 32,
        Phase = 64,
        Modulation = 128,
        Calibration = 256,
        UserDefined1 = 512,
        UserDefined2 = 1024,
        UserDefined3 = 2048,
        UserDefined4 = 4096,
        InstrumentSummary = 8192,
        CommandWarning = 16384,
        NoEvent = None
    }
}
