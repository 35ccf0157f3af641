/*
 * Base coordinate wrapper whose easting, northing and elevation are read and written through its
 * proxy. Subclasses such as DimensionedCoordinate and Stationing hand a more specific proxy to the
 * internal constructor and cast Proxy back to that type.
 */
namespace Brimeto.TSC.SurveyCalculation.Core
{
  public class Coordinate : ProxyObject
  {
    internal CoordinateProxy Proxy { get; set; }

    public Coordinate()
    {
      Proxy = new CoordinateProxy();
    }

    internal Coordinate(CoordinateProxy proxy)
    {
      Proxy = proxy;
    }

    public virtual double Easting
    {
      get { return this.Proxy.getEasting(); }
      set { this.Proxy.setEasting(value); }
    }

    public virtual double Northing
    {
      get { return this.Proxy.getNorthing(); }
      set { this.Proxy.setNorthing(value); }
    }

    public virtual double Elevation
    {
      get { return this.Proxy.getElevation(); }
      set { this.Proxy.setElevation(value); }
    }
  }
}
