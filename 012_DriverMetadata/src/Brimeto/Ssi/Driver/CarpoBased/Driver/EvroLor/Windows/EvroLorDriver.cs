/*
 * A total-station driver that takes its behaviour from the proxy base class and adds only metadata
 * and a fixed name string.
 */
using Brimeto.Ssi;
using Brimeto.Ssi.DriverProxy.TotalStation.Windows.Bridge;

namespace Brimeto.Ssi.Driver.CarpoBased.Driver.EvroLor.Windows
{
    /// <summary>
    /// Links this driver to DriverInformation, which supplies its identifier, display name, version
    /// and license name.
    /// </summary>
    [SensorDriver(typeof(DriverMetadata.DriverInformation))]
    public class EvroLorDriver : ProxyTotalStationDriver
    {
        /// <summary>
        /// Private; passes the application license and the fixed name string unchanged to the base
        /// constructor.
        /// </summary>
        private EvroLorDriver(IApplicationLicense appLicense) :
            base(appLicense, "Brimeto.Ssi.Driver.CarpoBased.Driver.EvroLor")
        {
        }
    }
}
