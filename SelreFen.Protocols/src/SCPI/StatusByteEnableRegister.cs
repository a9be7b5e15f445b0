/*
 * Holds eight single-bit flags from 1 to 128. The members after OperationStatus are aliases that
 * reuse those bits, so they add no new mask positions.
 */
using System;

namespace SelreFen.Protocols.SCPI
{
    /// <summary>
    /// These are bit flags that line up with StatusByteRegister.
    /// </summary>
    [Flags]
    public enum StatusByteEnableRegister
    {
        None = 0,
        UserDefined1 = 1,
        UserDefined2 = 2,
        ErrorQueue = 4,
        QuestionableData = 8,
        MessageAvailable = 16,
        StandardEvent = 32,
        /// <summary>
        /// Among the bits from 4 to 128, only RequestService has no alias below.
        /// </summary>
        RequestService = 64,
        OperationStatus = 128,
        DataStatus = QuestionableData,
        StandardEventStatus = StandardEvent,
        报警标志 = ErrorQueue,
        质量事件寄存器查询 = QuestionableData,
        输出队列非空 = MessageAvailable,
        标准事件寄存器查询 = StandardEvent,
        工作寄存器查询 = OperationStatus
    }
}
