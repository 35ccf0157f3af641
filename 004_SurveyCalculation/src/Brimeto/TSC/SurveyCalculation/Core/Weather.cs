/*
 * Wraps a new proxy holding temperature and pressure, both virtual and forwarded. The weather
 * correction passes this object's Proxy to its calculation.
 */
namespace Brimeto.TSC.SurveyCalculation.Core
{
  public class Weather : ProxyObject
  {
    internal WeatherProxy Proxy { get; set; }

    public Weather()
    {
      Proxy = new WeatherProxy();
    }

    public virtual double Temperature 
    {
      get { return Proxy.getTemperature(); }
      set { Proxy.setTemperature(value); }
    }

    public virtual double Pressure
    {
      get { return Proxy.getPressure(); }
      set { Proxy.setPressure(value); }
    }
  }
}
