// Stand-in for the SSI mock total-station driver: the simulated instrument's joystick. A turn in a preset
// direction, once started, turns the telescope at its speed (at most the servo's full speed) until it is
// stopped; the direction is stepped on by the time gone, twenty times a second.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Brimeto.Ssi.DriverCommon.Interfaces.Joystick;
using Brimeto.Ssi.Interfaces.Joystick;
using Brimeto.Ssi.Interfaces.TotalStation;

namespace Brimeto.Ssi.Driver.MockTotalStation
{
    /// <summary>Turns the telescope while a joystick turn is held; starting returns at once, stopping ends the turn.</summary>
    internal class MockJoystick : SsiJoystickBase, IDisposable
    {
        private readonly MockTotalStationSensor _sensor;
        private readonly MockStream _stream;
        private readonly Stopwatch _sinceStep = new Stopwatch();
        // The rates (radians per second) of the circle readings on the face the turn started on.
        private double _horizontalSpeed;
        private double _verticalSpeed;

        public MockJoystick(MockTotalStationSensor sensor)
        {
            _sensor = sensor;
            _stream = new MockStream(Step, 50);
            // A joystick never started has nothing under way.
            TurningState = TurningState.Inactive;
        }

        public override IEnumerable<JoystickTurnType> ListSupportedTurnTypes() => new[] { JoystickTurnType.PresetDirection };

        public override IJoystickTurn CreateTurn(JoystickTurnType turnType)
        {
            if (!IsSupported(turnType))
            {
                throw new OperationNotSupportedException($"The mock total station has no {turnType} joystick turn.");
            }
            return new JoystickTurnPresetDirection(MockServo.FullSpeed);
        }

        /// <summary>Starts the turn, or changes the one under way, and returns while the telescope turns on.</summary>
        public override void StartJoystick(IJoystickTurn turn)
        {
            _sensor.CheckConnected();
            MapJoystickTurnToDirection(turn, _sensor.Face == InstrumentFace.Face1, out double horizontalSpeed, out double verticalSpeed);
            lock (_sinceStep)
            {
                Step();
                _horizontalSpeed = Math.Clamp(horizontalSpeed, -MockServo.FullSpeed, MockServo.FullSpeed);
                _verticalSpeed = Math.Clamp(verticalSpeed, -MockServo.FullSpeed, MockServo.FullSpeed);
                _sinceStep.Restart();
            }
            _stream.Start();
            TurningState = TurningState.Moving;
        }

        public override void StopJoystick()
        {
            _stream.Stop();
            lock (_sinceStep)
            {
                Step();
                _horizontalSpeed = _verticalSpeed = 0.0;
            }
            TurningState = TurningState.Stop;
        }

        /// <summary>
        /// Turns the readings on by the time gone since the last step. A vertical reading carried past the
        /// zenith comes out on the other face, as the telescope turning through it does.
        /// </summary>
        private void Step()
        {
            lock (_sinceStep)
            {
                double seconds = _sinceStep.Elapsed.TotalSeconds;
                _sinceStep.Restart();
                if (_horizontalSpeed != 0.0 || _verticalSpeed != 0.0)
                {
                    var from = _sensor.Readings;
                    _sensor.Point(from.HorizontalAngle + _horizontalSpeed * seconds, from.VerticalAngle + _verticalSpeed * seconds);
                }
            }
        }

        public void Dispose() => _stream.Dispose();
    }
}
