using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using SelreFen.Comm.Core;
using SelreFen.OS.Platform;
using SelreFen.Protocols.SCPI;
using VALDENOR.SCPI;
using Xunit;

namespace VALDENOR.Tests {
    public class SCPICommandTests : IClassFixture<HartModemPort> {
        /// <summary>The remote side: keeps what the instrument sends back.</summary>
        class ReplyClient : IClient {
            public readonly List<byte[]> Replies = new List<byte[]>();
            public readonly AutoResetEvent Replied = new AutoResetEvent(false);
            public void Send(string message) { Send(Encoding.UTF8.GetBytes(message)); }
            public void Send(byte[] bytes) { lock (Replies) Replies.Add(bytes); Replied.Set(); }
        }

        static readonly object initLock = new object();
        static bool initialized;

        static string Ask(string command) {
            lock (initLock) {
                if (!initialized) { SCPICommand.InitialApplicationCommands(); initialized = true; }
            }
            ReplyClient client = new ReplyClient();
            ScpiListener.Entity.WriteToCommandBuffer(Encoding.UTF8.GetBytes(command + "\n"), client);
            Assert.True(client.Replied.WaitOne(5000), "no reply to " + command);
            return Encoding.UTF8.GetString(client.Replies[0]);
        }

        [Fact]
        public void RegisteredQueryIsAnsweredByTheInstrument() {
            Assert.Equal("VALDENOR-HOST " + typeof(SCPICommand).Assembly.GetName().Version, Ask("SYST:VERS? \"APPLication\""));
        }

        [Fact]
        public void UsbIdsAreAnsweredVendorFirst() {
            USBFn.SetVIDPID(1234, 5678);
            Assert.Equal("04D2,162E", Ask("DIAG:SYST:VPID?"));
        }

        [Fact]
        public void CommandForwardedToTheHostAddressIsAnsweredWithThatAddress() {
            Assert.Equal("005:F:OUINF:255", Ask("005:R:OUINF"));
        }

        [Fact]
        public void HexAddressedForwardPutsTheAddressByteFirstAndRejectsAnUnknownRate() {
            ReplyClient client = new ReplyClient();
            SCPICommand.ProcessForwardAsciiCommandWithHexAddress(0x21, "W:MRATE:7", client);
            byte[] reply = client.Replies[0];
            Assert.Equal(0x21, reply[0]);
            Assert.Equal(":E:MRATE:1006", Encoding.UTF8.GetString(reply, 1, reply.Length - 1));
        }
    }
}
