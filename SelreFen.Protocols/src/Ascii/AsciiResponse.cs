/*
 * Turns a received ascii reply into an immutable response by splitting it on ':' into an address,
 * a status flag, a command and a data part. The public Parse locates a known command inside the
 * reply, while the internal Parse reads every part by position. Instances come only from these two
 * methods or from the shared Empty instance. The static helpers let callers test a possibly null
 * response without checking it first.
 */
using System;

namespace SelreFen.Protocols.Ascii
{
    /// <summary>
    /// The response message for ascii protocol
    /// </summary>
    public class AsciiResponse : Comm.Dispatcher.IResponse
    {
        readonly static internal Char Separtor = ':';

        /// <summary>
        /// Shared instance returned for null or empty input; it has no setters, so sharing it
        /// across callers cannot change it.
        /// </summary>
        public static readonly AsciiResponse Empty = new AsciiResponse();

        #region protected members

        /// <summary>
        /// Constructors are private, so an instance can come only from Parse or from Empty.
        /// </summary>
        private AsciiResponse() { }

        private AsciiResponse(string resp)
        {
            response = resp;
        }

        private AsciiResponse(String resp, Boolean status, Byte address, String command, String data)
        {
            response = resp;
            isNormalResponse = status;
            this.address = address;
            this.command = command;
            this.data = data;
        }

        #endregion

        /// <summary>
        /// Parse command
        /// </summary>
        public static AsciiResponse Parse(String received, String command, Char[] terminator)
        {
            if (String.IsNullOrEmpty(received) || String.IsNullOrEmpty(command))
            {
                return Empty;
            }

            Int32 idx = 0;

            Byte address = 0xFF;
            Boolean status = false;

            String[] cmdSplit = command.Split(Separtor);
            String cmdResponse = String.Empty;

            // When the command has no ':', the whole text is searched for; otherwise only its
            // second part is searched for and any further parts are ignored.
            if (cmdSplit.Length == 1)
            {
                cmdResponse = cmdSplit[0];
            }
            else
            {
                cmdResponse = cmdSplit[1];
            }
            //find index
            idx = received.IndexOf(cmdResponse);

            // A reply that lacks the command text keeps only the raw text, so Address stays 0xFF
            // and IsNormalResponse stays false.
            if (idx == -1)
            {
                return new AsciiResponse(received);
            }
            //if the header is invalid, return a response holding only the received text.
            String[] headerSplit = received.Substring(0, idx).Split(Separtor);

            if (headerSplit.Length < 2)
            {
                return new AsciiResponse(received);
            }


            //address
            try
            {
                // A failed parse, for example "300" or a non-digit, is swallowed and leaves the
                // address at 0xFF.
                address = Byte.Parse(headerSplit[0]);
            }
            catch { }

            String dataTmp = received.Substring(idx + cmdResponse.Length);
            String data = dataTmp.TrimStart(Separtor).TrimEnd(terminator);
            // Only an exact, case-sensitive "F" in the second header part marks the reply as
            // normal.
            if (headerSplit[1].Equals("F"))
            {
                status = true;
            }
            return new AsciiResponse(received, status, address, command, data);

        }

        /// <summary>
        /// Needs at least four ':' parts, as in "02:E:RD:5\n", which gives address 2, status false,
        /// command "RD" and data "5". The data starts after the first occurrence of the command
        /// text anywhere in the reply. With fewer parts only the raw text is kept.
        /// </summary>
        internal static AsciiResponse Parse(String received, Char[] terminator)
        {
            if (String.IsNullOrEmpty(received))
            {
                return Empty;
            }

            Byte address = 0xFF;
            Boolean status = false;

            String[] split = received.Split(Separtor);

            if (split.Length >= 4)
            {
                try
                {
                    address = Byte.Parse(split[0]);
                }
                catch
                {

                }
                if (split[1].Equals("F"))
                {
                    status = true;
                }
                String cmdResponse = split[2];
                Int32 idx = received.IndexOf(cmdResponse);
                String dataTmp = received.Substring(idx + cmdResponse.Length);
                String data = dataTmp.TrimStart(Separtor).TrimEnd(terminator);
                return new AsciiResponse(received, status, address, cmdResponse, data);
            }

            return new AsciiResponse(received);
        }

        #region public members

        public String Response
        {
            get { return response; }
        }

        public Byte Address
        {
            get { return address; }
        }

        public String Command
        {
            get { return command; }
        }

        public String Data
        {
            get { return data; }
        }

        public Boolean IsNormalResponse
        {
            get { return isNormalResponse; }
        }

        /// <summary>
        /// Returns true for null, so callers can reject both missing and non-normal replies with
        /// one test.
        /// </summary>
        public static bool IsNullOrNotNormalResponse(AsciiResponse response)
        {
            if (response == null) return true;
            else return !response.isNormalResponse;
        }

        /// <summary>
        /// True only for a normal reply whose data begins with "OK" in any letter case.
        /// </summary>
        public static bool ResponsedDataIsOK(AsciiResponse response)
        {
            if (response == null || !response.isNormalResponse) return false;
            else return response.Data.StartsWith("OK", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Gives the negation of IsNullOrNotNormalResponse for every input, including null.
        /// </summary>
        public static bool ResponseDataIsNormalResponse(AsciiResponse response)
        {
            if (response == null) return false;
            else return response.IsNormalResponse;
        }

        #endregion

        #region protected members

        private String response = String.Empty;
        /// <summary>
        /// 0xFF marks an address that was never parsed. The strings default to empty, so a raw-text
        /// response returns "" rather than null.
        /// </summary>
        private Byte address = 0xFF;
        private String command = String.Empty;
        private String data = String.Empty;
        private Boolean isNormalResponse = false;
        #endregion
    }



}
