/*
 * Checks RoundEx text. Distances are converted to the display unit, rounded to the step and
 * optionally tagged with the unit, and empty input gives an empty string. DMS text carries rounded
 * seconds into minutes, and the compact DMS storage text reads back through Angle.Parse.
 */
using ObveDex.Mobile.Common;
using Xunit;

namespace ObveDexMobile.Tests
{
    public class RoundExTests
    {
        private static Angle Dms(int d, int m, double s)
        {
            // Passes total seconds, so 12°34'59.6" becomes 43200 + 2040 + 59.6 = 45299.6.
            return Angle.DmsToRadian(d * 3600.0 + m * 60.0 + s);
        }

        [Fact]
        public void DistanceTextIsConvertedRoundedAndUnitTagged()
        {
            Assert.Equal("1.235 m", RoundEx.ToString((Distance)1.2345, DistanceUnit.Meter, 0.001, true));
            // 0.3048 m is one international foot, shown as 1.00 without a unit.
            Assert.Equal("1.00", RoundEx.ToString((Distance)0.3048, DistanceUnit.IFeet, 0.01, false));
            Assert.Equal("", RoundEx.ToString(Distance.DataEmpty, DistanceUnit.Meter, 0.001, true));
        }

        [Fact]
        public void DmsTextCarriesSecondsIntoMinutes()
        {
            // At a 1-second step, 59.6 rounds to 60 and carries into 35 minutes.
            Assert.Equal("12°35'00\"", RoundEx.ToString(Dms(12, 34, 59.6), AngleUnit.DMS, 1, true));
            Assert.Equal("12°34'59.6\"", RoundEx.ToString(Dms(12, 34, 59.6), AngleUnit.DMS, 0.1, true));
            Assert.Equal("-12.3459", RoundEx.ToString(-Dms(12, 34, 59.4), AngleUnit.DMS, 1, false));
        }

        [Fact]
        public void DmsStorageTextReadsBackThroughAngleParse()
        {
            Angle a = Dms(123, 4, 5.5);
            string text = RoundEx.ToStringDMS(a, 0.1);
            Assert.Equal("123.04055", text);
            Assert.Equal(a.ToDms(), Angle.Parse(text, AngleUnit.DMS).ToDms(), 6);
            Assert.Equal("", RoundEx.ToString("x", AngleUnit.Degree, 1, false));
        }

        [Fact]
        public void DigitsFollowTheRoundingStep()
        {
            // The digit count follows the step's decimals: 0.001 gives 3, 0.0002 gives 4, and a
            // whole step gives 0.
            Assert.Equal(3, RoundEx.GetRountPrmKeta(0.001));
            Assert.Equal(4, RoundEx.GetRountPrmKeta(0.0002));
            Assert.Equal(0, RoundEx.GetRountPrmKeta(5));
            Assert.Equal("1'23\"", RoundEx.ToStringMSView(83));
        }
    }
}
