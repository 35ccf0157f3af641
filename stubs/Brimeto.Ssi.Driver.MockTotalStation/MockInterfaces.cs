// Stand-in for the SSI mock total-station driver: the sensor interfaces of the simulated instrument
// (properties, ppm, targets, measurement, tracking, idle angles and data, horizontal circle offset, servo,
// face, search, tilt, power). Every answer is worked out from the telescope's direction and the simulated site.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Brimeto.Ssi.DriverCommon.Interfaces;
using Brimeto.Ssi.DriverCommon.Interfaces.Power;
using Brimeto.Ssi.DriverCommon.Interfaces.SensorProperties;
using Brimeto.Ssi.DriverCommon.Interfaces.Servo;
using Brimeto.Ssi.DriverCommon.Interfaces.Tilt;
using Brimeto.Ssi.DriverCommon.Interfaces.TotalStation;
using Brimeto.Ssi.DriverCommon.Interfaces.TotalStation.Observations;
using Brimeto.Ssi.DriverCommon.Interfaces.TotalStation.Targets;
using Brimeto.Ssi.Interfaces;
using Brimeto.Ssi.Interfaces.Power;
using Brimeto.Ssi.Interfaces.SensorProperties;
using Brimeto.Ssi.Interfaces.Servo;
using Brimeto.Ssi.Interfaces.Tilt;
using Brimeto.Ssi.Interfaces.TotalStation;
using Brimeto.Ssi.Interfaces.TotalStation.Observations;
using Brimeto.Ssi.Interfaces.TotalStation.Search;
using Brimeto.Ssi.Interfaces.TotalStation.Targets;

namespace Brimeto.Ssi.Driver.MockTotalStation
{
    /// <summary>Calls an action at a fixed interval while started.</summary>
    internal sealed class MockStream : IDisposable
    {
        private readonly Action _tick;
        private readonly TimeSpan _interval;
        private Timer _timer;

        public MockStream(Action tick, int intervalMilliseconds)
        {
            _tick = tick;
            _interval = TimeSpan.FromMilliseconds(intervalMilliseconds);
        }

        public bool IsRunning => _timer != null;

        public void Start()
        {
            lock (this)
            {
                _timer ??= new Timer(_ => { try { _tick(); } catch (SsiException) { } }, null, TimeSpan.Zero, _interval);
            }
        }

        public void Stop()
        {
            lock (this)
            {
                _timer?.Dispose();
                _timer = null;
            }
        }

        public void Dispose() => Stop();
    }

    /// <summary>What the instrument observes along its line of sight.</summary>
    internal static class MockObserver
    {
        /// <summary>
        /// Angles, and with a distance the slope distance: a prism target locks onto the nearest
        /// prism of the site inside its window and turns the telescope onto it; a reflectorless
        /// target measures to whatever surface the beam meets.
        /// </summary>
        public static IObservationContainer Observe(MockTotalStationSensor sensor, bool withDistance)
        {
            sensor.CheckConnected();
            var observations = new List<IObservation>();
            double distance = double.NaN;
            if (withDistance)
            {
                var face1 = Face1(sensor);
                if (sensor.Target is MockPrismTarget prism)
                {
                    var found = MockSite.FindTarget(face1.HorizontalAngle, face1.VerticalAngle, prism.LockWindow);
                    prism.State = found == null ? TargetState.Lost : TargetState.OK;
                    if (found == null)
                    {
                        throw new NoTargetException("No prism in the field of view.");
                    }
                    sensor.Aim(MockSite.DirectionTo(found.North, found.East, found.Height));
                    distance = MockSite.SlopeDistanceTo(found.North, found.East, found.Height);
                }
                else
                {
                    distance = MockSite.Cast(face1.HorizontalAngle, face1.VerticalAngle, out _);
                    if (double.IsNaN(distance))
                    {
                        throw new OperationTimeoutException("No signal came back.");
                    }
                }
            }
            observations.Add(new AngleObservation(sensor.Readings));
            if (withDistance)
            {
                observations.Add(new DistanceObservation(distance));
            }
            observations.Add(MockTilt.Observation);
            return new ObservationContainer(observations);
        }

        public static SphericalAngles Face1(MockTotalStationSensor sensor)
        {
            return new SphericalAngles(sensor.HorizontalAngle, sensor.VerticalAngle);
        }
    }

    internal class MockModelProperty : SensorProperty<string>, ISensorModelProperty { }

    internal class MockSensorProperties : SsiSensorPropertiesBase
    {
        private readonly MockTotalStationSensor _sensor;

        public MockSensorProperties(MockTotalStationSensor sensor)
        {
            _sensor = sensor;
        }

        protected override IEnumerable<ISensorProperty> Properties => new ISensorProperty[]
        {
            new SensorNameProperty { Value = "Brimeto SX10" },
            // A scanning total station: the model number of an SX10.
            new MockModelProperty { Value = "304" },
            new SensorSerialNumberProperty { Value = "3040001" },
            new SensorFirmwareProperty { Value = GetType().Assembly.GetName().Version.ToString() },
            new SensorLicensedProperty { Value = _sensor.IsLicensed },
        };
    }

    /// <summary>The constants of the simulated distance meter's atmospheric correction.</summary>
    internal class MockPpmCorrectionParameter : SsiPpmCorrectionParameterBase
    {
        public override double RefractiveIndex => 281.8;
        public override double CarrierWaveLength => 79.39;
    }

    /// <summary>A lockable prism, of the prism type it was created as.</summary>
    internal class MockPrismTarget : IPrismAdvancedTarget
    {
        public MockPrismTarget(TargetType targetType = TargetType.PrismAdvanced)
        {
            TargetType = targetType;
        }

        public TargetType TargetType { get; }

        public IEnumerable<WorkingMode> ListSupportedWorkingModes() => new[] { WorkingMode.AutolockOff, WorkingMode.AutolockBeamSearch };

        public WorkingMode WorkingMode { get; set; } = WorkingMode.AutolockOff;

        public TargetState State { get; set; } = TargetState.Lost;

        /// <summary>How far (radians) from the line of sight a prism is found: wider while autolock searches.</summary>
        public double LockWindow => WorkingMode == WorkingMode.AutolockBeamSearch ? 0.05 : 0.005;
    }

    internal class MockDirectReflexTarget : IDirectReflexTarget
    {
        public TargetType TargetType => TargetType.DirectReflex;
        public bool IsLaserSupported => true;
        public bool UseLaserPointer { get; set; }
    }

    internal class MockTargets : SsiTargetsBase
    {
        private readonly MockTotalStationSensor _sensor;

        public MockTargets(MockTotalStationSensor sensor)
        {
            _sensor = sensor;
        }

        /// <summary>Besides its own prism, the plain (ID-less) prism types that the program's prism modes name.</summary>
        private static readonly TargetType[] PrismTypes =
        {
            TargetType.PrismAdvanced, TargetType.TargetType_360PrismNikkoOrient, TargetType.TargetType_GPSRover, TargetType.TargetType_GPSRTK,
            TargetType.TargetType_PrismlessReflectiveFoilSticker,
        };

        public override IEnumerable<TargetType> ListSupportedTargetTypes() => PrismTypes.Append(TargetType.DirectReflex);

        public override ITarget GetTarget() => _sensor.Target;

        public override void SetTarget(ITarget target)
        {
            if (target == null || !IsSupported(target.TargetType))
            {
                throw new OperationNotSupportedException("The mock total station does not have this target.");
            }
            _sensor.Target = target;
            OnTargetChanged(target);
        }

        public override ITarget CreateTarget(TargetType targetType)
        {
            if (targetType == TargetType.DirectReflex)
            {
                return new MockDirectReflexTarget();
            }
            if (!PrismTypes.Contains(targetType))
            {
                throw new OperationNotSupportedException($"The mock total station has no {targetType} target.");
            }
            return new MockPrismTarget(targetType);
        }
    }

    internal class MockMeasurement : SsiMeasurementBase
    {
        /// <summary>How long a distance takes to measure.</summary>
        private const int MeasuringTimeMilliseconds = 200;

        private readonly MockTotalStationSensor _sensor;
        private volatile bool _cancel;

        public MockMeasurement(MockTotalStationSensor sensor)
        {
            _sensor = sensor;
        }

        public override IEnumerable<MeasurementType> ListSupportedMeasurementTypes() => new[] { MeasurementType.Angle, MeasurementType.AngleAndDistance, MeasurementType.Distance };

        public override IEnumerable<MeasurementParameterType> ListSupportedMeasurementParameterTypes(MeasurementType measurementType)
            => Array.Empty<MeasurementParameterType>();

        public override IMeasurementParameter CreateMeasurementParameter(MeasurementParameterType measurementParameterType)
        {
            throw new OperationNotSupportedException("The mock total station takes no measurement parameters.");
        }

        public override IObservationContainer Measure(MeasurementSettings measurementSettings)
        {
            if (!IsSupported(measurementSettings.MeasurementType))
            {
                throw new OperationNotSupportedException($"The mock total station cannot measure {measurementSettings.MeasurementType}.");
            }
            // A distance shot comes with the angles it was taken at.
            bool withDistance = measurementSettings.MeasurementType != MeasurementType.Angle;
            _cancel = false;
            SetState(MeasurementState.Measuring);
            try
            {
                for (int waited = 0; withDistance && waited < MeasuringTimeMilliseconds; waited += 20)
                {
                    Thread.Sleep(20);
                    if (_cancel)
                    {
                        throw new OperationCanceledException("The measurement was cancelled.");
                    }
                }
                var observations = MockObserver.Observe(_sensor, withDistance);
                SetState(MeasurementState.Done);
                return observations;
            }
            catch
            {
                SetState(_cancel ? MeasurementState.Canceled : MeasurementState.Done);
                throw;
            }
        }

        public override void CancelMeasure()
        {
            _cancel = true;
        }

        private void SetState(MeasurementState state)
        {
            MeasurementState = state;
            OnMeasurementStateChanged(state);
        }
    }

    /// <summary>Measures continuously, five times a second, while started.</summary>
    internal class MockTracking : ISsiTracking, IDisposable
    {
        private readonly MockTotalStationSensor _sensor;
        private readonly MockStream _stream;

        public MockTracking(MockTotalStationSensor sensor)
        {
            _sensor = sensor;
            _stream = new MockStream(() => NewTrackingObservations?.Invoke(this, new TrackingObservationsEventArgs(MockObserver.Observe(_sensor, true))), 200);
        }

        public event EventHandler<TrackingObservationsEventArgs> NewTrackingObservations;

        public InterfaceType InterfaceType { get; } = new InterfaceType("Tracking");

        public TrackingState TrackingState => _stream.IsRunning ? TrackingState.Tracking : TrackingState.Stopped;

        public IEnumerable<TrackingMode> ListSupportedTrackingModes() => new[] { TrackingMode.None };

        public void StartTracking()
        {
            _sensor.CheckConnected();
            _stream.Start();
        }

        public void StopTracking() => _stream.Stop();

        public void Dispose() => _stream.Dispose();
    }

    internal class MockIdleAngles : SynchronizedSsiIdleAnglesBase, IDisposable
    {
        private readonly MockTotalStationSensor _sensor;

        public MockIdleAngles(MockTotalStationSensor sensor)
        {
            _sensor = sensor;
        }

        protected override SphericalAngles GetIdleAnglesSynchronized() => _sensor.Readings;

        public void Dispose() => StopStreamingIdleAngles();
    }

    /// <summary>Streams the tilt and the direction twice a second while started.</summary>
    internal class MockIdleData : ISsiIdleData, IDisposable
    {
        private readonly MockStream _stream;

        public MockIdleData(MockTotalStationSensor sensor)
        {
            _stream = new MockStream(() => IdleDataChanged?.Invoke(this, new IdleDataChangedEventArgs(
                new ObservationContainer(new List<IObservation> { MockTilt.Observation, new AngleObservation(sensor.Readings) }))), 500);
        }

        public event EventHandler<IdleDataChangedEventArgs> IdleDataChanged;

        public InterfaceType InterfaceType { get; } = new InterfaceType("IdleData");

        public void StartStreamingIdleData() => _stream.Start();

        public void StopStreamingIdleData() => _stream.Stop();

        public void Dispose() => _stream.Dispose();
    }

    /// <summary>Sets the horizontal circle: the offset its readings add to the telescope's direction.</summary>
    internal class MockHorizontalAngleAdjustment : ISsiHorizontalAngleAdjustment
    {
        private readonly MockTotalStationSensor _sensor;

        public MockHorizontalAngleAdjustment(MockTotalStationSensor sensor)
        {
            _sensor = sensor;
        }

        public InterfaceType InterfaceType { get; } = new InterfaceType("HorizontalAngleAdjustment");

        public double GetHorizontalAngleOffset() => _sensor.HorizontalAngleOffset;

        public void SetHorizontalAngleOffset(double offset)
        {
            _sensor.CheckConnected();
            _sensor.HorizontalAngleOffset = offset;
        }
    }

    internal class MockTurnSpeed : ITurnToFeatureSpeed
    {
        public TurnToFeatureType Type => TurnToFeatureType.Speed;
        public double Speed { get; set; } = MockServo.FullSpeed;
    }

    /// <summary>Turns the telescope, at a quarter turn a second unless a slower speed is asked.</summary>
    internal class MockServo : SsiServoBase
    {
        public const double FullSpeed = Math.PI / 2.0;

        private readonly MockTotalStationSensor _sensor;
        private volatile bool _cancel;

        public MockServo(MockTotalStationSensor sensor)
        {
            _sensor = sensor;
        }

        public override IEnumerable<TurnToParameterType> ListSupportedTurnToParameterTypes() => new[] { TurnToParameterType.Angle, TurnToParameterType.Units };

        public override IEnumerable<TurnToFeatureType> ListSupportedTurnToFeatureTypes(TurnToParameterType turnToParameterType) => new[] { TurnToFeatureType.Speed };

        /// <summary>The instrument's units are radians, so both kinds of parameter are angles.</summary>
        public override ITurnToParameter CreateTurnToParameter(TurnToParameterType turnToParameterType)
        {
            return new TurnToParameterAngle(0.0, Math.PI, Math.PI, 2.0 * Math.PI);
        }

        public override ITurnToFeature CreateTurnToFeature(TurnToFeatureType turnToFeatureType) => new MockTurnSpeed();

        public override void TurnTo(ITurnToParameter parameter) => TurnTo(new TurnToSettings(parameter));

        public override void TurnTo(TurnToSettings turnToSettings)
        {
            _sensor.CheckConnected();
            if (!(turnToSettings.Parameter is ITurnToParameterAngle angle) || angle.Angles == null)
            {
                throw new OperationNotSupportedException("The mock total station turns to angles only.");
            }
            double speed = FullSpeed;
            foreach (var feature in turnToSettings.Features)
            {
                if (feature is ITurnToFeatureSpeed asked && asked.Speed > 0.0)
                {
                    speed = Math.Min(FullSpeed, asked.Speed);
                }
            }
            var from = _sensor.Readings;
            double turn = Math.Max(Math.Abs(Math.IEEERemainder(angle.Angles.HorizontalAngle - from.HorizontalAngle, 2.0 * Math.PI)),
                                   Math.Abs(angle.Angles.VerticalAngle - from.VerticalAngle));
            _cancel = false;
            TurnToState = TurnToState.Turning;
            try
            {
                for (int waited = 0; waited < turn / speed * 1000.0; waited += 20)
                {
                    Thread.Sleep(20);
                    if (_cancel)
                    {
                        throw new OperationCanceledException("The turn was cancelled.");
                    }
                }
                _sensor.Point(angle.Angles.HorizontalAngle, angle.Angles.VerticalAngle);
            }
            finally
            {
                TurnToState = TurnToState.Done;
            }
        }

        public override void CancelTurnTo()
        {
            _cancel = true;
        }
    }

    internal class MockFace : SsiFaceBase
    {
        private readonly MockTotalStationSensor _sensor;

        public MockFace(MockTotalStationSensor sensor)
        {
            _sensor = sensor;
        }

        public override IEnumerable<InstrumentFace> ListSupportedInstrumentFaces() => new[] { InstrumentFace.Face1, InstrumentFace.Face2 };

        public override InstrumentFace GetFace() => _sensor.Face;

        public override void ChangeFace()
        {
            _sensor.CheckConnected();
            _sensor.ChangeFace();
        }
    }

    internal class MockSearchWindow : ISearchParameterRelativeAngles
    {
        public SearchParameterType Type => SearchParameterType.RelativeAngles;
        public double HorizontalAngle { get; set; } = 0.2;
        public double VerticalAngle { get; set; } = 0.1;
    }

    /// <summary>
    /// Searches a window around the line of sight for a prism and turns and locks onto the nearest one;
    /// with none in the window the prism target's lock is lost.
    /// </summary>
    internal class MockSearch : ISsiSearch
    {
        private readonly MockTotalStationSensor _sensor;

        public MockSearch(MockTotalStationSensor sensor)
        {
            _sensor = sensor;
        }

        public InterfaceType InterfaceType { get; } = new InterfaceType("Search");

        public SearchState SearchState { get; private set; } = SearchState.Empty;

        public ISearchParameter CreateParameter(SearchParameterType parameterType) => new MockSearchWindow();

        /// <summary>The search is under way as soon as it is begun, before its thread runs, so its old lock is not read as found.</summary>
        public IAsyncResult BeginSearch(ISearchParameter parameter, AsyncCallback callback, object state = null)
        {
            SearchState = SearchState.Searching;
            return SsiAsync.Begin(() => Search(parameter), callback, state);
        }

        public void Search(ISearchParameter parameter)
        {
            _sensor.CheckConnected();
            var window = parameter as ISearchParameterRelativeAngles ?? new MockSearchWindow();
            var face1 = MockObserver.Face1(_sensor);
            SearchState = SearchState.Searching;
            try
            {
                MockTarget best = null;
                double bestOffset = double.MaxValue;
                foreach (var target in MockSite.Targets)
                {
                    var direction = MockSite.DirectionTo(target.North, target.East, target.Height);
                    double dh = Math.Abs(Math.IEEERemainder(direction.HorizontalAngle - face1.HorizontalAngle, 2.0 * Math.PI));
                    double dv = Math.Abs(direction.VerticalAngle - face1.VerticalAngle);
                    if (dh <= window.HorizontalAngle / 2.0 && dv <= window.VerticalAngle / 2.0 && dh + dv < bestOffset)
                    {
                        best = target;
                        bestOffset = dh + dv;
                    }
                }
                if (_sensor.Target is MockPrismTarget prism)
                {
                    prism.State = best == null ? TargetState.Lost : TargetState.OK;
                }
                if (best == null)
                {
                    throw new NoTargetException("No prism in the search window.");
                }
                _sensor.Aim(MockSite.DirectionTo(best.North, best.East, best.Height));
            }
            finally
            {
                SearchState = SearchState.Empty;
            }
        }

        public void CancelSearch()
        {
        }
    }

    /// <summary>The simulated instrument stands a little off level (MockSite): its compensator reads that small tilt.</summary>
    internal class MockTilt : SsiTiltBase, IDisposable
    {
        private readonly MockStream _stream;

        public MockTilt()
        {
            _stream = new MockStream(() => OnTiltChanged(new TiltChangedEventArgs(GetTilt())), 500);
        }

        public static TiltObservation Observation => new TiltObservation(MockSite.TiltTrunnion, MockSite.TiltSighting, TiltState.Okay);

        public override IEnumerable<TiltState> ListSupportedTiltStates() => new[] { TiltState.Okay, TiltState.OutOfRange };

        public override LevelTilt GetTilt() => new LevelTilt(Observation.State, Observation.Sighting, Observation.Trunnion);

        public override void StartStreamingTiltValues()
        {
            _stream.Start();
            StreamingState = StreamingState.Active;
            OnStreamingStateChanged(StreamingState);
            OnTiltStateChanged(new TiltStateChangedEventArgs(GetTilt().State));
        }

        public override void StopStreamingTiltValues()
        {
            _stream.Stop();
            StreamingState = StreamingState.Inactive;
            OnStreamingStateChanged(StreamingState);
        }

        public void Dispose() => _stream.Dispose();
    }

    internal class MockTiltCompensator : SsiTiltCompensatorBase
    {
        private bool _enabled = true;

        public override bool IsCompensatorEnabled => _enabled;
        public override void EnableCompensator() => _enabled = true;
        public override void DisableCompensator() => _enabled = false;
    }

    /// <summary>The internal battery; a change of its level is announced once a minute.</summary>
    internal class MockPower : SsiPowerBase, IDisposable
    {
        private readonly MockTotalStationSensor _sensor;
        private readonly MockStream _stream;
        private int _lastLevel;

        public MockPower(MockTotalStationSensor sensor)
        {
            _sensor = sensor;
            _lastLevel = sensor.BatteryLevel;
            _stream = new MockStream(() =>
            {
                int level = _sensor.BatteryLevel;
                if (level != _lastLevel)
                {
                    _lastLevel = level;
                    OnPowerSourceChanged(new PowerSourceChangedEventArgs(CurrentPowerSource));
                }
            }, 60000);
            _stream.Start();
        }

        public override IPowerSource CurrentPowerSource => new InternalBattery(_sensor.BatteryLevel);

        public void Dispose() => _stream.Dispose();
    }
}
