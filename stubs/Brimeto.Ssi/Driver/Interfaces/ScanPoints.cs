// Stand-in for the Brimeto SSI SDK: the points a scanner hands out with its scan data (a point of the
// instrument frame, with the luminance of the return).

namespace Brimeto.Ssi.Interfaces.Utilities.Point
{
    /// <summary>A point in the instrument frame, in metres.</summary>
    public partial interface I3DPoint
    {
        double X { get; }
        double Y { get; }
        double Z { get; }
    }

    public partial class Cartesian3DPoint : I3DPoint
    {
    }
}

namespace Brimeto.Ssi.Interfaces.Scanner.Points
{
    /// <summary>A scanned point with the luminance (0 to 255) of its return.</summary>
    public partial class Cartesian3DPointAndLuminance : Brimeto.Ssi.Interfaces.Utilities.Point.Cartesian3DPoint
    {
        public Cartesian3DPointAndLuminance(double x, double y, double z, int luminance)
            : base(x, y, z)
        {
            Luminance = luminance;
        }

        public int Luminance { get; }
    }
}
