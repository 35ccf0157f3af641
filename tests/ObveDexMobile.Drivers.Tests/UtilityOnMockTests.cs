using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ProjectSally.Ssi;
using Xunit;

namespace ObveDexMobile.Drivers.Tests
{
    /// <summary>The utility screens' search (LOCK) and bubble on the mock (TR_MOCK).</summary>
    [Collection("Sensor")]
    public class UtilityOnMockTests
    {
        // The mock stands a little off level: 25" along the line of sight, -15" across it (radians).
        private const double TiltSighting = 25.0 / 3600.0 * Math.PI / 180.0;
        private const double TiltTrunnion = -15.0 / 3600.0 * Math.PI / 180.0;

        /// <summary>
        /// The search screen's search (UtilitySearchView.Search as UtilitySearchFragment runs it). The view loads WPF
        /// images when it is made, so the logic its SearchMain calls is driven here: the stored ranges, TSControl.Search,
        /// the wait for the search to finish, then up to a second for the prism lock; false is the view's NotFindTarget.
        /// </summary>
        private static async Task<bool> SearchAsTheScreenDoes(TSControl ts)
        {
            var prm = new SearchPrmIO();
            prm.Read();
            TsSearchOperation search = ts.Search(prm.SearchHA, prm.SearchVA);
            Assert.NotNull(search);
            while (!search.IsFinished())
            {
                await Task.Delay(500);
            }
            for (int count = 0; count < 10 && !ts.IsTargetIdLocked; count++)
            {
                await Task.Delay(100);
            }
            return ts.IsTargetIdLocked;
        }

        [Fact]
        public async Task ASearchLocksThePrismNearAndLosesTheLockWhereThereIsNone()
        {
            TSControl ts = await MockDriverTests.ConnectMock();
            try
            {
                // Pointed near T3: the search turns onto it and locks it.
                MockDriverTests.Direction(MockDriverTests.MockPrisms[2], out double ha, out double va, out _);
                Assert.True(ts.TurnTo((Angle)(ha + 0.01), (Angle)(va - 0.005), true));
                Assert.True(await SearchAsTheScreenDoes(ts));
                await Task.Delay(600);
                ts.GetCurrentAngle(out Angle onHA, out Angle onVA);
                Assert.Equal(ha, (double)onHA, 9);
                Assert.Equal(va, (double)onVA, 9);

                // Pointed a radian away, between T2 and T3, where no prism is: the lock on T3 is not kept.
                Assert.True(ts.TurnTo((Angle)(ha - 1.0), (Angle)(Math.PI / 2.0), true));
                Assert.False(await SearchAsTheScreenDoes(ts));
            }
            finally
            {
                ts.Disconnect();
            }
        }

        [Fact]
        public async Task TheBubbleScreenReceivesTheInstrumentsTilt()
        {
            TSControl ts = await MockDriverTests.ConnectMock();
            var received = new TaskCompletionSource<TiltValue>(TaskCreationOptions.RunContinuationsAsynchronously);
            // The bubble screen's TiltViewModel takes the tilt from this event.
            SensorManager.Subscribe(SensorEventType.TiltValue, o => received.TrySetResult((TiltValue)o));
            try
            {
                // Opening the screen: its TiltViewModel starts the streaming through TiltManager.
                Assert.True(await TiltManager.StartStreaming());
                TiltValue tilt = await received.Task.WaitAsync(TimeSpan.FromSeconds(10));
                // The program turns the sighting axis's sign (ConstApiTS.GetCurrentTiltData).
                Assert.Equal(-TiltSighting, tilt.Sighting, 12);
                Assert.Equal(TiltTrunnion, tilt.Trunnion, 12);
            }
            finally
            {
                await TiltManager.StopStreaming();
                ts.Disconnect();
            }
        }

        [Fact]
        public void TheDemoScriptCheckRejectsATimeBeyondAnInt()
        {
            // Utility › Demo checks the script (UtilityDemoView.ReadFile) before any line runs.
            DemoScriptAnalysis.ErrType Check(string line)
            {
                var lines = new List<string>();
                int errorLine = 0;
                return new DemoScriptAnalysis().AnalysisList(new List<string> { line }, ref lines, ref errorLine);
            }
            Assert.Equal(DemoScriptAnalysis.ErrType.NONE, Check("WAIT 5000"));
            Assert.Equal(DemoScriptAnalysis.ErrType.INVALID, Check("WAIT 99999999999"));
            Assert.Equal(DemoScriptAnalysis.ErrType.NONE, Check("SEARCH HA_RANGE=10 VA_RANGE=10 TIME=5000"));
            Assert.Equal(DemoScriptAnalysis.ErrType.INVALID, Check("SEARCH HA_RANGE=10 VA_RANGE=10 TIME=99999999999"));
        }
    }
}
