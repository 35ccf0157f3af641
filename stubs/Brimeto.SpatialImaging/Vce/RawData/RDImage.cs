// Stand-in for the outside Brimeto photogrammetry model (Brimeto.Vce.Data.RawData): one image of
// a camera on the telescope, cut from a window of the sensor and scaled.
using System;
using Brimeto.Vce.Geometry;

namespace Brimeto.Vce.Data.RawData
{
    /// <summary>
    /// Image pixels are (row, column, 0) in the output image. Points and rays are in the
    /// instrument frame; the telescope pose maps telescope-frame vectors into it.
    /// </summary>
    public class RDImage
    {
        public RDImage(Vector3D telescopePosition, BiVector3D orientation)
        {
            TelescopePosition = telescopePosition;
            Orientation = orientation;
        }

        public RDCamera Camera { get; set; }
        public int HeightPixels { get; set; }
        public int WidthPixels { get; set; }
        public int SourceRow { get; set; }
        public int SourceColumn { get; set; }
        public int SourceHeight { get; set; }
        public int SourceWidth { get; set; }

        public Vector3D TelescopePosition { get; }
        public BiVector3D Orientation { get; }

        public Spinor3D Rotation
        {
            get { return new Spinor3D(Orientation); }
        }

        /// <summary>
        /// Horizontal field of view: the angle between the rays through the left and right edges
        /// of the image, at its middle row.
        /// </summary>
        public double HzAperture
        {
            get { return AngleBetween(ImageToRay(HeightPixels / 2.0, 0.0), ImageToRay(HeightPixels / 2.0, WidthPixels)); }
        }

        /// <summary>
        /// Vertical field of view: the angle between the rays through the top and bottom edges
        /// of the image, at its middle column.
        /// </summary>
        public double VtAperture
        {
            get { return AngleBetween(ImageToRay(0.0, WidthPixels / 2.0), ImageToRay(HeightPixels, WidthPixels / 2.0)); }
        }

        public Vector3D LensPosition()
        {
            return TelescopePosition + Rotation.RotateCCW(Camera.LensPosition());
        }

        /// <summary>
        /// Image pixel of a point, or NaN when the lens cannot image it or it falls off the sensor.
        /// </summary>
        public Vector3D AngleToPixel(Vector3D point)
        {
            return PointToImage(point, true);
        }

        /// <summary>
        /// Image pixel of a point, without any limit.
        /// </summary>
        public Vector3D AngleToPixelExtrapolated(Vector3D point)
        {
            return PointToImage(point, false);
        }

        /// <summary>
        /// Unit ray in the instrument frame, from the lens through an image pixel.
        /// </summary>
        public Vector3D PixelToAngle(Vector3D imagePixel)
        {
            return Rotation.RotateCCW(ImageToRay(imagePixel.X, imagePixel.Y));
        }

        private Vector3D PointToImage(Vector3D point, bool limited)
        {
            Vector3D sensor = Camera.RayToSensor(Rotation.RotateCW(point.Minus(LensPosition())), limited);
            return new Vector3D((sensor.X - SourceRow) * HeightPixels / SourceHeight,
                (sensor.Y - SourceColumn) * WidthPixels / SourceWidth, 0.0);
        }

        private Vector3D ImageToRay(double row, double column)
        {
            return Camera.SensorToRay(SourceRow + row * SourceHeight / HeightPixels,
                SourceColumn + column * SourceWidth / WidthPixels);
        }

        private static double AngleBetween(Vector3D a, Vector3D b)
        {
            return Math.Atan2(a.Cross(b).Length(), a.Dot(b));
        }
    }
}
