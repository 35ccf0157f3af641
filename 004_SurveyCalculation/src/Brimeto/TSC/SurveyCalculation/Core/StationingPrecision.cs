/*
 * A Stationing whose proxy is a StationingPrecisionProxy. StandardDeviation reads and writes
 * through the proxy's getS0 and setS0.
 */
namespace Brimeto.TSC.SurveyCalculation.Core
{
  public class StationingPrecision : Stationing
  {
    public StationingPrecision()
      : base(new StationingPrecisionProxy())
    {
    }

    internal StationingPrecision(StationingPrecisionProxy proxy)
      : base(proxy)
    {
    }

    internal new StationingPrecisionProxy Proxy
    {
      get { return (StationingPrecisionProxy) base.Proxy; }
    }
    
    public double StandardDeviation
    {
      get { return Proxy.getS0(); }
      set { Proxy.setS0(value); }
    }
  }
}
