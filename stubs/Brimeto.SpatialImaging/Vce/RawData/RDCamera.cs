// Stand-in for the outside Brimeto photogrammetry model (Brimeto.Vce.Data.RawData): a camera,
// its sensor and its pose in the telescope frame.
using System;
using Brimeto.Vce.Geometry;

namespace Brimeto.Vce.Data.RawData
{
    /// <summary>
    /// With no camera rotation the camera looks along the telescope's +Y, its rows run down
    /// (telescope -Z) and its columns to the right (telescope +X).
    /// </summary>
    public class RDCamera
    {
        public OpticLens Optics { get; set; }
        public int MaxColumns { get; set; }
        public int MaxRows { get; set; }
        public double PixelSize { get; set; }

        /// <summary>
        /// (-principal row, -principal column, -principal distance) in sensor pixels.
        /// </summary>
        public Vector3D PrincipalCenterPixels { get; set; }

        /// <summary>
        /// Rotation of the camera in the telescope frame.
        /// </summary>
        public BiVector3D BiVectorAngle { get; set; }

        /// <summary>
        /// Position of the lens in the telescope frame.
        /// </summary>
        public Vector3D VectorOffset { get; set; }

        public Vector3D LensPosition()
        {
            return VectorOffset;
        }

        /// <summary>
        /// Sensor pixel (row, column, 0) of a ray given in the telescope frame. When limited, a
        /// ray the lens cannot image or a pixel off the sensor gives NaN.
        /// </summary>
        internal Vector3D RayToSensor(Vector3D telescopeRay, bool limited)
        {
            Vector3D r = new Spinor3D(BiVectorAngle).RotateCW(telescopeRay);
            bool valid = Optics.Project(new Vector3D(-r.Z, r.X, -r.Y), out double a, out double b);
            double principalDistance = -PrincipalCenterPixels.Z;
            double row = -PrincipalCenterPixels.X + principalDistance * a;
            double column = -PrincipalCenterPixels.Y + principalDistance * b;
            if (limited && (!valid || row < 0 || row > MaxRows || column < 0 || column > MaxColumns))
            {
                return new Vector3D(double.NaN, double.NaN, 0.0);
            }
            return new Vector3D(row, column, 0.0);
        }

        /// <summary>
        /// Unit ray in the telescope frame through a sensor pixel.
        /// </summary>
        internal Vector3D SensorToRay(double row, double column)
        {
            double principalDistance = -PrincipalCenterPixels.Z;
            Vector3D c = Optics.Unproject((row + PrincipalCenterPixels.X) / principalDistance, (column + PrincipalCenterPixels.Y) / principalDistance);
            return new Spinor3D(BiVectorAngle).RotateCCW(new Vector3D(c.Y, -c.Z, -c.X));
        }
    }
}
