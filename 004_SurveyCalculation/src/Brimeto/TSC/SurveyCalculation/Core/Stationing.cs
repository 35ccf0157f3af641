/*
 * A Coordinate that also carries orientation and scale factor, both stored in a StationingProxy
 * that is passed to Coordinate's internal constructor and cast back by Proxy. StationingResult
 * builds a new one on each read of its Stationing property.
 */
namespace Brimeto.TSC.SurveyCalculation.Core
{
  public class Stationing : Coordinate
  {
    internal new StationingProxy Proxy
    {
      get { return (StationingProxy) base.Proxy; }
    }

    public Stationing()
      : base(new StationingProxy())
    {
    }

    internal Stationing(StationingProxy proxy)
      : base(proxy)
    {
    }
    
    public double Orientation
    {
      get
      {
        return Proxy.getOrientation();
      }
      set
      {
        Proxy.setOrientation(value);
      }
    }

    public double ScaleFactor
    {
      get
      {
        return Proxy.getScaleFactor();
      }
      set
      {
        Proxy.setScaleFactor(value);
      }
    }
  }
}
