/*
 * Exposes an X-series camera that has no imaging properties and one basic feature, which moves
 * capture parameters between the caller and the instrument's imaging settings. CameraDefault
 * builds its property and feature lists once, in its constructor. BasicFeature keeps the sensor.
 * To create a parameter, it refreshes the instrument's scan and vision parameters, reads the white
 * balance mode, mosaic image count and dynamic range flag, and builds the parameter from them. To
 * apply parameters, it collects all three values from the given set and writes them in one call.
 * Any value not supplied is written as its default: mode_1, 6 positions with 15 pictures, and
 * dynamic range off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Ssi.DriverCommon;
using Brimeto.Ssi.DriverCommon.Interfaces.Vision.Camera;
using Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data;
using Brimeto.Ssi.Interfaces.Vision.CaptureParameter;
using Brimeto.Ssi.Interfaces.Vision.Camera;
using Brimeto.Ssi.Interfaces.Vision.Image;
using Brimeto.Ssi.Interfaces.Vision.Property;

// ReSharper disable once CheckNamespace
namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Implementation
{
    internal class CameraDefault: CameraBase
    {
        public CameraDefault(XSeriesSensorImpl sensor, CameraInformation cameraInfo) : base(cameraInfo)
        {
            // An empty list, so callers see no imaging properties for this camera.
            Properties = new List<IImagingProperty>();
            // The only feature is the basic one, and it shares the sensor the camera was built
            // with.
            Features = new ICameraFeature[]{new BasicFeature(sensor)};
        }

        public override IEnumerable<IImagingProperty> Properties { get; }
        protected override IEnumerable<ICameraFeature> Features { get; }
    }

    internal partial class BasicFeature : ICameraFeatureBasic
    {
        private readonly XSeriesSensorImpl _sensor;

        public BasicFeature(XSeriesSensorImpl xSeriesSensorImpl)
        {
            _sensor = xSeriesSensorImpl;
        }

        public CameraFeatureType FeatureType => CameraFeatureType.Basic;

        public bool IsSupported(CaptureParameterType captureParameterType)
        {
            // Membership test against the three types yielded below, so any other type returns
            // false.
            return ListSupportedCaptureParameterTypes().Contains(captureParameterType);
        }

        public ICaptureParameter CreateCaptureParameter(CaptureParameterType captureParameterType)
        {
            // These defaults remain only if the instrument call below does not run, because the
            // null-conditional chain skips it.
            var mode = WhiteBalanceMode.mode_1;
            var mosaicImagesRequested = NumberOfMosaicImages._6Pos_15Pics;
            bool enableDynamicRange = false;

            _sensor.Instrument.UpdateScanAndVisionParameter();
            _sensor?.Instrument?.GetImagingSettings(out mode, out mosaicImagesRequested, out enableDynamicRange);

            // The values just read from the instrument are passed on, so a new parameter starts
            // from the instrument's current settings.
            return CreateCaptureParameterInternal(captureParameterType, mode, mosaicImagesRequested, enableDynamicRange);
        }
        

        public IEnumerable<CaptureParameterType> ListSupportedCaptureParameterTypes()
        {
            yield return CaptureParameterType.CapturedSurface;
            yield return CaptureParameterType.Panorama_Overlap;
            yield return CaptureParameterType.DynamicRange;
        }

        public void SetParameter(IEnumerable<ICaptureParameter> parameters)
        {
            var mode = WhiteBalanceMode.mode_1;
            var mosaicImagesRequested = NumberOfMosaicImages._6Pos_15Pics;
            bool enableDynamicRange = false;
            // The parameters are materialised once, so the three lookups below do not enumerate a
            // lazy sequence three times.
            var parameterArray = parameters as ICaptureParameter[] ?? parameters.ToArray();

            // The parameter typed CapturedSurface is read as white balance. SingleOrDefault throws
            // if two parameters share a type, and the cast throws if the object does not implement
            // the expected interface.
            var wb = (ICaptureParameterWhiteBalance)parameterArray.SingleOrDefault(p => p.Type == CaptureParameterType.CapturedSurface);
            if (wb != null)
            {
                // The lookup goes through WhiteBalanceMap; for example, Mode_Cloude becomes
                // mode_2.
                mode = WhiteBalanceMap.Map.MapKeyToValue(wb.WhiteBalanceType);
            }

            var mosaic = (ICaptureParameterPanoramaOverlap)parameterArray.SingleOrDefault(p => p.Type == CaptureParameterType.Panorama_Overlap);
            if (mosaic != null)
            {
                // The overlap key is looked up in OverlapMap; for example, overlap 1 becomes
                // _8_Pos_20Pics.
                mosaicImagesRequested = OverlapMap.Map.MapKeyToValue(mosaic.Overlap);
            }

            var dynamicRange = (ICaptureParameterDynamicRange)parameterArray.SingleOrDefault(p => p.Type == CaptureParameterType.DynamicRange);
            if (dynamicRange != null)
            {
                // Only DynamicRange.On enables it; every other value leaves the flag false.
                enableDynamicRange = dynamicRange.DynamicRange == DynamicRange.On;
            }

            // All three settings are written together, including the defaults for any type that
            // was not supplied.
            _sensor?.Instrument?.SetImagingSettings(mode, mosaicImagesRequested, enableDynamicRange);
        }
    }
}
