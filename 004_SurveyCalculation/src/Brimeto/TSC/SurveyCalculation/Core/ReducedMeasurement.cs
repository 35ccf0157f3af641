/*
 * Wraps a proxy holding horizontal distance, horizontal direction and height difference, each
 * forwarded to the proxy's get and set methods without checks. The internal constructor wraps an
 * existing proxy, and the public one creates a fresh proxy.
 */
namespace Brimeto.TSC.SurveyCalculation.Core
{
  public class ReducedMeasurement : ProxyObject
  {
    internal ReducedMeasurementProxy Proxy { get; set; }

    public ReducedMeasurement()
    {
      Proxy = new ReducedMeasurementProxy();
    }

    internal ReducedMeasurement(ReducedMeasurementProxy proxy)
    {
      Proxy = proxy;
    }

    public double HorizontalDistance
    {
      get { return Proxy.getHorizontalDistance(); }
      set { Proxy.setHorizontalDistance(value); }
    }

    public double HorizontalDirection
    {
      get { return Proxy.getHorizontalDirection(); }
      set { Proxy.setHorizontalDirection(value); }
    }

    public double HeightDifference
    {
      get { return Proxy.getHeightDifference(); }
      set { Proxy.setHeightDifference(value); }
    }
  }
}
