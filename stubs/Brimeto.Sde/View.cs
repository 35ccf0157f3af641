// Stand-in for the Brimeto scan data engine (Brimeto.Sde): the render list, the camera and the
// view. The view is a small software renderer: it projects the points of its models through the
// camera into an ARGB colour buffer and a depth buffer, one pixel per point, nearest point wins.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Brimeto.Sde
{
    public enum SdeBufferType
    {
        /// <summary>Render fills the depth buffer as well as the colours.</summary>
        DepthBuffer,
    }

    public static class SdeConstants
    {
        /// <summary>Picking strategy that picks the points of point-cloud models.</summary>
        public const string MODEL_PROVIDER_ID_PCLOUD_A = "PCLOUD_A";
    }

    /// <summary>A cloud prepared for rendering; its points are read once, on first use.</summary>
    public partial class Model
    {
        private List<(ScanPoint Point, ScanId Scan)> _points;

        public Model(Cloud cloud)
        {
            Cloud = cloud ?? throw new ArgumentNullException(nameof(cloud));
        }

        public Cloud Cloud { get; }

        internal List<(ScanPoint Point, ScanId Scan)> Points => _points ?? (_points = Cloud.ReadPointsWithScan());
    }

    public class List
    {
        private readonly List<Model> _models = new List<Model>();

        public void Add(Model model)
        {
            lock (_models) { _models.Add(model); }
        }

        public void Remove(Model model)
        {
            lock (_models) { _models.Remove(model); }
        }

        public void Clear()
        {
            lock (_models) { _models.Clear(); }
        }

        internal Model[] ToArray()
        {
            lock (_models) { return _models.ToArray(); }
        }
    }

    public class Camera : IDisposable
    {
        public class PerspectiveProperty
        {
            public double AspectRatio { get; set; }
            public double VerticalFOfViewAngleInDegree { get; set; }
            public double NearInMeter { get; set; }
            public double FarInMeter { get; set; }
        }

        public class OrthographicProperty
        {
            public double AspectRatio { get; set; }
            public double NearInMeter { get; set; }
            public double FarInMeter { get; set; }
            public double HeightInMeter { get; set; }
        }

        /// <summary>
        /// Model-view and projection matrices in the row-vector form of Matrix3D (projection
        /// depth 0 to 1). ModelView and Projection give them as text.
        /// </summary>
        public class GlMatrix
        {
            public GlMatrix(Matrix3D modelView, Matrix3D projection)
            {
                ModelViewMatrix = modelView;
                ProjectionMatrix = projection;
            }

            internal Matrix3D ModelViewMatrix { get; }
            internal Matrix3D ProjectionMatrix { get; }

            public string ModelView => ModelViewMatrix.ToString();
            public string Projection => ProjectionMatrix.ToString();
        }

        private PerspectiveProperty _perspective;
        private OrthographicProperty _orthographic;
        private GlMatrix _matrix;
        private Matrix3D _modelView = Matrix3D.Identity;
        private Matrix3D _projection = Matrix3D.Identity;

        /// <summary>Sets the projection; the model-view stays as it is.</summary>
        public PerspectiveProperty PerspectiveRightHanded
        {
            get { return _perspective; }
            set
            {
                _perspective = value;
                double yScale = 1 / Math.Tan(value.VerticalFOfViewAngleInDegree * Math.PI / 360);
                double xScale = yScale / value.AspectRatio;
                double range = value.NearInMeter - value.FarInMeter;
                _projection = new Matrix3D(xScale, 0, 0, 0,
                                           0, yScale, 0, 0,
                                           0, 0, value.FarInMeter / range, -1,
                                           0, 0, value.NearInMeter * value.FarInMeter / range, 0);
            }
        }

        /// <summary>Sets the projection; the model-view stays as it is.</summary>
        public OrthographicProperty OrthographicRightHanded
        {
            get { return _orthographic; }
            set
            {
                _orthographic = value;
                double width = value.HeightInMeter * value.AspectRatio;
                double range = value.NearInMeter - value.FarInMeter;
                _projection = new Matrix3D(2 / width, 0, 0, 0,
                                           0, 2 / value.HeightInMeter, 0, 0,
                                           0, 0, 1 / range, 0,
                                           0, 0, value.NearInMeter / range, 1);
            }
        }

        /// <summary>Sets both the model-view and the projection.</summary>
        public GlMatrix MatrixGlInMeter
        {
            get { return _matrix; }
            set
            {
                _matrix = value;
                _modelView = value.ModelViewMatrix;
                _projection = value.ProjectionMatrix;
            }
        }

        internal Matrix3D ViewProjection => _modelView * _projection;

        public void Dispose()
        {
        }
    }

    public struct PointUV
    {
        /// <summary>u runs left to right, v bottom to top, both 0 to 1 across the view.</summary>
        public PointUV(double u, double v)
        {
            U = u;
            V = v;
        }

        public double U { get; }
        public double V { get; }
    }

    public class PickingResult
    {
        public bool IsPickingFound { get; internal set; }
        public Point3D Point3D { get; internal set; }
        public Vector3D Normal { get; internal set; }
        public ScanId Scan { get; internal set; }
    }

    public abstract class Picker
    {
        protected Picker(PointUV position)
        {
            Position = position;
        }

        public PointUV Position { get; }

        /// <summary>Set by View.Pick.</summary>
        public PickingResult PickingResult { get; internal set; }
    }

    /// <summary>Picks the nearest rendered point within Size pixels of the position.</summary>
    public class AperturePointPicker : Picker
    {
        public AperturePointPicker(PointUV position) : base(position)
        {
        }

        public int Size { get; set; } = 1;

        public string Strategy { get; set; } = SdeConstants.MODEL_PROVIDER_ID_PCLOUD_A;
    }

    public class View : IDisposable
    {
        private readonly long _maxPoints;
        private Color _background = Colors.Black;
        private bool _isByHeight;
        private Point3D _heightOrigin;
        private Vector3D _heightDirection;
        private double _heightPeriod;
        private int _cancel;
        private volatile bool _isRendering;
        private bool _isRenderComplete;
        private (ScanPoint Point, ScanId Scan)[] _pixelPoints;

        /// <summary>maxPoints: at most this many points are drawn per render.</summary>
        public View(long width, long height, long maxPoints, SdeBufferType bufferType)
        {
            Resize(width, height);
            _maxPoints = maxPoints;
            BufferType = bufferType;
        }

        public long Width { get; private set; }
        public long Height { get; private set; }
        public SdeBufferType BufferType { get; }

        public bool IsRenderComplete()
        {
            return _isRenderComplete;
        }

        public void Resize(long width, long height)
        {
            if (width <= 0 || height <= 0)
            {
                throw new SdeException("A view needs a positive width and height.");
            }
            Width = width;
            Height = height;
            _pixelPoints = null;
            _isRenderComplete = false;
        }

        public void SetBackgroundColor(Color color)
        {
            _background = color;
        }

        /// <summary>
        /// enable: colour points by their height along direction from origin, the hue going round
        /// once every period meters; otherwise points are grey by luminance.
        /// </summary>
        public void SetRenderByHeightParameters(Point3D origin, Vector3D direction, double period, bool enable)
        {
            _heightOrigin = origin;
            _heightDirection = direction;
            _heightDirection.Normalize();
            _heightPeriod = period;
            _isByHeight = enable && period > 0;
        }

        /// <summary>
        /// Draws the list through the camera. Buffers of the wrong size are replaced. Depth is 0
        /// (near plane) to int.MaxValue (far plane or empty).
        /// </summary>
        public void Render(Camera camera, List list, ref int[] colorBuffer, ref int[] depthBuffer)
        {
            int width = (int)Width;
            int height = (int)Height;
            int size = width * height;
            if (colorBuffer == null || colorBuffer.Length != size) colorBuffer = new int[size];
            if (depthBuffer == null || depthBuffer.Length != size) depthBuffer = new int[size];
            var pixelPoints = new (ScanPoint Point, ScanId Scan)[size];
            Interlocked.Exchange(ref _cancel, 0);
            _isRenderComplete = false;
            _isRendering = true;
            try
            {
                RenderModels(camera, list, colorBuffer, depthBuffer, pixelPoints);
            }
            finally
            {
                _isRendering = false;
                _pixelPoints = pixelPoints;
            }
        }

        private void RenderModels(Camera camera, List list, int[] colorBuffer, int[] depthBuffer, (ScanPoint Point, ScanId Scan)[] pixelPoints)
        {
            int width = (int)Width;
            int height = (int)Height;
            int size = width * height;

            int background = ToArgb(_background);
            for (int i = 0; i < size; i++)
            {
                colorBuffer[i] = background;
                depthBuffer[i] = int.MaxValue;
            }

            Matrix3D transform = camera.ViewProjection;
            long drawn = 0;
            foreach (Model model in list.ToArray())
            {
                foreach (var item in model.Points)
                {
                    if (_cancel != 0 || drawn >= _maxPoints)
                    {
                        return;
                    }
                    Point3D p = item.Point.Coordinates;
                    Point4D h = transform.Transform(new Point4D(p.X, p.Y, p.Z, 1));
                    if (h.W <= 0) continue;
                    double x = h.X / h.W, y = h.Y / h.W, z = h.Z / h.W;
                    if (x < -1 || x > 1 || y < -1 || y > 1 || z < 0 || z > 1) continue;
                    int px = Math.Min(width - 1, (int)((x + 1) / 2 * width));
                    int py = Math.Min(height - 1, (int)((1 - y) / 2 * height));
                    int index = py * width + px;
                    int depth = (int)(z * (int.MaxValue - 1));
                    drawn++;
                    int color = ToArgb(model.PointColor(item.Point) ?? PointColor(item.Point));
                    // A point covers PixelSize x PixelSize pixels from its own pixel.
                    for (int dy = 0; dy < model.PixelSize && py + dy < height; dy++)
                    {
                        for (int dx = 0; dx < model.PixelSize && px + dx < width; dx++)
                        {
                            int cell = index + dy * width + dx;
                            if (depth < depthBuffer[cell])
                            {
                                depthBuffer[cell] = depth;
                                colorBuffer[cell] = color;
                                pixelPoints[cell] = item;
                            }
                        }
                    }
                }
            }
            _isRenderComplete = true;
        }

        /// <summary>
        /// Stops a running render; true if one was running.
        /// </summary>
        public bool CancelRender()
        {
            bool running = _isRendering;
            Interlocked.Exchange(ref _cancel, 1);
            return running;
        }

        /// <summary>
        /// Finds, among the points of the last render, the nearest one within the picker's
        /// aperture around its position.
        /// </summary>
        public void Pick(Picker picker)
        {
            var result = new PickingResult();
            picker.PickingResult = result;
            var aperture = picker as AperturePointPicker;
            if (_pixelPoints == null || aperture == null || aperture.Strategy != SdeConstants.MODEL_PROVIDER_ID_PCLOUD_A)
            {
                return;
            }
            int width = (int)Width;
            int height = (int)Height;
            int cx = (int)(picker.Position.U * (width - 1));
            int cy = (int)((1 - picker.Position.V) * (height - 1));
            int radius = Math.Max(0, aperture.Size);
            double best = double.MaxValue;
            for (int y = Math.Max(0, cy - radius); y <= Math.Min(height - 1, cy + radius); y++)
            {
                for (int x = Math.Max(0, cx - radius); x <= Math.Min(width - 1, cx + radius); x++)
                {
                    var item = _pixelPoints[y * width + x];
                    double distance = (x - cx) * (x - cx) + (y - cy) * (y - cy);
                    if (item.Point != null && distance <= radius * radius && distance < best)
                    {
                        best = distance;
                        result.IsPickingFound = true;
                        result.Point3D = item.Point.Coordinates;
                        result.Normal = item.Point.Normal;
                        result.Scan = item.Scan;
                    }
                }
            }
        }

        public void Dispose()
        {
            _pixelPoints = null;
        }

        private Color PointColor(ScanPoint point)
        {
            if (_isByHeight)
            {
                double along = Vector3D.DotProduct(point.Coordinates - _heightOrigin, _heightDirection);
                double t = along / _heightPeriod;
                return Hue(t - Math.Floor(t));
            }
            byte grey = (byte)Math.Max(0, Math.Min(255, point.Luminance * 255));
            return Color.FromRgb(grey, grey, grey);
        }

        private static Color Hue(double t)
        {
            double h = t * 6;
            int sector = (int)h % 6;
            byte rise = (byte)((h - Math.Floor(h)) * 255);
            byte fall = (byte)(255 - rise);
            switch (sector)
            {
                case 0: return Color.FromRgb(255, rise, 0);
                case 1: return Color.FromRgb(fall, 255, 0);
                case 2: return Color.FromRgb(0, 255, rise);
                case 3: return Color.FromRgb(0, fall, 255);
                case 4: return Color.FromRgb(rise, 0, 255);
                default: return Color.FromRgb(255, 0, fall);
            }
        }

        private static int ToArgb(Color color)
        {
            return (color.A << 24) | (color.R << 16) | (color.G << 8) | color.B;
        }
    }
}
