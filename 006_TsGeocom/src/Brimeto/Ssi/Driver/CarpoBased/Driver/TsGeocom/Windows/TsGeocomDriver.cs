using Brimeto.Ssi;
using Brimeto.Ssi.DriverProxy.TotalStation.Windows.Bridge;
using TsGeocom.ProxyInfo;

namespace Brimeto.Ssi.Driver.CarpoBased.Driver.TsGeocom.Windows
{
    /// <summary>
    /// The attribute ties this driver to its metadata class; DriverInformation must keep a
    /// parameterless constructor and implement IDriverInformation.
    /// </summary>
    [SensorDriver(typeof(DriverInformation))]
    public class TsGeocomDriver : ProxyTotalStationDriver
    {
        //constructor
        //declared as private to prevent outside creation, the constructor
        //is called using reflection only
        private TsGeocomDriver(IApplicationLicense licenseService) : base(licenseService, "Brimeto.Ssi.Driver.CarpoBased.Driver.TsGeocom")
        {
        }
    }
}
