/*
 * Tests StringToolDivide: DivideNumString splits a name at its first digit run into header, number
 * and footer, returning false when no digit appears, and StrRev reverses a string.
 */
using ObveDex.Mobile.Common;
using Xunit;

namespace ObveDexMobile.Tests
{
    public class StringToolDivideTests
    {
        [Fact]
        public void SplitsAtTheFirstDigitRun()
        {
            string header = null, num = null, footer = null;
            Assert.True(StringToolDivide.DivideNumString("No12A3", ref header, ref num, ref footer));
            Assert.Equal(("No", "12", "A3"), (header, num, footer));
            Assert.False(StringToolDivide.DivideNumString("ABC", ref header, ref num, ref footer));
            Assert.Equal("21CBA", StringToolDivide.StrRev("ABC12"));
        }
    }
}
