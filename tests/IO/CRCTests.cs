/*
 * Checks CRCEntity against each coding's conventional check value for the ASCII string
 * "123456789". It also checks that the list overload sums only count bytes from a start offset.
 */
using System.Collections.Generic;
using System.Text;
using SelreFen.CRC;
using Xunit;

namespace VALDENOR.Tests {
    public class CRCTests {
        [Theory]
        [InlineData(CRCCoding.CRC_XModem, 0x31C3)]
        [InlineData(CRCCoding.CRC16_X25, 0x906E)]
        [InlineData(CRCCoding.CRC_III, 0xF4)]
        public void SumGivesTheStandardCheckValue(CRCCoding coding, int check) {
            byte[] data = Encoding.ASCII.GetBytes("123456789");
            Assert.Equal(check, new CRCEntity(coding).Sum(data));
        }

        [Fact]
        public void RangeOfListCoversOnlyTheGivenBytes() {
            List<byte> frame = new List<byte> { 0xAA, 0xBB };
            frame.AddRange(Encoding.ASCII.GetBytes("123456789"));
            // Starting at offset 2 for 9 bytes skips 0xAA and 0xBB, leaving just the digits, whose
            // sum under this coding is 0x31C3.
            Assert.Equal(0x31C3, new CRCEntity(CRCCoding.UIntBigEndian).Sum(frame, 2, 9));
        }
    }
}
