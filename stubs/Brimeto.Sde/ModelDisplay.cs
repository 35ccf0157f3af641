// Stand-in for the Brimeto scan data engine's model display settings and the scan geometry that
// shows the engine's image in the 3D view: how a model colours its points (constant colour, grey
// or colour-coded intensity, the points' own colours blended with a colour, or by height), how
// large its points are drawn, its bounds, and the screen-sized billboard its image goes on.
using System;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using HelixToolkit.Wpf.SharpDX;

namespace Brimeto.Sde
{
    /// <summary>
    /// How a model colours its points. The modes are numbers (settings store them as int), so the
    /// type converts to and from int.
    /// </summary>
    public readonly struct SdeColorMode : IEquatable<SdeColorMode>
    {
        public const int kConstant = 0;
        public const int SingleColor = 1;
        public const int AllCoColor = 2;
        public const int Grayscale = 3;
        public const int GrayScaleIntensity = 4;
        public const int GrayScaleReflectance = 5;
        public const int ColorCodedIntensity = 6;
        public const int Height = 7;
        public const int HeightColored = 8;
        public const int Rgb = 9;
        public const int VertexColor = 10;
        public const int PanoramicImage = 11;

        private readonly int _value;

        public SdeColorMode(int value)
        {
            _value = value;
        }

        public static implicit operator int(SdeColorMode mode) => mode._value;
        public static implicit operator SdeColorMode(int value) => new SdeColorMode(value);
        public static explicit operator SdeColorMode(long value) => new SdeColorMode((int)value);

        public bool Equals(SdeColorMode other) => _value == other._value;
        public override bool Equals(object obj) => obj is SdeColorMode other && Equals(other);
        public override int GetHashCode() => _value;
        public override string ToString() => _value.ToString();
    }

    /// <summary>A drawn point size: S (one pixel) to EL (four pixels square); settings keep it as an object.</summary>
    public class SdePointSize : IEquatable<SdePointSize>
    {
        public static readonly SdePointSize S = new SdePointSize(1);
        public static readonly SdePointSize Small = S;
        public static readonly SdePointSize M = new SdePointSize(2);
        public static readonly SdePointSize L = new SdePointSize(3);
        public static readonly SdePointSize EL = new SdePointSize(4);

        public SdePointSize()
        {
        }

        public SdePointSize(int pixels)
        {
            Pixels = pixels;
        }

        /// <summary>The side of the square a point covers, in pixels.</summary>
        public int Pixels { get; set; } = 1;

        public bool Equals(SdePointSize other) => other is object && Pixels == other.Pixels;
        public override bool Equals(object obj) => Equals(obj as SdePointSize);
        public override int GetHashCode() => Pixels;
        public static bool operator ==(SdePointSize a, SdePointSize b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(SdePointSize a, SdePointSize b) => !(a == b);
    }

    public partial class Model : IDisposable
    {
        private double _brightness;
        private double _contrast = 1.0;
        private double _colorWeight;

        public SdeColorMode ColorMode { get; private set; } = SdeColorMode.Grayscale;
        public Color Color { get; private set; } = Colors.White;
        public SdePointSize PointSize { get; private set; } = SdePointSize.S;

        internal int PixelSize => Math.Max(1, PointSize?.Pixels ?? 1);

        /// <summary>The box around the model's points (empty without points).</summary>
        public Rect3D BoundingBox
        {
            get
            {
                var box = Rect3D.Empty;
                foreach (var item in Points)
                {
                    box.Union(item.Point.Coordinates);
                }
                return box;
            }
        }

        public void SetColorMode(SdeColorMode mode)
        {
            ColorMode = mode;
        }

        public void SetColor(Color color)
        {
            Color = color;
        }

        /// <summary>
        /// How the points' own colours are shown: brightness is added (-1 to 1), contrast scales
        /// around mid grey, and colorWeight (0 to 1) is the share of the model colour mixed in.
        /// </summary>
        public void SetBlending(double brightness, double contrast, double colorWeight)
        {
            _brightness = brightness;
            _contrast = contrast;
            _colorWeight = Math.Max(0, Math.Min(1, colorWeight));
        }

        public void SetPointSize(SdePointSize size)
        {
            PointSize = size;
        }

        /// <summary>The colour of a point in this model's mode; null for the view's own colouring (by height).</summary>
        internal Color? PointColor(ScanPoint point)
        {
            switch ((int)ColorMode)
            {
                case SdeColorMode.kConstant:
                case SdeColorMode.SingleColor:
                case SdeColorMode.AllCoColor:
                    return Color;
                case SdeColorMode.Grayscale:
                case SdeColorMode.GrayScaleIntensity:
                case SdeColorMode.GrayScaleReflectance:
                    byte grey = ToByte(point.Luminance);
                    return Color.FromRgb(grey, grey, grey);
                case SdeColorMode.ColorCodedIntensity:
                    // Blue (weak return) through green to red (strong return).
                    double t = Math.Max(0, Math.Min(1, point.Luminance));
                    return Color.FromRgb(ToByte(Math.Max(0, 2 * t - 1)), ToByte(1 - Math.Abs(2 * t - 1)), ToByte(Math.Max(0, 1 - 2 * t)));
                case SdeColorMode.Rgb:
                case SdeColorMode.VertexColor:
                case SdeColorMode.PanoramicImage:
                    return Blend(point.Color);
                default:
                    return null;
            }
        }

        public void Dispose()
        {
            _points = null;
        }

        private Color Blend(Color own)
        {
            double Channel(byte value, byte tint)
            {
                double c = value / 255.0 * (1 - _colorWeight) + tint / 255.0 * _colorWeight;
                return (c - 0.5) * _contrast + 0.5 + _brightness;
            }
            return Color.FromRgb(ToByte(Channel(own.R, Color.R)), ToByte(Channel(own.G, Color.G)), ToByte(Channel(own.B, Color.B)));
        }

        private static byte ToByte(double value)
        {
            return (byte)Math.Round(Math.Max(0, Math.Min(1, value)) * 255);
        }
    }

    /// <summary>The screen-sized billboard that carries the engine's rendered image, Width x Height pixels around Center.</summary>
    public class ScanGeometry : BillboardBase
    {
        public ScanGeometry(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public override BillboardType Type => BillboardType.SingleImage;

        public SharpDX.Vector3 Center { get; set; }

        protected override SharpDX.Vector3 QuadCenter => Center;
        protected override SharpDX.Color4 QuadColor => SharpDX.Color.White;
    }
}
