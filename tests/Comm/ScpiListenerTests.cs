/*
 * Exercises the SCPI stack in two ways. One test sends a command over loopback TCP with iTcpClient
 * and hands the received bytes to the shared ScpiListener.Entity, together with a SocketClient for
 * the accepted socket. It then reads the handler's answer back on the client side. The other tests
 * build fresh ScpiParser instances from pattern strings. They check which inputs are rejected with
 * which CommandError, and how short forms, case, optional keys, numeric suffixes, hex numbers,
 * enumerated words and omitted parameters are read.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using SelreFen.Comm.Core;
using SelreFen.Protocols.SCPI;
using Xunit;

namespace VALDENOR.Tests {
    public class ScpiListenerTests {
        /// <summary>The instrument's side of one remote connection: answers go back on the accepted socket.</summary>
        class SocketClient : IClient {
            private readonly Socket socket;
            public SocketClient(Socket socket) { this.socket = socket; }
            public void Send(string message) { Send(Encoding.UTF8.GetBytes(message)); }
            public void Send(byte[] bytes) { socket.Send(bytes); }
        }

        [Fact]
        public void CommandSentOverLoopbackTcpIsAnsweredByItsHandler() {
            // The unit and command are registered on the shared Entity, so they stay registered
            // for any later test in the same process.
            ScpiListener.Entity.AddUnits(new UnitInfo(UnitType.Voltage, "mv", "v", 0.001));
            ScpiListener.Entity.AddCommand(new SCommand("TEST:VOLTage? <Numeric>", info => {
                // The handler writes back the parsed value and unit. For "250 mV", the mv unit
                // with factor 0.001 gives value 0.25 in v, hence "0.25v".
                ScpiListener.Entity.WriteToOutBuffer(info.ParamInfo[0].Value + info.ParamInfo[0].Unit);
                return true;
            }));

            // Port 0 lets the system pick a free port, which is read back from LocalEndpoint for
            // the client.
            TcpListener server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            iTcpClient remote = new iTcpClient(IPAddress.Loopback, ((IPEndPoint)server.LocalEndpoint).Port);
            try {
                Assert.True(remote.Connect());
                // AcceptSocket blocks until a connection is pending; the Connect above has already
                // queued one.
                Socket accepted = server.AcceptSocket();
                remote.Write("test:volt? 250 mV\r\n");

                byte[] buffer = new byte[256];
                accepted.ReceiveTimeout = 5000;
                // One Receive takes the short command line, and the 5 s timeout turns a lost write
                // into a failure instead of a hang.
                int n = accepted.Receive(buffer);
                byte[] command = new byte[n];
                Array.Copy(buffer, command, n);
                // Replies go to the client passed with the command bytes, so the answer travels
                // out on the accepted socket and arrives at remote.
                ScpiListener.Entity.WriteToCommandBuffer(command, new SocketClient(accepted));

                remote.Client.ReceiveTimeout = 5000;
                n = remote.Read(buffer);
                Assert.Equal("0.25v", Encoding.UTF8.GetString(buffer, 0, n));
                accepted.Close();
            } finally {
                remote.Close();
                server.Stop();
            }
        }

        /// <summary>
        /// The rows cover five kinds of mismatch. An unknown header, too few parameters, and more
        /// parameters than the three the pattern allows. A non-numeric value where 0|1 is expected,
        /// and suffix 5 outside the range #(1:4).
        /// </summary>
        [Theory]
        [InlineData("NOPE:THING?", CommandError.Command_header_error)]
        [InlineData("PRESsure:FILTer", CommandError.Missing_parameter)]
        [InlineData("PRES:FILT 1,2,3,4", CommandError.Parameter_not_allowed)]
        [InlineData("PRES:FILT X,1", CommandError.Command_parameter_error)]
        [InlineData("TRAC5:DATA?", CommandError.Header_suffix_out_of_range)]
        public void ParserRejectsWhatThePatternsDoNotAllow(string command, CommandError expected) {
            ScpiParser parser = new ScpiParser();
            // Capitals mark the short form, | separates allowed words, <Numeric> is a number, []
            // is optional, and #(1:4) is a numeric suffix from 1 to 4.
            parser.AddCustomCommand("PRESsure:FILTer 0|1,<Numeric>[,<Numeric>]");
            parser.AddCustomCommand("TRACe#(1:4)[:DATA]?");
            Assert.Equal(expected, parser.GetCommandInfo(command).ErrorMessage);
        }

        [Fact]
        public void ParserReadsShortFormsOptionalKeysAndSuffix() {
            ScpiParser parser = new ScpiParser();
            parser.AddCustomCommand("PRESsure:FILTer 0|1,<Numeric>[,<Numeric>]");
            parser.AddCustomCommand("TRACe#(1:4)[:DATA]?");
            // The ';' separates two commands, the second restarting at the root with ':'. #h1F is
            // hex for 31, and the omitted third parameter comes back as "". TRACE3 matches the
            // second pattern (index 1) with suffix 3 even without :DATA.
            CommandInfo[] infos = parser.GetCommandsInfo("pres:filter 1,#h1F;:TRACE3?");
            Assert.Equal(CommandError.No_error, infos[0].ErrorMessage);
            Assert.Equal(new[] { "1", "31", "" }, Array.ConvertAll(infos[0].ParamInfo, p => p.Value));
            Assert.Equal(CommandError.No_error, infos[1].ErrorMessage);
            Assert.Equal(1, infos[1].IndexInCustomCommands);
            Assert.Equal(3, infos[1].NumericSuffix[0]);
        }

        [Fact]
        public void ParserHandsOnThePatternsWordAndAnEmptyValueForEachLeftOutParameter() {
            ScpiParser parser = new ScpiParser();
            parser.AddCustomCommand("SYSTem:BRIGhtness Percentage|Value,<Numeric>");
            parser.AddCustomCommand("HART:SEARCH Start|Stop|Zero[,<Numeric>][,<Numeric>]");
            // Enumerated words match by short form regardless of case and come back in the
            // pattern's spelling: "p" gives Percentage, and "VALUE" gives Value.
            Assert.Equal(new[] { "Percentage", "60" }, Array.ConvertAll(parser.GetCommandInfo("syst:brig p,60").ParamInfo, p => p.Value));
            Assert.Equal("Value", parser.GetCommandInfo("SYST:BRIG VALUE,2000").ParamInfo[0].Value);
            CommandInfo search = parser.GetCommandInfo("HART:SEARCH zero");
            Assert.Equal(CommandError.No_error, search.ErrorMessage);
            // "zero" gives Zero, and each of the two omitted optional numerics yields an empty
            // value rather than an error.
            Assert.Equal(new[] { "Zero", "", "" }, Array.ConvertAll(search.ParamInfo, p => p.Value));
        }
    }
}
