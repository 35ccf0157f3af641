/*
 * Does the same conversion as Vector3DToVector3Converter with the sides swapped, for bindings
 * whose source holds a SharpDX Vector3.
 */
namespace ProjectSally.Converter
{
    using System.Windows.Media.Media3D;
    using HelixToolkit.Wpf.SharpDX;
    using SharpDX;

    public class Vector3ToVector3DConverter : BaseConverter<Vector3, Vector3D>
    {
        protected override Vector3D Convert(Vector3 vec)
        {
            return vec.ToVector3D();
        }

        protected override Vector3 ConvertBack(Vector3D vec)
        {
            return vec.ToVector3();
        }
    }
}
