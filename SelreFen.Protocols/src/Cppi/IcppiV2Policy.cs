using SelreFen.Comm.Dispatcher;

namespace SelreFen.Protocols.Cppi
{
    public class iCppiV2Policy : IPolicy
    {
        #region Properties

        /// <summary>
        /// In milliseconds; the default of 200 matches the parameterless constructor.
        /// </summary>
        private int _timeout = 200;
        /// <summary>
        /// Retrieves or sets the maximum amounts of time to wait before throwing the timeout exception.
        /// </summary>
        public int Timeout {
            get { return _timeout; }
            set { _timeout = value; }
        }

        private bool _IsFunctionCodeCheck = true;
        /// <summary>
        /// Retrieves or sets IsFunctionCodeCheck.
        /// </summary>
        public bool IsFunctionCodeCheck
        {
            get { return _IsFunctionCodeCheck; }
            set { _IsFunctionCodeCheck = value; }
        }

        /// <summary>
        /// In milliseconds. It is set only through the (timeout, delay) constructor or the
        /// property.
        /// </summary>
        int _delay = 0;
        /// <summary>
        /// Retrieves or sets Delay.
        /// </summary>
        public int Delay
        {
            get { return _delay; }
            set { _delay = value; }
        }

        #endregion

        /// <summary>
        /// Create instance of iCppiV2Policy.
        /// </summary>
        public iCppiV2Policy() : this(200) { }

        /// <summary>
        /// Create instance of iCppiV2Policy.
        /// </summary>
        /// <param name="timeoutMilliseconds"></param>
        public iCppiV2Policy(int timeoutMilliseconds)
        {
            Timeout = timeoutMilliseconds;
        }

        /// <summary>
        /// Create instance of iCppiV2Policy.
        /// </summary>
        /// <param name="timeoutMilliseconds"></param>
        /// <param name="isFunctionCodeCheck"></param>
        public iCppiV2Policy(int timeoutMilliseconds, bool isFunctionCodeCheck)
        {
            Timeout = timeoutMilliseconds;
            IsFunctionCodeCheck = isFunctionCodeCheck;
        }
        
        /// <summary>
        /// Create instance of iCppiV2Policy.
        /// </summary>
        /// <param name="timeoutMilliseconds"></param>
        /// <param name="delayMilliseconds"></param>
        public iCppiV2Policy(int timeoutMilliseconds, int delayMilliseconds)
        {
            Timeout = timeoutMilliseconds;
            Delay = delayMilliseconds;
        }
    }
}
