/*
 * Creates its own correction proxy. CalculateWeatherCorrection hands that proxy the proxies behind
 * a Weather and a PPMCorrection and returns its double result unchanged; a null argument throws
 * NullReferenceException on reading Proxy.
 */
using Weather = Brimeto.TSC.SurveyCalculation.Core.Weather;
using PPMCorrection = Brimeto.TSC.SurveyCalculation.Core.PPMCorrection;
using ProxyObject = Brimeto.TSC.SurveyCalculation.Core.ProxyObject;

namespace Brimeto.TSC.SurveyCalculation
{
  public class BrimetoSurveyWeatherCorrection : ProxyObject
  {
    internal BrimetoSurveyWeatherCorrectionProxy Proxy { get; set; }

    public BrimetoSurveyWeatherCorrection()
    {
      Proxy = new BrimetoSurveyWeatherCorrectionProxy();
    }

    public double CalculateWeatherCorrection(Weather weather, PPMCorrection ppmCorrection)
    {
      return Proxy.calculateWeatherCorrection(weather.Proxy, ppmCorrection.Proxy);
    }
  }
}
