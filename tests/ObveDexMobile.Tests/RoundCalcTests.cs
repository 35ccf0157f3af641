/*
 * Checks that RoundCalc compares distances and coordinates at four decimals. Equals2D ignores
 * height while Equals does not, Subtract rounds each component, and RoundRoad rounds to three
 * decimals.
 */
using ObveDex.Mobile.Common;
using Xunit;

namespace ObveDexMobile.Tests
{
    public class RoundCalcTests
    {
        [Fact]
        public void CompareIgnoresDifferencesBelowATenthOfAMillimetre()
        {
            // Both values round to 1.0000, so they compare equal; 1.0001 and 1.0002 stay apart.
            Assert.Equal(0, RoundCalc.Compare((Distance)1.00001, (Distance)1.00004));
            Assert.Equal(-1, RoundCalc.Compare((Distance)1.0001, (Distance)1.0002));
            // A set distance ranks above DataEmpty, and two empty values compare equal.
            Assert.Equal(1, RoundCalc.Compare((Distance)2.0, Distance.DataEmpty));
            Assert.Equal(0, RoundCalc.Compare(Distance.DataEmpty, Distance.DataEmpty));
        }

        [Fact]
        public void CoordinateEqualityAndSubtractionAreRounded()
        {
            var a = new Coordinate(1.00001, 2.0, 3.0);
            var b = new Coordinate(1.00002, 2.0, 4.0);
            Assert.True(RoundCalc.Equals2D(a, b));
            Assert.False(RoundCalc.Equals(a, b));
            Coordinate d = RoundCalc.Subtract(b, a);
            Assert.Equal(0.0, (double)d.N, 12);
            Assert.Equal(1.0, (double)d.Z, 12);
            Assert.Equal(12.346, (double)RoundCalc.RoundRoad(12.3456), 12);
        }
    }
}
