/*
 * Implements IPolicy with a timeout and a delay in milliseconds, both stored as given without
 * range checks.
 */
using SelreFen.Comm.Dispatcher;

namespace SelreFen.Protocols.CSTLoaderV2
{
    public class CSTLoaderV2Policy : IPolicy
    {
        private int _timeout = 200;//default timeout to wait slave respond.
        private int _delay = 0;//default delay 0 ms after got a drop response.
        public int Timeout
        {
            get
            {
                return _timeout;
            }
            set
            {
                _timeout = value;
            }
        }

        public int Delay
        {
            get
            {
                return _delay;
            }
            set
            {
                _delay = value;
            }
        }

        /// <summary>
        /// The parameterless constructor sets a 200 ms timeout, and Delay stays 0 unless the
        /// two-argument constructor is used.
        /// </summary>
        public CSTLoaderV2Policy() : this(200) { }
        public CSTLoaderV2Policy(int timeoutMilliseconds)
        {
            this.Timeout = timeoutMilliseconds;
        }
        public CSTLoaderV2Policy(int timeoutMilliseconds, int delayMilliseconds)
        {
            this.Timeout = timeoutMilliseconds;
            this.Delay = delayMilliseconds;
        }
    }
}
