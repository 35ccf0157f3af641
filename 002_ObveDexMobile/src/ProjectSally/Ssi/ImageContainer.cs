/*
 * Wraps one captured instrument image together with a spatial image model built from the image's
 * calibration properties, and converts between survey angles, 3D points and normalized pixel
 * positions (0 to 1 across the width and height). Create reads the intrinsic, distortion and
 * extrinsic properties from the capture, works out the flip state from the instrument type, the
 * image or the sensor's face, and hands everything to the private constructor. Every conversion
 * goes through the spatial image model and, when IsImageFlipped is set, mirrors both normalized
 * coordinates with FlipPixel. Pixel-to-point projection uses ImageSlopeDistance, which falls back
 * to the last valid distance through a static field shared by all instances.
 */
using System;
using System.Windows.Media.Media3D;
using Logicross.Calc;
using ObveDex.Mobile.Common.Wrap;
using Brimeto.Contracts.SpatialImaging;
using Brimeto.Sil.Interfaces;
using Brimeto.Ssi;
using Brimeto.Ssi.Connection;
using Brimeto.Ssi.Interfaces.TotalStation;
using Brimeto.Ssi.Interfaces.Utilities.Point;
using Brimeto.Ssi.Interfaces.Vision.Image;
using Brimeto.Ssi.Interfaces.Vision.Property;
using Brimeto.Sil.SpatialImageProvider;
using PointF = System.Drawing.PointF;

namespace ProjectSally.Ssi
{
#pragma warning disable 1591
    public class ImageContainer
    {
        public IImageCapture CaptureImage { get; private set; }
        public double ImageSlopeDistance { get; private set; }
        public bool IsImageFlipped { get; private set; }
        /// <summary>
        /// Set by GetIsNeedImageFlip and only stored here; the conversions in this class depend on
        /// IsImageFlipped alone.
        /// </summary>
        public bool IsNeedImageFlip { get; private set; }
        /// <summary>
        /// The centre and four corner points are projected at ImageSlopeDistance once, when the
        /// container is built.
        /// </summary>
        private readonly Cartesian3DPoint _center;
        private readonly Cartesian3DPoint _topLeft;
        private readonly Cartesian3DPoint _topRight;
        private readonly Cartesian3DPoint _bottomLeft;
        private readonly Cartesian3DPoint _bottomRight;
        /// <summary>
        /// Half of the diagonal field of view in radians, derived from the horizontal and vertical
        /// fields of view in the constructor.
        /// </summary>
        private readonly double _diagonalFovHalf;
        private readonly ISpatialImage _spatialImage;
        /// <summary>
        /// Static and shared across all instances: it starts at 100.0 and is replaced by each
        /// constructor's effective distance, so a capture without a valid distance reuses the
        /// previous one.
        /// </summary>
        private static double _lastDistance = 100.0;
        public double HorizontalFieldOfView
        {
            get
            {
                if (_spatialImage == null)
                {
                    return Double.NaN;
                }

                return _spatialImage.HorizontalFieldOfViewInRadian();
            }
        }
        public double VerticalFieldOfView
        {
            get
            {
                if (_spatialImage == null)
                {
                    return Double.NaN;
                }

                return _spatialImage.VerticalFieldOfViewInRadian();
            }
        }

        public IImagePropertyIntrinsicDistortion LensDistorsion
        {
            // Each of these properties asks CaptureImage for the property again on every read;
            // nothing is cached.
            get { return CaptureImage.GetProperty<IImagePropertyIntrinsicDistortion>(ImagingPropertyType.Distortion); }
        }

        public IImagePropertyIntrinsic Principal
        {
            get { return CaptureImage.GetProperty<IImagePropertyIntrinsic>(ImagingPropertyType.Intrinsic); }
        }

        public IImagePropertyIntrinsicImage IntrinsicImage
        {
            get { return CaptureImage.GetProperty<IImagePropertyIntrinsicImage>(ImagingPropertyType.IntrinsicImage); }
        }

        public IImagePropertyExtrinsicCameraRelativeToTelescope CameraToTelescope
        {
            get { return CaptureImage.GetProperty<IImagePropertyExtrinsicCameraRelativeToTelescope>(ImagingPropertyType.CameraRelativeToTelescope); }
        }

        public IImagePropertyExtrinsicTelescopeRelativeToInstrument TelescopeToInstrument
        {
            get { return CaptureImage.GetProperty<IImagePropertyExtrinsicTelescopeRelativeToInstrument>(ImagingPropertyType.TelescopeRelativeToInstrument); }
        }

        public int Width
        {
            // Width and Height read the same Intrinsic property as Principal.
            get { return CaptureImage.GetProperty<IImagePropertyIntrinsic>(ImagingPropertyType.Intrinsic).WidthInPixel; }
        }

        public int Height
        {
            get { return CaptureImage.GetProperty<IImagePropertyIntrinsic>(ImagingPropertyType.Intrinsic).HeightInPixel; }
        }

        public double PixelSize
        {
            get { return CaptureImage.GetProperty<IImagePropertyCameraSpecs>(ImagingPropertyType.CameraSpecs).PixelSize; }
        }

        public int CameraId
        {
            get { return CaptureImage.GetProperty<ICameraImagePropertyCameraId>(ImagingPropertyType.CameraID).ID; }
        }

        public DateTime CreateDate { get; private set; }

        private ImageContainer(ISpatialImage spatialImage, IImageCapture image, double distance, bool isImageFlipped, bool isNeedImageFlip)
        {
            _spatialImage = spatialImage;
            CaptureImage = image;
            IsImageFlipped = isImageFlipped;
            IsNeedImageFlip = isNeedImageFlip;
            // Example: the first container is built with distance 0 or NaN, so ImageSlopeDistance
            // becomes 100.0; a later container built with 25.0 stores 25.0, and the next invalid
            // distance then falls back to 25.0.
            if (!Double.IsNaN(distance) && distance > 0)
            {
                ImageSlopeDistance = distance;
            }
            else
            {
                ImageSlopeDistance = _lastDistance;
            }
            _lastDistance = ImageSlopeDistance;
            // These calls must come after ImageSlopeDistance and IsImageFlipped are assigned,
            // because PixelToPoint projects at ImageSlopeDistance and mirrors its input when the
            // image is flipped.
            _center = PixelToPoint(0.5, 0.5);
            _topLeft = PixelToPoint(0, 0);
            _topRight = PixelToPoint(1, 0);
            _bottomLeft = PixelToPoint(0, 1);
            _bottomRight = PixelToPoint(1, 1);
            // Combines sin²(h/2) and sin²(v/2); for example, with h = v = 60°, each sine is 0.5,
            // the sum is 0.25 + 0.25 = 0.5, the square root is about 0.7071 and the arcsine gives
            // 45°.
            double hP = Math.Pow(Math.Sin(_spatialImage.HorizontalFieldOfViewInRadian() / 2.0), 2.0);
            double vP = Math.Pow(Math.Sin(_spatialImage.VerticalFieldOfViewInRadian() / 2.0), 2);
            _diagonalFovHalf = Math.Asin(Math.Sqrt(hP + vP));
            CreateDate = DateTime.Now;
        }

        public static ImageContainer Create(IImageCapture image, double distance, ISensor sensor)
        {
            IImagePropertyIntrinsic intrinsic
                = image.GetProperty<IImagePropertyIntrinsic>(ImagingPropertyType.Intrinsic);
            IImagePropertyIntrinsicDistortion distortion
                = image.GetProperty<IImagePropertyIntrinsicDistortion>(ImagingPropertyType.Distortion);
            IImagePropertyIntrinsicImage intrinsicImage
                = image.GetProperty<IImagePropertyIntrinsicImage>(ImagingPropertyType.IntrinsicImage);
            IImagePropertyExtrinsicCameraRelativeToTelescope cameraToTelescope
                = image.GetProperty<IImagePropertyExtrinsicCameraRelativeToTelescope>(ImagingPropertyType.CameraRelativeToTelescope);
            IImagePropertyExtrinsicTelescopeRelativeToInstrument telescopeToInstrument
                = image.GetProperty<IImagePropertyExtrinsicTelescopeRelativeToInstrument>(ImagingPropertyType.TelescopeRelativeToInstrument);
            IImagePropertyExtrinsicEdmRelativeToTelescope edmRelativeToTelescopeProperty
                = image.GetProperty<IImagePropertyExtrinsicEdmRelativeToTelescope>(ImagingPropertyType.EdmRelativeToTelescope);
            IImagePropertyCameraSpecs cameraProperty
                = image.GetProperty<IImagePropertyCameraSpecs>(ImagingPropertyType.CameraSpecs);
            var instrumnetType = VisionManager.InstrumentType;
            // Only a Horizontal flip type marks the image as flipped; any other FlipType value
            // leaves IsImageFlipped false.
            FlipType flipType = GetFlipType(image, sensor, instrumnetType);
            bool isImageFlipped = flipType == FlipType.Horizontal;
            bool isNeedImageFlip = GetIsNeedImageFlip(flipType, instrumnetType);
            ISpatialImage spatialImage =
                SpatialImageFactory.CreateSpatialImage(intrinsic, distortion, intrinsicImage, cameraToTelescope,
                    telescopeToInstrument, edmRelativeToTelescopeProperty, cameraProperty);
            return new ImageContainer(spatialImage, image, distance, isImageFlipped, isNeedImageFlip);
        }

        /// <summary>
        /// Gets the normalized pixel position the spatial image model reports for the telescope
        /// beam at the given distance, then mirrors it when the image is flipped.
        /// </summary>
        public void GetTelescopeBeam(double distance, out double x, out double y)
        {
            double normalX;
            double normalY;
            _spatialImage.GetTelescopeBeam(out normalX, out normalY, distance);
            if (IsImageFlipped)
            {
                FlipPixel(ref normalX, ref normalY);
            }
            x = normalX;
            y = normalY;
        }

        public void GetTelescopeBeam(out double x, out double y)
        {
            GetTelescopeBeam(ImageSlopeDistance, out x, out y);
        }

        /// <summary>
        /// Turns horizontal angle, vertical angle and slope distance into x, y, z, projects that
        /// point into the image, and mirrors the result when flipped; the returned Z is always 0.0.
        /// </summary>
        public Point3D AnglesToPixel(Avd angles)
        {
            double x;
            double y;
            double z;
            SurveyAngles.AnglesToPoint(angles.Ha, angles.Va, angles.Sd, out x, out y, out z);
            double normalX;
            double normalY;
            _spatialImage.PointToPixel(x, y, z, out normalX, out normalY);
            if (IsImageFlipped)
            {
                FlipPixel(ref normalX, ref normalY);
            }
            return new Point3D(normalX, normalY, 0.0);
        }

        public Point3D AnglesToPixel(Spherical3DPoint angles)
        {
            double x;
            double y;
            double z;
            SurveyAngles.AnglesToPoint(angles.HorizontalAngle, angles.VerticalAngle,
                angles.SlopeDistance, out x, out y, out z);
            double normalX;
            double normalY;
            _spatialImage.PointToPixel(x, y, z, out normalX, out normalY);
            if (IsImageFlipped)
            {
                FlipPixel(ref normalX, ref normalY);
            }
            return new Point3D(normalX, normalY, 0.0);
        }

        /// <summary>
        /// Same projection as AnglesToPixel, but it starts from a point that is already Cartesian.
        /// </summary>
        public Point3D PointToPixel(Xyz point)
        {
            double x;
            double y;
            _spatialImage.PointToPixel(point.X, point.Y, point.Z, out x, out y);
            if (IsImageFlipped)
            {
                FlipPixel(ref x, ref y);
            }
            return new Point3D(x, y, 0.0);
        }

        /// <summary>
        /// This is the inverse direction, so the flip is applied to the input pixel before the
        /// model projects it out to ImageSlopeDistance.
        /// </summary>
        public Cartesian3DPoint PixelToPoint(double normCol, double normRow)
        {
            if (IsImageFlipped)
            {
                FlipPixel(ref normCol, ref normRow);
            }
            double x;
            double y;
            double z;
            _spatialImage.PixelToPoint(normCol, normRow, ImageSlopeDistance, out x, out y, out z);
            return new Cartesian3DPoint(x, y, z);
        }

        public Spherical3DPoint PixelToAngles(double normCol, double normRow)
        {
            return PixelToAngles(normCol, normRow, ImageSlopeDistance);
        }

        /// <summary>
        /// The flip is applied to the input pixel first, and the given distance is used for the
        /// projection into angles.
        /// </summary>
        public Spherical3DPoint PixelToAngles(double normCol, double normRow, double distance)
        {
            if (IsImageFlipped)
            {
                FlipPixel(ref normCol, ref normRow);
            }
            double x;
            double y;
            _spatialImage.PixelToAngles(normCol, normRow, distance, out x, out y);
            return new Spherical3DPoint(x, y, ImageSlopeDistance);
        }
        /// <summary>
        /// Decodes the stream to a bitmap, mirrors it on both axes (RotateNoneFlipXY) and
        /// re-encodes it; this does not read or change IsImageFlipped.
        /// </summary>
        public System.IO.MemoryStream FlipImage(System.IO.Stream stream)
        {
            return GraphicTools.ConvertMemoryToStream(GraphicTools.RotateFlip(GraphicTools.ConvertStreamToBitmapImage(stream), RotateFlipType.RotateNoneFlipXY));
        }

        /// <summary>
        /// Mirrors both coordinates around 0.5, for example column 0.2 and row 0.9 become 0.8 and
        /// 0.1; because applying it twice restores the input, the same method serves both
        /// conversion directions.
        /// </summary>
        private static void FlipPixel(ref double col, ref double row)
        {
            row = 1 - row;
            col = 1 - col;
        }

        /// <summary>
        /// SX-series instruments take the flip from the image's own Flip property, while other
        /// instruments derive it from the face of a connected sensor.
        /// </summary>
        private static FlipType GetFlipType(IImageCapture image, ISensor sensor, VisionManager.Instrument_Type instrumnetType)
        {
            if (instrumnetType == VisionManager.Instrument_Type.SXSeries)
            {
                // A missing image or a missing Flip property means no flip.
                if (image == null)
                {
                    return FlipType.None;
                }
                else
                {
                    var imagePropFlip = image.GetProperty<IImagePropertyFlip>(ImagingPropertyType.Flip);
                    if (imagePropFlip == null)
                    {
                        return FlipType.None;
                    }
                    else
                    {
                        return image.GetProperty<IImagePropertyFlip>(ImagingPropertyType.Flip).FlipType;
                    }
                }
            }
            else
            {
                // Without a sensor, or with one that is not connected, the face cannot be queried,
                // so no flip is assumed.
                if (sensor == null
                    || sensor.ConnectionState != ConnectionState.Connected)
                {
                    return FlipType.None;
                }
                else
                {
                    ISsiFace face = sensor.GetInterface<ISsiFace>();
                    // Face 2 (any face other than FaceLeft, which is face 1) is reported as a horizontal flip.
                    if (face.GetFace() != Brimeto.Ssi.Interfaces.TotalStation.InstrumentFace.FaceLeft)
                    {
                        return FlipType.Horizontal;
                    }
                    else
                    {
                        return FlipType.None;
                    }
                }
            }
        }

        /// <summary>
        /// Only the SX series always returns false; every other instrument type, including unknown
        /// ones, needs a flip exactly when the flip type is Horizontal.
        /// </summary>
        private static bool GetIsNeedImageFlip(FlipType flipType, VisionManager.Instrument_Type instrumnetType)
        {
            switch (instrumnetType)
            {
                case VisionManager.Instrument_Type.SSeries:
                    {
                        return flipType == FlipType.Horizontal;
                    }
                case VisionManager.Instrument_Type.SXSeries:
                    {
                        return false;
                    }
                case VisionManager.Instrument_Type.RiSeries:
                    { 
                        return flipType == FlipType.Horizontal;
                    }
                default:
                    return flipType == FlipType.Horizontal;
            }
        }
    }
#pragma warning restore 1591
}
