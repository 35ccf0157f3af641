// Stand-in for the outside Brimeto geometry library (Brimeto.Vce.Geometry): survey angles of a
// point in the instrument frame.
using System;

namespace Brimeto.Vce.Geometry
{
    public static class SurveyAngles
    {
        /// <summary>
        /// ha runs clockwise from +Y in [0, 2pi), va is the zenith angle and sd the distance
        /// from the origin.
        /// </summary>
        public static void PointToAngles(double x, double y, double z, out double ha, out double va, out double sd)
        {
            sd = Math.Sqrt(x * x + y * y + z * z);
            ha = Math.Atan2(x, y);
            if (ha < 0.0)
            {
                ha += 2.0 * Math.PI;
            }
            va = Math.Acos(z / sd);
        }
    }
}
