/*
 * Wraps a proxy holding carrier wavelength and refractive index. Station.PPMCorrection returns a
 * new wrapper around the proxy's object through the internal constructor, and the weather
 * correction reads Proxy from one.
 */
namespace Brimeto.TSC.SurveyCalculation.Core
{
  public class PPMCorrection : ProxyObject
  {
    internal PPMCorrectionProxy Proxy { get; set; }

    public PPMCorrection()
    {
      Proxy = new PPMCorrectionProxy();
    }

    internal PPMCorrection(PPMCorrectionProxy ppmCorrectionProxy)
    {
      this.Proxy = ppmCorrectionProxy;
    }

    public virtual double CarrierWavelength
    {
      get { return Proxy.getCarrierWavelength(); }
      set { Proxy.setCarrierWavelength(value); }
    }

    public virtual double RefractiveIndex
    {
      get { return Proxy.getRefractiveIndex(); }
      set { Proxy.setRefractiveIndex(value); }
    }
  }
}
