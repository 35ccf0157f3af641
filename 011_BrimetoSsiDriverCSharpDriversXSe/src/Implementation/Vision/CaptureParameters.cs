using Brimeto.Ssi.Interfaces.Vision.CaptureParameter;
using Brimeto.Ssi.Interfaces.Vision.Image;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Implementation.Vision
{
    /// <summary>
    /// White balance of the panorama pictures, reported under CapturedSurface like the list of
    /// supported types.
    /// </summary>
    internal class CaptureParameterWhiteBalance : ICaptureParameterWhiteBalance
    {
        public CaptureParameterType Type => CaptureParameterType.CapturedSurface;

        public WhiteBalanceType WhiteBalanceType { get; set; }
    }

    /// <summary>
    /// Mosaic overlap as the OverlapMap index: 0, 1 and 2 select 15, 20 and 30 pictures.
    /// </summary>
    internal class CaptureParameterPanoramaOverlap : ICaptureParameterPanoramaOverlap
    {
        public CaptureParameterType Type => CaptureParameterType.Panorama_Overlap;

        public int Overlap { get; set; }
    }

    /// <summary>
    /// Standard or high dynamic range (HDR) pictures.
    /// </summary>
    internal class CaptureParameterDynamicRange : ICaptureParameterDynamicRange
    {
        public CaptureParameterType Type => CaptureParameterType.DynamicRange;

        public DynamicRange DynamicRange { get; set; }
    }
}
