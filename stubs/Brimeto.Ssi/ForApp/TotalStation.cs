// Stand-in for the Brimeto SSI SDK: total-station interfaces (targets, tracking, measurement, search,
// target aiming, radio, track light, reticle, idle data, pressure), as SiteMeasure (002) calls them.
// Begin/End pairs run the blocking call on the thread pool (SsiAsync).
using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Ssi.Interfaces;
using Brimeto.Ssi.Interfaces.Servo;
using Brimeto.Ssi.Interfaces.Tilt;
using Brimeto.Ssi.Interfaces.TotalStation;
using Brimeto.Ssi.Interfaces.TotalStation.Observations;
using Brimeto.Ssi.Interfaces.TotalStation.Targets;

namespace Brimeto.Ssi.Interfaces.TotalStation
{
    public enum TrackLightState
    {
        Off,
        On,
    }

    /// <summary>The track light (the guide light for the rod person).</summary>
    public partial interface ISsiTrackLight : ISsiInterface
    {
        IEnumerable<TrackLightState> ListSupportedTrackLightStates();
        TrackLightState GetTrackLightState();
        void SetTrackLightState(TrackLightState trackLightState);

        bool IsSupported(TrackLightState trackLightState) => ListSupportedTrackLightStates().Contains(trackLightState);
    }

    /// <summary>The brightness (0 to 100) of the telescope reticle.</summary>
    public partial interface ISsiReticle : ISsiInterface
    {
        int GetReticleBrightness();
        void SetReticleBrightness(int brightness);

        IAsyncResult BeginSetReticleBrightness(int brightness, AsyncCallback callback, object state = null)
            => SsiAsync.Begin(() => SetReticleBrightness(brightness), callback, state);

        void EndSetReticleBrightness(IAsyncResult asyncResult) => SsiAsync.End(asyncResult);
    }

    /// <summary>The offset (radians) added to the horizontal circle reading.</summary>
    public partial interface ISsiHorizontalAngleAdjustment : ISsiInterface
    {
        double GetHorizontalAngleOffset();
        void SetHorizontalAngleOffset(double offset);
    }

    /// <summary>The air pressure (hPa) the instrument's sensor reads.</summary>
    public partial interface ISsiPressure : ISsiInterface
    {
        double GetPressure();
    }

    public partial class IdleDataChangedEventArgs : EventArgs
    {
        private readonly IObservationContainer _observations;

        public IdleDataChangedEventArgs(IObservationContainer observations)
        {
            _observations = observations;
        }

        public IObservationContainer GetObservationContainer() => _observations;
    }

    /// <summary>The data (tilt, calibration state ...) the instrument streams while idle.</summary>
    public partial interface ISsiIdleData : ISsiInterface
    {
        event EventHandler<IdleDataChangedEventArgs> IdleDataChanged;

        void StartStreamingIdleData();
        void StopStreamingIdleData();
    }

    public partial interface ISsiIdleAngles
    {
        event EventHandler<IdleAnglesEventArgs> IdleAnglesChanged;

        /// <summary>Starts announcing the angles to IdleAnglesChanged while the instrument is idle.</summary>
        void StartStreamingIdleAngles();

        void StopStreamingIdleAngles();
    }

    public partial interface ISsiFace
    {
        bool IsSupported(InstrumentFace face) => ListSupportedInstrumentFaces().Contains(face);

        IAsyncResult BeginChangeFace(AsyncCallback callback, object state = null) => SsiAsync.Begin(ChangeFace, callback, state);

        void EndChangeFace(IAsyncResult asyncResult) => SsiAsync.End(asyncResult);
    }
}

namespace Brimeto.Ssi.DriverCommon.Interfaces.TotalStation
{
    public abstract partial class SynchronizedSsiIdleAnglesBase
    {
        /// <summary>How often the angles are read while streaming.</summary>
        protected static readonly TimeSpan IdleAnglesInterval = TimeSpan.FromMilliseconds(200);

        private readonly object IdleAnglesTimerLock = new object();
        private System.Threading.Timer _idleAnglesTimer;

        public event EventHandler<IdleAnglesEventArgs> IdleAnglesChanged;

        /// <summary>Reads the angles every interval and announces each reading to IdleAnglesChanged.</summary>
        public void StartStreamingIdleAngles()
        {
            lock (IdleAnglesTimerLock)
            {
                _idleAnglesTimer ??= new System.Threading.Timer(_ => OnIdleAnglesChanged(new IdleAnglesEventArgs(GetIdleAngles())),
                    null, TimeSpan.Zero, IdleAnglesInterval);
            }
        }

        public void StopStreamingIdleAngles()
        {
            lock (IdleAnglesTimerLock)
            {
                _idleAnglesTimer?.Dispose();
                _idleAnglesTimer = null;
            }
        }

        /// <summary>Announces new idle angles to IdleAnglesChanged.</summary>
        protected void OnIdleAnglesChanged(IdleAnglesEventArgs e) => IdleAnglesChanged?.Invoke(this, e);
    }
}

namespace Brimeto.Ssi.Interfaces.Servo
{
    public partial interface ITurnToFeatureSpeed : ITurnToFeature
    {
        /// <summary>Turning speed in radians per second.</summary>
        double Speed { get; set; }
    }

    public partial class TurnToSettings
    {
        public TurnToSettings(ITurnToParameter parameter, IEnumerable<ITurnToFeature> features)
            : this(parameter)
        {
            Features = features?.ToList() ?? new List<ITurnToFeature>();
        }

        /// <summary>How to turn (e.g. the speed); empty for the instrument's defaults.</summary>
        public IEnumerable<ITurnToFeature> Features { get; } = new List<ITurnToFeature>();
    }

    public partial interface ISsiServo
    {
        IAsyncResult BeginTurnTo(TurnToSettings turnToSettings, AsyncCallback callback, object state = null)
            => SsiAsync.Begin(() => TurnTo(turnToSettings), callback, state);

        void EndTurnTo(IAsyncResult asyncResult) => SsiAsync.End(asyncResult);
    }

    /// <summary>The focus motor of the telescope.</summary>
    public partial interface ISsiServoFocus : ISsiInterface
    {
        /// <summary>Focuses the telescope on the given distance in metres.</summary>
        void SetFocusDistance(double distance);
    }
}

namespace Brimeto.Ssi.Interfaces.TotalStation.Targets
{
    public enum WorkingMode
    {
        Active,
        Auto_Lock,
        AutolockBeamSearch,
        AutolockOff,
        AutolockPresearchBeam360,
        InverseWithAutoLockMode,
        InverseWithPrecisePositionMode,
        Normal,
        Passive,
        RangingPoint,
        TS,
        Tracking,
        Two_Way,
        Lock,
        MaintainLock,
        AutoLockOn,
    }

    public enum TargetState
    {
        OK,
        Lost,
        NotSupported,
        Ok = OK,
        Found = OK,
    }

    public enum LaserPointerOperationMode
    {
        Off,
        On,
        Flash,
        LowLight,
        Standard,
    }

    public enum GreenHighPowerLaserMode
    {
        Off,
        STANDARD,
        LOW_LIGHT,
        WindowCloseOn,
    }

    public enum Brimeto360CheckIdMode
    {
        On,
        Aiming,
        Both,
        Continuous,
        Measurement,
    }

    public enum BrimetoMultiTrackCheckIdMode
    {
        Off,
    }

    /// <summary>A prism the instrument can lock on and follow.</summary>
    public partial interface IPrismAdvancedTarget : ITarget
    {
        IEnumerable<WorkingMode> ListSupportedWorkingModes();
        WorkingMode WorkingMode { get; set; }
        TargetState State { get; }

        bool IsSupported(WorkingMode workingMode) => ListSupportedWorkingModes().Contains(workingMode);
    }

    /// <summary>A prism with an electronic ID.</summary>
    public partial interface IPrismIdTarget : IPrismAdvancedTarget
    {
        int TargetId { get; set; }
    }

    public partial interface IBrimeto360Target : IPrismIdTarget
    {
        Brimeto360CheckIdMode CheckIdMode { get; set; }
    }

    public partial interface IBrimetoMultiTrackTarget : IPrismIdTarget
    {
        BrimetoMultiTrackCheckIdMode CheckIdMode { get; set; }
    }

    public partial interface IPrism360DegreeTarget : IPrismAdvancedTarget
    {
        bool TargetLockMode { get; set; }
    }

    /// <summary>A reflectorless target; the laser pointer may mark the spot.</summary>
    public partial interface IDirectReflexTarget : ITarget
    {
        bool IsLaserSupported { get; }
        bool UseLaserPointer { get; set; }
    }

    public partial interface IDirectReflexAdvancedTarget : IDirectReflexTarget
    {
        bool UseWeakSignal { get; set; }
    }

    public partial interface ILaserPointerAdvancedTarget : ITarget
    {
        LaserPointerOperationMode OperationMode { get; set; }
    }

    public partial interface IGreenHighPowerLaserTarget : ITarget
    {
        GreenHighPowerLaserMode LaserMode { get; set; }

        /// <summary>Distance in metres the laser is set for.</summary>
        double Distance { get; set; }
    }

    public partial interface ISsiTargets
    {
        IAsyncResult BeginSetTarget(ITarget target, AsyncCallback callback, object state = null)
            => SsiAsync.Begin(() => SetTarget(target), callback, state);

        void EndSetTarget(IAsyncResult asyncResult) => SsiAsync.End(asyncResult);
    }

    /// <summary>No target was found where the instrument looked.</summary>
    public partial class NoTargetException : SsiException
    {
        public NoTargetException(string message) : base(message) { }
    }

    public partial class NoTargetConfiguredException : SsiException
    {
        public NoTargetConfiguredException(string message) : base(message) { }
    }

    public partial class WrongTargetIdException : SsiException
    {
        public WrongTargetIdException(string message) : base(message) { }
    }
}

namespace Brimeto.Ssi.Interfaces.TotalStation.Observations
{
    public enum TrackingState
    {
        Stopped,
        Normal,
        Occult,
        Refraction,
        Tracking = Normal,
    }

    public enum TrackingMode
    {
        None,
    }

    public enum FieldCalibrationStatus
    {
        Unknown,
        OK,
        NormalOperation,
        CheckNeeded,
        CalibrationNeeded,
        LimitsExceeded,
        AngleSensorError,
        AngleSensorNeedsCheck,
        AngleSensorCalibrationLimitsExceeded,
    }

    public partial interface IFieldCalibrationStatusObservation : IObservation
    {
        FieldCalibrationStatus FieldCalibrationStatus { get; }
    }

    public partial interface IMeasurementParameterDistancePrecision : IMeasurementParameter
    {
        /// <summary>The standard deviation (metres) the distance must reach.</summary>
        double StandardDeviation { get; set; }
    }

    public partial class MeasurementStateChangedEventArgs : EventArgs
    {
        public MeasurementStateChangedEventArgs(MeasurementState measurementState)
        {
            MeasurementState = measurementState;
        }

        public MeasurementState MeasurementState { get; }
    }

    public partial class TrackingObservationsEventArgs : EventArgs
    {
        private readonly IObservationContainer _measurement;

        public TrackingObservationsEventArgs(IObservationContainer measurement)
        {
            _measurement = measurement;
        }

        public IObservationContainer GetMeasurement() => _measurement;
    }

    /// <summary>Observations came while tracking but are not valid; they come with it.</summary>
    public partial class InvalidTrackingObservationsException : SsiException
    {
        public InvalidTrackingObservationsException(string message, IObservationContainer measurement)
            : base(message)
        {
            Measurement = measurement;
        }

        public IObservationContainer Measurement { get; }
    }

    public partial class MeasurementSettings
    {
        public MeasurementSettings(MeasurementType measurementType, IEnumerable<IMeasurementParameter> parameters)
            : this(measurementType)
        {
            Parameters = parameters?.ToList() ?? new List<IMeasurementParameter>();
        }

        /// <summary>The parameters (e.g. the distance precision) the measurement runs with.</summary>
        public IEnumerable<IMeasurementParameter> Parameters { get; } = new List<IMeasurementParameter>();
    }

    public partial class InvalidMeasurementException
    {
        public IObservationContainer Measurement => Observations;
        public bool IsTiltOutOfRange => TiltInvalid;
        public bool IsStdDevNotReached => DistanceInvalid;
        public bool IsWrongTargetDistance => TargetInvalid;
    }

    /// <summary>Continuous measuring on a moving prism.</summary>
    public partial interface ISsiTracking : ISsiInterface
    {
        event EventHandler<TrackingObservationsEventArgs> NewTrackingObservations;

        TrackingState TrackingState { get; }
        IEnumerable<TrackingMode> ListSupportedTrackingModes();
        void StartTracking();
        void StopTracking();

        bool IsSupported(TrackingMode trackingMode) => ListSupportedTrackingModes().Contains(trackingMode);

        IAsyncResult BeginStartTracking(AsyncCallback callback, object state = null) => SsiAsync.Begin(StartTracking, callback, state);

        void EndStartTracking(IAsyncResult asyncResult) => SsiAsync.End(asyncResult);

        IAsyncResult BeginStopTracking(AsyncCallback callback, object state = null) => SsiAsync.Begin(StopTracking, callback, state);

        void EndStopTracking(IAsyncResult asyncResult) => SsiAsync.End(asyncResult);
    }

    public partial interface ISsiMeasurement
    {
        event EventHandler<MeasurementStateChangedEventArgs> MeasurementStateChanged;

        bool IsSupported(MeasurementType measurementType, MeasurementParameterType measurementParameterType)
            => IsSupported(measurementType) && ListSupportedMeasurementParameterTypes(measurementType).Contains(measurementParameterType);

        IAsyncResult BeginMeasure(MeasurementSettings measurementSettings, AsyncCallback callback, object state = null)
            => SsiAsync.Begin(() => Measure(measurementSettings), callback, state);

        IObservationContainer EndMeasure(IAsyncResult asyncResult) => SsiAsync.End<IObservationContainer>(asyncResult);

        IAsyncResult BeginCancelMeasure(AsyncCallback callback, object state = null) => SsiAsync.Begin(CancelMeasure, callback, state);

        void EndCancelMeasure(IAsyncResult asyncResult) => SsiAsync.End(asyncResult);
    }
}

namespace Brimeto.Ssi.DriverCommon.Interfaces.TotalStation.Observations
{
    public abstract partial class SsiMeasurementBase
    {
        public event EventHandler<MeasurementStateChangedEventArgs> MeasurementStateChanged;

        /// <summary>Announces a new measurement state to MeasurementStateChanged.</summary>
        protected void OnMeasurementStateChanged(MeasurementState measurementState)
            => MeasurementStateChanged?.Invoke(this, new MeasurementStateChangedEventArgs(measurementState));
    }
}

namespace Brimeto.Ssi.Interfaces.TotalStation.Search
{
    public enum SearchParameterType
    {
        RelativeAngles,
    }

    public enum SearchState
    {
        Empty,
        Searching,
    }

    public partial interface ISearchParameter
    {
        SearchParameterType Type { get; }
    }

    /// <summary>The window (radians around the current direction) a prism search covers.</summary>
    public partial interface ISearchParameterRelativeAngles : ISearchParameter
    {
        double HorizontalAngle { get; set; }
        double VerticalAngle { get; set; }
    }

    public partial interface ISsiSearch : ISsiInterface
    {
        SearchState SearchState { get; }
        ISearchParameter CreateParameter(SearchParameterType parameterType);
        void Search(ISearchParameter parameter);
        void CancelSearch();

        IAsyncResult BeginSearch(ISearchParameter parameter, AsyncCallback callback, object state = null)
            => SsiAsync.Begin(() => Search(parameter), callback, state);

        void EndSearch(IAsyncResult asyncResult) => SsiAsync.End(asyncResult);
    }
}

namespace Brimeto.Ssi.Interfaces.TotalStation.TargetAiming
{
    public enum TargetAimingParameterType
    {
        LostTargetFollowTime,
    }

    public partial interface ITargetAimingParameter
    {
        TargetAimingParameterType Type { get; }
    }

    /// <summary>How long (seconds) the instrument keeps following a prism it lost.</summary>
    public partial interface ITargetAimingParameterLostTargetFollowTime : ITargetAimingParameter
    {
        double LostTargetFollowTime { get; set; }
        double LostTargetFollowTimeMinimum { get; }
        double LostTargetFollowTimeMaximum { get; }
    }

    public partial interface ISsiTargetAiming : ISsiInterface
    {
        IEnumerable<TargetAimingParameterType> ListSupportedParameterTypes();
        ITargetAimingParameter CreateParameter(TargetAimingParameterType parameterType);
        ITargetAimingParameter GetTargetAimingParameter(TargetAimingParameterType parameterType);
        void SetTargetAimingParameter(ITargetAimingParameter parameter);
    }
}

namespace Brimeto.Ssi.Interfaces.TotalStation.RadioConfigurationTS
{
    public enum RadioMode
    {
    }

    public partial interface ISsiRadioConfigurationTS : ISsiInterface
    {
        IEnumerable<RadioMode> ListSupportedRadioModes();
    }
}

namespace Brimeto.Ssi.Interfaces.TotalStation.Calibration
{
    /// <summary>The automatic field calibration of the angle sensors.</summary>
    public abstract partial class FieldCalibrationAutomatic : Brimeto.Ssi.Interfaces.Calibration.CalibrationContainer
    {
    }
}
