/*
 * Computes the slope area of a triangle in 3D and tests whether any non-adjacent edges of a closed
 * polygon cross or touch in the E-N plane, ignoring Z. HaveACrossPnt pairs up the edges and passes
 * each pair to IsCross. IsCross uses the side signs from Cross, and it calls OnSegment to catch
 * endpoints that touch or overlap. All methods are static and share no state.
 */
using System;

namespace ObveDex.Mobile.Common.Calculation
{
    /// <summary>
    /// 立体の基本計算（三角形の面積・多角形の辺の交差）
    /// </summary>
    public class BasicCalc3D
    {
        /// <summary>
        /// 3点で作る三角形の斜面積を求めます。3次元座標の無い点があるときは DataEmpty です。
        /// </summary>
        /// <param name="coords">三角形の頂点（3点）</param>
        public static Distance GetTriangleArea3D(Coordinate[] coords)
        {
            if (coords == null || coords.Length < 3 ||
                !coords[0].IsExist3D() || !coords[1].IsExist3D() || !coords[2].IsExist3D())
            {
                return Distance.DataEmpty;
            }
            // Edge vectors run from vertex 0. For example, p0=(0,0,0), p1=(N=3,0,0) and
            // p2=(0,E=4,0) give cZ=3*4=12 and an area of 6.
            double aN = coords[1].N - coords[0].N;
            double aE = coords[1].E - coords[0].E;
            double aZ = coords[1].Z - coords[0].Z;
            double bN = coords[2].N - coords[0].N;
            double bE = coords[2].E - coords[0].E;
            double bZ = coords[2].Z - coords[0].Z;
            // 2辺の外積の大きさの半分
            double cN = aE * bZ - aZ * bE;
            double cE = aZ * bN - aN * bZ;
            double cZ = aN * bE - aE * bN;
            // Collinear or coincident vertices give a zero cross product, so the area is 0, not
            // DataEmpty.
            return (Distance)(Math.Sqrt(cN * cN + cE * cE + cZ * cZ) / 2.0);
        }

        /// <summary>
        /// 多角形（終点から始点へ閉じる）の隣り合わない辺どうしが平面上で交わる（接する）かを調べます。
        /// </summary>
        /// <param name="coords">多角形の頂点</param>
        public static bool HaveACrossPnt(Coordinate[] coords)
        {
            // With three vertices every edge pair is adjacent, so only four or more vertices can
            // cross.
            if (coords == null || coords.Length < 4)
            {
                return false;
            }
            int count = coords.Length;
            for (int i = 0; i < count; i++)
            {
                // Starting j at i+2 skips the edge that shares vertex i+1. Edge j closes back to
                // vertex 0 through the modulo.
                for (int j = i + 2; j < count; j++)
                {
                    // 最後の辺と最初の辺は頂点を共有する
                    if (i == 0 && j == count - 1)
                    {
                        continue;
                    }
                    if (IsCross(coords[i], coords[(i + 1) % count], coords[j], coords[(j + 1) % count]))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 線分 p1-p2 と線分 p3-p4 が交わる（端点で接する場合を含む）か
        /// </summary>
        private static bool IsCross(Coordinate p1, Coordinate p2, Coordinate p3, Coordinate p4)
        {
            double d1 = Cross(p3, p4, p1);
            double d2 = Cross(p3, p4, p2);
            double d3 = Cross(p1, p2, p3);
            double d4 = Cross(p1, p2, p4);
            // Strictly opposite signs on both lines mean a proper interior crossing.
            if (((d1 > 0 && d2 < 0) || (d1 < 0 && d2 > 0)) && ((d3 > 0 && d4 < 0) || (d3 < 0 && d4 > 0)))
            {
                return true;
            }
            // A zero side value means the point lies on the other line. OnSegment then confirms
            // that it is within the segment.
            return (d1 == 0 && OnSegment(p3, p4, p1)) || (d2 == 0 && OnSegment(p3, p4, p2)) ||
                   (d3 == 0 && OnSegment(p1, p2, p3)) || (d4 == 0 && OnSegment(p1, p2, p4));
        }

        private static double Cross(Coordinate a, Coordinate b, Coordinate c)
        {
            // The sign gives the side of c relative to a→b. For example, a=(0,0), b=(E=1,N=0),
            // c=(E=0,N=1) gives 1, which is positive.
            return ((double)b.E - a.E) * ((double)c.N - a.N) - ((double)b.N - a.N) * ((double)c.E - a.E);
        }

        private static bool OnSegment(Coordinate a, Coordinate b, Coordinate c)
        {
            // The bounding-box check only means "on the segment" once c is known to be collinear
            // with a-b.
            return Math.Min(a.E, b.E) <= c.E && c.E <= Math.Max(a.E, b.E) &&
                   Math.Min(a.N, b.N) <= c.N && c.N <= Math.Max(a.N, b.N);
        }
    }
}
