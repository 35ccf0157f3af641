// Stand-in for the Brimeto SSI SDK: a pair of spherical angles.

namespace Brimeto.Ssi
{
    /// <summary>A horizontal and a vertical angle in radians.</summary>
    public partial class SphericalAngles
    {
        public SphericalAngles(double horizontalAngle, double verticalAngle)
        {
            HorizontalAngle = horizontalAngle;
            VerticalAngle = verticalAngle;
            _hasValue = true;
        }

        private readonly bool _hasValue;

        public double HorizontalAngle { get; }
        public double VerticalAngle { get; }

        /// <summary>True when the instance holds no angles.</summary>
        public bool IsEmpty => !_hasValue;
    }
}
