/*
 * Declares the RSeries GNSS proxy driver on top of ProxyGnssDriver, with RSeriesDriverInformation
 * attached as its identity.
 */
using Brimeto.Ssi.DriverCommon.Interfaces.Gnss;
using Brimeto.Ssi.DriverCommon;
using Brimeto.Ssi;
using Brimeto.Ssi.DriverProxy.Gnss;
using Brimeto.Ssi.DriverProxy.Gnss.Windows.Bridge;

namespace RSeriesProxy
{
   [SensorDriver(typeof(RSeriesDriverInformation))]
   class RSeriesSensorDriver : Brimeto.Ssi.DriverProxy.Gnss.Windows.Bridge.ProxyGnssDriver
  {
    /// <summary>
    /// The license and a fixed driver name string go straight to the base class.
    /// </summary>
    private RSeriesSensorDriver(Brimeto.Ssi.IApplicationLicense license) :
      base(license, "Brimeto.Ssi.Driver.CarpoBased.Driver.RSeries")
    {
    }

    public override ITransformationFactory TransformationFactory {
      // No transformation factory is offered; callers get null.
      get { return null; }
    }
  }
}
