/*
 * Checks iCppiTelegram framing in both directions. A frame is built from address, code and data
 * block, then found again in a byte stream with noise around it. A frame whose checksum no longer
 * matches is rejected, and a reply whose code differs from the expected one is flagged.
 */
using System.Collections.Generic;
using SelreFen.Protocols.Cppi;
using Xunit;

namespace VALDENOR.Tests {
    public class CppiTelegramTests {
        [Fact]
        public void BuiltFrameParsesBackAndBadChecksumIsRejected() {
            iCppiTelegram sent = new iCppiTelegram(0x05, 0x0102, new byte[] { 1, 2, 3 });
            // A 3-byte block yields a 19-byte frame, so the frame carries 16 bytes besides the
            // block.
            Assert.Equal(19, sent.Telegram.Length);
            Assert.Equal(iCppiTelegramStatus.OK, sent.Status);

            // Noise before the frame, the start of a next frame after it.
            List<byte> stream = new List<byte> { 0x00, 0x13 };
            stream.AddRange(sent.Telegram);
            stream.AddRange(new byte[] { 0xAA, 0xBB, 0xCC });
            int next;
            List<iCppiTelegram> found = iCppiTelegram.Parse(stream.ToArray(), 0, stream.Count, out next);
            Assert.Single(found);
            Assert.Equal(0x05, found[0].Address);
            Assert.Equal(0x0102, found[0].Code);
            Assert.Equal(new byte[] { 1, 2, 3 }, found[0].Block);
            // next is 21, the 2 noise bytes plus the 19-byte frame. Parse stops there because the
            // trailing three bytes hold no complete frame.
            Assert.Equal(21, next);

            byte[] corrupt = (byte[])sent.Telegram.Clone();
            // Flipping one bit inside the frame must fail the checksum both in the single-frame
            // constructor and in Parse, which then yields no frame.
            corrupt[11] ^= 0x40;
            Assert.Equal(iCppiTelegramStatus.CRCError, new iCppiTelegram(corrupt).Status);
            Assert.Empty(iCppiTelegram.Parse(corrupt, 0, corrupt.Length, out next));
        }

        [Fact]
        public void ReplyWithAnotherCodeIsMarkedMismatched() {
            iCppiTelegram reply = new iCppiTelegram(0x05, 0x0103, new byte[] { 9 });
            // This constructor compares the frame's code with the expected code it is given:
            // 0x0103 against 0x0102 is a mismatch, while against itself it is OK.
            Assert.Equal(iCppiTelegramStatus.FunctionCodeMismatched, new iCppiTelegram(new List<byte>(reply.Telegram), 0x0102).Status);
            Assert.Equal(iCppiTelegramStatus.OK, new iCppiTelegram(new List<byte>(reply.Telegram), 0x0103).Status);
        }
    }
}
