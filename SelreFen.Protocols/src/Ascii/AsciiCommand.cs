/*
 * Holds one text command for an addressed instrument and turns it into bytes to send. Every
 * constructor chains to the five-argument one, which strips leading colons from the command and
 * keeps the default response terminator when it is given null. ToString builds the wire text as
 * three address digits, a colon, the command and the terminator. GetBytes encodes that text as
 * ASCII, or, for proxied commands, puts a raw address byte in place of the digits.
 */
using System;
using SelreFen.Comm.Dispatcher;

namespace SelreFen.Protocols.Ascii
{
    public class AsciiCommand : ICommand
    {
        private byte address;
        private string command = string.Empty;
        private string terminator = "\r";
        private char[] responseTerminator = new char[] { '\r', '\r', '\n' };
        public byte Address
        {
            get { return address; }
        }

        /// <summary>
        /// Gets "Command;Data".
        /// </summary>
        public string Command
        {
            get { return command; }
        }

        /// <summary>
        /// Gets the terminator of output commands. Default is "\r". This is comming from Instrument's SCPI document.
        /// </summary>
        public string Terminator
        {
            get { return terminator; }
        }

        /// <summary>
        /// Gets the terminator of response. Default is "\r\n".
        /// </summary>
        public char[] ResponseTerminator
        {
            get { return responseTerminator; }
        }

        private bool isProxied=false;
        public AsciiCommand(byte address, string command,bool isProxied) : this(address, command, "\r", null,isProxied)
        {
         
        }
        public AsciiCommand(byte address, string command) : this(address, command, "\r", null,false)
        {

        }
        public AsciiCommand(byte address, string command, string terminator) : this(address, command, terminator, null,false)
        {

        }

        public AsciiCommand(byte address, string command, string terminator, char[] respTerminator,bool isProxied)
        {
            this.address = address;

            // A null or empty command leaves Command as the empty string, and ":MEAS" is stored as
            // "MEAS".
            if (!string.IsNullOrEmpty(command)) this.command = command.TrimStart(':');

            this.terminator = terminator;
            if (respTerminator != null) responseTerminator = respTerminator;

            this.isProxied = isProxied;
        }

        public byte[] GetBytes()
        {
            if (isProxied)
            {
                string _cmd = ToString();

                // The {0:d3} format gives exactly three digits for any byte value, so skipping 3
                // characters lands on the colon, and the copy leaves out the last character. For
                // address 5, command MEAS and terminator "\r", the text "005:MEAS\r" becomes the
                // bytes 5, ':', 'M', 'E', 'A', 'S'.
                byte[] _bytes = new byte[_cmd.Length-3];
                _bytes[0] = address;
                System.Text.Encoding.ASCII.GetBytes(_cmd,3, _cmd.Length - 3 - 1, _bytes,1);
                return _bytes;
            }
            else
            return System.Text.Encoding.ASCII.GetBytes(ToString());
        }

        public override string ToString()
        {
            return string.Format("{0:d3}:{1}{2}", address, command, Terminator);
        }
    }
}
