/*
 * Converts between WPF Media3D vectors and SharpDX vectors in both directions through the
 * HelixToolkit ToVector3 and ToVector3D extensions. The second class negates the result in each
 * direction, so ConvertBack applied to a Convert result restores the original vector.
 */
namespace ProjectSally.Converter
{
    using System.Windows.Media.Media3D;
    using HelixToolkit.Wpf.SharpDX;
    using SharpDX;

    public class Vector3DToVector3Converter : BaseConverter<Vector3D, Vector3>
    {
        protected override Vector3 Convert(Vector3D vec)
        {
            return vec.ToVector3();
        }

        protected override Vector3D ConvertBack(Vector3 vec)
        {
            return vec.ToVector3D();
        }
    }

    public class Vector3DToNegativeVector3Converter : BaseConverter<Vector3D, Vector3>
    {
        protected override Vector3 Convert(Vector3D vec)
        {
            return -vec.ToVector3();
        }

        protected override Vector3D ConvertBack(Vector3 vec)
        {
            return -vec.ToVector3D();
        }
    }
}
