/*
 * Drives the instrument's SCPI handling in-process: each test writes a command line into the
 * shared ScpiListener buffer with a ReplyClient as sender and checks the first reply that client
 * gets back. Ask registers the application commands once, under a lock, before the first command,
 * so the tests may run in any order. Some tests set up device state first (USB ids, log file,
 * calibration data, a data-log file) and read it back through a query.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using SelreFen.Application.Core;
using SelreFen.Comm.Core;
using SelreFen.OS.Platform;
using SelreFen.IO.Log;
using SelreFen.Protocols.SCPI;
using VALDENOR.Core.Platform;
using VALDENOR.Core.Platform.BMP;
using VALDENOR.SCPI;
using Xunit;

namespace VALDENOR.Tests {
    public class SCPICommandTests : IClassFixture<HartModemPort> {
        /// <summary>The remote side: keeps what the instrument sends back.</summary>
        class ReplyClient : IClient {
            /// <summary>
            /// Replies is locked on each add, and Replied is set only after the add, so a waiter
            /// that wakes finds at least one reply stored.
            /// </summary>
            public readonly List<byte[]> Replies = new List<byte[]>();
            public readonly AutoResetEvent Replied = new AutoResetEvent(false);
            public void Send(string message) { Send(Encoding.UTF8.GetBytes(message)); }
            public void Send(byte[] bytes) { lock (Replies) Replies.Add(bytes); Replied.Set(); }
        }

        static readonly object initLock = new object();
        static bool initialized;

        /// <summary>
        /// Only the first reply is returned, so a line holding several queries must be answered in
        /// one message; the test fails if nothing arrives within 5 seconds.
        /// </summary>
        internal static string Ask(string command) {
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
            // Each id is four upper-case hex digits, vendor first: 1234 is 0x04D2 and 5678 is
            // 0x162E.
            Assert.Equal("04D2,162E", Ask("DIAG:SYST:VPID?"));
        }

        [Fact]
        public void BrightnessSetByTheShortWordIsReadBackByIt() {
            // The set and the query both use the short word, the query in lower case; it reads
            // back 60.
            Assert.Equal("60", Ask("SYST:BRIG P,60;:SYST:BRIG? p"));
        }

        [Fact]
        public void ProgramStartedWithItsCommandLineLeftOutRaisesNoError() {
            // Reads the error queue until it reports no error, so the check below sees only what
            // the PROG:RUN line leaves.
            while (!Ask("SYST:ERR?").StartsWith("0,")) { }
            Assert.Equal("0,\"No error\"", Ask("PROG:RUN \"\\bin\\true\";:SYST:ERR?"));
        }

        [Fact]
        public void SecondTraceIsTheLogBeforeTheRollover() {
            string log = Path.Combine(Path.Combine(Path.Combine(Path.Combine("FlashDisk", "VALDENOR"), "userdata"), "Log"), "log.txt");
            string marker = Guid.NewGuid().ToString("N"), line = new string('x', 1000);
            // The loop stops at the first write after which log.txt is shorter than before it,
            // that is just after the rollover, or after 2000 lines of 1000 characters; the marker
            // then sits only in the log kept from before, which TRAC2? must return.
            LogHelper.Start();
            LogHelper.WriteInfo(typeof(SCPICommandTests), marker);
            // Lines until log.txt passes its size and starts afresh.
            for (long size = 0, i = 0; i < 2000 && new FileInfo(log).Length >= size; i++) {
                size = new FileInfo(log).Length;
                LogHelper.WriteInfo(typeof(SCPICommandTests), line);
            }
            Assert.Contains(marker, Ask("TRAC2?"));
        }

        [Fact]
        public void VersionListOfTheProgramFolderGivesEachAssemblysProductVersion() {
            Assert.Contains("\"System.Data.SQLite.dll\",1.0.111.0\n", Ask("DIAG:VERS? ALL"));
        }

        [Fact]
        public void VersionListGoesOnPastANativeLibraryInTheProgramFolder() {
            string native = Path.Combine(SelreFen.OS.Utility.StartupPath, "NativeStandIn.dll");
            // The listing has to name this file and still go on past it.
            File.WriteAllBytes(native, new byte[] { 0x4D, 0x5A, 0, 0 });
            try {
                Assert.Contains("\"NativeStandIn.dll\",", Ask("DIAG:VERS? ALL"));
            } finally { File.Delete(native); }
        }

        [Fact]
        public void FileDataThatIsNoBase64LeavesTheFileAsItWas() {
            string file = Path.GetFullPath(Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(file, "kept");
            try {
                Ask("SYST:ERR?");
                // Sent with a throwaway client and not waited on; the SYST:ERR? after it waits on
                // a later command before the file is read back.
                ScpiListener.Entity.WriteToCommandBuffer(Encoding.UTF8.GetBytes("MMEM:DATA \"" + file + "\",not-base64,TRUN\n"), new ReplyClient());
                Ask("SYST:ERR?");
                Assert.Equal("kept", File.ReadAllText(file));
            } finally { File.Delete(file); }
        }

        [Fact]
        public void DataLogFileIsAnsweredByItsLengthAndItsBytes() {
            string name = Guid.NewGuid().ToString(), folder = VALDENOR.Core.FilePath.DataLogger + "\\Data";
            byte[] csv = Encoding.UTF8.GetBytes("Date Time,(0~700) kPa\n2026-01-01 00:00:00, 001.00\n");
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(folder + "\\" + name + ".csv", csv);
            // LENG? answers the CSV's length in bytes; DAT? with offset 0 and that length answers
            // the bytes in Base64, followed by a comma and more.
            Assert.Equal(csv.Length.ToString(), Ask("DAT:LENG? DATA,DATA," + name));
            Assert.StartsWith(Convert.ToBase64String(csv) + ",", Ask("DAT:DAT? DATA,DATA," + name + ",0," + csv.Length));
        }

        [Fact]
        public void BarometerSinglePointClearKeepsTheMultiPointCalibration() {
            MP24AA16.Initialize();
            DateTime day = new DateTime(2026, 1, 2);
            Assert.True(BMP388.WriteMultiPointCalibrationData(CalibrationRole.User, new BMPCalibrationPointData(true, 90f, 90.1f, 110f, 110.2f, day)));
            Assert.True(BMP388.WriteSinglePointCalibrationData(CalibrationRole.User, new BMPCalibrationPointData(true, 100f, 100.05f, day)));
            // Only the single-point user calibration must go: its read fails afterwards while the
            // multi-point one still reads.
            Ask("CAL:BAR:PRES 123456,1;:SYST:ERR?");
            BMPCalibrationPointData data;
            Assert.False(BMP388.ReadSinglePointCalibrationData(CalibrationRole.User, out data));
            Assert.True(BMP388.ReadMultiPointCalibrationData(CalibrationRole.User, out data));
        }

        [Fact]
        public void CommandForwardedToTheHostAddressIsAnsweredWithThatAddress() {
            // The reply keeps the address 005, turns R into F and appends the answer after a
            // colon.
            Assert.Equal("005:F:OUINF:255", Ask("005:R:OUINF"));
        }

        [Fact]
        public void HexAddressedForwardPutsTheAddressByteFirstAndRejectsAnUnknownRate() {
            ReplyClient client = new ReplyClient();
            // The reply's first byte is the raw address 0x21 and the rest is ASCII; rate 7 is
            // answered with error 1006.
            SCPICommand.ProcessForwardAsciiCommandWithHexAddress(0x21, "W:MRATE:7", client);
            byte[] reply = client.Replies[0];
            Assert.Equal(0x21, reply[0]);
            Assert.Equal(":E:MRATE:1006", Encoding.UTF8.GetString(reply, 1, reply.Length - 1));
        }
    }
}
