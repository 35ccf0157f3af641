// Stand-in for the Brimeto JobXML value types: lens models, prisms, image and scan kinds, how an
// instrument height was measured and how distances are shown.
namespace Brimeto.Jxl.Types
{
    public enum LensModelType
    {
        Rectilinear,
        FTheta,
    }

    public enum PrismType
    {
        None,
        One396MiniPrism,
    }

    public enum ImageType
    {
        CameraFull,
    }

    /// <summary>The scan frame kinds, numbered as the instrument's frame types.</summary>
    public enum ScanType
    {
        Full,
        Rectangular,
        Ring,
        Dome,
        FullDome,
        Polygonal,
        Planar,
    }

    public enum HeightMeasurementType
    {
        Vertical,
        Slope,
        BottomNotch,
        Center,
        EDM,
        Bottom,
        Top,
    }

    public enum DistanceDisplayType
    {
        Grid,
        Horizontal,
    }
}
