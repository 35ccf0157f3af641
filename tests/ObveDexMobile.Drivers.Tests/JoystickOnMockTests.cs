using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Brimeto.Ssi.Interfaces.Joystick;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ProjectSally.Ssi;
using Xunit;

namespace ObveDexMobile.Drivers.Tests
{
    /// <summary>The joystick screens' arrows on the simulated instrument: held, the telescope turns; released, it stops.</summary>
    [Collection("Sensor")]
    public class JoystickOnMockTests
    {
        [Fact]
        public async Task HoldingRightRaisesTheHorizontalAngleAndUpLowersTheZenithAngleAtTheAskedSpeedUntilReleased()
        {
            TSControl ts = await MockDriverTests.ConnectMock();
            try
            {
                SensorDataTS data = ts.SensorData;
                Assert.True(data.TurnTo((Angle)1.0, (Angle)1.5, true, false, null));
                // The joystick screen's fast and slow arrows: those percentages of the instrument's maximum speed.
                var io = new JoystickSettingPrmIO();
                io.Read();
                double fast = JoystickManager.TrackSpeedMaximum * io.LargeAcceleration / 100;
                double slow = JoystickManager.TrackSpeedMaximum * io.SmallAcceleration / 100;
                Assert.True(0.0 < slow && slow < fast);

                Hold(data, DirectionPreset.Right, fast, out double dHA, out double dVA);
                Assert.Equal(0.0, dVA, 9);
                Hold(data, DirectionPreset.Up, slow, out dHA, out dVA);
                Assert.Equal(0.0, dHA, 9);
            }
            finally
            {
                JoystickManager.Dispose();
                ts.Disconnect();
            }
        }

        /// <summary>
        /// Holds an arrow as the joystick screens do (start, wait for the start's callback, stop on release) and gives
        /// the change of the angles, checking that the turn went the arrow's way at the speed asked and ended on release.
        /// </summary>
        private static void Hold(SensorDataTS data, DirectionPreset direction, double speed, out double dHA, out double dVA)
        {
            Angles(data, out double ha, out double va);
            Exception error = null;
            using var started = new ManualResetEventSlim();
            var whole = Stopwatch.StartNew();
            Assert.True(JoystickManager.StartJoystick(direction, speed, e => { error = e; started.Set(); }));
            Assert.True(started.Wait(5000));
            Assert.Null(error);
            var held = Stopwatch.StartNew();
            Thread.Sleep(400);
            held.Stop();
            Assert.True(JoystickManager.StopJoystick());
            Assert.True(SpinWait.SpinUntil(() => JoystickManager.TurnState == TurningState.Stop, 5000));
            whole.Stop();

            Angles(data, out double haHeld, out double vaHeld);
            dHA = haHeld - ha;
            dVA = vaHeld - va;
            // Up lowers the zenith angle on face 1; Right raises the horizontal angle.
            double turned = direction == DirectionPreset.Right ? dHA : -dVA;
            Assert.InRange(turned, speed * held.Elapsed.TotalSeconds, speed * whole.Elapsed.TotalSeconds);

            // Released, the telescope stays where it stopped.
            Angles(data, out double haLater, out double vaLater);
            Assert.Equal(haHeld, haLater, 9);
            Assert.Equal(vaHeld, vaLater, 9);
        }

        /// <summary>The angles the program last had from the instrument's stream of its direction, once a reading has come in.</summary>
        private static void Angles(SensorDataTS data, out double ha, out double va)
        {
            Thread.Sleep(500);
            Assert.True(data.GetLastAngles(out Angle h, out Angle v));
            ha = h;
            va = v;
        }
    }
}
