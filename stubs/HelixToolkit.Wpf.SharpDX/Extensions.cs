// Stand-in for HelixToolkit.Wpf.SharpDX's conversions between the WPF 3D and media types and the
// SharpDX math types, and HelixToolkit.Wpf's ear-cutting polygon triangulator.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Media3D;
using global::SharpDX;
using Point = System.Windows.Point;

namespace HelixToolkit.Wpf.SharpDX
{
    public static class VectorExtensions
    {
        public static Vector3 ToVector3(this Point3D point) => new Vector3((float)point.X, (float)point.Y, (float)point.Z);
        public static Vector3 ToVector3(this Vector3D vector) => new Vector3((float)vector.X, (float)vector.Y, (float)vector.Z);
        public static Vector3D ToVector3D(this Vector3 vector) => new Vector3D(vector.X, vector.Y, vector.Z);
        public static Point3D ToPoint3D(this Vector3 vector) => new Point3D(vector.X, vector.Y, vector.Z);

        public static Vector3 Normalized(this Vector3 vector)
        {
            vector.Normalize();
            return vector;
        }

        public static Color4 ToColor4(this System.Windows.Media.Color color) => new Color4(color.R / 255f, color.G / 255f, color.B / 255f, color.A / 255f);

        public static Matrix3D ToMatrix3D(this Matrix m) => new Matrix3D(
            m.M11, m.M12, m.M13, m.M14,
            m.M21, m.M22, m.M23, m.M24,
            m.M31, m.M32, m.M33, m.M34,
            m.M41, m.M42, m.M43, m.M44);

        public static Matrix ToMatrix(this Matrix3D m) => new Matrix(
            (float)m.M11, (float)m.M12, (float)m.M13, (float)m.M14,
            (float)m.M21, (float)m.M22, (float)m.M23, (float)m.M24,
            (float)m.M31, (float)m.M32, (float)m.M33, (float)m.M34,
            (float)m.OffsetX, (float)m.OffsetY, (float)m.OffsetZ, (float)m.M44);
    }
}

namespace HelixToolkit.Wpf
{
    public static class CuttingEarsTriangulator
    {
        /// <summary>
        /// The triangles (three indices each, counter-clockwise) of a simple polygon, cut off ear by
        /// ear; null when the polygon has fewer than three points or cannot be cut.
        /// </summary>
        public static IList<int> Triangulate(IList<Point> contour)
        {
            int n = contour?.Count ?? 0;
            if (n < 3)
            {
                return null;
            }
            var result = new List<int>();
            var v = new List<int>();
            bool counterClockwise = Area(contour) > 0;
            for (int i = 0; i < n; i++)
            {
                v.Add(counterClockwise ? i : n - 1 - i);
            }
            int guard = 2 * v.Count;
            int current = v.Count - 1;
            while (v.Count > 2)
            {
                if (guard-- <= 0)
                {
                    return null;
                }
                int u = current % v.Count;
                int w = (u + 1) % v.Count;
                int x = (w + 1) % v.Count;
                if (IsEar(contour, u, w, x, v))
                {
                    result.Add(v[u]);
                    result.Add(v[w]);
                    result.Add(v[x]);
                    v.RemoveAt(w);
                    guard = 2 * v.Count;
                }
                current = w;
            }
            return result;
        }

        private static double Area(IList<Point> contour)
        {
            double area = 0;
            for (int p = contour.Count - 1, q = 0; q < contour.Count; p = q++)
            {
                area += contour[p].X * contour[q].Y - contour[q].X * contour[p].Y;
            }
            return area / 2;
        }

        private static bool IsEar(IList<Point> contour, int u, int v, int w, List<int> indices)
        {
            var a = contour[indices[u]];
            var b = contour[indices[v]];
            var c = contour[indices[w]];
            if ((b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X) <= 1e-12)
            {
                return false;
            }
            for (int p = 0; p < indices.Count; p++)
            {
                if (p == u || p == v || p == w)
                {
                    continue;
                }
                if (Inside(a, b, c, contour[indices[p]]))
                {
                    return false;
                }
            }
            return true;
        }

        private static bool Inside(Point a, Point b, Point c, Point p)
        {
            double c1 = (c.X - b.X) * (p.Y - b.Y) - (c.Y - b.Y) * (p.X - b.X);
            double c2 = (b.X - a.X) * (p.Y - a.Y) - (b.Y - a.Y) * (p.X - a.X);
            double c3 = (a.X - c.X) * (p.Y - c.Y) - (a.Y - c.Y) * (p.X - c.X);
            return c1 >= 0 && c2 >= 0 && c3 >= 0;
        }
    }
}
