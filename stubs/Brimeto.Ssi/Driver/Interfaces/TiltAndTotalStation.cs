// Stand-in for the Brimeto SSI SDK: tilt, total-station, target and observation contracts.
using System;
using System.Collections.Generic;
using Brimeto.Ssi.Interfaces.Tilt;

namespace Brimeto.Ssi.Interfaces.Tilt
{
    public enum TiltState { Okay, Centering, Tilted, OutOfRange, Error, InCoarseRange, InFineRange, InQuickRange, NoCompensation, NotLeveled, Invalid, NeedsCheck, OK, OffsetCalibration, OnRange, OnTilt, OverRange, OverTilt, RequiresCheck, RequiresSetup, Undefined, Unknown, VibrationDetected, InRange }

    /// <summary>A tilt reading: its state and the longitudinal and cross components (radians).</summary>
    public partial class LevelTilt
    {
        public LevelTilt(TiltState state, double longitudinal, double cross)
        {
            State = state;
            Longitudinal = longitudinal;
            Cross = cross;
        }

        public TiltState State { get; }
        public double Longitudinal { get; }
        public double Cross { get; }
    }

    public partial class TiltChangedEventArgs : EventArgs
    {
        public TiltChangedEventArgs(LevelTilt tilt) { Tilt = tilt; }
        public LevelTilt Tilt { get; }
    }

    public partial class TiltStateChangedEventArgs : EventArgs
    {
        public TiltStateChangedEventArgs(TiltState state) { State = state; }
        public TiltState State { get; }
    }

    public partial interface ISsiTilt : ISsiInterface
    {
        event EventHandler<TiltChangedEventArgs> TiltChanged;
        event EventHandler<TiltStateChangedEventArgs> TiltStateChanged;
        StreamingState StreamingState { get; }
        IEnumerable<TiltState> ListSupportedTiltStates();
        LevelTilt GetTilt();
        void StartStreamingTiltValues();
        void StopStreamingTiltValues();
    }

    public partial interface ISsiTiltCompensator : ISsiInterface
    {
        bool IsCompensatorEnabled { get; }
        void EnableCompensator();
        void DisableCompensator();
    }
}

namespace Brimeto.Ssi.Interfaces.TotalStation
{
    public enum InstrumentFace { Face1, Face2, FaceLeft = Face1 }

    public partial class IdleAnglesEventArgs : EventArgs
    {
        public IdleAnglesEventArgs(SphericalAngles angles) { Angles = angles; }
        public SphericalAngles Angles { get; }
    }

    public partial interface ISsiIdleAngles : ISsiInterface
    {
        SphericalAngles GetIdleAngles();
    }

    public partial interface ISsiFace : ISsiInterface
    {
        IEnumerable<InstrumentFace> ListSupportedInstrumentFaces();
        InstrumentFace GetFace();
        void ChangeFace();
    }
}

namespace Brimeto.Ssi.Interfaces.TotalStation.Targets
{
    public enum TargetType { DirectReflex, Cateye360Degree, DirectReflexAdvanced, GreenHighPowerLaser, LaserPointerAdvanced, MT1000, Null, P360, Prism360Degree, PrismAdvanced, REFSHEET, ReflectiveFoilSticker, ReflectorLess, RemoteTargetLED, SensorOrCamera, T360Max, Target360, Target360ID, TargetType_360PrismCustomOrient, TargetType_360PrismCustomSeparated, TargetType_360PrismNikkoOrient, TargetType_360PrismNikkoSeparated, TargetType_GPSRTK, TargetType_GPSRover, TargetType_GreenDirectReflex, TargetType_Kodak2X, TargetType_KodakDR200, TargetType_KodakPhotoGrammetry, TargetType_KodakPro2X, TargetType_LightHouse, TargetType_None, TargetType_Oscar, TargetType_Prismless, TargetType_PrismlessD, TargetType_PrismlessF, TargetType_PrismlessReflectiveFoilSticker, Unknown, TargetType_BareDirectReflex = DirectReflex }

    public partial interface ITarget
    {
        TargetType TargetType { get; }
    }

    public partial class TargetChangedEventArgs : EventArgs
    {
        public TargetChangedEventArgs(ITarget target) { Target = target; }
        public ITarget Target { get; }
    }

    public partial interface ISsiTargets : ISsiInterface
    {
        event EventHandler<TargetChangedEventArgs> TargetChanged;
        IEnumerable<TargetType> ListSupportedTargetTypes();
        bool IsSupported(TargetType targetType);
        ITarget GetTarget();
        void SetTarget(ITarget target);
        ITarget CreateTarget(TargetType targetType);
    }
}

namespace Brimeto.Ssi.Interfaces.TotalStation.Observations
{
    public enum MeasurementType { Angle, AngleAndDistance, Distance }

    public enum MeasurementParameterType { DistancePrecision }

    public enum MeasurementState { Measuring, Done, Canceled, Cancelled, Idle, Ready, Running }

    public partial interface IMeasurementParameter
    {
        MeasurementParameterType Type { get; }
    }

    /// <summary>What to measure.</summary>
    public partial class MeasurementSettings
    {
        public MeasurementSettings(MeasurementType measurementType)
        {
            MeasurementType = measurementType;
        }

        public MeasurementType MeasurementType { get; }
    }

    public partial interface ISsiMeasurement : ISsiInterface
    {
        MeasurementState MeasurementState { get; }
        IEnumerable<MeasurementType> ListSupportedMeasurementTypes();
        bool IsSupported(MeasurementType measurementType);
        IEnumerable<MeasurementParameterType> ListSupportedMeasurementParameterTypes(MeasurementType measurementType);
        IMeasurementParameter CreateMeasurementParameter(MeasurementParameterType measurementParameterType);
        IObservationContainer Measure(MeasurementSettings measurementSettings);
        void CancelMeasure();
    }

    public partial interface IAngleObservation : IObservation
    {
        SphericalAngles Angles { get; }
    }

    public partial interface IDistanceObservation : IObservation
    {
        double SlopeDistance { get; }
    }

    public partial interface ITiltObservation : IObservation
    {
        double Trunnion { get; }
        double Sighting { get; }
        TiltState State { get; }
    }

    public partial class AngleObservation : IAngleObservation
    {
        public AngleObservation(SphericalAngles angles) { Angles = angles; }
        public AngleObservation(double horizontalAngle, double verticalAngle) : this(new SphericalAngles(horizontalAngle, verticalAngle)) { }
        public SphericalAngles Angles { get; }
    }

    public partial class DistanceObservation : IDistanceObservation
    {
        public DistanceObservation(double slopeDistance) { SlopeDistance = slopeDistance; }
        public double SlopeDistance { get; }
    }

    public partial class TiltObservation : ITiltObservation
    {
        public TiltObservation(double trunnion, double sighting, TiltState state)
        {
            Trunnion = trunnion;
            Sighting = sighting;
            State = state;
        }

        public double Trunnion { get; }
        public double Sighting { get; }
        public TiltState State { get; }
    }

    /// <summary>A measurement was taken but is not valid; the observations taken come with it.</summary>
    public partial class InvalidMeasurementException : SsiException
    {
        public InvalidMeasurementException(IObservationContainer observations, bool tiltInvalid, bool angleInvalid, bool distanceInvalid, bool targetInvalid)
            : base("The measurement is not valid.")
        {
            Observations = observations;
            TiltInvalid = tiltInvalid;
            AngleInvalid = angleInvalid;
            DistanceInvalid = distanceInvalid;
            TargetInvalid = targetInvalid;
        }

        public IObservationContainer Observations { get; }
        public bool TiltInvalid { get; }
        public bool AngleInvalid { get; }
        public bool DistanceInvalid { get; }
        public bool TargetInvalid { get; }
    }
}

namespace Brimeto.Ssi
{
    /// <summary>One observation of a measurement (angles, distance, tilt ...).</summary>
    public partial interface IObservation
    {
    }

    public partial interface IObservationContainer : IEnumerable<IObservation>
    {
        bool HasObservation<T>() where T : IObservation;

        /// <summary>The first observation of type T, or default when the container holds none.</summary>
        T GetObservation<T>() where T : IObservation;
    }

    public partial class ObservationContainer : IObservationContainer
    {
        private readonly List<IObservation> _observations;

        public ObservationContainer(List<IObservation> observations)
        {
            _observations = observations;
        }

        public bool HasObservation<T>() where T : IObservation
        {
            return _observations.Exists(o => o is T);
        }

        public T GetObservation<T>() where T : IObservation
        {
            foreach (var observation in _observations)
            {
                if (observation is T found)
                {
                    return found;
                }
            }
            return default;
        }

        public IEnumerator<IObservation> GetEnumerator() => _observations.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
