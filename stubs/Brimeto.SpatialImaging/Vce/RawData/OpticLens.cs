// Stand-in for the outside Brimeto photogrammetry model (Brimeto.Vce.Data.RawData): the lens of a
// camera, its projection and its distortion.
using System;
using Brimeto.Vce.Geometry;

namespace Brimeto.Vce.Data.RawData
{
    /// <summary>
    /// Works in the camera frame (X down the rows, Y along the columns, the camera looking along
    /// -Z) and in image-plane coordinates in units of the principal distance.
    /// </summary>
    public class OpticLens
    {
        public enum LensType
        {
            /// <summary>Central projection: radius = tan(angle).</summary>
            SPHERICAL,
            /// <summary>Stereographic fisheye: radius = 2·tan(angle / 2).</summary>
            FISHEYE,
            /// <summary>Equidistant fisheye: radius = angle.</summary>
            FISHEYEEQUIDISTANT
        }

        /// <param name="lensDistortion">slots 3, 5, 7 and 9 hold the coefficients of r³, r⁵, r⁷ and r⁹ in the radial shift</param>
        /// <param name="decenteringAngle">f and g hold the decentring coefficients of rows and columns</param>
        /// <param name="angularMagnification">multiplies the angle off the axis before projecting; 0 counts as 1</param>
        public OpticLens(LensType type, double[] lensDistortion, BiVector3D decenteringAngle, double angularMagnification)
        {
            Type = type;
            LensDistortion = lensDistortion;
            DecenteringAngle = decenteringAngle;
            AngularMagnification = angularMagnification;
        }

        public LensType Type { get; }
        public double[] LensDistortion { get; }
        public BiVector3D DecenteringAngle { get; }
        public double AngularMagnification { get; }

        private double Magnification
        {
            get { return AngularMagnification > 0.0 ? AngularMagnification : 1.0; }
        }

        /// <summary>
        /// Projects a ray of the camera frame onto the distorted image plane. Returns false when
        /// the ray lies outside what the lens can image (behind a conventional lens).
        /// </summary>
        internal bool Project(Vector3D ray, out double row, out double column)
        {
            double offAxis = Math.Sqrt(ray.X * ray.X + ray.Y * ray.Y);
            double angle = Magnification * Math.Atan2(offAxis, -ray.Z);
            double radius;
            bool valid;
            switch (Type)
            {
                case LensType.SPHERICAL:
                    radius = Math.Tan(angle);
                    valid = angle < Math.PI / 2.0;
                    break;
                case LensType.FISHEYE:
                    radius = 2.0 * Math.Tan(angle / 2.0);
                    valid = angle < Math.PI;
                    break;
                default:
                    radius = angle;
                    valid = angle < Math.PI;
                    break;
            }
            double a = offAxis > 0.0 ? radius * ray.X / offAxis : 0.0;
            double b = offAxis > 0.0 ? radius * ray.Y / offAxis : 0.0;
            Distortion(a, b, out double da, out double db);
            row = a + da;
            column = b + db;
            return valid;
        }

        /// <summary>
        /// The unit ray of the camera frame through a point of the distorted image plane. The
        /// distortion is removed by fixed-point iteration.
        /// </summary>
        internal Vector3D Unproject(double row, double column)
        {
            double a = row;
            double b = column;
            for (int i = 0; i < 100; i++)
            {
                Distortion(a, b, out double da, out double db);
                double nextA = row - da;
                double nextB = column - db;
                bool done = Math.Abs(nextA - a) + Math.Abs(nextB - b) < 1e-15;
                a = nextA;
                b = nextB;
                if (done)
                {
                    break;
                }
            }
            double radius = Math.Sqrt(a * a + b * b);
            double angle;
            switch (Type)
            {
                case LensType.SPHERICAL:
                    angle = Math.Atan(radius);
                    break;
                case LensType.FISHEYE:
                    angle = 2.0 * Math.Atan(radius / 2.0);
                    break;
                default:
                    angle = radius;
                    break;
            }
            angle /= Magnification;
            if (radius == 0.0)
            {
                return new Vector3D(0.0, 0.0, -1.0);
            }
            double s = Math.Sin(angle) / radius;
            return new Vector3D(s * a, s * b, -Math.Cos(angle));
        }

        /// <summary>
        /// Radial (r³ to r⁹) and decentring shift at an undistorted image-plane point.
        /// </summary>
        private void Distortion(double row, double column, out double shiftRow, out double shiftColumn)
        {
            double r2 = row * row + column * column;
            double radial = r2 * (LensDistortion[3] + r2 * (LensDistortion[5] + r2 * (LensDistortion[7] + r2 * LensDistortion[9])));
            double p1 = DecenteringAngle.f;
            double p2 = DecenteringAngle.g;
            shiftRow = row * radial + p1 * (r2 + 2.0 * row * row) + 2.0 * p2 * row * column;
            shiftColumn = column * radial + p2 * (r2 + 2.0 * column * column) + 2.0 * p1 * row * column;
        }
    }
}
