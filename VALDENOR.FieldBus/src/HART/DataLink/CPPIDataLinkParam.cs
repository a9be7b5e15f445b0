/*
 * Holds the settings for one request/response exchange: the request and response command numbers,
 * their header byte arrays, a retry count, a wait time for the response, and a count and interval
 * for response retries. The parameterless and two-array constructors both chain to the full
 * constructor with fixed numbers, so the initial values on the fields themselves never survive
 * construction. The type also implements IRuntimeVariables, exposing Retries through that
 * interface with a setter that other code can reach.
 */
using System.IO.Ports;

namespace VALDENOR.FieldBus.HART.DataLink
{
	/// <summary>
    ///CPPI Data link layer for configurable parameters
	/// </summary>
	public class CPPIDataLinkParam : IRuntimeVariables
	{
		#region Field

        /// <summary>
        /// Every constructor assigns all eight values, so these field initializers are always
        /// overwritten; for example, `new CPPIDataLinkParam()` leaves Retries at 3, not 1, and
        /// ResponseRetries at 18, not 3.
        /// </summary>
        private ushort _RequestCommand = 911;
        public ushort RequestCommand
        {
            get { return _RequestCommand; }
            private set { _RequestCommand = value; }
        }

        /// <summary>
        /// The getter returns this same array instance, so a caller that edits the returned bytes
        /// changes this object's request header.
        /// </summary>
        private byte[] _RequestDataHeads = new byte[] { 0x00, 0x96, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        public byte[] RequestDataHeads
        {
            get { return _RequestDataHeads; }
            set { _RequestDataHeads = value; }
        }

        private ushort _ResponseCommand = 912;
        public ushort ResponseCommand
        {
            get { return _ResponseCommand; }
            private set { _ResponseCommand = value; }
        }

        /// <summary>
        /// Stays null unless a caller passes response heads; the parameterless constructor passes
        /// null explicitly.
        /// </summary>
        private byte[] _ResponseDataHeads = null;
        public byte[] ResponseDataHeads
        {
            get { return _ResponseDataHeads; }
            set { _ResponseDataHeads = value; }
        }

        private int _Retries = 1;
        public int Retries
        {
            get { return _Retries; }
            private set { _Retries = value; }
        }

        private int _WaittingResponseMilliSeconds = 300;
        public int WaittingToResponseMilliSeconds
        {
            get { return _WaittingResponseMilliSeconds; }
            set { _WaittingResponseMilliSeconds = value; }
        }

        private int _ResponseRetries = 3;
        
        public int ResponseRetries
        {
            get { return _ResponseRetries; }
            set { _ResponseRetries = value; }
        }

        private int _ResponseRetryIntervalMilliseconds = 200;
        public int ResponseRetryIntervalMilliseconds
        {
            get { return _ResponseRetryIntervalMilliseconds; }
            set { _ResponseRetryIntervalMilliseconds = value; }
        }
        #endregion
	
		#region Method

		/// <summary>
        ///CPPI Constructor
		/// </summary>
        public CPPIDataLinkParam(ushort requestCmd, byte[] requestHeads, 
                            ushort responseCmd, byte[] responseHeads,
                            int retries, int waittingResponseMilliSeconds,
                            int responseRetries, int responseRetryIntervalMilliseconds)
		{
            // Arrays are stored as passed, not copied, and no count or interval is range-checked,
            // so zero or negative values are kept as given.
            RequestCommand = requestCmd;
            RequestDataHeads = requestHeads;
            ResponseCommand = responseCmd;
            ResponseDataHeads = responseHeads;
            Retries = retries;
            WaittingToResponseMilliSeconds = waittingResponseMilliSeconds;
            ResponseRetries = responseRetries;
            ResponseRetryIntervalMilliseconds = responseRetryIntervalMilliseconds;
		}
		/// <summary>
        ///CPPI Constructor
		/// </summary>
        public CPPIDataLinkParam()
            : this(911, new byte[] { 0x00, 0x96, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 },
                    912, null, 3, 200, 18, 200)
        {
        }
        /// <summary>
        ///CPPI Constructor
        /// </summary>
        public CPPIDataLinkParam(byte[] requestHeads, byte[] responseHeads)
            : this(911, requestHeads, 912, responseHeads, 3, 200, 18, 200)
        {
        }
        #region IRuntimeVariables 成员

        /// <summary>
        /// Explicit implementation, so code holding only an IRuntimeVariables can change Retries
        /// even though the public setter is private.
        /// </summary>
        int IRuntimeVariables.Retries
        {
            get { return this.Retries; }
            set { this.Retries = value; }
        }

        #endregion
        #endregion
    }
}
