/*
 * Describes one exception entry keyed by a 16-bit ErrorCode, with text fields and a
 * TExceptionOption that decides whether the manager logs it, prompts it, or treats it as
 * diagnosable. Each shorter constructor chains to the full one, filling in Active as false, Causes
 * and Solution as empty strings, or Option as TExceptionOption.Default, which has every flag on.
 */
using System;

namespace SelreFen.Application.ExceptionV2
{
    /// <summary>
    /// All collections key on ErrorCode, so adding another exception with the same code replaces
    /// the earlier one.
    /// </summary>
    public class TException
    {
        /// <summary>
        /// Code
        /// </summary>
        public ushort ErrorCode { get; set; }

        /// <summary>
        /// Active: 这个属性在特殊应用场景可以不使用。例如异常已经结束，重新提示，使用这个属性可以将异常进行再次激活
        /// </summary>
        public bool Active { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 可能原因
        /// </summary>
        public string Causes { get; set; }

        /// <summary>
        /// 解决方法
        /// </summary>
        public string Solution { get; set; }

        public TExceptionOption Option { get; set; }

        public TException(ushort errorCode, TExceptionOption option, bool active, String msg, String causes, String solution)
        {
            this.ErrorCode = errorCode;
            this.Option = option;
            this.Message = msg;
            this.Causes = causes;
            this.Solution = solution;
            this.Active = active;
        }

        public TException(ushort errorCode, TExceptionOption option, String msg, String causes, String solution)
            : this(errorCode, option, false, msg, causes, solution)
        {
        }

        public TException(ushort errorCode, TExceptionOption option, bool active, String msg)
            : this(errorCode, option, active, msg, "", "")
        {
        }

        public TException(ushort errorCode, String msg, String causes, String solution)
            : this(errorCode, TExceptionOption.Default, false, msg, causes, solution)
        {
        }

    }

    /// <summary>
    /// Setting Notifyable to true on an instance registered through AddNotifyExceptions gets it
    /// prompted on the next cycle; the manager then resets it to false.
    /// </summary>
    public class TNotifyException : TException
    {
        /// <summary>
        /// 是否需要发出通知
        /// </summary>
        public bool Notifyable
        {
            get { return _notifyable; }
            set { _notifyable = value; }
        }
        private bool _notifyable = false;

        public TNotifyException(ushort errorCode, TExceptionOption option, String msg, String causes, String solution)
            :
            base(errorCode, option, msg, causes, solution)
        {
            this.Notifyable = false;
        }
    }
}
