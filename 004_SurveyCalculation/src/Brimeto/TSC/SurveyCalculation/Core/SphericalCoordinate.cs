/*
 * Wraps a proxy holding horizontal angle, vertical angle and slope distance, all virtual and
 * forwarded without checks. RawMeasurement passes its own proxy through the internal constructor.
 * Create is a static route for internal callers to that same constructor.
 */
namespace Brimeto.TSC.SurveyCalculation.Core
{
  public class SphericalCoordinate : ProxyObject
  {
    internal SphericalCoordinateProxy Proxy { get; set; }

    public SphericalCoordinate()
    {
      Proxy = new SphericalCoordinateProxy();
    }

    internal SphericalCoordinate(SphericalCoordinateProxy proxy)
    {
      Proxy = proxy;
    }

    internal static SphericalCoordinate Create(SphericalCoordinateProxy proxy)
    {
      return new SphericalCoordinate(proxy);
    }

    public virtual double HorizontalAngle
    {
      get { return Proxy.getHorizontalAngle(); }
      set { Proxy.setHorizontalAngle(value); }
    }

    public virtual double VerticalAngle
    {
      get { return Proxy.getVerticalAngle(); }
      set { Proxy.setVerticalAngle(value); }
    }

    public virtual double SlopeDistance
    {
      get { return Proxy.getSlopeDistance(); }
      set { Proxy.setSlopeDistance(value); }
    }
  }
}
