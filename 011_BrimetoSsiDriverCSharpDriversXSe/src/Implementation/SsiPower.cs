using Brimeto.Ssi.DriverCommon.Interfaces.Power;
using Brimeto.Ssi.Interfaces.Power;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Implementation;

/// <summary>
/// The instrument runs on its internal battery; the level is the one of the last polled status.
/// </summary>
internal class SsiPower : SsiPowerBase
{
    private readonly XSeriesSensorImpl _sensor;
    /// <summary>
    /// Starts below any real level, so the first poll always reports the battery.
    /// </summary>
    private int _lastLevel = -1;

    public SsiPower(XSeriesSensorImpl sensor)
    {
        _sensor = sensor;
    }

    public override IPowerSource CurrentPowerSource
    {
        get
        {
            _sensor.CheckConnection();
            return new InternalBattery(_sensor.Instrument.GetBatteryLevel());
        }
    }

    /// <summary>
    /// Called on every poll; the change event is raised only when the level differs from the last
    /// one reported.
    /// </summary>
    public void FireTSBatteryEvent(int level)
    {
        if (level == _lastLevel)
        {
            return;
        }

        _lastLevel = level;
        OnPowerSourceChanged(new PowerSourceChangedEventArgs(new InternalBattery(level)));
    }
}
