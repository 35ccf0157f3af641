/*
 * Checks ScaleFactor.GetPrm: 0.9999 at zero offset, about 1 at 90000 on either side with equal
 * values, different when the first flag is set, and 0 when the second argument is 20 instead of 9.
 */
using ObveDex.Mobile.Common;
using Xunit;

namespace ObveDexMobile.Tests
{
    public class ScaleFactorTests
    {
        [Fact]
        public void FactorIsM0OnTheMeridianAndGrowsWithDistanceFromIt()
        {
            Assert.Equal(0.9999, ScaleFactor.GetPrm(false, 9, 0, 0), 12);
            // About 90 km east of the central meridian the factor reaches 1.0000.
            double at90km = ScaleFactor.GetPrm(false, 9, 0, 90000);
            Assert.InRange(at90km, 0.99999, 1.00001);
            Assert.Equal(at90km, ScaleFactor.GetPrm(false, 9, 0, -90000), 15);
            Assert.NotEqual(at90km, ScaleFactor.GetPrm(true, 9, 0, 90000));
            Assert.Equal(0.0, ScaleFactor.GetPrm(false, 20, 0, 0));
        }
    }
}
