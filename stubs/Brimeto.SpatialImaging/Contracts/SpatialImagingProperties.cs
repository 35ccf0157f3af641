// Stand-in for the outside Brimeto spatial-imaging contracts (Brimeto.Contracts.SpatialImaging):
// the calibration properties a spatial image is built from. The SSI camera properties derive
// from these interfaces, so they can be handed straight to the SpatialImageFactory.
namespace Brimeto.Contracts.SpatialImaging
{
    /// <summary>
    /// Any property of a spatial image.
    /// </summary>
    public interface ISpatialImagingProperty
    {
    }

    /// <summary>
    /// A property that may be left out; a default takes its place.
    /// </summary>
    public interface IOptionalSpatialImagingProperty : ISpatialImagingProperty
    {
    }

    public enum LensType
    {
        /// <summary>Central projection: the image radius is f·tan(angle).</summary>
        Conventional,
        /// <summary>Equidistant fisheye: the image radius is f·angle.</summary>
        FisheyeType1
    }

    /// <summary>
    /// Sensor size, principal point and principal distance, all in sensor pixels.
    /// </summary>
    public interface IIntrinsicProperty : ISpatialImagingProperty
    {
        int WidthInPixel { get; }
        int HeightInPixel { get; }
        double PrincipalPointColumnInPixel { get; }
        double PrincipalPointRowInPixel { get; }
        double PrincipalDistanceInPixel { get; }
    }

    /// <summary>
    /// Lens type and distortion. The symmetric coefficients give the radial shift
    /// k2·r³ + k4·r⁵ + k6·r⁷ + k8·r⁹ and the asymmetric ones the decentring, with r in units of the
    /// principal distance.
    /// </summary>
    public interface IIntrinsicDistortionProperty : IOptionalSpatialImagingProperty
    {
        LensType Lens { get; }
        double AngularMagnification { get; }
        double Symmetric2 { get; }
        double Symmetric4 { get; }
        double Symmetric6 { get; }
        double Symmetric8 { get; }
        double AsymmetricRow { get; }
        double AsymmetricCol { get; }
    }

    /// <summary>
    /// The window of the sensor the image was cut from and the size it was scaled to.
    /// </summary>
    public interface IImageProperty : IOptionalSpatialImagingProperty
    {
        int SourceColumnInPixel { get; }
        int SourceRowInPixel { get; }
        int SourceWidthInPixel { get; }
        int SourceHeightInPixel { get; }
        int ImageWidth { get; }
        int ImageHeight { get; }
    }

    /// <summary>
    /// Camera pose in the telescope frame (metres, rotation vector in radians) and the normalized
    /// offsets of the tracker cross.
    /// </summary>
    public interface IExtrinsicCameraRelativeToTelescopeProperty : ISpatialImagingProperty
    {
        double CameraPositionX { get; }
        double CameraPositionY { get; }
        double CameraPositionZ { get; }
        double CameraRotationX { get; }
        double CameraRotationY { get; }
        double CameraRotationZ { get; }
        double HorizontalTrackerOffset { get; }
        double VerticalTrackerOffset { get; }
    }

    /// <summary>
    /// Telescope pose in the instrument frame (metres, rotation vector in radians) and the
    /// trunnion (image tilt) angle.
    /// </summary>
    public interface IExtrinsicTelescopeRelativeToInstrumentProperty : IOptionalSpatialImagingProperty
    {
        double PositionX { get; }
        double PositionY { get; }
        double PositionZ { get; }
        double RotationX { get; }
        double RotationY { get; }
        double RotationZ { get; }
        double Trunnion { get; }
    }

    /// <summary>
    /// EDM pose in the telescope frame (metres, rotation vector in radians).
    /// </summary>
    public interface IExtrinsicEdmRelativeToTelescopeProperty : IOptionalSpatialImagingProperty
    {
        double EdmPositionX { get; }
        double EdmPositionY { get; }
        double EdmPositionZ { get; }
        double EdmRotationX { get; }
        double EdmRotationY { get; }
        double EdmRotationZ { get; }
    }

    /// <summary>
    /// Physical size of one sensor pixel.
    /// </summary>
    public interface ICameraProperty : IOptionalSpatialImagingProperty
    {
        double PixelSize { get; }
    }
}
