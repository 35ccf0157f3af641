/*
 * Holds the a priori standard deviations for direction, distance constant, distance scale factor
 * and center, which the station setup wrapper passes on as a proxy. Each getter and setter calls
 * straight through to the proxy with no caching or range check. The public constructor creates a
 * fresh proxy; the internal one wraps an existing proxy.
 */
namespace Brimeto.TSC.SurveyCalculation.Core
{
  public class APrioriSettings : ProxyObject
  {
    internal APrioriSettingsProxy Proxy { get; set; }

    public APrioriSettings()
    {
      Proxy = new APrioriSettingsProxy();
    }

    internal APrioriSettings(APrioriSettingsProxy proxy)
    {
      Proxy = proxy;
    }

    public virtual double StdDevForDirection
    {
      get { return this.Proxy.getStdDevForDirection(); }
      set { this.Proxy.setStdDevForDirection(value); }
    }

    public virtual double StdDevForDistanceConstant
    {
      get { return this.Proxy.getStdDevForDistanceConstant(); }
      set { this.Proxy.setStdDevForDistanceConstant(value); }
    }

    public virtual double StdDevForDistanceScaleFactor
    {
      get { return this.Proxy.getStdDevForDistanceScaleFactor(); }
      set { this.Proxy.setStdDevForDistanceScaleFactor(value); }
    }

    public virtual double StdDevForCenter
    {
      get { return this.Proxy.getStdDevForCenter(); }
      set { this.Proxy.setStdDevForCenter(value); }
    }
  }
}
