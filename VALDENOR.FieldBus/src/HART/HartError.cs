/*
 * Builds and describes HART communication failures: each HartError holds an error code, a message
 * and the command byte it concerns. Static factory methods create the common kinds, putting the
 * command number in decimal before a fixed text. Two subclasses add a byte reported by the device:
 * a communication code, or a response code whose type decides IsWarning. GetErrorMessage turns any
 * error into a key and text pair, choosing the format by the error's runtime type.
 * HartErrorReceivedEventArgs carries one error to event handlers.
 */
using System;
using System.IO.Ports;
using VALDENOR.FieldBus.HART.Common;
using System.Collections.Generic;

namespace VALDENOR.FieldBus.HART
{
    /// <summary>
    /// Describes a failure for one command byte. 0xFF is used when no command applies.
    /// </summary>
    public class HartError
    {
        #region Constructor
        internal HartError(HartErrorCode errCode, string msg, byte command)
        {
            _errorCode = errCode;
            _message = msg;
            _command = command;
        }
        #endregion

        #region Methods
        internal static HartError NoResponseError(byte command)
        {
            // The {0:d} format writes the byte in decimal, so command 48 gives "48 No Response."
            return new HartError(HartErrorCode.NoResponse, string.Format("{0:d} No Response.", command), command);
        }

        internal static HartError FrameParseError(byte command)
        {
            return new HartError(HartErrorCode.FrameParse, string.Format("{0:d} Frame parse error.", command), command);
        }

        internal static HartError FrameLengthError(byte command)
        {
            return new HartError(HartErrorCode.FrameLength, string.Format("{0:d} Frame length error.", command), command);
        }

        internal static HartError NotRequestCommandError(byte command)
        {
            return new HartError(HartErrorCode.NotRequestCommand, string.Format("{0:d} Response command is not the request command.", command), command);
        }

        internal static HartError UnexpectedDeviceError(byte command)
        {
            return new HartError(HartErrorCode.UnexpectedDevice, string.Format("{0:d} The Frame device type is the unexpected device.", command), command);
        }

        /// <summary>
        /// A missing burst frame belongs to no request, so the command is 0xFF and the text has no
        /// number.
        /// </summary>
        internal static HartError NoBurstFrameError()
        {
            return new HartError(HartErrorCode.NoBurst, "No Burst frame.", 0xFF);
        }

        internal static HartError CommandParseError(byte command)
        {
            return new HartError(HartErrorCode.CommandParse, string.Format("{0:d} Command response error.", command), command);
        }
        #endregion

        #region Pubic Members
        /// <summary>
        /// A shared instance with ErrorCode None. IsNullOrNoError treats null the same way.
        /// </summary>
        public static readonly HartError NoError = new HartError(HartErrorCode.None, null, 0xFF);

        public static Boolean IsNullOrNoError(HartError error)
        {
            // Null and an error whose code is None both count as success, so callers need not
            // check for null first.
            if (error == null) return true;
            else if (error.IsNoError) return true;
            else return false;
        }

        /// <summary>
        /// A single shared instance, with no command attached.
        /// </summary>
        public static readonly HartError DatalinkNotReadyError = new HartError(HartErrorCode.DatalinkNotReady, "No Data link.", 0xFF);

        /// <summary>
        /// Returns a resource-style key and a message, or two empty strings when there is no error.
        /// </summary>
        public static KeyValuePair<string, string> GetErrorMessage(HartError error)
        {
            if (IsNullOrNoError(error))
                return new KeyValuePair<string, string>(string.Empty, string.Empty);

            // Each branch builds its key differently. A communication error with code 0x20 gets
            // the key "Error_" plus the numeric ErrorCode, then "_32", because the byte is written
            // in decimal.
            if (error is HartCommunicationError)
            {
                HartCommunicationError commErr = (HartCommunicationError)error;
                return new KeyValuePair<string, string>(
                    string.Format("Error_{0}_{1}", (int)error.ErrorCode, commErr.CommunicatoinCode),
                    error.Message);
            }
            else if (error is HartCommandError)
            {
                HartCommandError cmdErr = (HartCommandError)error;
                // Command errors take their key suffix and text from the command's response-code
                // table, not from Message.
                KeyValuePair<string, string> rsp = HCommandResponseCodes.GetCommandResponseCodeMessage(cmdErr.Command, cmdErr.ResCode);
                // The suffix is the table's key for this command and response code, and the
                // message is the table's text.
                return new KeyValuePair<string, string>(
                    string.Format("Error_{0}_{1}", (int)error.ErrorCode, rsp.Key),
                    rsp.Value);
            }
            else
            {
                // Any other error gets a key from its code alone, such as "Error_" plus the
                // numeric value of FrameParse.
                return new KeyValuePair<string, string>(
                    string.Format("Error_{0}", (int)error.ErrorCode),
                    error.Message);
            }
        }

        public bool IsNoError
        {
            get
            {
                // Only code None counts. A HartCommandError always has code Command, so IsNoError
                // is false even when its IsWarning is true.
                if (this.ErrorCode == HartErrorCode.None) return true;
                else return false;
            }
        }

        public HartErrorCode ErrorCode
        {
            get { return _errorCode; }
        }

        public string Message
        {
            get { return _message; }
            // The setter also works on the shared NoError and DatalinkNotReadyError instances, so
            // a change there is seen by every user of them.
            set { _message = value; }
        }

        /// <summary>
        /// Gets a value that specifies whether the error is a warning message.
        /// </summary>
        public virtual bool IsWarning
        {
            get { return false; }
        }

        /// <summary>
        /// 获取与一个值，该值表示出错的命令编号
        /// </summary>
        public byte Command
        {
            get { return _command; }
        }
        #endregion

        #region Private Members
        private HartErrorCode _errorCode;
        private string _message = null;
        private byte _command = 0xFF;
        #endregion
    }

    public class HartCommunicationError : HartError
    {
        private byte _communciationCode;
        /// <summary>
        /// The device's communication status byte, which GetErrorMessage appends to the key.
        /// </summary>
        public byte CommunicatoinCode { get { return _communciationCode; } }
        /// <summary>
        /// The message is fixed, so the detail is carried only by the code and the command.
        /// </summary>
        public HartCommunicationError(byte command, byte communicationCode)
            : base(HartErrorCode.Communication, "Hart device report the communication error.", command)
        {
            this._communciationCode = communicationCode;
        }
    }

    public class HartCommandError : HartError
    {
        private byte _resCode;
        /// <summary>
        /// The response code returned by the device for the failed command.
        /// </summary>
        public byte ResCode { get { return _resCode; } }
        /// <summary>
        /// Warnings are the single and multiple warning response-code types. Everything else counts
        /// as an error.
        /// </summary>
        public override bool IsWarning
        {
            get
            {
                // The type depends on the response code alone, not on which command was sent.
                HCommandRCType type = HCommandResponseCodes.GetCommandRCType(this.ResCode);
                if (type == HCommandRCType.SingleWarning || type == HCommandRCType.MultipleWarning) return true;
                else return false;
            }
        }
        /// <summary>
        /// The base message is generic. GetErrorMessage replaces it with the text looked up for
        /// this command and response code.
        /// </summary>
        public HartCommandError(byte command, byte rescode) : base(HartErrorCode.Command, "Command response error.", command)
        {
            this._resCode = rescode;
        }
    }

    public class HartErrorReceivedEventArgs : EventArgs
    {
        private readonly HartError _Error = null;
        public HartError Error
        {
            get { return _Error; }
        }
        /// <summary>
        /// The error is stored as given and may be null, so handlers can test it with
        /// IsNullOrNoError.
        /// </summary>
        public HartErrorReceivedEventArgs(HartError err)
        {
            this._Error = err;
        }
    }
}
