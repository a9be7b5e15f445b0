using System;
using System.Collections.Generic;

namespace VALDENOR.FieldBus.HARTDD.Parser.Common
{
    /// <summary>
    /// A response code of the device description: the code byte, its class and its text. Codes
    /// listed device-wide may name the commands they belong to; with none named they hold for all.
    /// </summary>
    public class ResponseCode
    {
        private byte code;
        private ResponseCodeClass codeType;
        private string description;
        private List<ushort> commands;

        public ResponseCode(byte code, ResponseCodeClass codeType, string description)
            : this(code, codeType, description, null)
        {
        }

        public ResponseCode(byte code, ResponseCodeClass codeType, string description, List<ushort> commands)
        {
            this.code = code;
            this.codeType = codeType;
            this.description = description;
            this.commands = commands;
        }

        public byte Code
        {
            get { return code; }
        }

        public ResponseCodeClass CodeType
        {
            get { return codeType; }
        }

        public string Description
        {
            get { return description; }
        }

        /// <summary>
        /// True when this is the given response code byte.
        /// </summary>
        public bool Equals(byte resCode)
        {
            return code == resCode;
        }

        /// <summary>
        /// True when this is the given response code and it holds for the given command.
        /// </summary>
        public bool Compare(byte resCode, ushort command)
        {
            if (code != resCode)
                return false;
            return commands == null || commands.Count == 0 || commands.Contains(command);
        }

        public override string ToString()
        {
            return description;
        }
    }
}
