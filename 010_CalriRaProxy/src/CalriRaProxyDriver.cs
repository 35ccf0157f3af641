using Brimeto.Ssi;
using Brimeto.Ssi.DriverProxy.TotalStation.Windows.Bridge;

namespace CalriRa.Proxy
{
    /// <summary>
    /// Driver for interfacing with Brimeto monitoring and tracking targets
    /// </summary>
  [SensorDriver(typeof(CalriRaDriverInformation))]
  class CalriRaProxyDriver : ProxyTotalStationDriver 
  {
    /// <summary>
    /// Private constructor; the base bridge receives the licence and this driver name string, and
    /// does all device work.
    /// </summary>
    private CalriRaProxyDriver(IApplicationLicense license)
      : base(license, "Brimeto.Ssi.Driver.CalriRa") { }
  }
}
