/*
 * Checks that IncrementPointName adds to the trailing digits and keeps their padded width, widens
 * on carry, appends the number when there are no digits, and gives 0 when the result would be
 * negative.
 */
using ObveDex.Mobile.App;
using Xunit;

namespace ObveDexMobile.Tests
{
    public class PointNameUtilityTests
    {
        [Theory]
        [InlineData("P1", 1, "P2")]
        [InlineData("P09", 1, "P10")]
        [InlineData("P99", 1, "P100")]
        [InlineData("A-007", 5, "A-012")]
        [InlineData("BM", 1, "BM1")]
        [InlineData("", 3, "3")]
        [InlineData("P2", -5, "P0")]
        public void IncrementsTheTrailingNumberKeepingItsWidth(string name, int increment, string expected)
        {
            Assert.Equal(expected, PointNameUtility.IncrementPointName(name, increment));
        }
    }
}
