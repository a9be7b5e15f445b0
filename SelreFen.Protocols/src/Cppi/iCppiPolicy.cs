using SelreFen.Comm.Dispatcher;

namespace SelreFen.Protocols.Cppi
{
    /// <summary>
    /// Policy of iCppiDispatcher: the reply timeout and whether the reply's code must match the command's.
    /// </summary>
    public class iCppiPolicy : IPolicy
    {
        private int _timeout = 200;
        /// <summary>
        /// Milliseconds of silence after which the dispatcher stops waiting for the reply.
        /// </summary>
        public int Timeout
        {
            get { return _timeout; }
            set { _timeout = value; }
        }

        private bool _IsFunctionCodeCheck = true;
        /// <summary>
        /// When set, a reply with another function code gets the status FunctionCodeMismatched.
        /// </summary>
        public bool IsFunctionCodeCheck
        {
            get { return _IsFunctionCodeCheck; }
            set { _IsFunctionCodeCheck = value; }
        }

        public iCppiPolicy() : this(200, true) { }

        public iCppiPolicy(int timeoutMilliseconds, bool isFunctionCodeCheck)
        {
            Timeout = timeoutMilliseconds;
            IsFunctionCodeCheck = isFunctionCodeCheck;
        }
    }
}
