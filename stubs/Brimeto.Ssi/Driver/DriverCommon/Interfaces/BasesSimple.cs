// Stand-in for the Brimeto SSI SDK: driver-side bases of the simple sensor interfaces (PPM correction,
// tilt, idle angles, face, targets, measurement, sensor properties, diagnostics).
using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Ssi.Interfaces;
using Brimeto.Ssi.Interfaces.Diagnostics;
using Brimeto.Ssi.Interfaces.SensorProperties;
using Brimeto.Ssi.Interfaces.Tilt;
using Brimeto.Ssi.Interfaces.TotalStation;
using Brimeto.Ssi.Interfaces.TotalStation.Observations;
using Brimeto.Ssi.Interfaces.TotalStation.Targets;

namespace Brimeto.Ssi.DriverCommon.Interfaces
{
    public abstract partial class SsiPpmCorrectionParameterBase : ISsiPpmCorrectionParameter
    {
        public InterfaceType InterfaceType => InterfaceTypes.PpmCorrectionParameter;
        public abstract double RefractiveIndex { get; }
        public abstract double CarrierWaveLength { get; }
    }
}

namespace Brimeto.Ssi.DriverCommon.Interfaces.Tilt
{
    public abstract partial class SsiTiltBase : ISsiTilt
    {
        public event EventHandler<TiltChangedEventArgs> TiltChanged;
        public event EventHandler<TiltStateChangedEventArgs> TiltStateChanged;

        public InterfaceType InterfaceType => InterfaceTypes.Tilt;

        /// <summary>Starts as Error: no stream has been started yet.</summary>
        public StreamingState StreamingState { get; protected set; } = StreamingState.Error;

        public abstract IEnumerable<TiltState> ListSupportedTiltStates();
        public abstract LevelTilt GetTilt();
        public abstract void StartStreamingTiltValues();
        public abstract void StopStreamingTiltValues();

        protected void OnTiltChanged(TiltChangedEventArgs e) => TiltChanged?.Invoke(this, e);

        protected void OnTiltStateChanged(TiltStateChangedEventArgs e) => TiltStateChanged?.Invoke(this, e);
    }

    public abstract partial class SsiTiltCompensatorBase : ISsiTiltCompensator
    {
        public InterfaceType InterfaceType => InterfaceTypes.TiltCompensator;
        public abstract bool IsCompensatorEnabled { get; }
        public abstract void EnableCompensator();
        public abstract void DisableCompensator();
    }
}

namespace Brimeto.Ssi.DriverCommon.Interfaces.TotalStation
{
    /// <summary>Idle-angle reads, one at a time.</summary>
    public abstract partial class SynchronizedSsiIdleAnglesBase : ISsiIdleAngles
    {
        private readonly object _sync = new object();

        public InterfaceType InterfaceType => InterfaceTypes.IdleAngles;

        public SphericalAngles GetIdleAngles()
        {
            lock (_sync)
            {
                return GetIdleAnglesSynchronized();
            }
        }

        protected abstract SphericalAngles GetIdleAnglesSynchronized();
    }

    public abstract partial class SsiFaceBase : ISsiFace
    {
        public InterfaceType InterfaceType => InterfaceTypes.Face;
        public abstract IEnumerable<InstrumentFace> ListSupportedInstrumentFaces();
        public abstract InstrumentFace GetFace();
        public abstract void ChangeFace();
    }
}

namespace Brimeto.Ssi.DriverCommon.Interfaces.TotalStation.Targets
{
    public abstract partial class SsiTargetsBase : ISsiTargets
    {
        public event EventHandler<TargetChangedEventArgs> TargetChanged;

        public InterfaceType InterfaceType => InterfaceTypes.Targets;

        public abstract IEnumerable<TargetType> ListSupportedTargetTypes();
        public abstract ITarget GetTarget();
        public abstract void SetTarget(ITarget target);
        public abstract ITarget CreateTarget(TargetType targetType);

        public bool IsSupported(TargetType targetType) => ListSupportedTargetTypes().Contains(targetType);

        protected virtual void OnTargetChanged(ITarget newTarget) => TargetChanged?.Invoke(this, new TargetChangedEventArgs(newTarget));
    }

    /// <summary>Measuring to a surface without reflector, with or without the laser pointer on.</summary>
    public partial class DefaultDirectReflexTarget : ITarget
    {
        public static readonly TargetType Type = TargetType.DirectReflex;

        public DefaultDirectReflexTarget(bool useLaserPointer)
        {
            UseLaserPointer = useLaserPointer;
        }

        public TargetType TargetType => Type;

        public bool UseLaserPointer { get; set; }
    }
}

namespace Brimeto.Ssi.DriverCommon.Interfaces.TotalStation.Observations
{
    public abstract partial class SsiMeasurementBase : ISsiMeasurement
    {
        public InterfaceType InterfaceType => InterfaceTypes.Measurement;

        public MeasurementState MeasurementState { get; protected set; } = MeasurementState.Done;

        public abstract IEnumerable<MeasurementType> ListSupportedMeasurementTypes();
        public abstract IEnumerable<MeasurementParameterType> ListSupportedMeasurementParameterTypes(MeasurementType measurementType);
        public abstract IMeasurementParameter CreateMeasurementParameter(MeasurementParameterType measurementParameterType);
        public abstract IObservationContainer Measure(MeasurementSettings measurementSettings);
        public abstract void CancelMeasure();

        public bool IsSupported(MeasurementType measurementType) => ListSupportedMeasurementTypes().Contains(measurementType);
    }
}

namespace Brimeto.Ssi.DriverCommon.Interfaces.SensorProperties
{
    public abstract partial class SsiSensorPropertiesBase : ISsiSensorProperties
    {
        public InterfaceType InterfaceType => InterfaceTypes.SensorProperties;

        protected abstract IEnumerable<ISensorProperty> Properties { get; }
    }
}

namespace Brimeto.Ssi.DriverCommon.Interfaces.Diagnostics
{
    public abstract partial class SsiDiagnosticsBase : ISsiDiagnostics
    {
        public InterfaceType InterfaceType => InterfaceTypes.Diagnostics;
        public abstract byte[] SendGetCommand(uint id, byte[] command, uint responseId);
        public abstract void SendSetCommand(uint id, byte[] command, uint responseId);
    }
}
