// Stand-in for the parts of the Brimeto SSI SDK that only SiteMeasure's scan and vision screens
// (007) use: the size and format of a captured video frame, and the precision that comes with a
// distance observation.
namespace Brimeto.Ssi.Interfaces.Vision.Image
{
    public enum ImageFormatType
    {
        Jpeg,
        Bgr32,
        H264RawFrame,
    }

    public partial interface IImageCapture
    {
        int Width { get; }
        int Height { get; }
        ImageFormatType Format { get; }
    }
}

namespace Brimeto.Ssi.Interfaces.TotalStation.Observations
{
    /// <summary>The standard deviation of a measured slope distance, in metres.</summary>
    public interface IDistancePrecisionObservation : IObservation
    {
        double SlopeDistancePrecision { get; }
    }
}
