namespace Brimeto.Ssi.Driver.DalroRio.Windows;

using DriverInfo;
using Brimeto.Ssi;
using Brimeto.Ssi.DriverProxy.TotalStation.Windows.Bridge;

/// <summary>
/// Defines properties and methods of a Brimeto X-Series driver.
/// </summary>
[SensorDriver(typeof(DriverInformation))]
public class XSeriesDriver : ProxyTotalStationDriver
{
    /// <summary>
    /// Initializes a new instance of the <see cref="XSeriesDriver"/> class.
    /// </summary>
    private XSeriesDriver(IApplicationLicense applicationLicense) : base(applicationLicense, "Brimeto.Ssi.Driver.DalroRio")
    {
    }
}
