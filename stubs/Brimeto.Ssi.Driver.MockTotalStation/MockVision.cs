// Stand-in for the SSI mock total-station driver: the simulated camera looking through the telescope.
// Its images are plain grey frames (Bgr32 bitmaps) of the size asked (there is no picture of the site to show), with
// the camera that took them, the camera model of a coaxial camera and the slope distance the telescope's
// line of sight meets on the simulated site; video streams such frames, a panorama takes one frame per
// direction of its frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Brimeto.Contracts.SpatialImaging;
using Brimeto.Ssi.DriverCommon.Interfaces.Utilities.Frame;
using Brimeto.Ssi.DriverCommon.Interfaces.Vision.Camera;
using Brimeto.Ssi.Interfaces;
using Brimeto.Ssi.Interfaces.Utilities.Frame;
using Brimeto.Ssi.Interfaces.Utilities.Time;
using Brimeto.Ssi.Interfaces.Utilities.Types;
using Brimeto.Ssi.Interfaces.Vision;
using Brimeto.Ssi.Interfaces.Vision.Camera;
using Brimeto.Ssi.Interfaces.Vision.CaptureParameter;
using Brimeto.Ssi.Interfaces.Vision.Focus;
using Brimeto.Ssi.Interfaces.Vision.Image;
using Brimeto.Ssi.Interfaces.Vision.Panorama;
using Brimeto.Ssi.Interfaces.Vision.Property;
using Brimeto.Ssi.Interfaces.Vision.Video;
using Brimeto.Vce.Geometry;

namespace Brimeto.Ssi.Driver.MockTotalStation
{
    internal class MockIntrinsic : IntrinsicProperty, IImagePropertyIntrinsic
    {
        public MockIntrinsic(int width, int height, double principalDistance) : base(width, height, width / 2.0, height / 2.0, principalDistance) { }
    }

    internal class MockDistortion : IntrinsicDistortionProperty, IImagePropertyIntrinsicDistortion { }

    internal class MockImageArea : ImageProperty, IImagePropertyIntrinsicImage
    {
        public MockImageArea(int width, int height) : base(0, 0, width, height, width, height) { }
    }

    internal class MockCameraToTelescope : ExtrinsicCameraRelativeToTelescopeProperty, IImagePropertyExtrinsicCameraRelativeToTelescope
    {
        public MockCameraToTelescope() : base(0, 0, 0, 0, 0, 0, 0, 0) { }
    }

    internal class MockTelescopeToInstrument : ExtrinsicTelescopeRelativeToInstrumentProperty, IImagePropertyExtrinsicTelescopeRelativeToInstrument
    {
        public MockTelescopeToInstrument(SphericalAngles readings) : this(Rotation(readings)) { }

        private MockTelescopeToInstrument(BiVector3D rotation) : base(0, 0, 0, rotation.f, rotation.g, rotation.h, 0) { }

        /// <summary>
        /// The telescope's rotation from level along +Y, as the spatial image provider builds it from the
        /// readings: raised from the horizon about X, turned clockwise by the horizontal reading about Z.
        /// </summary>
        private static BiVector3D Rotation(SphericalAngles readings)
        {
            var upward = new Spinor3D(new BiVector3D(Math.PI / 2 - readings.VerticalAngle, 0, 0));
            var left = new Spinor3D(new BiVector3D(0, 0, -readings.HorizontalAngle));
            return (upward & left).GetAngle();
        }
    }

    internal class MockEdmToTelescope : ExtrinsicEdmRelativeToTelescopeProperty, IImagePropertyExtrinsicEdmRelativeToTelescope
    {
        public MockEdmToTelescope() : base(0, 0, 0, 0, 0, 0) { }
    }

    internal class MockCameraSpecs : CameraProperty, IImagePropertyCameraSpecs
    {
        public MockCameraSpecs() : base(MockCamera.PixelSize) { }
    }

    internal class MockCameraId : ICameraImagePropertyCameraId
    {
        public int ID { get; set; }
    }

    internal class MockSlopeDistance : IImagePropertySlopeDistance
    {
        public double SlopeDistance { get; set; }
    }

    /// <summary>A frame the camera took: a grey picture and what the camera knew when it took it.</summary>
    internal class MockImage : IImageCapture
    {
        private readonly Dictionary<ImagingPropertyType, IImagingProperty> _properties = new Dictionary<ImagingPropertyType, IImagingProperty>();
        private readonly byte[] _frame;

        public MockImage(MockTotalStationSensor sensor, CameraInformation camera, CaptureType captureType, Resolution resolution, int brightness)
        {
            CaptureType = captureType;
            var readings = sensor.Readings;
            double principalDistance = resolution.Width / 2.0 / Math.Tan(MockCamera.HorizontalFieldOfView / 2.0);
            _properties[ImagingPropertyType.Intrinsic] = new MockIntrinsic(resolution.Width, resolution.Height, principalDistance);
            _properties[ImagingPropertyType.Distortion] = new MockDistortion();
            _properties[ImagingPropertyType.IntrinsicImage] = new MockImageArea(resolution.Width, resolution.Height);
            _properties[ImagingPropertyType.CameraRelativeToTelescope] = new MockCameraToTelescope();
            _properties[ImagingPropertyType.TelescopeRelativeToInstrument] = new MockTelescopeToInstrument(readings);
            _properties[ImagingPropertyType.EdmRelativeToTelescope] = new MockEdmToTelescope();
            _properties[ImagingPropertyType.CameraSpecs] = new MockCameraSpecs();
            _properties[ImagingPropertyType.CameraID] = new MockCameraId { ID = (int)camera };
            double distance = MockSite.Cast(sensor.HorizontalAngle, sensor.VerticalAngle, out _);
            if (!double.IsNaN(distance))
            {
                _properties[ImagingPropertyType.SlopeDistance] = new MockSlopeDistance { SlopeDistance = distance };
            }
            Width = resolution.Width;
            Height = resolution.Height;
            _frame = Frame(resolution.Width, resolution.Height, (byte)(96 + 16 * brightness));
        }

        public CaptureType CaptureType { get; }

        public Stream Stream => new MemoryStream(_frame, false);

        public int Width { get; }
        public int Height { get; }
        public ImageFormatType Format => ImageFormatType.Bgr32;

        public bool HasProperty<T>(ImagingPropertyType propertyType) where T : IImagingProperty
            => _properties.TryGetValue(propertyType, out var property) && property is T;

        public T GetProperty<T>(ImagingPropertyType propertyType) where T : IImagingProperty
            => _properties.TryGetValue(propertyType, out var property) && property is T found ? found : default;

        /// <summary>
        /// A frame of one grey level as a bitmap file (four bytes a pixel: blue, green, red, unused), so the
        /// program decodes it as it decodes a camera's image.
        /// </summary>
        private static byte[] Frame(int width, int height, byte grey)
        {
            const int header = 54;
            var data = new byte[header + width * height * 4];
            var writer = new BinaryWriter(new MemoryStream(data));
            writer.Write((byte)'B');
            writer.Write((byte)'M');
            writer.Write(data.Length);
            writer.Write(0);
            writer.Write(header);
            writer.Write(40);
            writer.Write(width);
            writer.Write(height);
            writer.Write((short)1);
            writer.Write((short)32);
            writer.Write(0);
            writer.Write(width * height * 4);
            for (int i = header; i < data.Length; i += 4)
            {
                data[i] = data[i + 1] = data[i + 2] = grey;
                data[i + 3] = 255;
            }
            return data;
        }
    }

    /// <summary>A capture parameter holding one value.</summary>
    internal class MockParameter : ICaptureParameterBrightness, ICaptureParameterSharpness, ICaptureParameterWhiteBalance,
        ICaptureParameterImageResolution, ICaptureParameterVideoResolution, ICaptureParameterVideoDigitalZoom, ICaptureParameterVideoQuality,
        ICaptureParameterFrameRateMaximum, ICaptureParameterPanoramaOverlap, ICaptureParameterPanoramaExposureMode, ICaptureParameterFrame
    {
        public MockParameter(CaptureParameterType type)
        {
            Type = type;
            Resolution = type == CaptureParameterType.VideoResolution ? Resolution.HD960x540 : Resolution.XGA1024x768;
        }

        public CaptureParameterType Type { get; }
        public int Brightness { get; set; }
        public int MinBrightness => -3;
        public int MaxBrightness => 3;
        public int SharpnessModifier { get; set; }
        public int MaxSharpnessValue => 3;
        public WhiteBalanceType WhiteBalanceType { get; set; } = WhiteBalanceType.AWB;
        public Resolution Resolution { get; set; }
        public int ZoomStep { get; set; } = 1;
        public double Quality { get; set; } = 0.4;
        public FrameRate FrameRateMaximum { get; set; } = FrameRate.fps5;
        public int Overlap { get; set; } = 20;
        public PanoramaExposureMode ExposureMode { get; set; } = PanoramaExposureMode.PanoramaExposureModeAuto;
        public IFrame Frame { get; set; }

        IEnumerable<Resolution> ICaptureParameterImageResolution.ListSupportedResolutions() => new[] { Resolution.XGA1024x768, new Resolution(2048, 1536) };
        IEnumerable<Resolution> ICaptureParameterVideoResolution.ListSupportedResolutions() => new[] { Resolution.HD960x540 };
        public IEnumerable<FrameRate> ListSupportedFrameRates() => new[] { FrameRate.fps1, FrameRate.fps5 };

        public IFrame CreateFrame(FrameType frameType)
        {
            switch (frameType)
            {
                // A planar frame is spanned by two opposite corners, as a rectangular one is.
                case FrameType.Rectangular:
                case FrameType.Planar:
                    return new FrameRectangular(0.0, Math.PI);
                case FrameType.Full:
                case FrameType.FullDome:
                    return new FrameFull(0.0, MockScanner.VerticalLimit);
                default:
                    throw new OperationNotSupportedException($"The mock camera has no {frameType} panorama frame.");
            }
        }

        /// <summary>The value of a parameter of this type among those given, or the default one.</summary>
        public static MockParameter Find(IEnumerable<ICaptureParameter> parameters, CaptureParameterType type)
            => parameters?.OfType<MockParameter>().FirstOrDefault(p => p.Type == type) ?? new MockParameter(type);
    }

    internal abstract class MockFeature : ICameraFeatureBasic
    {
        private readonly CaptureParameterType[] _types;

        protected MockFeature(MockTotalStationSensor sensor, CameraInformation camera, CameraFeatureType featureType, params CaptureParameterType[] types)
        {
            Sensor = sensor;
            Camera = camera;
            FeatureType = featureType;
            _types = types;
        }

        protected MockTotalStationSensor Sensor { get; }

        /// <summary>The camera the feature belongs to, which its images name.</summary>
        protected CameraInformation Camera { get; }

        public CameraFeatureType FeatureType { get; }

        /// <summary>The parameters last set.</summary>
        protected IEnumerable<ICaptureParameter> Parameters { get; set; } = Enumerable.Empty<ICaptureParameter>();

        public bool IsSupported(CaptureParameterType captureParameterType) => _types.Contains(captureParameterType);
        public IEnumerable<CaptureParameterType> ListSupportedCaptureParameterTypes() => _types;

        public ICaptureParameter CreateCaptureParameter(CaptureParameterType captureParameterType)
        {
            if (!IsSupported(captureParameterType))
            {
                throw new OperationNotSupportedException($"The mock camera has no {captureParameterType} parameter here.");
            }
            return new MockParameter(captureParameterType);
        }

        public void SetParameter(IEnumerable<ICaptureParameter> parameters) => Parameters = parameters.ToList();

        protected MockImage Take(CaptureType captureType, CaptureParameterType resolution)
        {
            Sensor.CheckConnected();
            return new MockImage(Sensor, Camera, captureType, MockParameter.Find(Parameters, resolution).Resolution, MockParameter.Find(Parameters, CaptureParameterType.Brightness).Brightness);
        }
    }

    internal class MockImageFeature : MockFeature, ICameraFeatureImage
    {
        public MockImageFeature(MockTotalStationSensor sensor, CameraInformation camera)
            : base(sensor, camera, CameraFeatureType.Image, CaptureParameterType.Brightness, CaptureParameterType.Sharpness, CaptureParameterType.WhiteBalance, CaptureParameterType.ImageResolution)
        {
        }

        public IImagePropertyCapture CaptureImage(IEnumerable<IImageCaptureParameter> parameters)
        {
            SetParameter(parameters ?? Enumerable.Empty<IImageCaptureParameter>());
            return Take(CaptureType.Image, CaptureParameterType.ImageResolution);
        }
    }

    /// <summary>Streams a frame at the frame rate asked while started.</summary>
    internal class MockVideoFeature : MockFeature, ICameraFeatureVideo, IDisposable
    {
        private readonly object _sync = new object();
        private MockStream _stream;

        public MockVideoFeature(MockTotalStationSensor sensor, CameraInformation camera)
            : base(sensor, camera, CameraFeatureType.Video, CaptureParameterType.Brightness, CaptureParameterType.Sharpness, CaptureParameterType.WhiteBalance,
                   CaptureParameterType.VideoResolution, CaptureParameterType.DigitalZoom, CaptureParameterType.VideoQuality, CaptureParameterType.VideoFrameRate)
        {
        }

        public event EventHandler<StreamingStateChangedEventArgs> VideoStreamingStateChanged;
        public event EventHandler<VideoStreamingUpdateEventArgs> VideoUpdate;

        public StreamingState VideoStreamingState { get; private set; } = StreamingState.Stopped;

        public void StartVideo(IEnumerable<IVideoCaptureParameter> parameters)
        {
            Sensor.CheckConnected();
            ChangeVideo(parameters);
            VideoStreamingState = StreamingState.Streaming;
            VideoStreamingStateChanged?.Invoke(this, new StreamingStateChangedEventArgs(VideoStreamingState));
        }

        public void ChangeVideo(IEnumerable<IVideoCaptureParameter> parameters)
        {
            lock (_sync)
            {
                SetParameter(parameters ?? Enumerable.Empty<IVideoCaptureParameter>());
                int interval = MockParameter.Find(Parameters, CaptureParameterType.VideoFrameRate).FrameRateMaximum == FrameRate.fps1 ? 1000 : 200;
                _stream?.Dispose();
                _stream = new MockStream(() => VideoUpdate?.Invoke(this, new VideoStreamingUpdateEventArgs(Take(CaptureType.VideoAndPanoramic, CaptureParameterType.VideoResolution))), interval);
                _stream.Start();
            }
        }

        public void StopVideo()
        {
            lock (_sync)
            {
                _stream?.Dispose();
                _stream = null;
            }
            VideoStreamingState = StreamingState.Stopped;
            VideoStreamingStateChanged?.Invoke(this, new StreamingStateChangedEventArgs(VideoStreamingState));
        }

        public void Dispose() => StopVideo();
    }

    internal class MockPanoramaEstimate : IPanoramaEstimate
    {
        public int ImagesTotal { get; set; }
        public int ImagesCompleted { get; set; }
        public TimeEstimate TimeEstimate { get; set; }
    }

    /// <summary>Turns to each direction of the frame, a field of view less the overlap apart, and takes a frame there.</summary>
    internal class MockPanoramaFeature : MockFeature, ICameraFeaturePanorama
    {
        private const double SecondsPerImage = 0.05;
        private volatile bool _stop;

        public MockPanoramaFeature(MockTotalStationSensor sensor, CameraInformation camera)
            : base(sensor, camera, CameraFeatureType.Panoramic, CaptureParameterType.Brightness, CaptureParameterType.Sharpness, CaptureParameterType.WhiteBalance,
                   CaptureParameterType.Frame, CaptureParameterType.PanoramaOverlap, CaptureParameterType.PanoramaExposureMode)
        {
        }

        public event EventHandler<PanoramaUpdateEventArgs> PanoramaImage;
        public event EventHandler<PanoramaStateChangedEventArgs> PanoramaStateChanged;
        public event EventHandler<PanoramaStatusUpdateEventArgs> PanoramaStatusUpdate;

        public PanoramaState State { get; private set; } = PanoramaState.DataEmpty;

        public IPanoramaEstimate EstimatePanorama(IEnumerable<IPanoramicCaptureParameter> parameters)
        {
            int count = Directions(parameters).Count;
            return new MockPanoramaEstimate { ImagesTotal = count, TimeEstimate = Estimate(count, 0) };
        }

        public void StartPanorama(IEnumerable<IPanoramicCaptureParameter> parameters)
        {
            Sensor.CheckConnected();
            var directions = Directions(parameters);
            SetParameter(parameters);
            _stop = false;
            SetState(PanoramaState.Started);
            SetState(PanoramaState.Busy);
            for (int i = 0; i < directions.Count && !_stop; i++)
            {
                Sensor.Point(directions[i].HorizontalAngle, directions[i].VerticalAngle);
                Thread.Sleep((int)(SecondsPerImage * 1000));
                PanoramaImage?.Invoke(this, new PanoramaUpdateEventArgs(Take(CaptureType.VideoAndPanoramic, CaptureParameterType.ImageResolution)));
                PanoramaStatusUpdate?.Invoke(this, new PanoramaStatusUpdateEventArgs(new MockPanoramaEstimate { ImagesTotal = directions.Count, ImagesCompleted = i + 1, TimeEstimate = Estimate(directions.Count, i + 1) }));
            }
            SetState(PanoramaState.Normal);
        }

        public void StopPanorama() => _stop = true;

        private static TimeEstimate Estimate(int total, int done)
            => new TimeEstimate(TimeSpan.FromSeconds(done * SecondsPerImage), TimeSpan.FromSeconds((total - done) * SecondsPerImage), TimeSpan.FromSeconds(total * SecondsPerImage));

        /// <summary>The face-1 circle readings of the frames' directions, row by row.</summary>
        private static List<SphericalAngles> Directions(IEnumerable<IPanoramicCaptureParameter> parameters)
        {
            var frame = MockParameter.Find(parameters, CaptureParameterType.Frame).Frame ?? new FrameFull(0.0, MockScanner.VerticalLimit);
            double overlap = Math.Min(90, Math.Max(0, MockParameter.Find(parameters, CaptureParameterType.PanoramaOverlap).Overlap)) / 100.0;
            double stepH = MockCamera.HorizontalFieldOfView * (1.0 - overlap), stepV = MockCamera.VerticalFieldOfView * (1.0 - overlap);
            double hFrom = 0.0, hSpan = 2.0 * Math.PI - stepH, vFrom, vTo;
            if (frame is IFrameRectangular rectangle)
            {
                hFrom = rectangle.UpperLeftCorner.HorizontalAngle;
                hSpan = rectangle.HorizontalSpan;
                vFrom = rectangle.UpperLeftCorner.VerticalAngle;
                vTo = rectangle.LowerRightCorner.VerticalAngle;
            }
            else if (frame is FrameFull full)
            {
                vFrom = full.VerticalAngleMinimum;
                vTo = full.VerticalAngleMaximum;
            }
            else
            {
                throw new OperationNotSupportedException("The mock camera cannot take a panorama of this frame.");
            }
            var directions = new List<SphericalAngles>();
            for (double v = vFrom; v <= vTo + 1e-9; v += stepV)
            {
                for (double h = 0.0; h <= hSpan + 1e-9; h += stepH)
                {
                    directions.Add(new SphericalAngles(MockSite.Normalize(hFrom + h), v));
                }
            }
            return directions;
        }

        private void SetState(PanoramaState state)
        {
            State = state;
            PanoramaStateChanged?.Invoke(this, new PanoramaStateChangedEventArgs(state));
        }
    }

    /// <summary>The telescope's focus: automatic on what the line of sight meets, or set by distance or motor step.</summary>
    internal class MockFocusFeature : ICameraFeatureFocus
    {
        private const double StepsMetres = 1000.0;
        private readonly MockTotalStationSensor _sensor;
        private FocusMode _mode = FocusMode.FocusModeAuto;
        private double _distance = 10.0;

        public MockFocusFeature(MockTotalStationSensor sensor)
        {
            _sensor = sensor;
        }

        public event EventHandler<FocusChangedEventArgs> FocusChanged;
        public event EventHandler<FocusModeChangedEventArgs> FocusModeChanged;

        public CameraFeatureType FeatureType => CameraFeatureType.Focus;

        public FocusMode FocusMode
        {
            get => _mode;
            set
            {
                _mode = value;
                FocusModeChanged?.Invoke(this, new FocusModeChangedEventArgs(value));
            }
        }

        public void FocusToDistance(double distance)
        {
            if (!(distance > 0.0))
            {
                throw new ArgumentOutOfRangeException(nameof(distance), distance, "The focus distance must be positive.");
            }
            _mode = FocusMode.FocusModeManual;
            _distance = distance;
            FocusChanged?.Invoke(this, new FocusChangedEventArgs(distance));
        }

        public double GetCurrentFocusDistance()
        {
            if (_mode == FocusMode.FocusModeAuto)
            {
                double seen = MockSite.Cast(_sensor.HorizontalAngle, _sensor.VerticalAngle, out _);
                if (!double.IsNaN(seen))
                {
                    _distance = seen;
                }
            }
            return _distance;
        }

        /// <summary>The motor step: the inverse of the focus distance, in steps of a thousandth per metre.</summary>
        public int GetFocus() => (int)Math.Round(StepsMetres / GetCurrentFocusDistance());

        public void SetFocus(int step) => FocusToDistance(StepsMetres / Math.Max(1, step));
    }

    internal class MockCamera : CameraBase
    {
        public const double HorizontalFieldOfView = 0.35;
        public const double VerticalFieldOfView = 0.2625;
        public const double PixelSize = 1.4e-6;

        private readonly ICameraFeature[] _features;

        public MockCamera(MockTotalStationSensor sensor, CameraInformation camera)
            : base(camera)
        {
            _features = new ICameraFeature[] { new MockImageFeature(sensor, camera), new MockVideoFeature(sensor, camera), new MockPanoramaFeature(sensor, camera), new MockFocusFeature(sensor) };
        }

        /// <summary>The camera model is given with each image rather than for the camera.</summary>
        public override IEnumerable<IImagingProperty> Properties => Enumerable.Empty<IImagingProperty>();

        protected override IEnumerable<ICameraFeature> Features => _features;

        public void StopVideo() => _features.OfType<MockVideoFeature>().First().StopVideo();
    }

    /// <summary>The telescope camera, under the names the program asks for it: the standard camera and the scan screen's two panorama cameras.</summary>
    internal class MockVision : ISsiVision, IDisposable
    {
        private readonly MockCamera[] _cameras;

        public MockVision(MockTotalStationSensor sensor)
        {
            _cameras = new[] { CameraInformation.Standard, CameraInformation.CameraInformation2, CameraInformation.CameraInformation3 }
                .Select(camera => new MockCamera(sensor, camera)).ToArray();
        }

        public InterfaceType InterfaceType => InterfaceTypeVision.Vision;

        public IEnumerable<CameraInformation> ListAvailableCameras() => _cameras.Select(c => c.CameraInformation);

        public bool HasCamera(CameraInformation cameraInformation) => GetCamera(cameraInformation) != null;

        /// <summary>The camera, or null for a camera the mock does not have.</summary>
        public ICamera GetCamera(CameraInformation cameraId) => _cameras.FirstOrDefault(c => c.CameraInformation == cameraId);

        /// <summary>The mock sends raw frames: there is no H.264 video to decode.</summary>
        public Stream DecodeH264Frame(byte[] h264buffer, int width, int height) => DecodeH264Frame(h264buffer, width, height, out _);

        public Stream DecodeH264Frame(byte[] h264buffer, int width, int height, out int decodeStatus)
        {
            throw new OperationNotSupportedException("The mock camera sends no H.264 video.");
        }

        public void Dispose()
        {
            foreach (var camera in _cameras)
            {
                camera.StopVideo();
            }
        }
    }
}
