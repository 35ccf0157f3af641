using System;
using System.Collections.Generic;
using System.Linq;

using Brimeto.Ssi.DriverCommon;
using Brimeto.Ssi.DriverCommon.Interfaces.Servo;
using Brimeto.Ssi.Interfaces.Servo;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Implementation
{
    /// <summary>
    /// Servo driver that turns the instrument to a horizontal and vertical angle. Only the angle
    /// parameter type is supported, and there are no turn-to features.
    /// </summary>
    internal class SsiServo : SsiServoBase
    {
        private readonly XSeriesSensorImpl _sensor;

        /// <summary>
        /// Used to cancel the TurnTo.
        /// </summary>
        private bool _cancelRequest;

        #region creators

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="sensor"></param>
        public SsiServo(XSeriesSensorImpl sensor)
        {
            _sensor = sensor;
        }


        /// <summary>
        /// Create a Turn to feature.
        /// </summary>
        /// <param name="turnToFeatureType">The type of the turn to feature to create.</param>
        /// <returns>The ITurnToFeature instance.</returns>
        /// <exception cref="ArgumentException">Thrown if the type specified is not supported.</exception>
        public override ITurnToFeature CreateTurnToFeature(TurnToFeatureType turnToFeatureType)
        {
            throw new ArgumentException("Turn to feature type is not supported.", "turnToFeatureType");
        }

        #endregion creators

        #region functions

        // <summary>
        // Perform a turn to operation.
        // </summary>
        // <param name="parameter">The parameter for the turn to operation.</param>
        // <exception cref="ArgumentNullException">Thrown if the parameter is null.</exception>
        // <exception cref="ArgumentException">Thrown if the parameter type is not supported.</exception>
        // <exception cref="SensorBusyException">Thrown if the XSeries Total Station is busy doing some other operation.</exception>
        // <exception cref="SensorException">Thrown if the operation cannot be carried out.</exception>
        public override void TurnTo(ITurnToParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }
            // This path has the same validation and cancel handling as the settings overload,
            // because it only wraps the parameter.
            TurnTo(new TurnToSettings(parameter));
        }

        // <summary>
        // Perform a turn to operation.
        // </summary>
        // <param name="turnToSettings">The turn to settings.</param>
        // <exception cref="System.ArgumentNullException">Thrown if the turnToSettings is null.</exception>
        // <exception cref="System.ArgumentException">Thrown if the turnToSettings contains unsupported Parameter.</exception>
        // <exception cref="Brimeto.Ssi.Interfaces.Sensor.SensorBusyException">Thrown if the XSeries Total Station is busy doing some other operation.</exception>
        // <exception cref="Brimeto.Ssi.Interfaces.TotalStation.Observations.MeasurementException">Thrown if the measurement fails.</exception>
        public override void TurnTo(TurnToSettings turnToSettings)
        {
            //reset the cancel request flag
            _cancelRequest = false;

            if (turnToSettings == null)
            {
                throw new ArgumentNullException("turnToSettings");
            }

            // Any parameter that is not an angle parameter, including a null Parameter, is
            // rejected before the busy mark is taken.
            ITurnToParameterAngle angleParameter = (turnToSettings.Parameter as ITurnToParameterAngle);

            if (angleParameter == null)
            {
                throw new ArgumentException("Unsupported ITurnToParameter.", "turnToSettings");
            }

            _sensor.CheckConnection();
            // Everything after the busy mark is inside try/finally, so the instrument is always
            // released and TurnToState always ends as Done, even when the turn is canceled.
            _sensor.CheckSensorBusy(true);

            try
            {
                // This catches a CancelTurnTo made between the flag reset and this point. An
                // earlier cancel is wiped out by the reset at the top of the method.
                if (_cancelRequest)
                {
                    throw new OperationCanceledException("Operation has been canceled.");
                }

                TurnToState = TurnToState.Turning;
                _sensor.Instrument.TurnTo(angleParameter.Angles.HorizontalAngle, angleParameter.Angles.VerticalAngle);
            }
            finally
            {
                TurnToState = TurnToState.Done;
                _sensor.ReleaseInstrumentBusy();
            }
        }

        /// <summary>
        /// Cancel any turn to that is currently pending.
        /// </summary>
        public override void CancelTurnTo()
        {
            _sensor.CheckConnection();

            //just set the cancel request flag
            _cancelRequest = true;
        }

        #endregion functions

        /// <summary>
        /// ListSupportedTurnToParameterTypes
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<TurnToParameterType> ListSupportedTurnToParameterTypes()
        {
            yield return TurnToParameterType.Angle;
        }

        /// <summary>
        /// ListSupportedTurnToFeatureTypes
        /// </summary>
        /// <param name="turnToParameterType"></param>
        /// <returns></returns>
        public override IEnumerable<TurnToFeatureType> ListSupportedTurnToFeatureTypes(TurnToParameterType turnToParameterType)
        {
            return Enumerable.Empty<TurnToFeatureType>();
        }

        // <summary>
        // Create a Turn to parameter.
        // </summary>
        // <param name="turnToParameterType">The type of the turn to parameter to create.</param>
        // <returns>The ITurnToParameter instance.</returns>
        // <exception cref="ArgumentException">Thrown if the type specified is not supported.</exception>
        public override ITurnToParameter CreateTurnToParameter(TurnToParameterType turnToParameterType)
        {
            if (turnToParameterType != TurnToParameterType.Angle)
            {
                throw new ArgumentException("Unsupported turn to parameter.", "turnToParameterType");
            }

            // The default parameter is built with the fixed values 0, pi, pi and 2 pi, in radians.
            return new TurnToParameterAngle(0, Math.PI, Math.PI, 2 * Math.PI);
        }
    }
}
