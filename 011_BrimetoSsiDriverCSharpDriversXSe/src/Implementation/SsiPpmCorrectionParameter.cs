/*
 * Supplies fixed refractive index and carrier wavelength values for ppm correction, set once in
 * the constructor and exposed as get-only overrides.
 */
using Brimeto.Ssi.DriverCommon.Interfaces;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Implementation;

internal class SsiPpmCorrectionParameter : SsiPpmCorrectionParameterBase
{
    public SsiPpmCorrectionParameter()
    {
        RefractiveIndex = 269.89918643040744;
        CarrierWaveLength = 78.0863029874897;
    }
    public override double RefractiveIndex { get; }
    public override double CarrierWaveLength { get; }
}
