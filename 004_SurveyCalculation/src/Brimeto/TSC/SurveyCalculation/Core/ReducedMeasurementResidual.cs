/*
 * Wraps one residual proxy holding the horizontal distance, horizontal direction and height
 * difference residuals. The station setup creates one of these through the internal constructor
 * for each proxy entry when it reads transformation point residuals. The public constructor starts
 * from a new proxy. No value is checked or cached here.
 */
namespace Brimeto.TSC.SurveyCalculation.Core
{
  public class ReducedMeasurementResidual : ProxyObject
  {
    internal ReducedMeasurementResidualProxy Proxy { get; set; }

    public ReducedMeasurementResidual()
    {
      Proxy = new ReducedMeasurementResidualProxy();
    }

    internal ReducedMeasurementResidual(ReducedMeasurementResidualProxy proxy)
    {
      Proxy = proxy;
    }

    public double HorizontalDistanceResidual
    {
      get { return Proxy.getHorizontalDistanceResidual(); }
      set { Proxy.setHorizontalDistanceResidual(value); }
    }

    public double HorizontalDirectionResidual
    {
      get { return Proxy.getHorizontalDirectionResidual(); }
      set { Proxy.setHorizontalDirectionResidual(value); }
    }

    public double HeightDifferenceResidual
    {
      get { return Proxy.getHeightDifferenceResidual(); }
      set { Proxy.setHeightDifferenceResidual(value); }
    }
  }
}
