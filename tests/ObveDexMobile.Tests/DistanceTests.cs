/*
 * Checks the Distance value type: text in a chosen unit is parsed into metres, rounding happens on
 * a step in a display unit and the result goes back to metres, a unit letter with a digit count
 * selects the output format, and the empty value passes through operators and conversions.
 */
using ObveDex.Mobile.Common;
using Xunit;

namespace ObveDexMobile.Tests
{
    public class DistanceTests
    {
        [Fact]
        public void ParseStoresMetresWhateverTheInputUnit()
        {
            Assert.Equal(0.3048, (double)Distance.Parse("1", DistanceUnit.IFeet), 12);
            // 3937 UFeet parse to exactly 1200 m, so one UFeet is 1200/3937 m; nine places leave
            // room for that division.
            Assert.Equal(1200.0, (double)Distance.Parse("3937", DistanceUnit.UFeet), 9);
            // With no unit given, the text is read as metres.
            Assert.Equal(12.5, (double)Distance.Parse("12.5"), 12);
            Assert.Throws<System.FormatException>(() => Distance.Parse("abc", DistanceUnit.Meter));
        }

        [Fact]
        public void RoundGoesHalfAwayFromZeroInTheChosenUnit()
        {
            Assert.Equal(1.235, (double)Distance.Round((Distance)1.2345, DistanceUnit.Meter, 0.001), 12);
            // -1.2345 rounds to -1.235, the mirror of the positive case, so a half step moves away
            // from zero on both sides.
            Assert.Equal(-1.235, (double)Distance.Round((Distance)(-1.2345), DistanceUnit.Meter, 0.001), 12);
            // 1 m = 3.28084 ft, rounded to 0.01 ft = 3.28 ft, stored back in metres.
            Assert.Equal(3.28 * 0.3048, (double)Distance.Round((Distance)1.0, DistanceUnit.IFeet, 0.01), 12);
            // An empty value stays empty; it is not rounded to zero.
            Assert.False(Distance.Round(Distance.DataEmpty, DistanceUnit.Meter, 0.001).HasValue);
        }

        [Fact]
        public void ToStringUsesTheUnitLetterAndEmptyIsBlank()
        {
            var d = (Distance)0.3048;
            Assert.Equal("0.305", d.ToString("M3", System.Globalization.CultureInfo.InvariantCulture));
            Assert.Equal("1.00", d.ToString("I2", System.Globalization.CultureInfo.InvariantCulture));
            Assert.Equal("", Distance.DataEmpty.ToString("M3"));
        }

        [Fact]
        public void OperatorsPropagateTheEmptyValue()
        {
            Assert.False((Distance.DataEmpty + (Distance)1.0).HasValue);
            Assert.False((-Distance.DataEmpty).HasValue);
            Assert.Equal(-2.0, (double)(Distance.MinusOne * (Distance)2.0), 12);
            // MeterToUFeet returns a double, and for DataEmpty it returns DataEmpty's own Value
            // unchanged.
            Assert.Equal(Distance.DataEmpty.Value, Distance.MeterToUFeet(Distance.DataEmpty), 12);
        }
    }
}
