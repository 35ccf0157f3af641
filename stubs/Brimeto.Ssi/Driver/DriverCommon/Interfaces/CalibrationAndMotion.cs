// Stand-in for the Brimeto SSI SDK: driver-side bases and helpers of calibration, joystick and servo.
using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Ssi.Interfaces;
using Brimeto.Ssi.Interfaces.Calibration;
using Brimeto.Ssi.Interfaces.Joystick;
using Brimeto.Ssi.Interfaces.Servo;

namespace Brimeto.Ssi.DriverCommon.Interfaces.Calibration
{
    public abstract partial class SsiCalibrationBase : ISsiCalibration
    {
        public InterfaceType InterfaceType => InterfaceTypes.Calibration;

        /// <summary>The calibration running now; CalibrationType.None when none runs.</summary>
        public CalibrationType ActiveCalibrationType { get; set; } = CalibrationType.None;

        protected abstract IEnumerable<CalibrationContainer> Calibrations { get; }

        public IEnumerable<CalibrationType> ListSupportedCalibrationTypes() => Calibrations.Select(c => c.Type);

        /// <exception cref="OperationNotSupportedException">The sensor offers no calibration of that type.</exception>
        public CalibrationContainer GetCalibration(CalibrationType calibrationType)
        {
            var calibration = Calibrations.FirstOrDefault(c => c.Type.Equals(calibrationType));
            if (calibration == null)
            {
                throw new OperationNotSupportedException($"Calibration '{calibrationType}' is not supported.");
            }
            return calibration;
        }
    }

    /// <summary>One step of a calibration: what it runs and how it is cancelled.</summary>
    public partial class CalibrationStep : ICalibrationStep
    {
        private readonly Action<IEnumerable<ICalibrationParameter>> _run;
        private readonly Action _cancel;

        public CalibrationStep(string name, Action<IEnumerable<ICalibrationParameter>> run, Action cancel)
        {
            Name = name;
            _run = run;
            _cancel = cancel;
        }

        public string Name { get; }

        internal CalibrationRunner Runner { get; set; }

        internal void Run(IEnumerable<ICalibrationParameter> parameters) => _run(parameters);

        /// <summary>Cancels the calibration this step belongs to.</summary>
        public void Cancel()
        {
            Runner?.Cancel(this);
        }

        internal void InvokeCancel() => _cancel?.Invoke();
    }

    /// <summary>Runs the steps of a calibration in order until one is cancelled.</summary>
    public partial class CalibrationRunner
    {
        private readonly CalibrationStep[] _steps;
        private volatile bool _canceled;

        public CalibrationRunner(params CalibrationStep[] steps)
        {
            _steps = steps;
            foreach (var step in steps)
            {
                step.Runner = this;
            }
        }

        public IEnumerable<ICalibrationStep> Steps => _steps;

        /// <summary>
        /// Runs every step with the parameters. Returns Canceled when a step was cancelled (before or
        /// while it ran, or it threw an SSI OperationCanceledException), Done otherwise; other
        /// exceptions of a step pass through.
        /// </summary>
        public CalibrationState RunSteps(ICalibrationParameter[] parameters)
        {
            _canceled = false;
            foreach (var step in _steps)
            {
                if (_canceled)
                {
                    return CalibrationState.Canceled;
                }
                try
                {
                    step.Run(parameters);
                }
                catch (OperationCanceledException)
                {
                    return CalibrationState.Canceled;
                }
            }
            return _canceled ? CalibrationState.Canceled : CalibrationState.Done;
        }

        internal void Cancel(CalibrationStep step)
        {
            _canceled = true;
            step.InvokeCancel();
        }
    }

    public partial class CalibrationParameterReportFilePath : ICalibrationParameterReportFilePath
    {
        public CalibrationParameterReportFilePath(string reportFilePath)
        {
            ReportFilePath = reportFilePath;
        }

        public CalibrationParameterType Type => CalibrationParameterType.ReportFilePath;

        public string ReportFilePath { get; set; }
    }
}

namespace Brimeto.Ssi.DriverCommon.Interfaces.Joystick
{
    public abstract partial class SsiJoystickBase : ISsiJoystick
    {
        private TurningState _turningState;

        public event EventHandler<TurningStateChangedEventArgs> TurningStateChanged;

        public InterfaceType InterfaceType => InterfaceTypes.Joystick;

        /// <summary>The turning state; a change is announced through TurningStateChanged.</summary>
        public TurningState TurningState
        {
            get => _turningState;
            protected set
            {
                if (_turningState != value)
                {
                    _turningState = value;
                    TurningStateChanged?.Invoke(this, new TurningStateChangedEventArgs(value));
                }
            }
        }

        public abstract IJoystickTurn CreateTurn(JoystickTurnType turnType);
        public abstract IEnumerable<JoystickTurnType> ListSupportedTurnTypes();
        public abstract void StartJoystick(IJoystickTurn turn);
        public abstract void StopJoystick();

        public bool IsSupported(JoystickTurnType turnType) => ListSupportedTurnTypes().Contains(turnType);

        /// <summary>
        /// The horizontal and vertical speeds (radians per second) of a turn. Positive vertical speed
        /// raises the telescope; on face 2 the vertical (zenith) angle runs the other way, so its sign
        /// flips there.
        /// </summary>
        protected void MapJoystickTurnToDirection(IJoystickTurn turn, bool isFace1, out double horizontalSpeed, out double verticalSpeed)
        {
            switch (turn)
            {
                case IJoystickTurnVariableDirection variable:
                    horizontalSpeed = variable.HorizontalSpeed;
                    verticalSpeed = variable.VerticalSpeed;
                    break;
                case IJoystickTurnPresetDirection preset:
                    horizontalSpeed = preset.Direction == PresetDirection.Left ? -preset.Speed : preset.Direction == PresetDirection.Right ? preset.Speed : 0;
                    verticalSpeed = preset.Direction == PresetDirection.Up ? preset.Speed : preset.Direction == PresetDirection.Down ? -preset.Speed : 0;
                    break;
                default:
                    throw new ArgumentException("Unsupported joystick turn.", nameof(turn));
            }

            // Raising the telescope lowers the zenith angle on face 1 and raises it on face 2.
            verticalSpeed = isFace1 ? -verticalSpeed : verticalSpeed;
        }
    }

    public partial class JoystickTurnVariableDirection : IJoystickTurnVariableDirection
    {
        public JoystickTurnVariableDirection(double maximumSpeed) { MaximumSpeed = maximumSpeed; }

        public JoystickTurnType TurnType => JoystickTurnType.VariableDirection;
        public double MaximumSpeed { get; }
        public double HorizontalSpeed { get; set; }
        public double VerticalSpeed { get; set; }
    }

    public partial class JoystickTurnPresetDirection : IJoystickTurnPresetDirection
    {
        public JoystickTurnPresetDirection(double maximumSpeed)
        {
            MaximumSpeed = maximumSpeed;
            Speed = maximumSpeed;
        }

        public JoystickTurnType TurnType => JoystickTurnType.PresetDirection;
        public double MaximumSpeed { get; }
        public PresetDirection Direction { get; set; }
        public double Speed { get; set; }
    }
}

namespace Brimeto.Ssi.DriverCommon.Interfaces.Servo
{
    public abstract partial class SsiServoBase : ISsiServo
    {
        public InterfaceType InterfaceType => InterfaceTypes.Servo;

        public TurnToState TurnToState { get; protected set; } = TurnToState.Done;

        public abstract IEnumerable<TurnToParameterType> ListSupportedTurnToParameterTypes();
        public abstract IEnumerable<TurnToFeatureType> ListSupportedTurnToFeatureTypes(TurnToParameterType turnToParameterType);
        public abstract ITurnToParameter CreateTurnToParameter(TurnToParameterType turnToParameterType);
        public abstract ITurnToFeature CreateTurnToFeature(TurnToFeatureType turnToFeatureType);
        public abstract void TurnTo(ITurnToParameter parameter);
        public abstract void TurnTo(TurnToSettings turnToSettings);
        public abstract void CancelTurnTo();
    }

    /// <summary>
    /// A turn to given angles. The vertical (zenith) angle must lie in the face-1 range or the face-2
    /// range given at construction.
    /// </summary>
    public partial class TurnToParameterAngle : ITurnToParameterAngle
    {
        private readonly double _face1Minimum, _face1Maximum, _face2Minimum, _face2Maximum;
        private SphericalAngles _angles;

        public TurnToParameterAngle(double face1Minimum, double face1Maximum, double face2Minimum, double face2Maximum)
        {
            _face1Minimum = face1Minimum;
            _face1Maximum = face1Maximum;
            _face2Minimum = face2Minimum;
            _face2Maximum = face2Maximum;
        }

        public TurnToParameterType Type => TurnToParameterType.Angle;

        /// <exception cref="ArgumentOutOfRangeException">The vertical angle lies outside both face ranges.</exception>
        public SphericalAngles Angles
        {
            get => _angles;
            set
            {
                var va = value.VerticalAngle;
                if (!(va >= _face1Minimum && va <= _face1Maximum) && !(va >= _face2Minimum && va <= _face2Maximum))
                {
                    throw new ArgumentOutOfRangeException(nameof(value), va, "The vertical angle is outside the instrument's range.");
                }
                _angles = value;
            }
        }
    }
}
