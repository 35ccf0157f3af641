/*
 * Builds one capture parameter of the requested type from the given imaging settings: the white
 * balance mode and the mosaic image count are turned into map keys, and the HDR flag picks the
 * dynamic range.
 */
using System;
using Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data;
using Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Implementation.Vision;
using Brimeto.Ssi.Interfaces.Vision.CaptureParameter;

// ReSharper disable once CheckNamespace
namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Implementation
{
    internal partial class BasicFeature
    {
        /// <summary>
        /// Builds the parameter of the requested type from the given imaging settings; types outside
        /// ListSupportedCaptureParameterTypes are refused.
        /// </summary>
        private ICaptureParameter CreateCaptureParameterInternal(CaptureParameterType captureParameterType,
            WhiteBalanceMode mode, NumberOfMosaicImages mosaicImages, bool hdr)
        {
            switch (captureParameterType)
            {
                case CaptureParameterType.CapturedSurface:
                    // The white balance object reports itself under CapturedSurface, so this case
                    // must keep building it to match.
                    return new CaptureParameterWhiteBalance { WhiteBalanceType = WhiteBalanceMap.Map.MapValueToKey(mode) };
                case CaptureParameterType.Panorama_Overlap:
                    // Overlap stores the OverlapMap key for the mosaic image count, not the count
                    // itself.
                    return new CaptureParameterPanoramaOverlap { Overlap = OverlapMap.Map.MapValueToKey(mosaicImages) };
                case CaptureParameterType.DynamicRange:
                    return new CaptureParameterDynamicRange
                    {
                        DynamicRange = hdr ? DynamicRange.HDR : DynamicRange.StandardDynamicRange
                    };
                // Any other type gets a NotSupportedException that names the type.
                default:
                    throw new NotSupportedException(string.Format("Capture parameter type {0} is not supported.", captureParameterType));
            }
        }
    }
}
