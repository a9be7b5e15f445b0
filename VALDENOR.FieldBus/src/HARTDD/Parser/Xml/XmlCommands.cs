using System;
using System.Collections.Generic;
using System.Xml;
using VALDENOR.FieldBus.HARTDD.Parser.Common;

namespace VALDENOR.FieldBus.HARTDD.Parser.Xml
{
    /// <summary>
    /// Reads a COMMANDS element: each COMMAND child becomes a HARTCommand, and the parameters learn
    /// their read and write commands from it.
    /// </summary>
    internal class XmlCommands : XmlDDNode
    {
        public XmlCommands(XmlNode node)
            : base(node)
        {
        }

        /// <summary>
        /// Parses the commands and links them: the first read command replying a parameter becomes
        /// its ReadCommand, the first write command sending it its WriteCommand. Property parameters
        /// get property commands. Null for a missing node.
        /// </summary>
        public static List<HARTCommand> ParseAndLink(XmlCommands commands, List<Param> paramList)
        {
            if (commands == null || commands.Node == null) return null;

            List<HARTCommand> list = new List<HARTCommand>();
            foreach (XmlNode node in commands.Node.SelectNodes("./COMMAND"))
            {
                HARTCommand cmd = new XmlCommand(node).Parse(paramList);
                if (cmd == null)
                    continue;
                list.Add(cmd);

                if (cmd.Operation == OperationTypes.Read && cmd.Reply != null)
                {
                    foreach (DataItem item in cmd.Reply)
                    {
                        if (item.DataParam != null && item.DataParam.ReadCommand == null)
                            item.DataParam.ReadCommand = cmd;
                    }
                }
                else if (cmd.Operation == OperationTypes.Write && cmd.Request != null)
                {
                    foreach (DataItem item in cmd.Request)
                    {
                        if (item.DataParam != null && item.DataParam.WriteCommand == null)
                            item.DataParam.WriteCommand = cmd;
                    }
                }
            }

            if (paramList != null)
            {
                foreach (Param param in paramList)
                {
                    PropertyParam property = param as PropertyParam;
                    if (property != null)
                    {
                        property.ReadCommand = new HARTPropertyCommand(OperationTypes.Read, property);
                        property.WriteCommand = new HARTPropertyCommand(OperationTypes.Write, property);
                    }
                }
            }
            return list;
        }
    }
}
