using System;
using System.Collections.Generic;

using Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data;

using Brimeto.Ssi.DriverCommon.Interfaces.TotalStation.Observations;
using Brimeto.Ssi.Interfaces.TotalStation.Observations;
using Brimeto.Ssi.Interfaces.TotalStation.Targets;
using Brimeto.Ssi.Interfaces.Tilt;
using Brimeto.Ssi.DriverCommon;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Implementation
{
    /// <summary>
    /// Measurement driver for the XSeries total station. It supports angle-only and
    /// angle-and-distance readings and takes no measurement parameters.
    /// </summary>
    internal class SsiMeasurement : SsiMeasurementBase
    {
        private readonly XSeriesSensorImpl _sensor;

        public SsiMeasurement(XSeriesSensorImpl sensor)
        {
            _sensor = sensor;
        }

        /// <summary>
        /// List the <see cref="MeasurementType"/> supported.
        /// </summary>
        /// <returns>The supported <see cref="MeasurementType"/> list.</returns>
        public override IEnumerable<MeasurementType> ListSupportedMeasurementTypes()
        {
            yield return MeasurementType.Angle;
            yield return MeasurementType.AngleAndDistance;
        }

        // <summary>
        // See base class for description
        // </summary>
        // <param name="measurementType"></param>
        // <returns></returns>
        public override IEnumerable<MeasurementParameterType> ListSupportedMeasurementParameterTypes(MeasurementType measurementType)
        {
            yield break;
        }

        /// <summary>
        /// Create a measurement parameter.
        /// <para>There are no supported MeasurementParameters</para>
        /// </summary>
        /// <param name="measurementParameterType">The type of the measurement parameter to create.</param>
        /// <returns>The created measurement parameter.</returns>
        /// <exception cref="System.ArgumentException">Thrown if the type specified is not supported.</exception>
        public override IMeasurementParameter CreateMeasurementParameter(MeasurementParameterType measurementParameterType)
        {
            throw new ArgumentException("Unsupported measurement parameter type.", "measurementParameterType");
        }

        /// <summary>
        /// Measure angles or angles and distance.
        /// </summary>
        /// <param name="measurementSettings">The container of measurement settings.</param>
        /// <returns>The observation container.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if the measurementSettings is null.</exception>
        /// <exception cref="System.ArgumentException">Thrown if the measurement type specified in measurementSettings is not supported.</exception>
        /// <exception cref="Brimeto.Ssi.Interfaces.Sensor.SensorBusyException">Thrown if the XSeries Total Station is busy doing some other operation.</exception>
        /// <exception cref="Brimeto.Ssi.Interfaces.TotalStation.Observations.MeasurementException">Thrown if the measurement fails.</exception>
        public override IObservationContainer Measure(MeasurementSettings measurementSettings)
        {
            if (measurementSettings == null)
            {
                throw new ArgumentNullException("measurementSettings");
            }

            if (!IsSupported(measurementSettings.MeasurementType))
            {
                throw new ArgumentException("Unknown measurement type found.", "measurementSettings");
            }
            _sensor.CheckConnection();
            // The busy check comes after the connection check, so a disconnected instrument fails
            // before it is marked busy. The finally block below releases the busy mark on every
            // exit from the try, including exceptions.
            _sensor.CheckSensorBusy(true);

            try
            {
                //start with measure state = measuring
                MeasurementState = MeasurementState.Measuring;

                //create a list to hold all observations
                List<IObservation> observationList = new List<IObservation>();

                // The current idle angles are read first. In angle-only mode they are the whole
                // result, and in distance mode they give the direction passed to the instrument.
                SphericalAngles angles = _sensor.Instrument.RequestIdleAngles();

                if (angles.IsEmpty)
                {
                    // This call is expected to throw. If it returned, an empty angle pair would
                    // flow on into the observations.
                    _sensor.LogAndThrowException(Logger.GetMethodName(), new SensorException("Failed to read idle angles."));
                }

                if (measurementSettings.MeasurementType == MeasurementType.Angle)
                {
                    observationList.Add(new AngleObservation(angles));
                }
                else
                {
                    //MeasurementType.AngleAndDistance
                    var status = _sensor.Instrument.Measure(angles.HorizontalAngle, angles.VerticalAngle, out MeasurementInfo result);
                    // The order of the case labels does not matter in C#, so default still covers
                    // only codes other than 0, 3, 1001 and 1002.
                    switch (status)
                    {
                        case 3: throw new OperationCanceledException("Measure angle and distance was canceled.");
                        case 1001: throw new SensorException("Measure angle and distance failed.");
                        case 1002: throw new OperationTimeoutException("A timeout occurred while measuring angle and distance.");
                        default: throw new SensorException($"Error: {status} occurs.");
                        case 0:
                            // A zero status with no result is checked against the instrument's
                            // stored error. That error is taken and deleted so it is not reported
                            // again on the next call.
                            if (result == null)
                            {
                                var exception = _sensor.Instrument.RequestLastErrorExceptionAndDelete();
                                if (exception != null)
                                {
                                    throw exception;
                                }

                                throw new SensorException("Failed to measure angles and distance.");
                            }

                            // A distance that is NaN, zero, negative or no larger than
                            // double.Epsilon counts as no target. Angles are not returned on their
                            // own in that case.
                            if (double.IsNaN(result.Distance) || result.Distance <= double.Epsilon)
                            {
                                throw new NoTargetException("No distance could be retrieved");
                            }

                            // The angles from the result are stored instead of the idle angles, so
                            // the observation matches the direction at the moment of the distance
                            // reading.
                            observationList.Add(new AngleObservation(result.HA, result.VA));
                            observationList.Add(new DistanceObservation(result.Distance));

                            //if leveling data available
                            if (result.Leveling != null && result.Leveling.LevelingStatus != LevelingStatus.none)
                            {
                                TiltState state = _sensor.Instrument.MapLevelState(result.Leveling);
                                observationList.Add(new TiltObservation(result.Leveling.Trunnion, result.Leveling.Sighting, state));
                                // A tilt status other than none or ok still returns its
                                // observations, but inside InvalidMeasurementException. The caller
                                // can read the angle, distance and tilt that were taken.
                                if (result.Leveling.LevelingStatus != LevelingStatus.ok)
                                {
                                    throw new InvalidMeasurementException(new ObservationContainer(observationList), true, false, false, false);
                                }
                            }
                            break;
                    }
                }
                return new ObservationContainer(observationList);
            }
            catch (Exception ex)
            {
                // Every exception, including cancel and timeout, goes through the sensor's
                // log-and-throw helper before the finally block runs.
                _sensor.LogAndThrowException(Logger.GetMethodName(), ex);
            }
            finally
            {
                MeasurementState = MeasurementState.Done;
                _sensor.ReleaseInstrumentBusy();
            }
            // This is reached only if LogAndThrowException returns without throwing. An empty
            // container is given back in that case.
            return new ObservationContainer(new List<IObservation>());
        }

        /// <summary>
        /// Cancel any measurement operation that is currently pending.
        /// </summary>
        public override void CancelMeasure()
        {
            _sensor.CheckConnection();
            // Cancel acts only while a measure is in progress. The state is set before the
            // instrument is told, so a Measure that is still running sees Canceled before its
            // finally sets Done.
            if (MeasurementState == MeasurementState.Measuring)
            {
                MeasurementState = MeasurementState.Canceled;
                _sensor.Instrument.CancelMeasurement();
            }
        }
    }
}
