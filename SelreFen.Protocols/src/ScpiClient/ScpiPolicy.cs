/*
 * Implements IPolicy with a settable timeout in milliseconds. The parameterless constructor sets
 * 500, and both constructors overwrite the field's initial 200.
 */
using SelreFen.Comm.Dispatcher;

namespace SelreFen.Protocols.ScpiClient
{
    public class ScpiPolicy : IPolicy
    {
        private int _timeout= 200;//default timeout to wait slave respond.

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

        public ScpiPolicy() : this(500) { }
        public ScpiPolicy(int timeoutMilliseconds)
        {
            this.Timeout = timeoutMilliseconds;
        }
    }
}
