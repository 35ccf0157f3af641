// Stand-in for the Brimeto SSI SDK: vision interfaces (camera features for video, images, panoramas and
// focus, their capture parameters, captured images and their calibration properties, angle points), as
// SiteMeasure (002) calls them. The image properties are the spatial-imaging contracts, so a captured
// image's properties go straight to the SpatialImageFactory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Brimeto.Contracts.SpatialImaging;
using Brimeto.Ssi.Interfaces;
using Brimeto.Ssi.Interfaces.Utilities.Frame;
using Brimeto.Ssi.Interfaces.Utilities.Time;
using Brimeto.Ssi.Interfaces.Utilities.Types;
using Brimeto.Ssi.Interfaces.Vision.CaptureParameter;
using Brimeto.Ssi.Interfaces.Vision.Focus;
using Brimeto.Ssi.Interfaces.Vision.Image;
using Brimeto.Ssi.Interfaces.Vision.Panorama;
using Brimeto.Ssi.Interfaces.Vision.Property;
using Brimeto.Ssi.Interfaces.Vision.Video;

namespace Brimeto.Ssi.Interfaces.Vision.Camera
{
    public partial interface ICamera
    {
        bool HasFeature(CameraFeatureType featureType) => GetFeature<ICameraFeature>(featureType) != null;
    }

    /// <summary>Live video of a camera.</summary>
    public partial interface ICameraFeatureVideo : ICameraFeatureBasic
    {
        event EventHandler<StreamingStateChangedEventArgs> VideoStreamingStateChanged;
        event EventHandler<VideoStreamingUpdateEventArgs> VideoUpdate;

        StreamingState VideoStreamingState { get; }
        void StartVideo(IEnumerable<IVideoCaptureParameter> parameters);
        void ChangeVideo(IEnumerable<IVideoCaptureParameter> parameters);
        void StopVideo();

        IAsyncResult BeginStartVideo(IEnumerable<IVideoCaptureParameter> parameters, AsyncCallback callback, object state = null)
            => SsiAsync.Begin(() => StartVideo(parameters), callback, state);

        void EndStartVideo(IAsyncResult asyncResult) => SsiAsync.End(asyncResult);

        IAsyncResult BeginChangeVideo(IEnumerable<IVideoCaptureParameter> parameters, AsyncCallback callback, object state = null)
            => SsiAsync.Begin(() => ChangeVideo(parameters), callback, state);

        void EndChangeVideo(IAsyncResult asyncResult) => SsiAsync.End(asyncResult);

        IAsyncResult BeginStopVideo(AsyncCallback callback, object state = null) => SsiAsync.Begin(StopVideo, callback, state);

        void EndStopVideo(IAsyncResult asyncResult) => SsiAsync.End(asyncResult);
    }

    /// <summary>Still images of a camera.</summary>
    public partial interface ICameraFeatureImage : ICameraFeatureBasic
    {
        IImagePropertyCapture CaptureImage(IEnumerable<IImageCaptureParameter> parameters);

        IAsyncResult BeginCaptureImage(IEnumerable<IImageCaptureParameter> parameters, AsyncCallback callback, object state = null)
            => SsiAsync.Begin(() => CaptureImage(parameters), callback, state);

        IImagePropertyCapture EndCaptureImage(IAsyncResult asyncResult) => SsiAsync.End<IImagePropertyCapture>(asyncResult);
    }

    /// <summary>Panoramas: many images taken over a frame of directions.</summary>
    public partial interface ICameraFeaturePanorama : ICameraFeatureBasic
    {
        event EventHandler<PanoramaUpdateEventArgs> PanoramaImage;
        event EventHandler<PanoramaStateChangedEventArgs> PanoramaStateChanged;
        event EventHandler<PanoramaStatusUpdateEventArgs> PanoramaStatusUpdate;

        PanoramaState State { get; }
        IPanoramaEstimate EstimatePanorama(IEnumerable<IPanoramicCaptureParameter> parameters);
        void StartPanorama(IEnumerable<IPanoramicCaptureParameter> parameters);
        void StopPanorama();

        IAsyncResult BeginStartPanorama(IEnumerable<IPanoramicCaptureParameter> parameters, AsyncCallback callback, object state = null)
            => SsiAsync.Begin(() => StartPanorama(parameters), callback, state);

        void EndStartPanorama(IAsyncResult asyncResult) => SsiAsync.End(asyncResult);
    }

    /// <summary>The focus of a camera: a distance (metres) or a motor step.</summary>
    public partial interface ICameraFeatureFocus : ICameraFeature
    {
        event EventHandler<FocusChangedEventArgs> FocusChanged;
        event EventHandler<FocusModeChangedEventArgs> FocusModeChanged;

        FocusMode FocusMode { get; set; }
        void FocusToDistance(double distance);
        double GetCurrentFocusDistance();
        int GetFocus();
        void SetFocus(int step);
    }
}

namespace Brimeto.Ssi.Interfaces.Vision.CaptureParameter
{
    public enum CaptureType
    {
        Image,
        Video,
        Panoramic,
        VideoAndPanoramic,
    }

    /// <summary>A parameter a video may be started or changed with.</summary>
    public partial interface IVideoCaptureParameter : ICaptureParameter { }

    /// <summary>A parameter an image may be captured with.</summary>
    public partial interface IImageCaptureParameter : ICaptureParameter { }

    /// <summary>A parameter a panorama may be taken with.</summary>
    public partial interface IPanoramicCaptureParameter : ICaptureParameter { }

    public partial interface ICaptureParameterWhiteBalance : IVideoCaptureParameter, IImageCaptureParameter, IPanoramicCaptureParameter
    {
        bool IsSupported(WhiteBalanceType whiteBalanceType) => Enum.IsDefined(typeof(WhiteBalanceType), whiteBalanceType);
    }

    public partial interface ICaptureParameterPanoramaOverlap : IPanoramicCaptureParameter { }

    public partial interface ICaptureParameterBrightness : IVideoCaptureParameter, IImageCaptureParameter, IPanoramicCaptureParameter
    {
        int Brightness { get; set; }
        int MinBrightness { get; }
        int MaxBrightness { get; }
    }

    public partial interface ICaptureParameterSharpness : IVideoCaptureParameter, IImageCaptureParameter, IPanoramicCaptureParameter
    {
        int SharpnessModifier { get; set; }
        int MaxSharpnessValue { get; }
    }

    public partial interface ICaptureParameterVideoResolution : IVideoCaptureParameter
    {
        Resolution Resolution { get; set; }
        IEnumerable<Resolution> ListSupportedResolutions();

        bool IsSupported(Resolution resolution) => ListSupportedResolutions().Contains(resolution);
    }

    public partial interface ICaptureParameterImageResolution : IImageCaptureParameter
    {
        Resolution Resolution { get; set; }
        IEnumerable<Resolution> ListSupportedResolutions();
    }

    public partial interface ICaptureParameterVideoDigitalZoom : IVideoCaptureParameter
    {
        int ZoomStep { get; set; }
    }

    public partial interface ICaptureParameterVideoQuality : IVideoCaptureParameter
    {
        double Quality { get; set; }
    }

    public partial interface ICaptureParameterFrameRateMaximum : IVideoCaptureParameter
    {
        FrameRate FrameRateMaximum { get; set; }
        IEnumerable<FrameRate> ListSupportedFrameRates();

        bool IsSupported(FrameRate frameRate) => ListSupportedFrameRates().Contains(frameRate);
    }

    /// <summary>The frame of directions a panorama covers.</summary>
    public partial interface ICaptureParameterFrame : IPanoramicCaptureParameter
    {
        IFrame Frame { get; set; }
        IFrame CreateFrame(FrameType frameType);
    }

    public partial interface ICaptureParameterPanoramaExposureMode : IPanoramicCaptureParameter
    {
        PanoramaExposureMode ExposureMode { get; set; }
    }
}

namespace Brimeto.Ssi.Interfaces.Vision.Video
{
    public enum FrameRate
    {
        fps1,
        fps5,
    }

    /// <summary>A video or image resolution in pixels; the named ones are the sizes cameras offer.</summary>
    public sealed partial class Resolution : IEquatable<Resolution>
    {
        public static readonly Resolution HD960x540 = new Resolution(960, 540);
        public static readonly Resolution XGA1024x768 = new Resolution(1024, 768);

        public Resolution(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }
        public int Height { get; }

        public bool Equals(Resolution other) => other is not null && other.Width == Width && other.Height == Height;
        public override bool Equals(object obj) => Equals(obj as Resolution);
        public override int GetHashCode() => HashCode.Combine(Width, Height);
        public static bool operator ==(Resolution a, Resolution b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(Resolution a, Resolution b) => !(a == b);
        public override string ToString() => $"{Width}x{Height}";
    }

    public partial class VideoStreamingUpdateEventArgs : EventArgs
    {
        public VideoStreamingUpdateEventArgs(IImagePropertyCapture image)
        {
            Image = image;
        }

        /// <summary>The latest video frame.</summary>
        public IImagePropertyCapture Image { get; }
    }
}

namespace Brimeto.Ssi.Interfaces.Vision.Panorama
{
    public enum PanoramaState
    {
        DataEmpty,
        Busy,
        None,
        Started,
        Normal,
        Inactive,
    }

    public enum PanoramaExposureMode
    {
        Exposure,
        ExposureAfterPlanning,
        PanoramaExposureModeAuto,
        PanoramaExposureModeAutoFixed,
    }

    /// <summary>How far a panorama is, or will take.</summary>
    public partial interface IPanoramaEstimate
    {
        int ImagesTotal { get; }
        int ImagesCompleted { get; }
        TimeEstimate TimeEstimate { get; }
    }

    public partial class PanoramaStateChangedEventArgs : EventArgs
    {
        public PanoramaStateChangedEventArgs(PanoramaState state)
        {
            State = state;
        }

        public PanoramaState State { get; }
    }

    public partial class PanoramaUpdateEventArgs : EventArgs
    {
        public PanoramaUpdateEventArgs(IImagePropertyCapture capture)
        {
            Capture = capture;
        }

        /// <summary>The image just taken.</summary>
        public IImagePropertyCapture Capture { get; }
    }

    public partial class PanoramaStatusUpdateEventArgs : EventArgs
    {
        public PanoramaStatusUpdateEventArgs(IPanoramaEstimate estimate)
        {
            Estimate = estimate;
        }

        public IPanoramaEstimate Estimate { get; }
    }
}

namespace Brimeto.Ssi.Interfaces.Vision.Focus
{
    public enum FocusMode
    {
        FocusModeNone,
        FocusModeAuto,
        FocusModeAutoToWake,
        FocusModeLock,
        FocusModeManual,
        Normal,
        Close,
        Far,
        Lock,
        Manual,
        OneShotAF,
        TargetTracking,
        OneShotPushMF,
    }

    public partial class FocusChangedEventArgs : EventArgs
    {
        public FocusChangedEventArgs(double focusDistance)
        {
            FocusDistance = focusDistance;
        }

        /// <summary>The distance (metres) now in focus.</summary>
        public double FocusDistance { get; }
    }

    public partial class FocusModeChangedEventArgs : EventArgs
    {
        public FocusModeChangedEventArgs(FocusMode mode)
        {
            Mode = mode;
        }

        public FocusMode Mode { get; }
    }
}

namespace Brimeto.Ssi.Interfaces.Vision.Image
{
    /// <summary>A captured image and the properties it was taken with.</summary>
    public partial interface IImagePropertyCapture
    {
        CaptureType CaptureType { get; }
        bool HasProperty<T>(ImagingPropertyType propertyType) where T : IImagingProperty;
        T GetProperty<T>(ImagingPropertyType propertyType) where T : IImagingProperty;
    }

    /// <summary>A captured image with its encoded picture.</summary>
    public partial interface IImageCapture : IImagePropertyCapture
    {
        Stream Stream { get; }
    }
}

namespace Brimeto.Ssi.Interfaces.Vision.Property
{
    public enum ImagingPropertyType
    {
        Intrinsic,
        Distortion,
        IntrinsicImage,
        CameraRelativeToTelescope,
        TelescopeRelativeToInstrument,
        EdmRelativeToTelescope,
        CameraSpecs,
        CameraID,
        Flip,
        SlopeDistance,
    }

    public enum FlipType
    {
        None,
        Horizontal,
    }

    public partial interface IImagePropertyIntrinsic : IImagingProperty, IIntrinsicProperty { }
    public partial interface IImagePropertyIntrinsicDistortion : IImagingProperty, IIntrinsicDistortionProperty { }
    public partial interface IImagePropertyIntrinsicImage : IImagingProperty, IImageProperty { }
    public partial interface IImagePropertyExtrinsicCameraRelativeToTelescope : IImagingProperty, IExtrinsicCameraRelativeToTelescopeProperty { }
    public partial interface IImagePropertyExtrinsicTelescopeRelativeToInstrument : IImagingProperty, IExtrinsicTelescopeRelativeToInstrumentProperty { }
    public partial interface IImagePropertyExtrinsicEdmRelativeToTelescope : IImagingProperty, IExtrinsicEdmRelativeToTelescopeProperty { }
    public partial interface IImagePropertyCameraSpecs : IImagingProperty, ICameraProperty { }

    public partial interface IImagePropertyFlip : IImagingProperty
    {
        FlipType FlipType { get; }
    }

    public partial interface ICameraImagePropertyCameraId : IImagingProperty
    {
        int ID { get; }
    }

    /// <summary>The slope distance (metres) measured when the image was taken.</summary>
    public partial interface IImagePropertySlopeDistance : IImagingProperty
    {
        double SlopeDistance { get; }
    }
}

namespace Brimeto.Ssi.Interfaces.Utilities.Point
{
    /// <summary>A point in the instrument frame, in metres.</summary>
    public partial class Cartesian3DPoint
    {
        public Cartesian3DPoint(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }
    }

    /// <summary>A point as the instrument sees it: angles in radians and a slope distance in metres.</summary>
    public partial class Spherical3DPoint
    {
        public Spherical3DPoint(double horizontalAngle, double verticalAngle, double slopeDistance)
        {
            HorizontalAngle = horizontalAngle;
            VerticalAngle = verticalAngle;
            SlopeDistance = slopeDistance;
        }

        public double HorizontalAngle { get; }
        public double VerticalAngle { get; }
        public double SlopeDistance { get; }
    }
}
