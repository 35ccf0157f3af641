/*
 * Reports whether the instrument's compensator is on, without a connection check; enabling and
 * disabling are refused.
 */
using Brimeto.Ssi.DriverCommon.Interfaces.Tilt;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Implementation;

internal class SsiTiltCompensator : SsiTiltCompensatorBase
{
    private readonly XSeriesSensorImpl _sensor;

    public SsiTiltCompensator(XSeriesSensorImpl sensor)
    {
        _sensor = sensor;
    }

    public override bool IsCompensatorEnabled => _sensor.Instrument.GetCompensator();

    public override void EnableCompensator()
    {
        _sensor.CheckConnection();
        // Any exception from the connection check is raised before the
        // OperationNotSupportedException.
        throw new OperationNotSupportedException("The the of the compensator can only changed by doing a calibration or moving the instrument.");
    }

    public override void DisableCompensator()
    {
        _sensor.CheckConnection();
        throw new OperationNotSupportedException("The the of the compensator can only changed by doing a calibration or moving the instrument.");
    }
}
