// Stand-in for the outside Brimeto geometry library (Brimeto.Vce.Geometry): a rotation held as a
// unit quaternion.
using System;

namespace Brimeto.Vce.Geometry
{
    public struct Spinor3D
    {
        private readonly double _w;
        private readonly double _x;
        private readonly double _y;
        private readonly double _z;

        /// <summary>
        /// The counter-clockwise rotation about the vector's direction by its length.
        /// The zero vector gives no rotation.
        /// </summary>
        public Spinor3D(BiVector3D angle)
        {
            double length = Math.Sqrt(angle.f * angle.f + angle.g * angle.g + angle.h * angle.h);
            if (length < 1e-300)
            {
                _w = 1.0;
                _x = _y = _z = 0.0;
                return;
            }
            double s = Math.Sin(length / 2.0) / length;
            _w = Math.Cos(length / 2.0);
            _x = angle.f * s;
            _y = angle.g * s;
            _z = angle.h * s;
        }

        private Spinor3D(double w, double x, double y, double z)
        {
            _w = w;
            _x = x;
            _y = y;
            _z = z;
        }

        /// <summary>
        /// The rotation matrix (3×3, row by row) that turns a vector the way RotateCCW does.
        /// </summary>
        public double[,] MatrixCCW
        {
            get
            {
                double w = _w, x = _x, y = _y, z = _z;
                return new[,]
                {
                    { 1 - 2 * (y * y + z * z), 2 * (x * y - w * z), 2 * (x * z + w * y) },
                    { 2 * (x * y + w * z), 1 - 2 * (x * x + z * z), 2 * (y * z - w * x) },
                    { 2 * (x * z - w * y), 2 * (y * z + w * x), 1 - 2 * (x * x + y * y) }
                };
            }
        }

        /// <summary>
        /// Turns the vector by this rotation.
        /// </summary>
        public Vector3D RotateCCW(Vector3D v)
        {
            double[,] m = MatrixCCW;
            return new Vector3D(m[0, 0] * v.X + m[0, 1] * v.Y + m[0, 2] * v.Z,
                m[1, 0] * v.X + m[1, 1] * v.Y + m[1, 2] * v.Z,
                m[2, 0] * v.X + m[2, 1] * v.Y + m[2, 2] * v.Z);
        }

        /// <summary>
        /// Turns the vector back: the inverse of RotateCCW.
        /// </summary>
        internal Vector3D RotateCW(Vector3D v)
        {
            double[,] m = MatrixCCW;
            return new Vector3D(m[0, 0] * v.X + m[1, 0] * v.Y + m[2, 0] * v.Z,
                m[0, 1] * v.X + m[1, 1] * v.Y + m[2, 1] * v.Z,
                m[0, 2] * v.X + m[1, 2] * v.Y + m[2, 2] * v.Z);
        }

        /// <summary>
        /// Composition: a &amp; b turns a vector by a first and then by b.
        /// </summary>
        public static Spinor3D operator &(Spinor3D a, Spinor3D b)
        {
            // Quaternion product b·a.
            return new Spinor3D(
                b._w * a._w - b._x * a._x - b._y * a._y - b._z * a._z,
                b._w * a._x + b._x * a._w + b._y * a._z - b._z * a._y,
                b._w * a._y - b._x * a._z + b._y * a._w + b._z * a._x,
                b._w * a._z + b._x * a._y - b._y * a._x + b._z * a._w);
        }

        /// <summary>
        /// The rotation vector of this rotation, with an angle from 0 to pi.
        /// </summary>
        public BiVector3D GetAngle()
        {
            double sign = _w < 0 ? -1.0 : 1.0;
            double sinHalf = Math.Sqrt(_x * _x + _y * _y + _z * _z);
            if (sinHalf < 1e-300)
            {
                return new BiVector3D(0.0, 0.0, 0.0);
            }
            double factor = sign * 2.0 * Math.Atan2(sinHalf, sign * _w) / sinHalf;
            return new BiVector3D(factor * _x, factor * _y, factor * _z);
        }
    }
}
