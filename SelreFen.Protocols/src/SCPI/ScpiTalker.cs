/*
 * Matches a device's text reply against the reply format expected for a request and hands the
 * parsed result to that request's handler. ScpiTalker owns one ScpiParser, reached through the
 * static Entity instance, which also keeps the custom units added to it. ScpiMessage pairs a sent
 * command with its expected reply format and callback.
 */
using System;
using System.Windows.Forms;

namespace SelreFen.Protocols.SCPI
{
    /// <summary>
    /// 通用客户端
    /// </summary>
    public class ScpiTalker
    {
        /// <summary>
        /// 通用客户端单例
        /// </summary>
        public static ScpiTalker Entity { get { return entity; } }
        public ScpiTalker ()
        {}
        public void AddUnit(UnitInfo unit)
        {
            scpiParser.AddCustomUnit(unit);
        }
        public void AddUnits(UnitInfo[] units)
        {
            foreach(UnitInfo unit in units)
                scpiParser.AddCustomUnit(unit);
        }
        /// <summary>
        /// 处理分析器响应消息
        /// </summary>
        /// <param name="scpiMessage">分析处理后收到的命令</param>
        /// <param name="response">分析器返回值</param>
        /// <param name="hasHeader">分析器返回值有无头</param>
        /// <returns>是否成功执行分析</returns>
        public bool ProcessResponseMessage(ScpiMessage scpiMessage, string response, bool hasHeader)
        {
            //命令没关系的客户端直接返回
            if (scpiMessage.ResponseMessage == string.Empty)
                return true;

            //默认返回响应中，都在一行，多个命令间使用','分隔
            string msg = scpiMessage.ResponseMessage.Replace(';', ',');

            // Without a header in the reply, the same "HEADER " prefix is put on both the reply
            // and the expected format so they still line up; reply fields split on ';' are
            // rejoined with ','.
            if (!hasHeader)
            {
                response = "HEADER " + string.Join(",", ScpiParser.SplitString(response, ';'));
                msg = "HEADER " + msg;
            }
            // The expected format is registered only for this parse, and afterwards the custom
            // command at index 0 is removed.
            scpiParser.AddCustomCommand(msg);
            CommandInfo commandInfo = scpiParser.GetCommandInfo(response);
            scpiParser.RemoveCustomCommandAt(0);
            // A parse error or an exception from the handler returns false; a clean parse whose
            // handler returns normally returns true.
            if (commandInfo.ErrorMessage == CommandError.No_error)
            {
                try
                {
                    scpiMessage.Handler(commandInfo);
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// No-op handler for messages whose parsed reply needs no action.
        /// </summary>
        public static void DoNothing(CommandInfo commandInfo)
        { }

        private static ScpiTalker entity = new ScpiTalker();
        
        //通用分析器实例
        private SCPI.ScpiParser scpiParser = new SCPI.ScpiParser();

    }
    
    /// <summary>
    /// 主程序向通用分析器发送的命令
    /// </summary>
    public class ScpiMessage
    {
        /// <summary>
        /// 设备的命令
        /// </summary>
        public string SendMessage
        {
            get { return sendMessage; }
            set { sendMessage = value; }
        }

        /// <summary>
        /// Expected reply format; an empty string makes ProcessResponseMessage skip parsing and
        /// report success.
        /// </summary>
        public string ResponseMessage
        {
            get { return responseMessage; }
            set { responseMessage = value; }
        }

        /// <summary>
        /// A null handler with a non-empty ResponseMessage makes ProcessResponseMessage return
        /// false, since the call throws inside its try.
        /// </summary>
        public OnResponseEventHandler Handler
        {
            get { return handler; }
            set { handler = value; }
        }

        private string sendMessage = string.Empty;
        private string responseMessage = string.Empty;
        OnResponseEventHandler handler = null;

        public ScpiMessage(string sendMsg, string responseMsg, OnResponseEventHandler eventHandler)
        {
            sendMessage = sendMsg;
            responseMessage = responseMsg;
            handler = eventHandler;
        }
    }
}
