/*
 * Reads the instrument's idle angles inside the synchronized base call, after a connection check.
 */
using Brimeto.Ssi.DriverCommon.Interfaces.TotalStation;
using Brimeto.Ssi.DriverCommon;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Implementation;

internal class SsiIdleAngles : SynchronizedSsiIdleAnglesBase
{
    private readonly XSeriesSensorImpl _sensor;

    public SsiIdleAngles(XSeriesSensorImpl sensor)
    {
        _sensor = sensor;
    }

    protected override SphericalAngles GetIdleAnglesSynchronized()
    {
        _sensor.CheckConnection();
        var angle = _sensor.Instrument.RequestIdleAngles();
        // An empty result counts as a failed read and goes to LogAndThrowException instead of
        // being returned.
        if (angle.IsEmpty)
        {
            _sensor.LogAndThrowException(Logger.GetMethodName("GetIdleAnglesSynchronized"), new SensorException("Failed to read idle angles."));
        }

        return angle;
    }
}
