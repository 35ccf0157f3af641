/*
 * Checks measurement, servo turns, joystick, idle angles, face change, laser pointer and tilt.
 * Each test creates its interface straight on the connected sensor. TurnTo sets the pointing that
 * the measurement or angle read after it depends on.
 */
using System;
using Brimeto.Ssi;
using Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Implementation;
using Brimeto.Ssi.DriverCommon.Interfaces.Joystick;
using Brimeto.Ssi.DriverCommon.Interfaces.TotalStation.Targets;
using Brimeto.Ssi.Interfaces.Joystick;
using Brimeto.Ssi.Interfaces.Servo;
using Brimeto.Ssi.Interfaces.Tilt;
using Brimeto.Ssi.Interfaces.TotalStation;
using Brimeto.Ssi.Interfaces.TotalStation.Observations;
using Brimeto.Ssi.Interfaces.TotalStation.Targets;
using Xunit;

namespace XSeries.Tests
{
    /// <summary>
    /// The licensed interfaces are built here on the connected sensor, as its InitInterfaces would
    /// with a licence.
    /// </summary>
    public class MeasurementAndMotionTests
    {
        /// <summary>
        /// Creates an angle parameter through the servo's own factory and then turns to it. The
        /// cast is valid because the parameter type asked for is Angle.
        /// </summary>
        private static void TurnTo(Rig rig, double ha, double va)
        {
            var servo = new SsiServo(rig.Sensor);
            var parameter = (ITurnToParameterAngle)servo.CreateTurnToParameter(TurnToParameterType.Angle);
            parameter.Angles = new SphericalAngles(ha, va);
            servo.TurnTo(parameter);
        }

        [Fact]
        public void Measure_AnglesAndAnglesWithDistanceAndTilt()
        {
            using var rig = new Rig();
            var measurement = new SsiMeasurement(rig.Sensor);
            // Looking 45 degrees down from 1.5 m above flat ground.
            TurnTo(rig, 0.3, 3 * Math.PI / 4);

            var angles = measurement.Measure(new MeasurementSettings(MeasurementType.Angle)).GetObservation<IAngleObservation>();
            Assert.Equal(0.3, angles.Angles.HorizontalAngle, 9);

            var observations = measurement.Measure(new MeasurementSettings(MeasurementType.AngleAndDistance));
            // At zenith angle 3π/4 the line of sight points 45° below the horizontal, so the slope
            // distance to ground 1.5 below is 1.5 · √2 ≈ 2.1213.
            Assert.Equal(1.5 * Math.Sqrt(2), observations.GetObservation<IDistanceObservation>().SlopeDistance, 6);
            Assert.Equal(3 * Math.PI / 4, observations.GetObservation<IAngleObservation>().Angles.VerticalAngle, 9);
            Assert.Equal(TiltState.Okay, observations.GetObservation<ITiltObservation>().State);
        }

        [Fact]
        public void Measure_SkyGivesNoTarget_AndAnUnlevelledInstrumentAnInvalidMeasurement()
        {
            using var rig = new Rig();
            var measurement = new SsiMeasurement(rig.Sensor);

            // A zenith angle of 0.2 points above the horizon, where no target returns a distance.
            TurnTo(rig, 0.3, 0.2);
            Assert.Throws<NoTargetException>(() => measurement.Measure(new MeasurementSettings(MeasurementType.AngleAndDistance)));

            TurnTo(rig, 0.3, 2.0);
            // 0.06 and 0.08 go past the Centering tilt seen in LaserPointerAndTilt. The exception
            // still carries the observations, including the tilt.
            rig.Instrument.Tilt(0.06, 0.08);
            var invalid = Assert.Throws<InvalidMeasurementException>(() => measurement.Measure(new MeasurementSettings(MeasurementType.AngleAndDistance)));
            Assert.True(invalid.TiltInvalid);
            Assert.Equal(TiltState.Tilted, invalid.Observations.GetObservation<ITiltObservation>().State);
        }

        [Fact]
        public void TurnToJoystickIdleAnglesAndFace()
        {
            using var rig = new Rig();
            var idleAngles = new SsiIdleAngles(rig.Sensor);

            // A zenith angle above the face 1 limit is clamped to it.
            TurnTo(rig, 1.0, 0.0005);
            Assert.Equal(0.0012, idleAngles.GetIdleAngles().VerticalAngle, 9);
            var face = new SsiFace(rig.Sensor);
            Assert.Equal(InstrumentFace.Face1, face.GetFace());
            face.ChangeFace();
            var face2 = idleAngles.GetIdleAngles();
            // Changing face turns to ha + π and 2π - va, here 1 + π and 2π - 0.0012.
            Assert.Equal(1.0 + Math.PI, face2.HorizontalAngle, 9);
            Assert.Equal(2 * Math.PI - 0.0012, face2.VerticalAngle, 9);
            Assert.Equal(InstrumentFace.Face2, face.GetFace());

            var joystick = new SsiJoystick(rig.Sensor);
            var turn = (JoystickTurnVariableDirection)joystick.CreateTurn(JoystickTurnType.VariableDirection);
            // The accepted range, 0.2 to 0.5 added to 1 + π, fits a speed of 0.5 per second over
            // the 500 ms wait, with room for start and stop timing.
            turn.HorizontalSpeed = 0.5;
            joystick.StartJoystick(turn);
            System.Threading.Thread.Sleep(500);
            joystick.StopJoystick();
            var stopped = idleAngles.GetIdleAngles().HorizontalAngle;
            Assert.InRange(stopped, 1.2 + Math.PI, 1.5 + Math.PI);
            // 300 ms later the angle must not have moved, which shows StopJoystick ended the turn.
            System.Threading.Thread.Sleep(300);
            Assert.Equal(stopped, idleAngles.GetIdleAngles().HorizontalAngle, 9);
        }

        [Fact]
        public void LaserPointerAndTilt()
        {
            using var rig = new Rig();
            var targets = new SsiTargets(rig.Sensor);
            var tilt = new SsiTilt(rig.Sensor);

            // A direct reflex target with the laser pointer option turns the instrument's laser
            // on, which the test sees after waiting.
            targets.SetTarget(new DefaultDirectReflexTarget(true) { UseLaserPointer = true });
            Assert.True(Rig.WaitUntil(() => rig.Sensor.Instrument.GetLaserActive()));
            Assert.Equal(TiltState.Okay, tilt.GetTilt().State);

            rig.Instrument.Tilt(0.01, 0.02);
            // A tilt of 0.01 and 0.02 leaves the Okay state but stays in Centering. The
            // longitudinal value reads back the first axis.
            Assert.True(Rig.WaitUntil(() => tilt.GetTilt().State == TiltState.Centering));
            Assert.Equal(0.01, tilt.GetTilt().Longitudinal, 9);
        }
    }
}
