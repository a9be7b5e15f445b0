/*
 * Tests HartFrame's building and parsing of long and short HART frames, its rejection of a bad
 * checksum, a device's command 40 parser and the building of a frame longer than 255 bytes.
 * Replies are written by hand, and Xor gives each one a valid checksum before it is parsed against
 * the request it answers.
 */
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Device;
using Xunit;

namespace VALDENOR.Tests {
    public class HartFrameTests {
        /// <summary>A common device whose replies are handed straight to its command parsers.</summary>
        class RepliedDevice : HartCommonDevice {
            public RepliedDevice() : base(null, new UniqueIdentifier(0, new byte[12])) { }
            public void Reply(byte command, byte[] data) {
                // Wraps the data in a frame that carries the device's own unique address, so the
                // parser for that command takes it as its reply.
                GetCommandParser(command)(new HartFrame(5, IdentifierInfo.UniqueAddress, command, data));
            }
        }

        /// <summary>
        /// XOR of b[from..to), the HART longitudinal parity; callers start at the delimiter, just
        /// after the preambles.
        /// </summary>
        static byte Xor(byte[] b, int from, int to) {
            byte x = 0;
            for (int i = from; i < to; i++) x ^= b[i];
            return x;
        }

        [Fact]
        public void LongFrameRequestIsBuiltAndItsReplyParsed() {
            byte[] address = { 0x26, 0x1A, 0x01, 0x02, 0x03 };
            HartFrame request = new HartFrame(5, address, 1, null);
            // 0xBF = 0x82 ^ 0x26 ^ 0x1A ^ 0x01 ^ 0x02 ^ 0x03 ^ 0x01 ^ 0x00, the XOR of every byte
            // from the delimiter through the byte count.
            Assert.Equal(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0x82, 0x26, 0x1A, 0x01, 0x02, 0x03, 0x01, 0x00, 0xBF }, request.ToBuffer());

            // Reply of a slave: delimiter 0x86, status 00 00, PV unit 7 (bar) and PV 1.5.
            byte[] reply = { 0xFF, 0xFF, 0xFF, 0x86, 0x26, 0x1A, 0x01, 0x02, 0x03, 0x01, 0x07, 0x00, 0x00, 0x07, 0x3F, 0xC0, 0x00, 0x00, 0x00 };
            // This reply has three preambles, so the checksum starts at index 3; its byte count,
            // 7, covers two status bytes and five data bytes.
            reply[reply.Length - 1] = Xor(reply, 3, reply.Length - 1);
            HartFrame parsed = HartFrame.Parse(reply, 0, reply.Length, request);
            Assert.NotNull(parsed);
            Assert.Equal(1, parsed.Command);
            Assert.Equal(0, parsed.ResponseCode);
            Assert.Equal(new byte[] { 0x07, 0x3F, 0xC0, 0x00, 0x00 }, parsed.Data);
            // 0x3FC00000 is 1.5 as an IEEE 754 single, read from offset 1, past the unit byte.
            Assert.Equal(1.5f, Hart.BytesToFloat(parsed.Data, 1));
        }

        [Fact]
        public void ShortFramePollIsBuiltAndItsReplyParsed() {
            HartFrame poll = new HartFrame(2);
            Assert.Equal(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0x02, 0x02, 0x00, 0x00, 0x00 }, poll.ToBuffer());

            byte[] reply = { 0xFF, 0xFF, 0x06, 0x82, 0x00, 0x04, 0x00, 0x40, 0xAB, 0xCD, 0x00 };
            // The parser splits the byte count of 4 into two status bytes and two data bytes.
            reply[reply.Length - 1] = Xor(reply, 2, reply.Length - 1);
            HartFrame parsed = HartFrame.Parse(reply, 0, reply.Length, poll);
            Assert.NotNull(parsed);
            Assert.Equal(new byte[] { 0x82 }, parsed.Address);
            Assert.Equal(new byte[] { 0x00, 0x40 }, parsed.Status);
            Assert.Equal(new byte[] { 0xAB, 0xCD }, parsed.Data);
        }

        [Fact]
        public void BadChecksumIsRejected() {
            HartFrame poll = new HartFrame(0);
            byte[] reply = { 0xFF, 0xFF, 0x06, 0x80, 0x00, 0x02, 0x00, 0x00, 0x00 };
            // Flipping one bit of a correct checksum must make Parse return null.
            reply[reply.Length - 1] = (byte)(Xor(reply, 2, reply.Length - 1) ^ 0x01);
            Assert.Null(HartFrame.Parse(reply, 0, reply.Length, poll));
        }

        [Fact]
        public void Command40ReplySetsTheFixedCurrentFlagOnEntryAndClearsItOnExit() {
            RepliedDevice device = new RepliedDevice();
            device.Reply(40, Hart.FloatToBytes(4.0f));
            // A fixed current of 4.0 sets the flag, and a reply of 0.0 clears it again.
            Assert.Equal(1, device.iFixed_Current_Flag.Value);
            device.Reply(40, Hart.FloatToBytes(0.0f));
            Assert.Equal(0, device.iFixed_Current_Flag.Value);
        }

        [Fact]
        public void FrameOfMoreThan255BytesIsBuilt() {
            byte[] address = { 0x26, 0x1A, 0x01, 0x02, 0x03 };
            HartFrame request = new HartFrame(20, address, 17, new byte[240]);
            // The build runs on a task with a 5 s limit, so a build that never finishes fails the
            // test instead of hanging the run.
            var build = System.Threading.Tasks.Task.Run(() => request.ToBuffer());
            Assert.True(build.Wait(5000));
            byte[] buffer = build.Result;
            // 20 preambles + delimiter + 5 address bytes + command + byte count + 240 data bytes +
            // checksum = 269 bytes.
            Assert.Equal(269, buffer.Length);
            // The checksum at index 268 is the XOR of bytes 20 through 267.
            Assert.Equal(Xor(buffer, 20, 268), buffer[268]);
        }
    }
}
