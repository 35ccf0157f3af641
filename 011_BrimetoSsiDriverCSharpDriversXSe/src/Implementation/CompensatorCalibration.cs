/*
 * Runs the compensator calibration as a single runner step that performs a tilt calibration and
 * then a field calibration, each as an instrument task that is waited on until it finishes.
 * Cancelling sets a flag and asks the instrument to cancel whichever task id is current. After
 * each phase the code first raises any error the instrument reports, then raises cancellation if
 * the flag is set. RunCalibrationBlocking marks the calibration base as running this type while
 * the runner executes, and clears that mark in a finally block. No parameter types or requirement
 * types are offered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Ssi.DriverCommon;
using Brimeto.Ssi.DriverCommon.Interfaces.Calibration;
using Brimeto.Ssi.Interfaces;
using Brimeto.Ssi.Interfaces.Calibration;
using Brimeto.Ssi.Interfaces.TotalStation.Calibration;

// ReSharper disable once CheckNamespace
namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Implementation
{
    internal class CompensatorCalibration : Interfaces.TotalStation.Calibration.CompensatorCalibration
    {
        private readonly XSeriesSensorImpl _sensor;
        private readonly SsiCalibrationBase _calibrationBase;
        private readonly CalibrationRunner _runner;
        /// <summary>
        /// Written when each phase starts its task, and read by CancelAction so that the cancel
        /// targets the phase in progress.
        /// </summary>
        private int _currentTaskId;

        /// <summary>
        /// Set by CancelAction and checked after each phase.
        /// </summary>
        private bool _canceled;

        /// <summary>
        /// The whole calibration, tilt and field part, is one step of the runner.
        /// </summary>
        public CompensatorCalibration(XSeriesSensorImpl sensor, SsiCalibrationBase calibrationBase)
        {
            _sensor = sensor;
            _calibrationBase = calibrationBase;
            _runner = new CalibrationRunner(new CalibrationStep("Compensator calibration", DoCalibration, CancelAction));
        }

        private void CancelAction()
        {
            _canceled = true;
            // Called with the current id whether the running phase is tilt or field.
            _sensor.Instrument.CancelTiltCalibration(_currentTaskId);
        }

        private void DoCalibration(IEnumerable<ICalibrationParameter> calibrationParameters)
        {
            // Cleared on every run, so a cancel left over from an earlier run cannot abort this
            // one.
            _canceled = false;
            SsiException ssiException;

            try
            {
                var tasdkInfo = _sensor.Instrument.CalibrateTilt();
                _currentTaskId = tasdkInfo.Id;
                _sensor.WaitForTask(tasdkInfo.Id);
            }
            catch (Exception e)
            {
                // A failure while starting or waiting for the tilt task is handed to the sensor's
                // logging helper with a tilt-specific message.
                _sensor.LogAndThrowException(Logger.GetMethodName(),e,"Failed to run tilt calibration.");
            }

            // The instrument's last error is requested after the wait, so an error reported for
            // the tilt phase is raised with the tilt message.
            ssiException = _sensor.Instrument.RequestLastErrorExceptionAndDelete();
            if (ssiException != null)
            {
                _sensor.LogAndThrowException(Logger.GetMethodName(), ssiException, "Failed to run tilt calibration.");
            }

            // The error check comes before the cancel check, so an instrument error takes
            // precedence over reporting a cancellation.
            if (_canceled)
            {
                throw new OperationCanceledException("Calibration has be canceled");
            }

            // The field phase is reached only after the tilt phase has passed both the error check
            // and the cancel check.
            try
            {
                var tasdkInfo = _sensor.Instrument.FieldCalibration();
                _currentTaskId = tasdkInfo.Id;
                _sensor.WaitForTask(tasdkInfo.Id);
            }
            catch (Exception e)
            {
                _sensor.LogAndThrowException(Logger.GetMethodName(),e,"Failed to run field calibration.");
            }
            // The same error check and cancel check follow the field phase, with field-specific
            // messages.
            ssiException = _sensor.Instrument.RequestLastErrorExceptionAndDelete();
            if (ssiException != null)
            {
                _sensor.LogAndThrowException(Logger.GetMethodName(), ssiException, "Failed to run field calibration.");
            }

            if (_canceled)
            {
                throw new OperationCanceledException("Calibration has be canceled");
            }
        }

        #region ICalibration

        public override IEnumerable<CalibrationParameterType> ListSupportedParameterTypes()
        {
            // Yields nothing, which matches CreateParameter rejecting every type.
            yield break;
        }

        public override IEnumerable<CalibrationRequirementType> ListSupportedCalibrationRequirementTypes()
        {
            yield break;
        }

        public override ICalibrationRequirement GetCalibrationRequirement(CalibrationRequirementType type)
        {
            throw new NotSupportedException("Calibration Requirement type is not supported");
        }

        public override ICalibrationRequirement GetCalibrationRequirement(CalibrationRequirementType type,
            IEnumerable<ICalibrationParameter> parameters)
        {
            // The parameters are ignored, and the call ends in the NotSupportedException of the
            // single-argument overload.
            return GetCalibrationRequirement(type);

        }

        public override ICalibrationParameter CreateParameter(CalibrationParameterType type)
        {
            throw new NotSupportedException("Calibration parameter type is not supported");
        }

        public override void RunCalibrationBlocking(IEnumerable<ICalibrationParameter> parameters)
        {
            // The connection is checked before the active calibration type is set, so a failed
            // check leaves the base untouched.
            _sensor.CheckConnection();


            _calibrationBase.ActiveCalibrationType = Type;
            try
            {
                var state = _runner.RunSteps(parameters.ToArray());

                // A canceled runner state reaches the caller as an OperationCanceledException.
                if (state == CalibrationState.Canceled)
                {
                    throw new OperationCanceledException("Operation has been canceled.");
                }
            }
            finally
            {
                // Runs on success, cancellation and failure alike, so the base never stays marked
                // as running this calibration.
                _calibrationBase.ActiveCalibrationType = CalibrationType.None;
            }
        }

        public override void EndRunCalibration(IAsyncResult asyncResult)
        {
            AsyncHelper.EndMethod(asyncResult);
        }

        public override IEnumerable<ICalibrationStep> Steps => _runner.Steps;

        #endregion

    }
}
