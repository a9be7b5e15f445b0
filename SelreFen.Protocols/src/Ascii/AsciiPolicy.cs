/*
 * Holds the reply timeout, in milliseconds, for the ascii protocol. Every constructor assigns
 * Timeout, so the 200 initializer is always replaced, and the parameterless constructor gives 250.
 */
using System;
using SelreFen.Comm.Dispatcher;

namespace SelreFen.Protocols.Ascii
{
    /// <summary>
    /// Policy for ascii protocol
    /// </summary>
    public class AsciiPolicy : IPolicy
    {
        public Int32 Timeout
        {
            get { return _timeout; }
            set { _timeout = value; }
        }

        #region protected members

        private Int32 _timeout = 200;

        #endregion

        public AsciiPolicy()
            : this(250)
        { }

        public AsciiPolicy(Int32 timeoutMilliseconds)
        {
            Timeout = timeoutMilliseconds;
        }
    }
}
