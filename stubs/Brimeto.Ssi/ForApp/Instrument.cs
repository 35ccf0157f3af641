// Stand-in for the Brimeto SSI SDK: instrument interfaces (status light, startup mode, display and
// buttons, joystick, power source, tilt, diagnostics, calibration steps and errors), as SiteMeasure (002)
// calls them. Begin/End pairs run the blocking call on the thread pool (SsiAsync).
using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Ssi.Interfaces;
using Brimeto.Ssi.Interfaces.Calibration;
using Brimeto.Ssi.Interfaces.Joystick;
using Brimeto.Ssi.Interfaces.Power;
using Brimeto.Ssi.Interfaces.Tilt;
using Brimeto.Ssi.Interfaces.TotalStation.Calibration;

namespace Brimeto.Ssi.Interfaces.StatusLight
{
    public enum StatusLightState
    {
        Off,
        On,
        Blue,
        White,
        OFF = Off,
        ON = On,
        SLOWFLASH,
        FASTFLASH,
        FASTFLASH_IF_LOCKED,
        ON_IF_INSTRUMENT_LOCKED,
        ON_IF_UNLOCKED,
    }

    public enum StatusLightType
    {
        Green,
        Foreground,
        Centerground,
        GREEN_LED = Green,
        RED_LED = Foreground,
        WHITE_LED = Centerground,
    }

    /// <summary>How one status light shines.</summary>
    public partial interface IStatusLightConfiguration
    {
        StatusLightType LightType { get; }
        StatusLightState LightState { get; set; }

        /// <summary>Brightness in percent.</summary>
        int Brightness { get; set; }

        IEnumerable<StatusLightState> ListSupportedStatusLightStates();

        bool IsSupported(StatusLightState statusLightState) => ListSupportedStatusLightStates().Contains(statusLightState);
    }

    public partial interface ISsiStatusLight : ISsiInterface
    {
        IEnumerable<StatusLightType> ListSupportedStatusLightTypes();
        IStatusLightConfiguration CreateStatusLightConfiguration(StatusLightType statusLightType);
        IEnumerable<IStatusLightConfiguration> GetStatusLightConfiguration();
        void SetStatusLightConfiguration(IEnumerable<IStatusLightConfiguration> configurations);

        bool IsSupported(StatusLightType statusLightType) => ListSupportedStatusLightTypes().Contains(statusLightType);
    }
}

namespace Brimeto.Ssi.Interfaces.StartupConfiguration
{
    public enum StartupMode
    {
        Normal,
        Reserved,
        Tracking,
        AUTO_LEVEL,
        COMMAND_WITH_MECHANICS,
        MACHINE_CONTROL,
        NETWORK,
        SURVEY,
        TEST,
    }

    /// <summary>The mode the instrument starts in when switched on.</summary>
    public partial interface ISsiStartupConfiguration : ISsiInterface
    {
        IEnumerable<StartupMode> ListSupportedStartupModes();
        StartupMode GetStartupMode();
        void SetStartupMode(StartupMode startupMode);

        bool IsSupported(StartupMode startupMode) => ListSupportedStartupModes().Contains(startupMode);
    }
}

namespace Brimeto.Ssi.Interfaces.Display
{
    public enum ButtonType
    {
        Return,
    }

    /// <summary>An element shown on the instrument's face-2 display.</summary>
    public partial interface IDisplayElement
    {
    }

    /// <summary>Told when a hard button of the instrument is pressed.</summary>
    public partial interface IButtonListener
    {
        void OnButtonDown(ButtonType type);
        void OnButtonUp(ButtonType type);
        void OnButtonLongPressed(ButtonType type);
    }

    /// <summary>The face-2 display: its backlight and its buttons.</summary>
    public partial interface ISsiDisplayBeta : ISsiInterface
    {
        bool GetIllumination();
        void SetIllumination(bool on);

        /// <summary>Sets who hears the buttons; null stops listening.</summary>
        void SetButtonListener(IButtonListener listener);
    }
}

namespace Brimeto.Ssi.Interfaces.Joystick
{
    public enum DirectionPreset
    {
        Stop,
        Left,
        Right,
        Up,
        Down,
        /// <summary>The hard-button pad names the same turns by compass point.</summary>
        North = Up,
        South = Down,
        West = Left,
        East = Right,
    }

    public partial class TurningStateChangedEventArgs : EventArgs
    {
        public TurningStateChangedEventArgs(TurningState turningState) { TurningState = turningState; }
        public TurningState TurningState { get; }
    }

    public partial interface IJoystickTurnPresetDirection
    {
        DirectionPreset Preset { get; set; }
    }

    public partial interface ISsiJoystick
    {
        event EventHandler<TurningStateChangedEventArgs> TurningStateChanged;

        IAsyncResult BeginStartJoystick(IJoystickTurn turn, AsyncCallback callback, object state = null)
            => SsiAsync.Begin(() => StartJoystick(turn), callback, state);

        void EndStartJoystick(IAsyncResult asyncResult) => SsiAsync.End(asyncResult);

        IAsyncResult BeginStopJoystick(AsyncCallback callback, object state = null) => SsiAsync.Begin(StopJoystick, callback, state);

        void EndStopJoystick(IAsyncResult asyncResult) => SsiAsync.End(asyncResult);
    }
}

namespace Brimeto.Ssi.DriverCommon.Interfaces.Joystick
{
    public partial class JoystickTurnPresetDirection
    {
        /// <summary>The preset as the application names it: Stop, or a turn to the left, right, up or down.</summary>
        public DirectionPreset Preset
        {
            get => _preset;
            set
            {
                _preset = value;
                if (value == DirectionPreset.Left)
                {
                    Direction = PresetDirection.Left;
                }
                else if (value == DirectionPreset.Right)
                {
                    Direction = PresetDirection.Right;
                }
                else if (value == DirectionPreset.Up)
                {
                    Direction = PresetDirection.Up;
                }
                else if (value == DirectionPreset.Down)
                {
                    Direction = PresetDirection.Down;
                }
            }
        }

        private DirectionPreset _preset = DirectionPreset.Stop;
    }
}

namespace Brimeto.Ssi.Interfaces.Power
{
    public partial interface IPowerSource
    {
        /// <summary>The name of the source, e.g. "InternalBattery".</summary>
        string Name => PowerSourceType.ToString();
    }

    public partial class PowerSourceEventArgs : EventArgs
    {
        public PowerSourceEventArgs(IPowerSource powerSource)
        {
            PowerSource = powerSource;
        }

        public IPowerSource PowerSource { get; }
    }

    public partial interface ISsiPower
    {
        /// <summary>The same change as PowerSourceChanged, in the form the application listens to.</summary>
        event EventHandler<PowerSourceEventArgs> CurrentPowerSourceChanged;
    }
}

namespace Brimeto.Ssi.DriverCommon.Interfaces.Power
{
    public abstract partial class SsiPowerBase
    {
        private readonly EventAdapter<PowerSourceChangedEventArgs, PowerSourceEventArgs> _currentPowerSourceChanged =
            new EventAdapter<PowerSourceChangedEventArgs, PowerSourceEventArgs>(e => new PowerSourceEventArgs(e.PowerSource));

        public event EventHandler<PowerSourceEventArgs> CurrentPowerSourceChanged
        {
            add => PowerSourceChanged += _currentPowerSourceChanged.Add(value);
            remove => PowerSourceChanged -= _currentPowerSourceChanged.Remove(value);
        }
    }
}

namespace Brimeto.Ssi.Interfaces.Tilt
{
    public partial class LevelTilt
    {
        /// <summary>Tilt across the telescope (radians); the cross component.</summary>
        public double Trunnion => Cross;

        /// <summary>Tilt along the line of sight (radians); the longitudinal component.</summary>
        public double Sighting => Longitudinal;
    }

    public partial class TiltStateChangedEventArgs
    {
        public TiltState TiltState => State;
    }

    public partial interface ISsiTilt
    {
        event EventHandler<StreamingStateChangedEventArgs> StreamingStateChanged;
    }
}

namespace Brimeto.Ssi.DriverCommon.Interfaces.Tilt
{
    public abstract partial class SsiTiltBase
    {
        public event EventHandler<StreamingStateChangedEventArgs> StreamingStateChanged;

        /// <summary>Announces a new streaming state to StreamingStateChanged.</summary>
        protected void OnStreamingStateChanged(StreamingState streamingState)
            => StreamingStateChanged?.Invoke(this, new StreamingStateChangedEventArgs(streamingState));
    }
}

namespace Brimeto.Ssi.Interfaces.Diagnostics
{
    public partial interface ISsiDiagnostics
    {
        IAsyncResult BeginSendGetCommand(uint id, byte[] command, uint responseId, AsyncCallback callback, object state = null)
            => SsiAsync.Begin(() => SendGetCommand(id, command, responseId), callback, state);

        byte[] EndSendGetCommand(IAsyncResult asyncResult) => SsiAsync.End<byte[]>(asyncResult);

        IAsyncResult BeginSendSetCommand(uint id, byte[] command, uint responseId, AsyncCallback callback, object state = null)
            => SsiAsync.Begin(() => SendSetCommand(id, command, responseId), callback, state);

        void EndSendSetCommand(IAsyncResult asyncResult) => SsiAsync.End(asyncResult);
    }
}

namespace Brimeto.Ssi.Interfaces.Calibration
{
    public partial class CalibrationStateChangedEventArgs : EventArgs
    {
        public CalibrationStateChangedEventArgs(CalibrationState state)
        {
            State = state;
        }

        public CalibrationState State { get; }
    }

    public partial class CalibrationStepChangedEventArgs : EventArgs
    {
        public CalibrationStepChangedEventArgs(ICalibrationStep step)
        {
            Step = step;
        }

        public ICalibrationStep Step { get; }
    }

    public partial interface ICalibrationStep
    {
        event EventHandler<CalibrationStateChangedEventArgs> StateChanged;

        /// <summary>What the step does; steps of the same kind share it.</summary>
        string Type => Name;

        CalibrationState State { get; }

        /// <summary>Tells the step the user has done what it asked (e.g. turned the instrument).</summary>
        void Confirm();

        void Cancel();
    }

    public abstract partial class CalibrationContainer
    {
        /// <summary>Starts the calibration without parameters.</summary>
        public IAsyncResult BeginRunCalibration(AsyncCallback callback, object state)
            => BeginRunCalibration(Enumerable.Empty<ICalibrationParameter>(), callback, state);

        public event EventHandler<CalibrationStepChangedEventArgs> CalibrationStepChanged;

        /// <summary>Announces that a step changed (started, ended) to CalibrationStepChanged.</summary>
        protected void OnCalibrationStepChanged(ICalibrationStep step)
            => CalibrationStepChanged?.Invoke(this, new CalibrationStepChangedEventArgs(step));
    }

    public partial interface ISsiCalibration
    {
        IEnumerable<CalibrationType> ListSupportedCalibrationsTypes() => ListSupportedCalibrationTypes();
    }

    public partial class CompensatorCalibrationException
    {
        public bool IsTiltOutOfRange => OutOfRange;
        public bool IsTiltNotStable => InstrumentMoved;
        public bool ServoTurnFailed => TimedOut;
    }

    /// <summary>The instrument stands where the calibration cannot be done; the flags say why.</summary>
    public partial class InvalidCalibrationPositionException : CalibrationException
    {
        public InvalidCalibrationPositionException(string message, int errorCode) : base(message, errorCode) { }

        public bool IsDistanceOutOfRange { get; set; }
        public bool IsVerticalAngleOutOfRange { get; set; }
        public bool IsInternalAccuracyOutOfRange { get; set; }
        public bool IsTargetTooSmall { get; set; }
        public bool IsTargetEnvironmentDisturbed { get; set; }
        public bool IsInstrumentTooMuchTilted { get; set; }
        public bool IsLaserSignalTooWeak { get; set; }
        public bool IsStrongAmbientLightDetected { get; set; }
        public bool IsInstrumentUnstable { get; set; }
    }
}

namespace Brimeto.Ssi.DriverCommon.Interfaces.Calibration
{
    public partial class CalibrationStep
    {
        private CalibrationState _state = CalibrationState.Running;

        public event EventHandler<CalibrationStateChangedEventArgs> StateChanged;

        public CalibrationState State => _state;

        /// <summary>True once the user confirmed the step.</summary>
        public bool IsConfirmed { get; private set; }

        public void Confirm()
        {
            IsConfirmed = true;
        }

        /// <summary>Sets the state of the step and announces it to StateChanged.</summary>
        internal void SetState(CalibrationState state)
        {
            if (_state != state)
            {
                _state = state;
                StateChanged?.Invoke(this, new CalibrationStateChangedEventArgs(state));
            }
        }
    }
}

namespace Brimeto.Ssi.Interfaces.TotalStation.Calibration
{
    public static partial class CalibrationTypeTotalStation
    {
        public static readonly CalibrationType<FieldCalibrationAutomatic> FieldCalibrationAutomatic = new CalibrationType<FieldCalibrationAutomatic>("FieldCalibrationAutomatic");
    }
}

namespace Brimeto.Ssi
{
    /// <summary>
    /// Lets an event of one argument type be listened to as an event of another: each handler is
    /// wrapped once, and the same wrapper is found again when the handler is removed.
    /// </summary>
    public sealed partial class EventAdapter<TFrom, TTo> where TFrom : EventArgs where TTo : EventArgs
    {
        private readonly Dictionary<EventHandler<TTo>, EventHandler<TFrom>> _wrappers = new Dictionary<EventHandler<TTo>, EventHandler<TFrom>>();
        private readonly Func<TFrom, TTo> _convert;

        public EventAdapter(Func<TFrom, TTo> convert)
        {
            _convert = convert;
        }

        public EventHandler<TFrom> Add(EventHandler<TTo> handler)
        {
            if (handler == null)
            {
                return null;
            }
            lock (_wrappers)
            {
                if (!_wrappers.TryGetValue(handler, out var wrapper))
                {
                    wrapper = (sender, e) => handler(sender, _convert(e));
                    _wrappers.Add(handler, wrapper);
                }
                return wrapper;
            }
        }

        public EventHandler<TFrom> Remove(EventHandler<TTo> handler)
        {
            if (handler == null)
            {
                return null;
            }
            lock (_wrappers)
            {
                return _wrappers.Remove(handler, out var wrapper) ? wrapper : null;
            }
        }
    }
}
