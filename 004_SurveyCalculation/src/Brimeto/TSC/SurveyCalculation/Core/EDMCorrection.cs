/*
 * Wraps a new proxy holding an addition correction and a scale correction, both forwarded without
 * checks. There is no internal constructor, so every instance starts from a fresh proxy.
 */
namespace Brimeto.TSC.SurveyCalculation.Core
{
  public class EDMCorrection : ProxyObject
  {
    internal EDMCorrectionProxy Proxy { get; set; }

    public EDMCorrection()
    {
      Proxy = new EDMCorrectionProxy();
    }

    public double AdditionCorrection
    {
      get { return Proxy.getAdditionCorrection(); }
      set { Proxy.setAdditionCorrection(value); }
    }

    public double ScaleCorrection
    {
      get { return Proxy.getScaleCorrection(); }
      set { Proxy.setScaleCorrection(value); }
    }
  }
}
