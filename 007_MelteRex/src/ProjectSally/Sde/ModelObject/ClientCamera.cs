/*
 * Holds a camera's position, target and zoom together with a model-view and a projection matrix.
 * Each matrix can be read or written either as a WPF Matrix3D or as a flat array of 16 doubles,
 * and both forms work on the same backing field.
 */
using System.Windows.Media.Media3D;

namespace ProjectSally.Sde.ModelObject
{
    public class ClientCamera
    {
        /// <summary>
        /// Until a value is assigned, both fields hold the default Matrix3D, which WPF reads as the
        /// identity matrix.
        /// </summary>
        Matrix3D modelViewMatrix;
        Matrix3D projectionMatrix;
        public ClientCamera()
        {
            // CameraTarget and Zoom keep their defaults, so a new camera starts at (0, -10, 0)
            // with target (0, 0, 0) and zoom 0.
            CameraPosition = new Point3D(0, -10, 0);
        }
        public double Zoom { get; set; }
        public Point3D CameraPosition { get; set; }
        public Point3D CameraTarget { get; set; }

        public Matrix3D ModelViewMatrix { get { return modelViewMatrix; } set { modelViewMatrix = value; } }
        public double[] ModelViewMatrixArray
        {
            get
            {
                // The array lists the matrix row by row in Matrix3D's field order, with OffsetX,
                // OffsetY and OffsetZ at indices 12 to 14 and M44 last. The setter reads the same
                // layout, so a get followed by a set gives the same matrix back, and each get
                // builds a new array, so editing it leaves the camera unchanged.
                return new double[16]{modelViewMatrix.M11, modelViewMatrix.M12, modelViewMatrix.M13, modelViewMatrix.M14, 
                                  modelViewMatrix.M21, modelViewMatrix.M22, modelViewMatrix.M23, modelViewMatrix.M24, 
                                  modelViewMatrix.M31, modelViewMatrix.M32, modelViewMatrix.M33, modelViewMatrix.M34,
                                  modelViewMatrix.OffsetX, modelViewMatrix.OffsetY, modelViewMatrix.OffsetZ, modelViewMatrix.M44  };
            }
            set
            {
                // A null array is ignored and the matrix stays as it was. An array shorter than 16
                // throws IndexOutOfRangeException, and any elements after index 15 are not read.
                if (value != null)
                    modelViewMatrix = new Matrix3D(value[0], value[1], value[2], value[3],
                                                   value[4], value[5], value[6], value[7],
                                                   value[8], value[9], value[10], value[11],
                                                   value[12], value[13], value[14], value[15]);
            }
        }

        public Matrix3D ProjectionMatrix { get { return projectionMatrix; } set { projectionMatrix = value; } }
        /// <summary>
        /// Uses the same 16-element layout, copy-on-get and null rule as ModelViewMatrixArray.
        /// </summary>
        public double[] ProjectionMatrixArray
        {
            get
            {
                return new double[16]{ projectionMatrix.M11, projectionMatrix.M12, projectionMatrix.M13, projectionMatrix.M14, 
                                  projectionMatrix.M21, projectionMatrix.M22, projectionMatrix.M23, projectionMatrix.M24, 
                                  projectionMatrix.M31, projectionMatrix.M32, projectionMatrix.M33, projectionMatrix.M34,
                                  projectionMatrix.OffsetX, projectionMatrix.OffsetY, projectionMatrix.OffsetZ, projectionMatrix.M44  };
            }
            set
            {
                if (value != null)
                    projectionMatrix = new Matrix3D(value[0], value[1], value[2], value[3],
                                                   value[4], value[5], value[6], value[7],
                                                   value[8], value[9], value[10], value[11],
                                                   value[12], value[13], value[14], value[15]);
            }
        }
    }
}
