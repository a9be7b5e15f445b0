/*
 * Exception that carries a HartError through its Error property; the constructor stores the given
 * error and leaves the message at the default.
 */
using System;
using VALDENOR.Core;

namespace VALDENOR.FieldBus.HART
{
    public class HartException : Exception
    {
        private HartError _Error = null;

        public HartError Error
        {
            get { return _Error; }
            set { _Error = value; }
        }

        /// <param name="hartError"></param>
        public HartException(HartError hartError)
	    {
            Error = hartError;
	    }
    }
}
