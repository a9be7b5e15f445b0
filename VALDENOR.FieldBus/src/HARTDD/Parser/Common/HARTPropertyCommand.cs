/*
 * Command that carries a PropertyParam instead of a command number: the base gets an empty name,
 * number 0, NormalReadWrite and new empty lists, so GetRequestData returns an empty array and
 * ParseReplyData returns true.
 */
using System.Collections.Generic;
using VALDENOR.FieldBus.HART;

namespace VALDENOR.FieldBus.HARTDD.Parser.Common
{
    /// <summary>
    /// 特殊邏輯Propertry命令
    /// </summary>
    public class HARTPropertyCommand : HARTCommand
    {
        private PropertyParam propertyParam;

        /// <summary>
        /// 特殊邏輯命令
        /// </summary>
        /// <param name="opera"></param>
        /// <param name="property"></param>
        public HARTPropertyCommand(OperationTypes opera, PropertyParam property)
            : base(string.Empty, 0, opera, LogicTypes.NormalReadWrite, new List<DataItem>(), new List<DataItem>(), new List<ResponseCode>())
        {
            this.propertyParam = property;
        }

        public PropertyParam PropertyParam
        {
            get { return propertyParam; }
        }
    }
}
