using System.Collections.Generic;
using VALDENOR.FieldBus.HART;

namespace VALDENOR.FieldBus.HARTDD.Parser.Common
{
    /// <summary>
    /// Special-logic command identified by name. Its command number is always 0.
    /// </summary>
    public class HARTSpecialLogicCommand : HARTCommand
    {
        /// <summary>
        /// 特殊邏輯命令
        /// </summary>
        /// <param name="name"></param>
        /// <param name="opera"></param>
        /// <param name="logictype"></param>
        /// <param name="req"></param>
        /// <param name="reply"></param>
        /// <param name="rescodes"></param>
        public HARTSpecialLogicCommand(string name, OperationTypes opera, LogicTypes logictype,
            List<DataItem> req, List<DataItem> reply, List<ResponseCode> rescodes)
            : base(name, 0, opera, logictype, req, reply, rescodes)
        { }
    }
}
