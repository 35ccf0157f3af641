using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Brimeto.Ssi.Interfaces.TotalStation.Observations;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using Xunit;

namespace ObveDexMobile.Drivers.Tests
{
    /// <summary>A measurement on the simulated instrument, told by the names the measuring screens wait for.</summary>
    [Collection("Sensor")]
    public class MeasureEndOnMockTests
    {
        [Fact]
        public async Task AMeasurementRaisesTheStartTheDistanceAndTheStopThatTheScreensWaitFor()
        {
            TSControl ts = await MockDriverTests.ConnectMock();
            try
            {
                SensorDataTS data = ts.SensorData;
                data.PrismConst = (Distance)0.0;
                MockDriverTests.Direction(MockDriverTests.MockPrisms[2], out double ha, out double va, out double sd);
                Assert.True(data.TurnTo((Angle)ha, (Angle)va, true, false, null));
                var seen = new List<MsrDistEventType>();
                using var stopped = new ManualResetEventSlim();
                data.MsrDistChanged += (sender, e) =>
                {
                    lock (seen) seen.Add(e.EventType);
                    if (e.EventType == MsrDistEventType.Stopped) stopped.Set();
                };

                // The basic measure screen's start: normal accuracy, one reading averaged.
                ts.AverageCount = 1;
                Assert.True(TSControl.MeasureStartDist(TSControl.MsrMode.MSR_NORMAL, TSControl.MsrTarget.TARGET_PR, true));
                Assert.True(stopped.Wait(10000));
                lock (seen)
                {
                    Assert.Equal(new[] { MsrDistEventType.MsrDistStart, MsrDistEventType.MsrDistComplete, MsrDistEventType.GetAveDist, MsrDistEventType.Stopped }, seen);
                }
                Assert.Equal(sd, (double)data.CurrentMsrData.SD, 6);

                // A pre-measurement starts tracking under the screen's name for it, and its stop is the one the
                // automatic traverse waits for.
                lock (seen) seen.Clear();
                stopped.Reset();
                Assert.True(TSControl.MeasureStartDistTrack(false));
                Assert.True(await TSControl.MeasureStopSyncDist());
                // The instrument's tracking is stopped before the next (accurate) measurement.
                Assert.Equal(TrackingState.Stopped, data.Sensor.GetInterface<ISsiTracking>().TrackingState);
                Assert.True(stopped.Wait(10000));
                lock (seen)
                {
                    Assert.Equal(MsrDistEventType.PreMsrDistStart, seen[0]);
                    Assert.Equal(MsrDistEventType.MeasureStopped, seen[seen.Count - 1]);
                }
            }
            finally
            {
                ts.Disconnect();
            }
        }
    }
}
