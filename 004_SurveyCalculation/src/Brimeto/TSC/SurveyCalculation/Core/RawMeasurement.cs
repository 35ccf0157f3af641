/*
 * Extends SphericalCoordinate with longitudinal, transverse and height values, plus prism
 * constant, temperature and pressure, all forwarded to a RawMeasurementProxy. The only constructor
 * passes that proxy to the base. The cast in Proxy therefore holds as long as base.Proxy is not
 * replaced by a different proxy type.
 */
namespace Brimeto.TSC.SurveyCalculation.Core
{
  public class RawMeasurement : SphericalCoordinate
  {
    public RawMeasurement()
      : base(new RawMeasurementProxy())
    {
    }

    internal RawMeasurementProxy Proxy
    {
      get
      {
        return (RawMeasurementProxy)base.Proxy;
      }
    }
    
    public double Longitudinal
    {
      get
      {
        return Proxy.getLongitudinal();
      }
      set
      {
        Proxy.setLongitudinal(value);
      }
    }

    public double Transverse
    {
      get
      {
        return Proxy.getTransverse();
      }
      set
      {
        Proxy.setTransverse(value);
      }
    }

    public double Height
    {
      get 
      {
        return Proxy.getHeight();
      }
      set
      {
        Proxy.setHeight(value);
      }
    }

    public double PrismConstant
    {
      get
      {
        return Proxy.getPrismConstant();
      }
      set
      {
        Proxy.setPrismConstant(value);
      }
    }

    /// <summary>
    /// This temperature and pressure belong to this measurement's proxy, separate from the Weather
    /// object that the weather correction takes.
    /// </summary>
    public double Temperature
    {
      get 
      {
        return Proxy.getTemperature();
      }
      set
      {
        Proxy.setTemperature(value);
      }
    }

    public double Pressure 
    {
      get 
      {
        return Proxy.getPressure();
      }
      set
      {
        Proxy.setPressure(value);
      }
    }
  }
}
