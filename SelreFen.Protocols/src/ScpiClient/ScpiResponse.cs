/*
 * Holds a parsed SCPI reply of the form command, status and data separated by commas. Parse is the
 * only public way to build one that carries data. Replies that do not fit keep their raw text and
 * report not OK.
 */
using System;

using SelreFen.Comm.Dispatcher;

namespace SelreFen.Protocols.ScpiClient
{
    /// <summary>
    /// SCPI协议响应封装
    /// </summary>
    public class ScpiResponse: IResponse
    {
        #region 数据属性

        /// <summary>
        /// 原始响应消息
        /// </summary>
        public string Response
        {
            get { return response; }
        }

        /// <summary>
        /// 生成此响应的请求命令
        /// </summary>
        public string Command
        {
            get { return command; }
        }

        /// <summary>
        /// 响应信息中的数据，不包含响应信息的前缀 
        /// </summary>
        public string Data
        {
            get { return data; }
        }

        /// <summary>
        /// 是否存在数据；
        /// </summary>
        public bool IsDataNullOrEmpty
        {
            get { return string.IsNullOrEmpty(Data); }
        }

        /// <summary>
        /// 命令执行情况描述；当响应本身就不合法，或者响应中标记的状态为“Error”时，
        /// 为false，否则为true；
        /// </summary>
        public bool IsOk
        {
            get { return isOk; }
        }

        /// <summary>
        /// 响应是否无效：响应为Null或者响应状态不为“OK”；
        /// </summary>
        public static bool IsNullOrNotOk(ScpiResponse response)
        {
            if (response == null) return true;

            return !response.isOk;
        }

        /// <summary>
        /// 命令响应的状态是否合法：响应不为Null且响应状态为“OK”；
        /// </summary>
        public static bool IsStatusOk(ScpiResponse response)
        {
            if ((response == null) || !response.isOk) return false;
            
            return true;
        }
        #endregion

        #region 字段
        private string response = string.Empty;
        private string command = string.Empty;
        private string data = string.Empty;
        private bool isOk = false;
        private static readonly char separtor = ','; // 默认的分隔符
        /// <summary>
        /// Shared instance with empty strings and IsOk false, returned when a request could not be
        /// sent.
        /// </summary>
        public static readonly ScpiResponse Empty = new ScpiResponse();

        #endregion

        #region 方法
        private ScpiResponse()
        { }

        /// <summary>
        /// Used for unparsable replies: keeps the raw text and the command, and leaves the data
        /// empty and IsOk false.
        /// </summary>
        private ScpiResponse(string resp, string requestCmd)
        {
            response = resp;
            command = requestCmd;
        }

        private ScpiResponse(string resp, bool status, string command, string data)
        {
            response = resp;
            isOk = status;
            this.command = command;
            this.data = data;
        }

        /// <summary>
        /// 所述解析单个命令的ScpiResponse方法；
        /// 注意，继承类若使用的终结符与父类不同，需要重新实现父类的解析方法；
        /// </summary>
        /// <param name="received">响应原始字符串</param>
        /// <param name="requestCommand">对 '?'进行处理过的写请求命令</param>
        /// <returns>ScpiResponse类型实例</returns>
        public static ScpiResponse Parse(string received, string requestCommand, char[] terminator)
        {
            if (string.IsNullOrEmpty(received) || string.IsNullOrEmpty(requestCommand))
                return new ScpiResponse(received, requestCommand);

            string strReceived = received.Trim();
            string[] split = strReceived.Split(separtor);
            // At least three comma fields are required, and the first must equal the request
            // command ignoring case; a reply of only command and status is rejected.
            if ((split.Length < 3) || !string.Equals(split[0], requestCommand, StringComparison.OrdinalIgnoreCase))
                return new ScpiResponse(received, requestCommand);
            // Any status other than OK, in any letter case, makes IsOk false, while the data is
            // still extracted.
            bool status = string.Equals(split[1], "OK", StringComparison.OrdinalIgnoreCase);

            // 截取非前缀部分的响应数据
            int index = split[0].Length + 1 + split[1].Length + 1;
            // The data is everything after the second comma, so commas inside it survive. Example:
            // "VOLT:ECHO,OK,1.5\n" gives offset 9+1+2+1 = 13 and data "1.5" after trimming
            // terminators. "VOLT:ECHO,OK,1,2" gives "1,2".
            string resultStr = received.Substring(index).TrimEnd(terminator);

            return new ScpiResponse(received, status, requestCommand, resultStr);
        }

        #endregion
    }
}
