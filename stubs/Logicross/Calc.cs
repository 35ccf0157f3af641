// Stand-in for the Logicross calculation library: survey angles (Avd), cartesian points (Xyz) and the
// conversion between them. Angles are in radians; the horizontal angle runs clockwise from north (+Y),
// the vertical angle is a zenith angle.
using System;

namespace Logicross.Calc
{
    /// <summary>A horizontal angle, a vertical angle and a slope distance.</summary>
    public partial class Avd
    {
        public Avd()
        {
        }

        public Avd(double ha, double va)
            : this(ha, va, 0.0)
        {
        }

        public Avd(double ha, double va, double sd)
        {
            Ha = ha;
            Va = va;
            Sd = sd;
        }

        public double Ha { get; set; }
        public double Va { get; set; }
        public double Sd { get; set; }
    }

    /// <summary>A cartesian point.</summary>
    public partial class Xyz
    {
        public Xyz()
        {
        }

        public Xyz(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }

    public static partial class SurveyAngles
    {
        /// <summary>The cartesian point (x east, y north, z up) seen at the given angles and slope distance.</summary>
        public static void AnglesToPoint(double ha, double va, double sd, out double x, out double y, out double z)
        {
            double horizontal = sd * Math.Sin(va);
            x = horizontal * Math.Sin(ha);
            y = horizontal * Math.Cos(ha);
            z = sd * Math.Cos(va);
        }
    }
}
