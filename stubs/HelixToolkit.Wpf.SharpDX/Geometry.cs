// Stand-in for HelixToolkit.Wpf.SharpDX's geometries: positions, indices, colours, normals and
// texture coordinates of meshes, lines, points and billboards, with their bounds.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using global::SharpDX;
using Point = System.Windows.Point;

namespace HelixToolkit.Wpf.SharpDX
{
    public class Vector3Collection : List<Vector3>
    {
        public Vector3Collection() { }
        public Vector3Collection(IEnumerable<Vector3> items) : base(items) { }
    }

    public class Vector2Collection : List<Vector2>
    {
        public Vector2Collection() { }
        public Vector2Collection(IEnumerable<Vector2> items) : base(items) { }
    }

    public class Color4Collection : List<Color4>
    {
        public Color4Collection() { }
        public Color4Collection(IEnumerable<Color4> items) : base(items) { }
    }

    public class IntCollection : List<int>
    {
        public IntCollection() { }
        public IntCollection(IEnumerable<int> items) : base(items) { }
    }

    public abstract class Geometry3D
    {
        public Vector3Collection Positions { get; set; }
        public IntCollection Indices { get; set; }
        public Color4Collection Colors { get; set; }

        /// <summary>The box around the positions.</summary>
        public BoundingBox Bound => Positions == null || Positions.Count == 0 ? default : BoundingBox.FromPoints(Positions.ToArray());
    }

    public class MeshGeometry3D : Geometry3D
    {
        public Vector3Collection Normals { get; set; }
        public Vector2Collection TextureCoordinates { get; set; }

        public IntCollection TriangleIndices
        {
            get => Indices;
            set => Indices = value;
        }
    }

    public class LineGeometry3D : Geometry3D
    {
    }

    public class PointGeometry3D : Geometry3D
    {
    }

    public enum BillboardType
    {
        SingleText,
        SingleImage,
    }

    /// <summary>A geometry drawn as screen-facing quads with a texture.</summary>
    public interface IBillboardText
    {
        BillboardType Type { get; }
        Vector3Collection Positions { get; }
        Color4Collection Colors { get; }
        Vector2Collection TextureCoordinates { get; }
        Vector2Collection TextureOffsets { get; }
        float Width { get; }
        float Height { get; }
        void DrawTexture();
    }

    /// <summary>
    /// A billboard quad of Width x Height pixels around its centre: DrawTexture makes its four
    /// corners (the centre each time, with the corner's pixel offset and texture coordinate).
    /// </summary>
    public abstract class BillboardBase : Geometry3D, IBillboardText
    {
        public abstract BillboardType Type { get; }
        public Vector2Collection TextureCoordinates { get; set; } = new Vector2Collection();
        public Vector2Collection TextureOffsets { get; set; } = new Vector2Collection();
        public virtual float Width { get; protected set; }
        public virtual float Height { get; protected set; }

        protected abstract Vector3 QuadCenter { get; }
        protected abstract Color4 QuadColor { get; }

        public virtual void DrawTexture()
        {
            float w = Width / 2, h = Height / 2;
            Positions = new Vector3Collection(Enumerable.Repeat(QuadCenter, 4));
            Colors = new Color4Collection(Enumerable.Repeat(QuadColor, 4));
            TextureOffsets = new Vector2Collection { new Vector2(-w, h), new Vector2(w, h), new Vector2(-w, -h), new Vector2(w, -h) };
            TextureCoordinates = new Vector2Collection { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };
            Indices = new IntCollection { 0, 1, 2, 3 };
        }
    }

    public class TextInfo
    {
        public TextInfo() { }

        public TextInfo(string text, Vector3 origin)
        {
            Text = text;
            Origin = origin;
        }

        public string Text { get; set; }
        public Vector3 Origin { get; set; }
    }

    /// <summary>One text label; its quad is sized from the text length and font size.</summary>
    public class BillboardSingleText3D : BillboardBase
    {
        public override BillboardType Type => BillboardType.SingleText;
        public TextInfo TextInfo { get; set; } = new TextInfo();
        public Color4 FontColor { get; set; } = Color.Black;
        public Color4 BackgroundColor { get; set; } = Color.Transparent;
        public float FontSize { get; set; } = 12;
        public FontWeight FontWeight { get; set; } = FontWeights.Normal;

        protected override Vector3 QuadCenter => TextInfo?.Origin ?? Vector3.Zero;
        protected override Color4 QuadColor => FontColor;

        /// <summary>
        /// This stub estimates the quad size from the font size: each character is 0.6 of it wide
        /// and the line is 1.2 of it high. For example, "abc" at size 12 gives 21.6 x 14.4, and
        /// empty or null text gives zero width. No bitmap is drawn, and FontWeight and
        /// BackgroundColor are not used. The library instead renders the text to a texture and
        /// takes its measured size.
        /// </summary>
        public override void DrawTexture()
        {
            Width = FontSize * 0.6f * (TextInfo?.Text?.Length ?? 0);
            Height = FontSize * 1.2f;
            base.DrawTexture();
        }
    }

    /// <summary>One image of the given pixel size, centred on Center.</summary>
    public class BillboardSingleImage3D : BillboardBase
    {
        public BillboardSingleImage3D(Stream texture, float width, float height)
        {
            Texture = texture;
            Width = width;
            Height = height;
        }

        public override BillboardType Type => BillboardType.SingleImage;
        public Stream Texture { get; }
        public Vector3 Center { get; set; }
        public Color4 MaskColor { get; set; } = Color.Transparent;

        protected override Vector3 QuadCenter => Center;
        protected override Color4 QuadColor => Color.White;
    }

    /// <summary>A planar polygon in 3D.</summary>
    public class Polygon3D
    {
        public Polygon3D() { }

        public Polygon3D(IList<Vector3> points)
        {
            Points = points;
        }

        public IList<Vector3> Points { get; set; } = new List<Vector3>();

        /// <summary>
        /// The polygon in its own plane (Newell normal): each point as (u, v) along two axes of that
        /// plane, the first axis from the first point toward the second.
        /// </summary>
        public Polygon Flatten()
        {
            var normal = Vector3.Zero;
            for (int i = 0; i < Points.Count; i++)
            {
                var a = Points[i];
                var b = Points[(i + 1) % Points.Count];
                normal.X += (a.Y - b.Y) * (a.Z + b.Z);
                normal.Y += (a.Z - b.Z) * (a.X + b.X);
                normal.Z += (a.X - b.X) * (a.Y + b.Y);
            }
            normal.Normalize();
            var u = Points.Count > 1 ? Points[1] - Points[0] : Vector3.UnitX;
            u -= Vector3.Dot(u, normal) * normal;
            u.Normalize();
            var v = Vector3.Cross(normal, u);
            var polygon = new Polygon();
            foreach (var p in Points)
            {
                var d = p - Points[0];
                polygon.Points.Add(new Point(Vector3.Dot(d, u), Vector3.Dot(d, v)));
            }
            return polygon;
        }
    }

    /// <summary>A polygon in a plane.</summary>
    public class Polygon
    {
        public IList<Point> Points { get; set; } = new List<Point>();
    }
}
