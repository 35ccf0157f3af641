// Stand-in for the Logicross point calculations on Xyz (X northing, Y easting, Z height).
using System;
using Logicross.TotalStation.Calc;

namespace Logicross.Calc
{
    public partial class Xyz
    {
        public double HorizontalDistance(Xyz to)
        {
            return BasicCalc.HorizontalDistance(this, to);
        }

        /// <summary>The height of <paramref name="to"/> above this point.</summary>
        public double VerticalDistance(Xyz to)
        {
            return to.Z - Z;
        }

        /// <summary>The direction from this point to <paramref name="to"/>, in [0, 2π).</summary>
        public double DirectionAngle(Xyz to)
        {
            return BasicCalc.DirectionAngle(this, to);
        }

        /// <summary>The point with X and Y swapped (northing/easting to easting/northing order).</summary>
        public Xyz InverseXY()
        {
            return new Xyz(Y, X, Z);
        }
    }
}
