// Stand-in for HelixToolkit.Wpf.SharpDX's materials and lights: they keep their colours and
// directions for the scene.
using System.Windows;
using global::SharpDX;

namespace HelixToolkit.Wpf.SharpDX
{
    public abstract class Material : Freezable
    {
    }

    public class PhongMaterial : Material
    {
        /// <summary>
        /// In this stub these colours and the shininess are plain properties, whereas HelixToolkit
        /// makes them dependency properties, so a XAML binding cannot target them here.
        /// </summary>
        public Color4 AmbientColor { get; set; } = Color.Black;
        public Color4 DiffuseColor { get; set; } = Color.White;
        public Color4 EmissiveColor { get; set; } = Color.Black;
        public Color4 ReflectiveColor { get; set; } = Color.Black;
        public Color4 SpecularColor { get; set; } = Color.Black;
        public float SpecularShininess { get; set; } = 30f;

        protected override Freezable CreateInstanceCore()
        {
            return new PhongMaterial();
        }
    }

    public abstract class Light3D : Element3D
    {
        public static readonly DependencyProperty DirectionProperty = DependencyProperty.Register(
            nameof(Direction), typeof(Vector3), typeof(Light3D), new PropertyMetadata(new Vector3(0, 0, -1)));

        public Color4 Color { get; set; } = global::SharpDX.Color.Gray;

        public Vector3 Direction
        {
            get => (Vector3)GetValue(DirectionProperty);
            set => SetValue(DirectionProperty, value);
        }
    }

    public class DirectionalLight3D : Light3D
    {
    }

    public class AmbientLight3D : Light3D
    {
    }
}
