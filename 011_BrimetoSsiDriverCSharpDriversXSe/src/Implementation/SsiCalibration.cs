/*
 * Builds two calibration containers, a compensator calibration and a system diagnostic report, in
 * the constructor from the same sensor with this object as owner.
 */
using System.Collections.Generic;
using Brimeto.Ssi.DriverCommon.Interfaces.Calibration;
using Brimeto.Ssi.Interfaces.Calibration;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Implementation;

internal class SsiCalibration : SsiCalibrationBase
{
    readonly CompensatorCalibration _compensatorCalibration;        
    readonly SystemDiagnosticReport _systemCalibrationReport;
    public SsiCalibration(XSeriesSensorImpl sensor)
    {
        _compensatorCalibration = new CompensatorCalibration(sensor, this);
        _systemCalibrationReport = new SystemDiagnosticReport(sensor, this);
    }

    /// <summary>
    /// Yields the compensator calibration first, then the report, on every enumeration without
    /// creating new instances.
    /// </summary>
    protected override IEnumerable<CalibrationContainer> Calibrations
    {
        get
        {
            yield return _compensatorCalibration;
            yield return _systemCalibrationReport;
        }
    }
}
