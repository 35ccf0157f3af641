/*
 * Checks that InitDriver returns false and hands an IOException to its callback when the driver
 * assemblies cannot load, and that SetSesor then refuses XSeries.
 */
using System;
using ObveDex.Mobile.Communications;
using Xunit;

namespace ObveDexMobile.Tests
{
    public class SensorManagerTests
    {
        [Fact]
        public void InitDriverFailsWithoutTheDriverAssemblies()
        {
            // SiteMeasure restarts in licence mode when InitDriver reports false.
            Exception reported = null;
            Assert.False(SensorManagerTS.InitDriver((sender, ex) => reported = ex));
            Assert.IsAssignableFrom<System.IO.IOException>(reported);
            Assert.False(SensorManagerTS.SetSesor(SensorManagerTS.DriverType.XSeries));
        }
    }
}
