// Stand-in for the outside Brimeto spatial-imaging contracts (Brimeto.Contracts.SpatialImaging):
// plain value classes of the property interfaces.
namespace Brimeto.Contracts.SpatialImaging
{
    public class IntrinsicProperty : IIntrinsicProperty
    {
        public IntrinsicProperty(int widthInPixel, int heightInPixel, double principalPointColumnInPixel, double principalPointRowInPixel, double principalDistanceInPixel)
        {
            WidthInPixel = widthInPixel;
            HeightInPixel = heightInPixel;
            PrincipalPointColumnInPixel = principalPointColumnInPixel;
            PrincipalPointRowInPixel = principalPointRowInPixel;
            PrincipalDistanceInPixel = principalDistanceInPixel;
        }

        public int WidthInPixel { get; }
        public int HeightInPixel { get; }
        public double PrincipalPointColumnInPixel { get; }
        public double PrincipalPointRowInPixel { get; }
        public double PrincipalDistanceInPixel { get; }
    }

    public class IntrinsicDistortionProperty : IIntrinsicDistortionProperty
    {
        /// <summary>
        /// A conventional lens without magnification or distortion.
        /// </summary>
        public IntrinsicDistortionProperty()
            : this(LensType.Conventional, 1.0, 0.0, 0.0, 0.0, 0.0, 0.0, 0.0)
        {
        }

        public IntrinsicDistortionProperty(LensType lens, double angularMagnification, double symmetric2, double symmetric4, double symmetric6, double symmetric8, double asymmetricRow, double asymmetricCol)
        {
            Lens = lens;
            AngularMagnification = angularMagnification;
            Symmetric2 = symmetric2;
            Symmetric4 = symmetric4;
            Symmetric6 = symmetric6;
            Symmetric8 = symmetric8;
            AsymmetricRow = asymmetricRow;
            AsymmetricCol = asymmetricCol;
        }

        public LensType Lens { get; }
        public double AngularMagnification { get; }
        public double Symmetric2 { get; }
        public double Symmetric4 { get; }
        public double Symmetric6 { get; }
        public double Symmetric8 { get; }
        public double AsymmetricRow { get; }
        public double AsymmetricCol { get; }
    }

    public class ImageProperty : IImageProperty
    {
        public ImageProperty(int sourceColumnInPixel, int sourceRowInPixel, int sourceWidthInPixel, int sourceHeightInPixel, int imageWidth, int imageHeight)
        {
            SourceColumnInPixel = sourceColumnInPixel;
            SourceRowInPixel = sourceRowInPixel;
            SourceWidthInPixel = sourceWidthInPixel;
            SourceHeightInPixel = sourceHeightInPixel;
            ImageWidth = imageWidth;
            ImageHeight = imageHeight;
        }

        public int SourceColumnInPixel { get; }
        public int SourceRowInPixel { get; }
        public int SourceWidthInPixel { get; }
        public int SourceHeightInPixel { get; }
        public int ImageWidth { get; }
        public int ImageHeight { get; }
    }

    public class ExtrinsicCameraRelativeToTelescopeProperty : IExtrinsicCameraRelativeToTelescopeProperty
    {
        public ExtrinsicCameraRelativeToTelescopeProperty(double cameraPositionX, double cameraPositionY, double cameraPositionZ, double cameraRotationX, double cameraRotationY, double cameraRotationZ, double horizontalTrackerOffset, double verticalTrackerOffset)
        {
            CameraPositionX = cameraPositionX;
            CameraPositionY = cameraPositionY;
            CameraPositionZ = cameraPositionZ;
            CameraRotationX = cameraRotationX;
            CameraRotationY = cameraRotationY;
            CameraRotationZ = cameraRotationZ;
            HorizontalTrackerOffset = horizontalTrackerOffset;
            VerticalTrackerOffset = verticalTrackerOffset;
        }

        public double CameraPositionX { get; }
        public double CameraPositionY { get; }
        public double CameraPositionZ { get; }
        public double CameraRotationX { get; }
        public double CameraRotationY { get; }
        public double CameraRotationZ { get; }
        public double HorizontalTrackerOffset { get; }
        public double VerticalTrackerOffset { get; }
    }

    public class ExtrinsicTelescopeRelativeToInstrumentProperty : IExtrinsicTelescopeRelativeToInstrumentProperty
    {
        /// <summary>
        /// The telescope at the instrument origin, level and looking along +Y, without trunnion.
        /// </summary>
        public ExtrinsicTelescopeRelativeToInstrumentProperty()
            : this(0.0, 0.0, 0.0, 0.0, 0.0, 0.0, 0.0)
        {
        }

        public ExtrinsicTelescopeRelativeToInstrumentProperty(double positionX, double positionY, double positionZ, double rotationX, double rotationY, double rotationZ, double trunnion)
        {
            PositionX = positionX;
            PositionY = positionY;
            PositionZ = positionZ;
            RotationX = rotationX;
            RotationY = rotationY;
            RotationZ = rotationZ;
            Trunnion = trunnion;
        }

        public double PositionX { get; }
        public double PositionY { get; }
        public double PositionZ { get; }
        public double RotationX { get; }
        public double RotationY { get; }
        public double RotationZ { get; }
        public double Trunnion { get; }
    }

    public class ExtrinsicEdmRelativeToTelescopeProperty : IExtrinsicEdmRelativeToTelescopeProperty
    {
        public ExtrinsicEdmRelativeToTelescopeProperty(double edmPositionX, double edmPositionY, double edmPositionZ, double edmRotationX, double edmRotationY, double edmRotationZ)
        {
            EdmPositionX = edmPositionX;
            EdmPositionY = edmPositionY;
            EdmPositionZ = edmPositionZ;
            EdmRotationX = edmRotationX;
            EdmRotationY = edmRotationY;
            EdmRotationZ = edmRotationZ;
        }

        public double EdmPositionX { get; }
        public double EdmPositionY { get; }
        public double EdmPositionZ { get; }
        public double EdmRotationX { get; }
        public double EdmRotationY { get; }
        public double EdmRotationZ { get; }
    }

    public class CameraProperty : ICameraProperty
    {
        public CameraProperty(double pixelSize)
        {
            PixelSize = pixelSize;
        }

        public double PixelSize { get; }
    }
}
