/*
 * Runs the instrument's system diagnostic as a single-step calibration and saves the raw
 * diagnostic text to a file. RunCalibrationBlocking marks the calibration type active and passes
 * the parameters to a CalibrationRunner whose one step is DoCalibration. It resets the active type
 * afterwards, even on failure. DoCalibration and CancelAction share the task id and the cancel
 * flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Brimeto.Ssi.DriverCommon;
using Brimeto.Ssi.DriverCommon.Interfaces.Calibration;
using Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data;
using Brimeto.Ssi.Interfaces.Calibration;
using Brimeto.Ssi.Interfaces.TotalStation.Calibration;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Implementation
{
    internal class SystemDiagnosticReport : Interfaces.TotalStation.Calibration.SystemDiagnosticReport
    {
        private readonly XSeriesSensorImpl _sensor;
        private readonly SsiCalibrationBase _calibrationBase;
        private readonly CalibrationRunner _runner;

        private int _currentTaskId;
        /// <summary>
        /// Set by CancelAction and cleared at the start of each run; it is read only after the task
        /// and the error check finish.
        /// </summary>
        private bool _canceled;

        public SystemDiagnosticReport(XSeriesSensorImpl sensor, SsiCalibrationBase calibrationBase)
        {
            _sensor = sensor;
            _calibrationBase = calibrationBase;
            _runner = new CalibrationRunner(new CalibrationStep("System diagnostic report", DoCalibration, CancelAction));
        }

        private void CancelAction()
        {
            _canceled = true;
            // Cancellation goes through the instrument's CancelTiltCalibration call, using the id
            // that DoCalibration stored.
            _sensor.Instrument.CancelTiltCalibration(_currentTaskId);
        }

        private void DoCalibration(IEnumerable<ICalibrationParameter> calibrationParameters)
        {
            string reportPath = "";
            // Only the first report-path parameter is used; without one, reportPath stays empty,
            // File.WriteAllText throws ArgumentException, and the catch below reports it.
            var parameter = calibrationParameters.OfType<ICalibrationParameterReportFilePath>().FirstOrDefault();
            if (parameter != null)
            {
                reportPath = parameter.ReportFilePath;
            }

            // Cleared before the task starts, so a cancel from an earlier run does not fail this
            // one.
            _canceled = false;
            try
            {
                var scanRequest = _sensor.Instrument.RunDiagnostic();
                _currentTaskId = scanRequest.Id;
                // Waits on the task by id before the diagnostic text is fetched and written.
                _sensor.WaitForTask(scanRequest.Id);
                var rawDiagnostic = _sensor.Instrument.GetDiagnostic();
                File.WriteAllText(reportPath, rawDiagnostic);
            }
            catch (Exception ex)
            {
                // A failure in starting, waiting, fetching or writing goes to the sensor's
                // LogAndThrowException with a fixed message.
                _sensor.LogAndThrowException(Logger.GetMethodName("DoCalibration"), ex,
                    "Failed to run system calibration report.");
            }

            // The instrument's stored last error is requested after the attempt, and a non-null
            // one is reported the same way as the caught exception.
            var error = _sensor.Instrument.RequestLastErrorExceptionAndDelete();
            if (error != null)
            {
                _sensor.LogAndThrowException(Logger.GetMethodName("DoCalibration"), error,
                    "Failed to run system calibration report.");
            }

            // Cancellation is checked last, after any error, and is raised as
            // OperationCanceledException.
            if (_canceled)
            {
                throw new OperationCanceledException("Calibration has be canceled");
            }
        }

        public override IEnumerable<Interfaces.Calibration.CalibrationParameterType> ListSupportedParameterTypes()
        {
            yield return CalibrationParameterType.ReportFilePath;
        }

        public override IEnumerable<CalibrationRequirementType> ListSupportedCalibrationRequirementTypes()
        {
            return Enumerable.Empty<CalibrationRequirementType>();
        }

        public override ICalibrationRequirement GetCalibrationRequirement(CalibrationRequirementType type)
        {
            throw new NotSupportedException("Calibration Requirement type is not supported");
        }

        public override ICalibrationRequirement GetCalibrationRequirement(CalibrationRequirementType type, IEnumerable<ICalibrationParameter> parameters)
        {
            // The parameters are ignored, and this throws through the single-argument overload.
            return GetCalibrationRequirement(type);
        }

        public override ICalibrationParameter CreateParameter(Interfaces.Calibration.CalibrationParameterType type)
        {
            if (type == CalibrationParameterType.ReportFilePath)
            {
                // Default path for a newly created parameter; each doubled escape in the literal
                // gives two backslash characters per separator.
                return new CalibrationParameterReportFilePath("C:\\\\temp\\\\SSILogs\\\\Report.json");
            }
            
            throw new NotSupportedException("Calibration parameter type is not supported");
        }

        public override void RunCalibrationBlocking(IEnumerable<ICalibrationParameter> parameters)
        {
            _sensor.CheckConnection();
            // The active type is set before the run and reset in finally, so it returns to None on
            // success, failure or cancel.
            _calibrationBase.ActiveCalibrationType = Type;
            try
            {
                // A Canceled state from the runner becomes OperationCanceledException; any other
                // state returns without error.
                var state = _runner.RunSteps(parameters.ToArray());
                if (state == CalibrationState.Canceled)
                {
                    throw new OperationCanceledException("Operation has been canceled.");
                }
            }
            finally
            {
                _calibrationBase.ActiveCalibrationType = Interfaces.Calibration.CalibrationType.None;
            }
        }

        public override void EndRunCalibration(IAsyncResult asyncResult)
        {
            AsyncHelper.EndMethod(asyncResult);
        }

        public override IEnumerable<ICalibrationStep> Steps
        {
            get { return _runner.Steps; }
        }
    }
}
