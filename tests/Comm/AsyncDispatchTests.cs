/*
 * Checks that the ASCII and iCppiV2 async dispatchers match a reply to the request waiting for it
 * when it arrives split, mixed with burst frames or stray bytes, or read in small pieces.
 * AnsweringLink passes each Write to its Device function and queues the returned pieces, 30 ms
 * apart, on a pool thread that raises OnDataReceived until the inbox is drained. The dispatcher
 * reads inside that event, so request and reply cross threads.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using SelreFen.Comm.Core;
using SelreFen.Protocols.Ascii;
using SelreFen.Protocols.Cppi;
using Xunit;

namespace VALDENOR.Tests {
    public class AsyncDispatchTests {
        /// <summary>A link whose far end answers each write, in pieces, on another thread.</summary>
        class AnsweringLink : IComm {
            /// <summary>
            /// Code page 28591 maps each byte to one char and back, so telegram bytes survive the
            /// trip through strings.
            /// </summary>
            static readonly Encoding Bytes = Encoding.GetEncoding(28591);
            private readonly List<byte> inbox = new List<byte>();
            private readonly object locker = new object();
            /// <summary>
            /// Gets the text of each write and returns the reply pieces; an empty array leaves the
            /// request unanswered.
            /// </summary>
            public Func<string, string[]> Device;
            /// <summary>Most bytes one Read hands out, though Available reports all that wait.</summary>
            public int ReadLimit = int.MaxValue;
            public event DataReceivedEventHandler OnDataReceived;
            public object Locker { get { return locker; } }
            public bool IsOpen { get { return true; } }
            public int Available { get { lock (inbox) return inbox.Count; } }
            public bool Connect() { return true; }
            public void Close() { }
            public void DiscardInputBuffer() { lock (inbox) inbox.Clear(); }
            public void DiscardOutputBuffer() { }
            public int Read(byte[] buffer) { return Read(buffer, 0, buffer.Length); }
            public byte ReadByte() { byte[] b = new byte[1]; Read(b, 0, 1); return b[0]; }
            public int Read(byte[] buffer, int size) { return Read(buffer, 0, size); }
            public int Read(byte[] buffer, int offset, int size) {
                lock (inbox) {
                    // Hands out the least of size, ReadLimit and what waits: with ReadLimit 4 and
                    // 17 bytes queued, a 1024-byte buffer gets 4 and 13 stay.
                    int n = Math.Min(Math.Min(size, ReadLimit), inbox.Count);
                    inbox.CopyTo(0, buffer, offset, n);
                    inbox.RemoveRange(0, n);
                    return n;
                }
            }
            public void Write(byte[] buffer) { Write(buffer, 0, buffer.Length); }
            public void Write(byte[] buffer, int size) { Write(buffer, 0, size); }
            public void Write(string str) { Write(Bytes.GetBytes(str)); }
            public void Write(byte[] buffer, int offset, int size) {
                // Device runs on the writer's thread, but its answer arrives after Write has
                // returned.
                string[] pieces = Device(Bytes.GetString(buffer, offset, size));
                ThreadPool.QueueUserWorkItem(_ => {
                    foreach (string piece in pieces) {
                        // The pause keeps each piece a separate arrival, so a reply split over two
                        // pieces reaches the dispatcher in two events.
                        Thread.Sleep(30);
                        lock (inbox) inbox.AddRange(Bytes.GetBytes(piece));
                        while (Available > 0) OnDataReceived(this);
                    }
                });
            }
        }

        [Fact]
        public void ReplyReachesTheRequestWaitingForIt() {
            AnsweringLink link = new AnsweringLink();
            // Answers only the frame written for address 1 and MEAS?; the first piece holds a
            // reply to another command and a burst before the MEAS? reply starts, and that reply
            // ends in the second piece.
            link.Device = sent => sent == "001:MEAS?\r"
                ? new[] { "001:F:OTHER:7\0*P 1.0\0001:F:ME", "AS?:12.5\0" }
                : new string[0];
            AsyncAsciiDispatcher dispatcher = new AsyncAsciiDispatcher(link);

            AsciiResponse reply = dispatcher.Execute(new AsciiCommand(1, "MEAS?"), new AsciiPolicy(2000)) as AsciiResponse;

            Assert.NotNull(reply);
            Assert.True(reply.IsNormalResponse);
            Assert.Equal("12.5", reply.Data);
            // The burst before the reply is kept for ReadLastBurstData rather than taken as the
            // answer.
            Assert.Equal("*P 1.0", dispatcher.ReadLastBurstData());
            // NONE? gets no answer, so Execute returns null once the 100 ms policy runs out.
            Assert.Null(dispatcher.Execute(new AsciiCommand(1, "NONE?"), new AsciiPolicy(100)));
        }

        [Fact]
        public void CppiReplyAfterABurstFrameAndAStrayHeaderByteInOneReadIsFound() {
            Encoding bytes = Encoding.GetEncoding(28591);
            string burst = bytes.GetString(new iCppiV2Telegram(0x02, 0x40, new byte[] { 7 }).Telegram);
            string reply = bytes.GetString(new iCppiV2Telegram(0x02, 0x11, new byte[] { 1, 2, 3 }).Telegram);
            AnsweringLink link = new AnsweringLink();
            // All arrive in one piece, so one Read holds the burst frame, one extra byte and the
            // reply together.
            link.Device = sent => new[] { burst + "\u00CC" + reply };
            AsyncICppiV2Dispatcher dispatcher = new AsyncICppiV2Dispatcher(link, 0x40);

            iCppiV2Telegram got = dispatcher.Execute(new iCppiV2Telegram(0x02, 0x11), new iCppiV2Policy(1000)) as iCppiV2Telegram;

            Assert.Equal(iCppiV2TelegramStatus.OK, got.Status);
            Assert.Equal(new byte[] { 1, 2, 3 }, got.Block);
            Assert.Equal(0x40, dispatcher.ReadLastBurstData().Code);
        }

        [Fact]
        public void CppiReplyReadInPiecesSmallerThanWhatWaitsIsFound() {
            string reply = Encoding.GetEncoding(28591).GetString(new iCppiV2Telegram(0x02, 0x11, new byte[] { 1, 2, 3 }).Telegram);
            // ReadLimit 4 makes each Read return at most 4 bytes while Available reports the whole
            // telegram, so the dispatcher must keep reading.
            AnsweringLink link = new AnsweringLink { ReadLimit = 4 };
            link.Device = sent => new[] { reply };
            AsyncICppiV2Dispatcher dispatcher = new AsyncICppiV2Dispatcher(link, 0x40);

            iCppiV2Telegram got = dispatcher.Execute(new iCppiV2Telegram(0x02, 0x11), new iCppiV2Policy(1000)) as iCppiV2Telegram;

            Assert.Equal(iCppiV2TelegramStatus.OK, got.Status);
            Assert.Equal(new byte[] { 1, 2, 3 }, got.Block);
        }

        [Fact]
        public void AsciiReplyReadInPiecesSmallerThanWhatWaitsIsFound() {
            // The 17-byte reply comes in reads of 4, 4, 4, 4 and 1.
            AnsweringLink link = new AnsweringLink { ReadLimit = 4 };
            link.Device = sent => new[] { "001:F:MEAS?:12.5\0" };
            AsyncAsciiDispatcher dispatcher = new AsyncAsciiDispatcher(link);

            AsciiResponse reply = dispatcher.Execute(new AsciiCommand(1, "MEAS?"), new AsciiPolicy(2000)) as AsciiResponse;

            Assert.NotNull(reply);
            Assert.Equal("12.5", reply.Data);
        }
    }
}
