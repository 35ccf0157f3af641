using System.IO;
using System.Threading.Tasks;
using Brimeto.Ssi.Interfaces.TotalStation.Targets;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using Xunit;

namespace ObveDexMobile.Drivers.Tests
{
    /// <summary>The simulated instrument's targets as the hardware screen switches them: the laser pointer and auto-lock.</summary>
    [Collection("Sensor")]
    public class TargetsOnMockTests
    {
        /// <summary>The length of the log that MesBox.ShowUnexpected writes unexpected errors to (its folder made, so it can be written).</summary>
        private static long ErrorLogLength()
        {
            string folder = Path.Combine(ConstantData.AppDownloadPath, ConstantData.AppPath);
            Directory.CreateDirectory(folder);
            var log = new FileInfo(Path.Combine(folder, "error.txt"));
            return log.Exists ? log.Length : 0;
        }

        [Fact]
        public async Task TheLaserRowLightsAndPutsOutTheInstrumentsPointer()
        {
            TSControl ts = await MockDriverTests.ConnectMock();
            try
            {
                long logged = ErrorLogLength();
                // The hardware screen offers the laser row only for an instrument that has the pointer.
                Assert.True(ts.InstInformation.LaserPointer);
                ts.LaserPointer = TSControl.HardwareSwitch.ON;
                Assert.Equal(TSControl.HardwareSwitch.ON, ts.LaserPointer);
                Assert.True(Assert.IsAssignableFrom<IDirectReflexTarget>(ts.SensorData.GetTarget()).UseLaserPointer);
                ts.LaserPointer = TSControl.HardwareSwitch.OFF;
                Assert.Equal(TSControl.HardwareSwitch.OFF, ts.LaserPointer);
                Assert.False(Assert.IsAssignableFrom<IDirectReflexTarget>(ts.SensorData.GetTarget()).UseLaserPointer);
                Assert.Equal(logged, ErrorLogLength());
            }
            finally
            {
                ts.Disconnect();
            }
        }

        [Fact]
        public async Task AutoLockComesBackOnAfterTheLaser()
        {
            TSControl ts = await MockDriverTests.ConnectMock();
            try
            {
                // The laser leaves the instrument on direct reflection, where there is nothing to lock onto.
                ts.LaserPointer = TSControl.HardwareSwitch.ON;
                Assert.True(ts.SetAutoLockMode(true));
                Assert.True(ts.SensorData.IsAutoLockMode());
                // The prism that the program's prism mode (IM_PRISM) names.
                Assert.Equal(TSControl.TPrismType.IM_PRISM, ts.SensorData.PrismType);
                Assert.Equal(TargetType.TargetType_360PrismNikkoOrient, Assert.IsAssignableFrom<IPrismAdvancedTarget>(ts.SensorData.GetTarget()).TargetType);
            }
            finally
            {
                ts.Disconnect();
            }
        }
    }
}
