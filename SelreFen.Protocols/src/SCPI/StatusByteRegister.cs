/*
 * Status byte bits, each summarising another register or queue; 48 means StandardEvent and
 * MessageAvailable are both set.
 */
using System;

namespace SelreFen.Protocols.SCPI
{
    [Flags]
    public enum StatusByteRegister
    {
        None = 0,
        UserDefined1 = 1,
        UserDefined2 = 2,
        ErrorQueue = 4,
        QuestionableData = 8,
        MessageAvailable = 16,
        StandardEvent = 32,
        RequestService = 64,
        OperationStatus = 128,
        NoRequestingService = None
    }
}
