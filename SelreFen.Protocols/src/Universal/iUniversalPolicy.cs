/*
 * Carries the reply timeout in milliseconds and the text style used by iUniversalDispatcher to
 * encode commands and decode replies. Every constructor chains to the two-argument one, so
 * unspecified values default to 200 ms and Utf_8.
 */
using System;
using SelreFen.Comm.Dispatcher;

namespace SelreFen.Protocols.Universal
{
    /// <summary>
    /// The policy for process command
    /// </summary>
    public class iUniversalPolicy : IPolicy
    {
        public Int32 Timeout
        {
            get { return _timeout; }
            set { _timeout = value; }
        }

        public iUniversalTextStyle TextStyle
        {
            get { return _textStyle; }
            set { _textStyle = value; }
        }

        #region protected members

        private Int32 _timeout = 200;
        private iUniversalTextStyle _textStyle = iUniversalTextStyle.Utf_8;

        #endregion

        public iUniversalPolicy()
            : this(200, iUniversalTextStyle.Utf_8)
        { }

        public iUniversalPolicy(Int32 timeoutMilliseconds)
            : this(timeoutMilliseconds, iUniversalTextStyle.Utf_8)
        { }

        public iUniversalPolicy(iUniversalTextStyle style)
            : this(200, style)
        { }

        /// <summary>
        /// Both properties are set through their setters, which store values unchecked, so zero or
        /// negative timeouts are accepted.
        /// </summary>
        public iUniversalPolicy(Int32 timeoutMilliseconds, iUniversalTextStyle style)
        {
            TextStyle = style;
            Timeout = timeoutMilliseconds;
        }
    }
}
