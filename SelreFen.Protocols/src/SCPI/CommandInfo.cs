/*
 * Mutable result record for one parsed SCPI command. It holds the raw header and parameter text,
 * parsed parameters, numeric suffixes, the index and text of the matching custom command, an error
 * code and echo and success flags. The client reference is static and so shared by every instance.
 */
using SelreFen.Comm.Core;

namespace SelreFen.Protocols.SCPI
{
    /// <summary>
    /// SCPI 命令信息类
    /// </summary>
    public class CommandInfo
    {
        private ParameterInfo[] paramInfo;
        private string paramPart;
        private string headerPart;
        private int[] numericSuffix;
        private int indexInCustomCommands;
        private string cmdInCustomCommands;
        private CommandError errorMessage;
        private int echoState;
        private bool success;
        /// <summary>
        /// Static: setting CommandInfo.Client changes it for all instances at once.
        /// </summary>
        private static IClient _Client;

        public CommandInfo()
        {
            paramInfo = null;
            paramPart = string.Empty;
            headerPart = string.Empty;
            numericSuffix = null;
            // -1 means no custom command has been matched yet, the same value
            // CustomCommandCollection.FindIndex returns for no match.
            indexInCustomCommands = -1;
            cmdInCustomCommands = string.Empty;
            // A new instance reports a header error and Success false until parsing sets other
            // values.
            errorMessage = CommandError.Command_header_error;
        }

        /// <summary>
        /// 命令参数信息
        /// </summary>
        public ParameterInfo[] ParamInfo
        {
            get { return this.paramInfo; }
            set { this.paramInfo = value; }
        }
        /// <summary>
        /// 命令参数部分原始字符串
        /// </summary>
        public string ParamPart
        {
            get { return this.paramPart; }
            set { this.paramPart = value; }
        }
        /// <summary>
        /// 命令头部分原始字符串
        /// </summary>
        public string HeaderPart
        {
            get { return this.headerPart; }
            set { this.headerPart = value; }
        }
        /// <summary>
        /// 命令数字后缀数组
        /// </summary>
        public int[] NumericSuffix
        {
            get { return this.numericSuffix; }
            set { this.numericSuffix = value; }
        }
        /// <summary>
        /// 命令输入的字符串在自定义命令集中的匹配项的下标
        /// </summary>
        public int IndexInCustomCommands
        {
            get { return this.indexInCustomCommands; }
            set { this.indexInCustomCommands = value; }
        }

        /// <summary>
        /// 命令输入的字符在自定义命令集中的匹配项的原始字符串
        /// </summary>
        public string CmdInCustomCommands
        {
            get { return this.cmdInCustomCommands; }
            set { this.cmdInCustomCommands = value; }
        }
        /// <summary>
        /// 命令的错误信息
        /// </summary>
        public CommandError ErrorMessage
        {
            get { return this.errorMessage;}
            set { this.errorMessage = value; }
        }
        /// <summary>
        /// 回显状态（0 为不回显，1为回显）
        /// </summary>
        public int EchoState
        {
            get { return this.echoState; }
            set { this.echoState = value; }
        }
        /// <summary>
        /// 命令是否回显 (bool类型)
        /// </summary>
        public bool IsEcho
        {
            // IsEcho and EchoState share one field: any positive EchoState reads as true, and
            // setting IsEcho stores 1 or 0.
            get { return this.echoState> 0; }
            set { this.echoState= value ? 1 : 0; }
        }
        /// <summary>
        /// 命令是否有效
        /// </summary>
        public bool Success
        {
            get { return this.success; }
            set { this.success = value; }
        }

        public static IClient Client
        {
            get { return _Client; }
            set { _Client = value; }
        }

    }
}
