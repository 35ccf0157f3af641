/*
 * Wraps one coordinate residual proxy, with easting, northing and elevation forwarded to it. The
 * station setup builds these through the internal constructor from the proxy's residual list, and
 * the public constructor starts from a new proxy.
 */
namespace Brimeto.TSC.SurveyCalculation.Core
{
  public class CoordinateResidual : ProxyObject
  {
    internal CoordinateResidualProxy Proxy { get; set; }

    public CoordinateResidual()
    {
      Proxy = new CoordinateResidualProxy();
    }

    internal CoordinateResidual(CoordinateResidualProxy proxy)
    {
      Proxy = proxy;
    }

    public double Easting
    {
      get { return this.Proxy.getEasting(); }
      set { this.Proxy.setEasting(value); }
    }

    public double Northing
    {
      get { return this.Proxy.getNorthing(); }
      set { this.Proxy.setNorthing(value); }
    }

    public double Elevation
    {
      get { return this.Proxy.getElevation(); }
      set { this.Proxy.setElevation(value); }
    }
  }
}
