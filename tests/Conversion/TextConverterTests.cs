/*
 * Pins TextConverter's formatting and parsing to fixed inputs and expected strings.
 */
using SelreFen.Conversion;
using Xunit;

namespace VALDENOR.Tests {
    public class TextConverterTests {
        [Fact]
        public void FormatRoundsHalfAwayFromZeroAndTrimsWhenAsked() {
            // Half away from zero in both signs: 2.675 gives 2.68 and -2.675 gives -2.68.
            Assert.Equal("2.68", TextConverter.Format(2.675, 2));
            Assert.Equal("-2.68", TextConverter.Format(-2.675, 2));
            // Trailing zeros are trimmed with false (0.500 gives 0.5) and kept with true (5.0
            // gives 5.000).
            Assert.Equal("0.5", TextConverter.Format(0.500, 3, false));
            Assert.Equal("5.000", TextConverter.Format(5.0, 3, true));
            Assert.Equal("------", TextConverter.Format(double.NaN, 2));
        }

        [Fact]
        public void FormatRoundsAFractionJustBelowHalfDown() {
            Assert.Equal("0", TextConverter.Format(0.495, 0));
            // Rounding digit by digit would turn -3.14495 into -3.145 and then -3.15; the expected
            // -3.14 shows one rounding at two decimals.
            Assert.Equal("-3.14", TextConverter.Format(-3.14495, 2, false));
            Assert.Equal(" 03.14", TextConverter.FormatEx(3.14495, 4, 2, '-'));
        }

        [Fact]
        public void FormatExPadsToWidthAndMarksOverflow() {
            Assert.Equal(" 03.14", TextConverter.FormatEx(3.14159, 4, 2, '-'));
            // 12345 does not fit, so the result is all dashes.
            Assert.Equal("----", TextConverter.FormatEx(12345, 4, 2, '-'));
        }

        [Fact]
        public void IsNumberAcceptsOnlyPlainDecimals() {
            Assert.True(TextConverter.IsNumber(" -12.5 "));
            Assert.False(TextConverter.IsNumber("1.2.3"));
            Assert.False(TextConverter.IsNumber("-"));
            Assert.False(TextConverter.IsNumber("12a"));
        }

        [Fact]
        public void TryParseHexAcceptsPrefixAndRejectsBadText() {
            int value;
            // The 0x prefix is accepted under HexNumber: 0x1F parses to 31.
            Assert.True(TextConverter.TryParse("0x1F", System.Globalization.NumberStyles.HexNumber, out value));
            Assert.Equal(31, value);
            // A failed parse leaves 0 in an int and NaN in a double.
            Assert.False(TextConverter.TryParse("zz", out value));
            Assert.Equal(0, value);
            double d;
            Assert.False(TextConverter.TryParse("", out d));
            Assert.True(double.IsNaN(d));
        }
    }
}
