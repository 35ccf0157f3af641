/*
 * Wraps a proxy holding horizontal and vertical angle corrections, both forwarded to the proxy's
 * get and set methods without checks. The internal constructor wraps an existing proxy, and the
 * public one makes a new proxy.
 */
namespace Brimeto.TSC.SurveyCalculation.Core
{
  public class CollimationError : ProxyObject
  {
    internal CollimationErrorProxy Proxy { get; set; }

    public CollimationError()
    {
      Proxy = new CollimationErrorProxy();
    }

    internal CollimationError(CollimationErrorProxy proxy)
    {
      Proxy = proxy;
    }

    public double HorizontalAngleCorrection
    {
      get { return Proxy.getHorizontalAngleCorrection(); }
      set { Proxy.setHorizontalAngleCorrection(value); }
    }

    public double VerticalAngleCorrection
    {
      get { return Proxy.getVerticalAngleCorrection(); }
      set { Proxy.setVerticalAngleCorrection(value); }
    }
  }
}
