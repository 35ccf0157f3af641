/*
 * Wraps a stationing result proxy. HDOP is read-only, while PlaneCalculationOk and
 * HeightCalculationOk are read and written through the proxy. Stationing and StationingPrecision
 * return a new wrapper on every read, and setting either to null throws NullReferenceException on
 * value.Proxy. Unlike the other wrappers, Proxy here is a field.
 */
namespace Brimeto.TSC.SurveyCalculation.Core
{
  public class StationingResult : ProxyObject
  {
    internal StationingResultProxy Proxy;

    public StationingResult()
    {
      Proxy = new StationingResultProxy();
    }

    internal StationingResult(StationingResultProxy proxy)
    {
      Proxy = proxy;
    }

    public double HDOP
    {
      get { return Proxy.getHDOP(); }
    }

    public bool PlaneCalculationOk
    {
      get { return Proxy.getPlaneCalculationOk(); }
      set { Proxy.setPlaneCalculationOk(value); }
    }

    public bool HeightCalculationOk
    {
      get { return Proxy.getHeightCalculationOk(); }
      set { Proxy.setHeightCalculationOk(value); }
    }

    public Stationing Stationing
    {
      get { return new Stationing(Proxy.getStationing()); }
      set { Proxy.setStationing(value.Proxy); }
    }

    public StationingPrecision StationingPrecision
    {
      get { return new StationingPrecision(Proxy.getStationingPrecision()); }
      set { Proxy.setStationingPrecision(value.Proxy); }
    }
  }
}
