/*
 * Overlay canvases that project survey data onto a captured image of App.CaptureImageWidth by
 * App.CaptureImageHeight and draw WPF shapes over it. ImageContainer maps angles or 3D points to
 * fractions of the image that are multiplied by the capture size, and a NaN coordinate means the
 * point cannot be placed. IPlotCanvas derives four brushes from PlotColor; IFrameCanvas draws Avd
 * angle lists as vertex squares and a closed area that subclasses such as PolygonalFrameCanvas
 * select, while PointPlotCanvas draws labelled points and ConnectionPlotCanvas draws lines. Each
 * redraw is triggered by an ImageContainer change, clears Children and builds from a snapshot of
 * PlotList taken under a lock on the list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Media3D;
using System.Windows.Shapes;
using Logicross.Calc;
using Logicross.TotalStation.Calc;
using ProjectSally.DatabaseExtensions;
using ProjectSally.Ssi;
using SiteMeasure;
using Brimeto.Ssi.Interfaces.Utilities.Point;

namespace ProjectSally.Controls
{
    /// <summary>
    /// Base for every overlay here, holding the plot colour, the brushes derived from it and the
    /// capture size that the subclasses scale by.
    /// </summary>
    public abstract class IPlotCanvas : GestureCanvas
    {
        /// <summary>
        /// The default colour is opaque blue, and the brush fields below start with matching values
        /// because the callback runs only when the value changes.
        /// </summary>
        public static readonly DependencyProperty PlotColorProperty =
            DependencyProperty.Register("PlotColor", typeof(Color), typeof(IPlotCanvas), 
            new PropertyMetadata(Color.FromArgb(0xff, 0x00, 0x00, 0xff), PlotColorChangedCallback));

        public Color PlotColor
        {
            get { return (Color)GetValue(PlotColorProperty); }
            set { SetValue(PlotColorProperty, value); }
        }

        /// <summary>
        /// Side of the vertex squares; HalfSize (5) shifts a square left and up so it is centred on
        /// the projected pixel.
        /// </summary>
        protected const int RecSize = 10;
        protected const int HalfSize = RecSize/2;

        /// <summary>
        /// Rebuilds four brushes: the colour itself, a copy with halved alpha (0xff becomes 0x7f),
        /// and the complement of each.
        /// </summary>
        static void PlotColorChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var plottercanvas = d as IPlotCanvas;
            if (plottercanvas != null)
            {
                plottercanvas._fullBrush = new SolidColorBrush(plottercanvas.PlotColor);
                plottercanvas._halfBrush = new SolidColorBrush(Color.FromArgb((byte)(plottercanvas.PlotColor.A / 2), plottercanvas.PlotColor.R, plottercanvas.PlotColor.G, plottercanvas.PlotColor.B));
                plottercanvas._fullComplementaryBrush = new SolidColorBrush(plottercanvas.CalcComplementaryColor(plottercanvas.PlotColor));
                plottercanvas._halfComplementaryBrush = new SolidColorBrush(plottercanvas.CalcComplementaryColor(Color.FromArgb((byte)(plottercanvas.PlotColor.A / 2), plottercanvas.PlotColor.R, plottercanvas.PlotColor.G, plottercanvas.PlotColor.B)));
            }
        }

        /// <summary>
        /// Sums the largest and smallest channels and subtracts each channel from that sum, keeping
        /// alpha. Example: blue (0,0,255) gives max 255, min 0 and sum 255, so the result is
        /// (255,255,0), the yellow of the default complementary brushes. Every channel lies between
        /// min and max, so each result also does, and the byte casts cannot overflow.
        /// </summary>
        Color CalcComplementaryColor(Color baseColor)
        {
            var max = (new[] { baseColor.R, baseColor.G, baseColor.B }).Max();
            var min = (new[] { baseColor.R, baseColor.G, baseColor.B }).Min();
            var ave = (int)max + (int)min;
            return Color.FromArgb(baseColor.A, (byte)(ave - baseColor.R), (byte)(ave - baseColor.G), (byte)(ave - baseColor.B));
        }

        /// <summary>
        /// Initial values that match the default PlotColor, used until a colour change runs the
        /// callback.
        /// </summary>
        protected SolidColorBrush _fullBrush = new SolidColorBrush(Color.FromArgb(0xff, 0x00, 0x00, 0xff));
        protected SolidColorBrush _halfBrush = new SolidColorBrush(Color.FromArgb(0x80, 0x00, 0x00, 0xff));

        protected SolidColorBrush _fullComplementaryBrush = new SolidColorBrush(Color.FromArgb(0xff, 0xff, 0xff, 0x00));
        protected SolidColorBrush _halfComplementaryBrush = new SolidColorBrush(Color.FromArgb(0x80, 0xff, 0xff, 0x00));

        /// <summary>
        /// The capture size is read once per instance, when it is constructed, and all projected
        /// fractions are scaled by it.
        /// </summary>
        protected double _captureImageWidth = App.CaptureImageWidth;
        protected double _captureImageHeight = App.CaptureImageHeight;
    }


    /// <summary>
    /// Draws a frame given as a list of Avd angles: a square at each vertex when no area is drawn,
    /// and a resampled closed path whose vertices come from the subclass's SelectDrawPlots.
    /// </summary>
    public abstract class IFrameCanvas : IPlotCanvas
    {
        /// <summary>
        /// A PlotList change calls UpdatePlot, which does nothing here; only an ImageContainer
        /// change redraws in this class.
        /// </summary>
        public static readonly DependencyProperty PlotListProperty =
            DependencyProperty.Register("PlotList", typeof (IEnumerable<Avd>), typeof (IFrameCanvas), new PropertyMetadata(null, PlotListChanged));
        public static readonly DependencyProperty ImageContainerProperty =
            DependencyProperty.Register("ImageContainer", typeof (ImageContainer), typeof (IFrameCanvas), new PropertyMetadata(null, ImageContainerPropertyChangedCallback));
        public static readonly DependencyProperty IsValidFrameProperty = DependencyProperty.Register(
            "IsValidFrame",
            typeof (bool),
            typeof (IFrameCanvas),
            new PropertyMetadata(false, IsValidFramePropertyChangedCallback));

        public IEnumerable<Avd> PlotList
        {
            get { return (IEnumerable<Avd>) GetValue(PlotListProperty); }
            set { SetValue(PlotListProperty, value);}
        }

        public ImageContainer ImageContainer
        {
            get { return (ImageContainer) GetValue(ImageContainerProperty); }
            set { SetValue(ImageContainerProperty, value); }
        }

        public bool IsValidFrame
        {
            get { return (bool) GetValue(IsValidFrameProperty); }
            set { SetValue(IsValidFrameProperty, value);}
        }

        public IFrameCanvas()
        {
            // Clipping to the capture rectangle keeps shapes, including path points pushed onto
            // the image edges, from painting outside the image area.
            Clip = new RectangleGeometry(new Rect(0, 0, _captureImageWidth, _captureImageHeight));
        }

        /// <summary>
        /// IsValidFrame changes also go through UpdatePlot, so a subclass must override it for the
        /// fill style to refresh.
        /// </summary>
        static void IsValidFramePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var plotterCanvas = d as IFrameCanvas;
            if (plotterCanvas == null) return;
            plotterCanvas.UpdatePlot();
        }

        /// <summary>
        /// This is the only callback in this class that actually rebuilds the shapes.
        /// </summary>
        static void ImageContainerPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var plotterCanvas = d as IFrameCanvas;
            if (plotterCanvas == null) return;
           
            plotterCanvas.InternalUpdateImageContainer();
        }

        static void PlotListChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var plotterCanvas = d as IFrameCanvas;
            if (plotterCanvas == null) return;

            plotterCanvas.UpdatePlot();
        }

        /// <summary>
        /// Squares are drawn only when the frame is not valid or SelectDrawPlots returns no
        /// vertices, so at least one of points or area shows. PlotList must be non-null for the
        /// lock, which InternalUpdateImageContainer checks first.
        /// </summary>
        protected void DrawPoints()
        {
            Avd[] plotAngles;
            lock (PlotList) plotAngles = PlotList.ToArray();

            #region Draw plot angles
            if (!IsValidFrame || SelectDrawPlots(plotAngles).Count == 0)
            {
                foreach (var plotAngle in plotAngles)
                {
                    // AnglesToPixel yields fractions of the image; after scaling, a point with
                    // either coordinate NaN is skipped.
                    var pix = ImageContainer.AnglesToPixel(plotAngle);
                    pix.X *= _captureImageWidth;
                    pix.Y *= _captureImageHeight;

                    if (double.IsNaN(pix.X) || double.IsNaN(pix.Y)) continue;
                    var rec = new Rectangle() { Fill = _fullBrush, Stroke = _fullBrush, Width = RecSize, Height = RecSize };
                    Children.Add(rec);
                    Canvas.SetLeft(rec, pix.X - HalfSize);
                    Canvas.SetTop(rec, pix.Y - HalfSize);
                }
            }
            #endregion
        }

        /// <summary>
        /// Copies each Avd into a new instance so the working list never holds the caller's
        /// objects.
        /// </summary>
        protected virtual void DrawArea()
        {
            Avd[] plotAngles;
            lock (PlotList) plotAngles = (from x in PlotList select new Avd(x.Ha, x.Va, x.Sd)).ToArray();
            var drawPlotAngles = SelectDrawPlots(plotAngles);

            // The angles at the image centre (0.5, 0.5) decide which edge a point that cannot be
            // projected is pushed to.
            var center = ImageContainer.PixelToAngles(0.5, 0.5);

            #region Resampling drawPlotAngles
            // Inserts points so that neighbours differ by at most 0.03 in |ΔHa|+|ΔVa|, letting the
            // curved projection follow the frame. Count grows inside the loop, and the inserted
            // points are then compared with small gaps and skipped.
            for (var i = 1; i < drawPlotAngles.Count; i++ )
            {
                var a1 = drawPlotAngles[i - 1];
                var a2 = drawPlotAngles[i];
                // A horizontal jump larger than π is read as a wrap through zero: 2π is added to
                // the smaller angle so interpolation takes the short way. Example: 6.2 to 0.1
                // becomes 6.2 to 6.383. Only the locals change, and inserted points may carry Ha
                // above 2π.
                if (a1.Ha - a2.Ha > Math.PI)
                {
                    a2 = new Avd(a2.Ha + Math.PI * 2, a2.Va, a2.Sd);
                }
                if (a1.Ha - a2.Ha < -Math.PI)
                {
                    a1 = new Avd(a1.Ha + Math.PI * 2, a1.Va, a1.Sd);
                }

                var dis = Math.Abs(a1.Ha - a2.Ha) + Math.Abs(a1.Va - a2.Va);
                if (dis <= 0.03) continue;
                // Example: dis 0.1 gives c = 4, so j = 1..3 inserts three points. Each is placed
                // at index i ahead of the one before, and since weight j goes on a1, the final
                // order runs evenly from a1 to a2.
                var c = (int)Math.Ceiling(dis / 0.03);
                for (var j = 1; j < c; j++)
                {
                    var ha = (a1.Ha * j + a2.Ha * (c - j)) / c;
                    var va = (a1.Va * j + a2.Va * (c - j)) / c;
                    var sd = (a1.Sd * j + a2.Sd * (c - j)) / c;
                    drawPlotAngles.Insert(i, new Avd(ha, va, sd));
                }
            }
            #endregion
            #region Draw SVG path
            // Leading points that do not project are dropped from both lists, so the i-1 lookups
            // into drawPlotAngles below stay aligned with pixels.
            var pixels = (from a in drawPlotAngles select ImageContainer.AnglesToPixel(a)).ToArray();
            // Only points with both coordinates NaN count as leading skips here.
            var skipped = pixels.TakeWhile(x => double.IsNaN(x.X) && double.IsNaN(x.Y)).Count();
            drawPlotAngles.RemoveRange(0, skipped);
            pixels = pixels.Skip(skipped).ToArray();

            // Create SVG path string
            var pathFig = new StringBuilder("F0");
            // The string starts with "F0", a fill rule of WPF path markup, so a length of 2 means
            // no move command has been written yet. The loop starts at 1 because each step may
            // also emit the previous point.
            for (var i = 1; i < pixels.Length; i++)
            {
                if (double.IsNaN(pixels[i].X) && double.IsNaN(pixels[i].Y)) continue;
                // At the first drawable point, the previous point becomes the figure's start with
                // M, after any NaN coordinate is moved to an image edge.
                if (pathFig.Length == 2)
                {
                    if (double.IsNaN(pixels[i - 1].X))
                    {
                        // When the point and the centre are in opposite halves of the circle (0..π
                        // versus π..2π), the side is chosen with the wrap in mind, otherwise by
                        // plain comparison. Example: centre 5.0, point 1.0: the first clause
                        // holds, 1.0 > 5.0 fails, so X = 1.0 (right edge). Centre 1.0, point 5.0
                        // gives X = 0.0 (left edge), and centre 0.5, point 0.2 gives 0.0.
                        if (drawPlotAngles[i - 1].Ha < Math.PI && drawPlotAngles[i - 1].Ha > 0 && center.HorizontalAngle > Math.PI && center.HorizontalAngle < 2 * Math.PI ||
                            drawPlotAngles[i - 1].Ha > Math.PI && drawPlotAngles[i - 1].Ha < 2 * Math.PI && center.HorizontalAngle < Math.PI && center.HorizontalAngle > 0)
                        {
                            if (drawPlotAngles[i - 1].Ha > center.HorizontalAngle && drawPlotAngles[i - 1].Ha < 2 * Math.PI)
                            {
                                pixels[i - 1].X = 0.0;
                            }
                            else
                            {
                                pixels[i - 1].X = 1.0;
                            }
                        }
                        else
                        {
                            pixels[i - 1].X = (drawPlotAngles[i - 1].Ha < center.HorizontalAngle ? 0.0 : 1.0);
                        }
                    }
                    // The vertical case uses the same rule with Va, putting angles below the
                    // centre's at the top (0.0) and larger ones at the bottom (1.0).
                    if (double.IsNaN(pixels[i - 1].Y))
                    {
                        if (drawPlotAngles[i - 1].Va < Math.PI && drawPlotAngles[i - 1].Va > 0 && center.VerticalAngle > Math.PI && center.VerticalAngle < 2 * Math.PI ||
                            drawPlotAngles[i - 1].Va > Math.PI && drawPlotAngles[i - 1].Va < 2 * Math.PI && center.VerticalAngle < Math.PI && center.VerticalAngle > 0)
                        {
                            if (drawPlotAngles[i - 1].Va > center.VerticalAngle && drawPlotAngles[i - 1].Va < 2 * Math.PI)
                            {
                                pixels[i - 1].Y = 0.0;
                            }
                            else
                            {
                                pixels[i - 1].Y = 1.0;
                            }
                        }
                        else
                        {
                            pixels[i - 1].Y = (drawPlotAngles[i - 1].Va < center.VerticalAngle ? 0.0 : 1.0);
                        }
                    }
                    var x = pixels[i - 1].X * _captureImageWidth;
                    var y = pixels[i - 1].Y * _captureImageHeight;
                    // The invariant culture keeps the decimal point a dot, which Geometry.Parse
                    // needs, whatever the UI culture is.
                    pathFig.Append(string.Format(CultureInfo.InvariantCulture, " M{0},{1}", x, y));
                }

                // The current point is pushed to an edge the same way and then joined with L.
                if (double.IsNaN(pixels[i].X))
                {
                    if (drawPlotAngles[i].Ha < Math.PI && drawPlotAngles[i].Ha > 0 && center.HorizontalAngle > Math.PI &&
                        center.HorizontalAngle < 2*Math.PI ||
                        drawPlotAngles[i].Ha > Math.PI && drawPlotAngles[i].Ha < 2*Math.PI &&
                        center.HorizontalAngle < Math.PI && center.HorizontalAngle > 0)
                    {
                        if (drawPlotAngles[i].Ha > center.HorizontalAngle && drawPlotAngles[i].Ha < 2*Math.PI)
                        {
                            pixels[i].X = 0.0;
                        }
                        else
                        {
                            pixels[i].X = 1.0;
                        }
                    }
                    else
                    {
                        pixels[i].X = (drawPlotAngles[i].Ha < center.HorizontalAngle ? 0.0 : 1.0);
                    }
                }
                if (double.IsNaN(pixels[i].Y))
                {
                    if (drawPlotAngles[i].Va < Math.PI && drawPlotAngles[i].Va > 0 && center.VerticalAngle > Math.PI &&
                        center.VerticalAngle < 2*Math.PI ||
                        drawPlotAngles[i].Va > Math.PI && drawPlotAngles[i].Va < 2*Math.PI &&
                        center.VerticalAngle < Math.PI && center.VerticalAngle > 0)
                    {
                        if (drawPlotAngles[i].Va > center.VerticalAngle && drawPlotAngles[i].Va < 2*Math.PI)
                        {
                            pixels[i].Y = 0.0;
                        }
                        else
                        {
                            pixels[i].Y = 1.0;
                        }
                    }
                    else
                    {
                        pixels[i].Y = (drawPlotAngles[i].Va < center.VerticalAngle ? 0.0 : 1.0);
                    }
                }

                var dx = pixels[i].X*_captureImageWidth;
                var dy = pixels[i].Y*_captureImageHeight;
                pathFig.Append(string.Format(CultureInfo.InvariantCulture, " L{0},{1}", dx, dy));
            }
            // The path is built only if at least one M was written; Z closes the figure back to
            // its start.
            if (pathFig.Length != 2)
            {
                // Create SVG path
                pathFig.Append("Z");
                var path = new Path();
                // A valid frame gets a half-transparent fill; otherwise only a 1.5-wide outline in
                // the full colour is drawn.
                if (IsValidFrame)
                {
                    path.Fill = _halfBrush;
                }
                else
                {
                    path.Stroke = _fullBrush;
                    path.StrokeThickness = 1.5;
                }
                path.Data = Geometry.Parse(pathFig.ToString());
                // Inserting at index 0 puts the area beneath the squares that DrawPoints added
                // earlier.
                Children.Insert(0, path);
            }
            #endregion
        }

        /// <summary>
        /// When either input is null, this returns before clearing, so the previous shapes stay.
        /// When the canvas is hidden, it clears and draws nothing, and a later visibility change
        /// does not redraw by itself.
        /// </summary>
        protected virtual void InternalUpdateImageContainer()
        {
            if (ImageContainer == null || PlotList == null) return;
            Children.Clear();
            if (!IsVisible) return;
            DrawPoints();
            DrawArea();
        }

        protected virtual void UpdatePlot()
        {
        }

        /// <summary>
        /// Returns the ordered vertex list for the area; an empty list means draw no area and show
        /// the vertex squares instead.
        /// </summary>
        protected abstract List<Avd> SelectDrawPlots(Avd[] plotList);
    }

    public class PolygonalFrameCanvas : IFrameCanvas
    {
        public PolygonalFrameCanvas()
        {
            // Sets the half brush from the default colour with alpha 0xff / 2 = 0x7f.
            _halfBrush = new SolidColorBrush(Color.FromArgb((byte)(PlotColor.A / 2), PlotColor.R, PlotColor.G, PlotColor.B));
        }

        /// <summary>
        /// Fewer than three angles make no area. Otherwise the list is copied and the first angle
        /// is appended to close it, so four corners give five entries, and the closing edge is
        /// resampled like the others.
        /// </summary>
        protected override List<Avd> SelectDrawPlots(Avd[] angles)
        {
            var drawPlotAngles = new List<Avd>();

            if (angles.Count() <= 2) return drawPlotAngles;

            drawPlotAngles.AddRange(from p in angles select p);
            drawPlotAngles.Add(angles.First());

            return drawPlotAngles;
        }
    }
    

    /// <summary>
    /// 点群及び線群描画用キャンバス.
    /// </summary>
    public class PointPlotCanvas : IPlotCanvas
    {
        /// <summary>
        /// 点群パターンプロパティー.
        /// </summary>
        public static readonly DependencyProperty PlotListProperty =
            DependencyProperty.Register("PlotList", typeof(IEnumerable<DbCoordinateExt>), typeof(PointPlotCanvas));

        /// <summary>
        /// イメージコンテナプロパティー.
        /// </summary>
        public static readonly DependencyProperty ImageContainerProperty =
            DependencyProperty.Register("ImageContainer", typeof(ImageContainer), typeof(PointPlotCanvas), new PropertyMetadata(null, ImageContainerPropertyChangedCallback));

        /// <summary>
        /// 点群プロパティー.
        /// </summary>
        public IEnumerable<DbCoordinateExt> PlotList
        {
            // PlotList has no change callback here, so swapping the list alone does not redraw;
            // only an ImageContainer change does.
            get { return (IEnumerable<DbCoordinateExt>)GetValue(PlotListProperty); }
            set { SetValue(PlotListProperty, value); }
        }

        /// <summary>
        /// イメージコンテナプロパティー.
        /// </summary>
        public ImageContainer ImageContainer
        {
            get { return (ImageContainer)GetValue(ImageContainerProperty); }
            set { SetValue(ImageContainerProperty, value); }
        }

        /// <summary>
        /// コンストラクター.
        /// </summary>
        public PointPlotCanvas()
        {
            // Changing PlotColor from the blue default fires the callback, so all the brushes
            // become black.
            PlotColor = Color.FromArgb(0xff, 0x00, 0x00, 0x00);
            // Clipped to the capture rectangle, like the frame canvases.
            Clip = new RectangleGeometry(new Rect(0, 0, _captureImageWidth, _captureImageHeight));
        }

        static void ImageContainerPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var plotterCanvas = d as PointPlotCanvas;
            if (d == null) return;

            // Rebuilds all the point shapes for the new ImageContainer.
            plotterCanvas.InternalUpdateImageContainer();
        }

        private void InternalUpdateImageContainer()
        {
            // Clearing before the null checks means a null list or container leaves the canvas
            // empty.
            Children.Clear();
            if (PlotList == null || ImageContainer == null) return;

            DbCoordinateExt[] coords;
            // The snapshot is taken under a lock on the list itself, so the drawing loop does not
            // iterate the live collection.
            lock (PlotList) coords = PlotList.ToArray();

            if (!IsVisible) return;
            foreach (var p in coords)
            {
                var desc = new Xyz(p.X, p.Y, p.Z);
                // PointToPixel gives fractions of the image; after scaling, points with either
                // coordinate NaN are skipped.
                var pix = ImageContainer.PointToPixel(desc);
                pix.X *= _captureImageWidth;
                pix.Y *= _captureImageHeight;
                if (double.IsNaN(pix.X) || double.IsNaN(pix.Y)) continue;

                // An arc of radius 4 from 4 px left of the projected point to a spot 0.1 px below
                // that start; the large-arc flag makes it an almost closed circle, and Fill turns
                // it into a dot.
                var drawingFigure = string.Format(CultureInfo.InvariantCulture, @"M {0},{1} A 4,4 45 1 1 {2},{3}", pix.X - 4, pix.Y, pix.X - 4, pix.Y + 0.1);
                var path = new Path { Fill = _fullBrush };
                // An empty or null name shows as "No_name"; FontSizeConverter turns 10pt into
                // device-independent units (about 13.3).
                var text = new TextBlock
                               {
                                   Text = ((!string.IsNullOrEmpty(p.Name)) ? p.Name : "No_name"),
                                   FontSize = (double)(new FontSizeConverter().ConvertFromString("10pt")),
                                   FontWeight = FontWeights.SemiBold,
                                   Foreground = _fullBrush
                               };
                // The label sits 6 px right of and 6 px above the projected point, clear of the
                // dot.
                Canvas.SetLeft(text, pix.X + 6);
                Canvas.SetTop(text, pix.Y - 6);
                path.Data = Geometry.Parse(drawingFigure);
                Children.Add(path);
                Children.Add(text);
            }
        }
    }

    /// <summary>
    /// Draws each ConnectionPoint as a line between the projections of its two 3D points,
    /// shortening an end that falls outside the image toward the visible end.
    /// </summary>
    public class ConnectionPlotCanvas : IPlotCanvas
    {
        public static readonly DependencyProperty PlotListProperty =
            DependencyProperty.Register("PlotList", typeof(IEnumerable<ConnectionPoint>), typeof(ConnectionPlotCanvas));
        public static readonly DependencyProperty ImageContainerProperty =
            DependencyProperty.Register("ImageContainer", typeof(ImageContainer), typeof(ConnectionPlotCanvas), new PropertyMetadata(null, ImageContainerPropertyChangedCallback));
        
        public IEnumerable<ConnectionPoint> PlotList
        {
            get { return (IEnumerable<ConnectionPoint>)GetValue(PlotListProperty); }
            set { SetValue(PlotListProperty, value); }
        }

        public ImageContainer ImageContainer
        {
            get { return (ImageContainer)GetValue(ImageContainerProperty); }
            set { SetValue(ImageContainerProperty, value); }
        }

        public ConnectionPlotCanvas()
        {
            // Setting black fires the colour callback, but the lines below use a fixed Lime brush
            // rather than the derived brushes.
            PlotColor = Color.FromArgb(0xff, 0x00, 0x00, 0x00);
            Clip = new RectangleGeometry(new Rect(0, 0, _captureImageWidth, _captureImageHeight));
        }

        static void ImageContainerPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var plotterCanvas = d as ConnectionPlotCanvas;
            if (d == null) return;

            // Redraws all lines for the new container; PlotList changes alone do not trigger this.
            plotterCanvas.InternalUpdateImageContainer();
        }

        private void InternalUpdateImageContainer()
        {
            Children.Clear();
            if (PlotList == null || ImageContainer == null) return;

            ConnectionPoint[] lines;
            lock (PlotList) lines = PlotList.ToArray();

            if (!IsVisible) return;
            foreach (var connection in lines)
            {
                var pixel1 = ImageContainer.PointToPixel(connection.Point1);
                pixel1.X *= _captureImageWidth;
                pixel1.Y *= _captureImageHeight;
                var pixel2 = ImageContainer.PointToPixel(connection.Point2);
                pixel2.X *= _captureImageWidth;
                pixel2.Y *= _captureImageHeight;
                // A connection is dropped only when both ends fail on X; Y is not tested anywhere
                // in this method.
                if (double.IsNaN(pixel1.X) && double.IsNaN(pixel2.X)) continue;

                var p1 = pixel1;
                var p2 = pixel2;
                // Walks out from Point2 in steps of one twenty-fifth of HorizontalDistance along
                // angle ha and of VerticalDistance in Z, keeping the last step that projected. If
                // even the first step fails, pixel1 stays NaN and the line is skipped below.
                if (double.IsNaN(p1.X))
                {
                    var dx = connection.Point2.HorizontalDistance(connection.Point1) / 25;
                    var addX = dx;
                    var dz = connection.Point2.VerticalDistance(connection.Point1) / 25;
                    var addZ = dz;
                    var ha = connection.Point2.DirectionAngle(connection.Point1);
                    var intCount = 0;
                    while (true)
                    {
                        var px = connection.Point2.X + dx * Math.Cos(ha);
                        var py = connection.Point2.Y + dx * Math.Sin(ha);
                        var pz = connection.Point2.Z + dz;
                        var pixel = ImageContainer.PointToPixel(new Xyz(px, py, pz));
                        // The walk stops at the first NaN, or once intCount passes 25, so it makes
                        // at most 26 accepted steps.
                        if (double.IsNaN(pixel.X) || intCount > 25) break;
                        pixel1 = pixel;
                        pixel1.X *= _captureImageWidth;
                        pixel1.Y *= _captureImageHeight;
                        dx += addX;
                        dz += addZ;
                        intCount++;
                    }
                    p1 = pixel1;
                }
                // Mirror of the walk above, starting from Point1 to find a usable end for Point2.
                if (double.IsNaN(p2.X))
                {
                    var dx = connection.Point1.HorizontalDistance(connection.Point2) / 25;
                    var addX = dx;
                    var dz = connection.Point1.VerticalDistance(connection.Point2) / 25;
                    var addZ = dz;
                    var ha = connection.Point1.DirectionAngle(connection.Point2);
                    var intCount = 0;
                    while (true)
                    {
                        var px = connection.Point1.X + dx * Math.Cos(ha);
                        var py = connection.Point1.Y + dx * Math.Sin(ha);
                        var pz = connection.Point1.Z + dz;
                        var pixel = ImageContainer.PointToPixel(new Xyz(px, py, pz));
                        if (double.IsNaN(pixel.X) || intCount > 25) break;
                        pixel2 = pixel;
                        pixel2.X *= _captureImageWidth;
                        pixel2.Y *= _captureImageHeight;
                        dx += addX;
                        dz += addZ;
                        intCount++;
                    }
                    p2 = pixel2;
                }
                // Either end still NaN means no step along the line could be projected.
                if (double.IsNaN(p1.X) || double.IsNaN(p2.X)) continue;
                var line = new Line { X1 = p1.X, Y1 = p1.Y, X2 = p2.X, Y2 = p2.Y, StrokeThickness = 2, Stroke = Brushes.Lime };
                Children.Add(line);
            }
        }
    }

    /// <summary>
    /// A plain pair of 3D points that ConnectionPlotCanvas joins with a line.
    /// </summary>
    public class ConnectionPoint
    {
        public Xyz Point1 { get; set; }
        public Xyz Point2 { get; set; }
    }
}
