/*
 * Tests the BGM111 host library against a scripted serial link. ScriptedModule records each write.
 * When a reply is scripted for the written command's key, it queues the reply bytes for later
 * reads, so a reply exists only after its command has been sent. Each test installs a fresh module
 * through NcpHostCommon.Initialize before calling BGM111DllV2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BGM111V2.DataTransport;
using BGM111V2.System;
using VALBERA.BGM111;
using Xunit;

namespace VALDENOR.Tests
{
    /// <summary>
    /// A BGM111 on the far side of the serial link: each command written is answered with the
    /// messages scripted for its class and message id.
    /// </summary>
    internal class ScriptedModule : ISerialPortCommunication
    {
        public readonly List<byte[]> Written = new List<byte[]>();
        /// <summary>
        /// The key is byte 2 of the written command shifted left 8, ORed with byte 3; for example
        /// 0x01, 0x1b gives 0x011b. A reply's bytes are queued whole, so one reply may carry
        /// several messages.
        /// </summary>
        public readonly Dictionary<int, byte[]> Replies = new Dictionary<int, byte[]>();
        private readonly Queue<byte> _input = new Queue<byte>();

        public void Write(uint length, byte[] dataArray)
        {
            // Only the first length bytes are kept, so Written holds exactly what was sent.
            Written.Add(dataArray.Take((int)length).ToArray());
            byte[] reply;
            if (Replies.TryGetValue(dataArray[2] << 8 | dataArray[3], out reply))
                foreach (byte b in reply) _input.Enqueue(b);
        }

        public int Read(uint length, ref byte[] dataArray)
        {
            // Returns fewer than length bytes, or 0, when the queue runs short, rather than
            // waiting.
            int n = 0;
            while (n < length && _input.Count > 0) dataArray[n++] = _input.Dequeue();
            return n;
        }

        public int Peek()
        {
            return _input.Count;
        }
    }

    public class BGM111Tests
    {
        [Fact]
        public void FirmwareVersionCommandIsEncodedAndItsResponseAndAnEventDecoded()
        {
            ScriptedModule module = new ScriptedModule();
            // An MTU-exchanged event (connection 1, MTU 247) arrives ahead of the version response.
            module.Replies[0x011b] = new byte[] { 0xA0, 3, 0x09, 0x00, 1, 247, 0,
                0x20, 18, 0x01, 0x1b, 0, 0, 3, 0, 2, 0, 4, 0, 168, 0, 7, 0, 0, 0, 0x78, 0x56, 0x34, 0x12 };
            // The event queued ahead of the response has to survive the version call's wait for
            // its own reply, so that ReadEvent can still return it.
            NcpHostCommon.Initialize(module);

            string version;
            Assert.True(BGM111DllV2.ble_getFirmwareVersion(out version));

            // Exactly one command was written: four header bytes and no payload.
            Assert.Equal(new byte[] { 0x20, 0, 0x01, 0x1b }, module.Written.Single());
            Assert.Equal("version:3.2.4.168, bootloader:7, hash:305419896  \r\n", version);
            uint id;
            byte[] data;
            // The id equals the event's header bytes read little-endian with the length byte as 0,
            // and the data is its three payload bytes; a second ReadEvent finds nothing left.
            Assert.True(NcpHostCommon.ReadEvent(out id, out data));
            Assert.Equal(0x000900a0u, id);
            Assert.Equal(new byte[] { 1, 247, 0 }, data);
            Assert.False(NcpHostCommon.ReadEvent(out id, out data));
        }

        [Fact]
        public void BroadcastStartsOnlyAfterTheModuleTookTheAdvertisingData()
        {
            ScriptedModule module = new ScriptedModule();
            // A nonzero result in the reply to the set-data command makes startBroadcast fail
            // before any start command, as the single write shows.
            module.Replies[0x040f] = new byte[] { 0x20, 2, 0x04, 0x0f, 0x21, 0 };   // invalid parameter
            NcpHostCommon.Initialize(module);

            byte[] address = { 1, 2, 3, 4, 5, 6 };
            Assert.False(BGM111DllV2.ble_startBroadcast("AB", 0x1234, 0x02a1, address, 0));

            // The payload is 0, 0, a length of 20 and then 20 bytes, so 3 + 20 = 23 matches the
            // header's length; it holds the name bytes, 0x1234 and 0x02a1 little-endian, and the
            // six address bytes.
            byte[] setData = module.Written.Single();
            Assert.Equal(new byte[] { 0x20, 23, 0x04, 0x0f, 0, 0, 20,
                2, 1, 6, 3, 9, (byte)'A', (byte)'B', 12, 255, 0x34, 0x12, 0xa1, 0x02, 0, 1, 2, 3, 4, 5, 6 }, setData);

            // Once both commands are answered with a zero result, the start command follows and is
            // the last write.
            module.Replies[0x040f] = new byte[] { 0x20, 2, 0x04, 0x0f, 0, 0 };
            module.Replies[0x0414] = new byte[] { 0x20, 2, 0x04, 0x14, 0, 0 };
            Assert.True(BGM111DllV2.ble_startBroadcast("AB", 0x1234, 0x02a1, address, 0));
            Assert.Equal(new byte[] { 0x20, 3, 0x04, 0x14, 0, 4, 2 }, module.Written.Last());
        }
    }
}
