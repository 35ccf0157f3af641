// Stand-in for the outside Brimeto geometry library (Brimeto.Vce.Geometry): a rotation vector
// (axis times angle in radians, counter-clockwise by the right-hand rule). Its components are
// named f, g, h and also X, Y, Z.
namespace Brimeto.Vce.Geometry
{
    public struct BiVector3D
    {
        public readonly double f;
        public readonly double g;
        public readonly double h;

        public BiVector3D(double f, double g, double h)
        {
            this.f = f;
            this.g = g;
            this.h = h;
        }

        public double X { get { return f; } }
        public double Y { get { return g; } }
        public double Z { get { return h; } }
    }
}
