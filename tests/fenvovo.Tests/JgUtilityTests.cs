/*
 * Tests JgUtility's input helpers: which characters the filter lets through, how text is parsed to
 * a double, and how decimals are cut off.
 */
using System;
using fenvovo;
using Xunit;

namespace fenvovo.Tests
{
    // The input rules that every numeric dialog rests on.
    public class JgUtilityTests
    {
        [Theory]
        [InlineData("-12.5", true, true, true)]
        [InlineData("12.5", false, true, false)]
        [InlineData("-12", true, false, false)]
        [InlineData("12", false, false, true)]
        [InlineData("1-2.", true, true, true)]
        [InlineData("1e5", true, true, false)]
        [InlineData("", true, true, false)]
        public void IsRegalInputDataAllowsOnlyTheChosenCharacters(string text, bool isDot, bool isMinus, bool expected)
        {
            // The filter checks the character set, not the format: "1-2." passes when dot and
            // minus are allowed, while "1e5" and the empty string fail.
            Assert.Equal(expected, JgUtility.isRegalInputData(text, isDot, isMinus));
        }

        [Fact]
        public void ParseStrToDoubleTakesCommaAsDecimalSeparatorAndRejectsJunk()
        {
            Assert.Equal(1.5, JgUtility.ParseStrToDouble("1,5"));
            Assert.Equal(-2400.25, JgUtility.ParseStrToDouble("-2400.25"));
            // So passing isRegalInputData is not enough to parse: "1-2." throws here.
            Assert.Throws<FormatException>(() => JgUtility.ParseStrToDouble("1-2."));
        }

        [Fact]
        public void OmitDecimalsTruncatesTowardZero()
        {
            Assert.Equal(1.23, JgUtility.OmitDecimals(1.239, 2));
            // -1.239 gives -1.23, not -1.24, so negative values are cut rather than floored.
            Assert.Equal(-1.23, JgUtility.OmitDecimals(-1.239, 2));
        }
    }
}
