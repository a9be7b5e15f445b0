using System;
using System.Text;

using SelreFen.Comm.Dispatcher;

#if UseNLog
using NLog;
#elif UseLog4Net
using log4net;
#endif
           
namespace SelreFen.Protocols.ScpiClient
{
    public class ScpiCommand: ICommand
    {
        /// <summary>
        /// 未经转化的原始命令
        /// </summary>
        public string Command
        {
            get { return _command; }
        }

        /// <summary>
        /// 实际执行或发送中使用的命令
        /// </summary>
        public string FinalCommand
        {
            get { return finalCommand; }
            private set { finalCommand = value; }
        }

        public string Data
        {
            get { return _data; }
            private set { _data = value; }
        }

        public string Terminator
        {
            get { return _terminator; }
        }

        public char[] ResponseTerminator
        {
            get { return _responseTerminator; }
        }

        public ScpiCommand(string command): this(command, string.Empty)
        {
        }

        public ScpiCommand(string command, string data): this(command, data, "\0", null)
        {
        }
 
        private string _command = string.Empty;
        public string finalCommand = string.Empty;
        private string _data = string.Empty;
        private string _terminator = "\0";
        private char[] _responseTerminator = new char[] { '\0', '\r', '\n' };

        public ScpiCommand(string command, string data, string terminator, char[] respTerminator)
        {
            if (!String.IsNullOrEmpty(command))
            {
                string cmd = command.Trim();
                int spIndex;

                // data为空时，对形如“col all 1 2.3”的命令进行命令与参数的分离，从而得到
                // 命令“col all”，与实际参数“1 2.3”
                // 此转化属于兼容行为，所有的命令应该统一采用形如“ampl? 2;”的形式写入
                if (string.IsNullOrEmpty(data))
                {
                    spIndex = cmd.IndexOf(' ');
                    if (spIndex > 0)
                    {
                        _command = cmd.Substring(0, spIndex).Trim();
                        _data = cmd.Substring(spIndex + 1).Trim();
                    }
                    else
                    {
                        _command = cmd;
                    }
                }
                else
                {
                    _command = cmd;
                    _data = data;
                }

                int idx = _command.Length;
                if (_command[idx - 1] == '?')
                    idx--;
                finalCommand = _command.Insert(idx, ":ECHO");
            }

            _terminator = terminator;
            if (respTerminator != null)
                _responseTerminator = respTerminator;
        }

        public byte[] GetBytes()
        {
            return Encoding.UTF8.GetBytes(ToString());
        }

        public override string ToString()
        {
            return string.IsNullOrEmpty(Data) ? String.Format("{0}{1}", FinalCommand, Terminator) :
                String.Format("{0} {1}{2}", FinalCommand, Data, Terminator);
        }
    }
}
