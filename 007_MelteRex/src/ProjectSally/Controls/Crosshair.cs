/*
 * Draws a scalable aiming reticle on a Canvas: a centered ellipse, a small center cross and four
 * arms, two of them single lines and two drawn as parallel line pairs. IsFlip, CrosshairWeight,
 * CrosshairLength and CrosshairSize all route to InternalUpdateAppearance. That method rebuilds
 * every coordinate and thickness from the application resources CrosshairSize and
 * CrosshairEllipseSize. IsLocked and IsPrism route to InternalUpdateCrosshair, which only
 * recolors. The constructor creates and adds all nine shapes before the first appearance update,
 * because both update methods set properties on every shape field.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ProjectSally.Controls
{
    public class Crosshair : Canvas
    {
        /// <summary>
        /// Mirrors the arm layout through the center: when true, the doubled arms move to the top
        /// and left, and the single arms move to the bottom and right.
        /// </summary>
        public static readonly DependencyProperty IsFlipProperty = 
            DependencyProperty.Register("IsFlip", typeof(bool), typeof(Crosshair), new PropertyMetadata(false, AppearanceChangedCallback));

        /// <summary>
        /// Together with IsPrism this selects the stroke color; changing it only recolors and does
        /// not recompute the layout.
        /// </summary>
        public static readonly DependencyProperty IsLockedProperty =
            DependencyProperty.Register("IsLocked", typeof(bool), typeof(Crosshair), new PropertyMetadata(false, CrosshairStateChangedCallback));

        /// <summary>
        /// Defaults to true, so with IsLocked false the color rule gives white, matching the
        /// strokes set in the constructor; the callback fires only on a change, so those
        /// constructor strokes show until one of the two properties changes.
        /// </summary>
        public static readonly DependencyProperty IsPrismProperty =
            DependencyProperty.Register("IsPrism", typeof(bool), typeof(Crosshair), new PropertyMetadata(true, CrosshairStateChangedCallback));

        /// <summary>
        /// A step index, not a pixel width: 0 is the heaviest stroke, 1 is lighter, and any other
        /// value, including negatives, gives the thinnest.
        /// </summary>
        public static readonly DependencyProperty CrosshairWeightProperty =
            DependencyProperty.Register("CrosshairWeight", typeof(int), typeof(Crosshair), new PropertyMetadata(0, AppearanceChangedCallback));

        /// <summary>
        /// A step index scaling the arm length: 0 keeps the full length, 1 gives 80 percent, and
        /// any other value gives 40 percent.
        /// </summary>
        public static readonly DependencyProperty CrosshairLengthProperty =
            DependencyProperty.Register("CrosshairLength", typeof(int), typeof(Crosshair), new PropertyMetadata(0, AppearanceChangedCallback));

        /// <summary>
        /// A step index scaling the ellipse diameter, using the same 0, 1 and other steps as
        /// CrosshairLength.
        /// </summary>
        public static readonly DependencyProperty CrosshairSizeProperty =
            DependencyProperty.Register("CrosshairSize", typeof(int), typeof(Crosshair), new PropertyMetadata(0, AppearanceChangedCallback));

        /// <summary>
        /// Added first, so the lines added after it paint over it where they overlap.
        /// </summary>
        private Ellipse _ellipse;

        private Line _lineCenterCross1;

        private Line _lineCenterCross2;

        /// <summary>
        /// Single arm above the center when not flipped, below it when flipped.
        /// </summary>
        private Line _lineTop;

        /// <summary>
        /// Right1 and Right2 form the doubled horizontal arm: right of center normally, left of
        /// center when flipped, offset above and below the center line by one line thickness.
        /// </summary>
        private Line _lineRight1;

        private Line _lineRight2;

        /// <summary>
        /// Single arm left of the center normally, right of it when flipped.
        /// </summary>
        private Line _lineLeft;

        /// <summary>
        /// Bottom1 and Bottom2 form the doubled vertical arm: below center normally, above it when
        /// flipped, offset left and right of the center line by one line thickness.
        /// </summary>
        private Line _lineBottom1;

        private Line _lineBottom2;

        public bool IsFlip
        {
            get { return (bool)GetValue(IsFlipProperty); }
            set { SetValue(IsFlipProperty, value); }
        }

        public bool IsLocked
        {
            get { return (bool)GetValue(IsLockedProperty); }
            set { SetValue(IsLockedProperty, value); }
        }

        public bool IsPrism
        {
            get { return (bool)GetValue(IsPrismProperty); }
            set { SetValue(IsPrismProperty, value); }
        }

        public int CrosshairWeight
        {
            get { return (int)GetValue(CrosshairWeightProperty); }
            set { SetValue(CrosshairWeightProperty, value); }
        }

        public int CrosshairLength
        {
            get { return (int)GetValue(CrosshairLengthProperty); }
            set { SetValue(CrosshairLengthProperty, value); }
        }

        public int CrosshairSize
        {
            get { return (int)GetValue(CrosshairSizeProperty); }
            set { SetValue(CrosshairSizeProperty, value); }
        }

        public Crosshair()
        {
            SnapsToDevicePixels = false;

            // Both resources are unboxed as double, so they must be stored as doubles; an entry of
            // another type or a missing entry makes the cast throw.
            double length = (double)Application.Current.Resources["CrosshairSize"];
            double circlesize = (double)Application.Current.Resources["CrosshairEllipseSize"];

            Width = length;
            Height = length;
            _ellipse = new Ellipse()
            {
                Stroke = Brushes.White
            };
            Children.Add(_ellipse);

            _lineCenterCross1 = new Line()
            {
                Stroke = Brushes.White
            };
            Children.Add(_lineCenterCross1);

            _lineCenterCross2 = new Line()
            {
                Stroke = Brushes.White
            };
            Children.Add(_lineCenterCross2);

            _lineTop = new Line()
            {
                Stroke = Brushes.White
            };
            Children.Add(_lineTop);

            _lineRight1 = new Line()
            {
                Stroke = Brushes.White
            };
            Children.Add(_lineRight1);

            _lineRight2 = new Line()
            {
                Stroke = Brushes.White
            };
            Children.Add(_lineRight2);

            _lineLeft = new Line()
            {
                Stroke = Brushes.White
            };
            Children.Add(_lineLeft);

            _lineBottom1 = new Line()
            {
                Stroke = Brushes.White
            };
            Children.Add(_lineBottom1);

            _lineBottom2 = new Line()
            {
                Stroke = Brushes.White
            };
            Children.Add(_lineBottom2);

            // Runs only after all nine shapes exist, because it sets properties on every one of
            // them.
            InternalUpdateAppearance();
            SnapsToDevicePixels = false;

            // Cross needs to be able to register Mouse events.
            Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(0, 0, 0, 0));

            // Dims the whole reticle to 60 percent opacity while disabled and restores full
            // opacity when it is enabled again.
            this.IsEnabledChanged += delegate (object s, DependencyPropertyChangedEventArgs e)
            {
                Opacity = (bool)e.NewValue ? 1.0 : 0.6;
            };
        }

        private static void CrosshairStateChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var owner = (Crosshair)d;

            owner.InternalUpdateCrosshair();
        }

        private void InternalUpdateCrosshair()
        {
            // Nested conditional: without prism the color is orange regardless of IsLocked; with
            // prism it is blue when locked and white when unlocked.
            var brush = IsPrism ? IsLocked ? Brushes.Blue : Brushes.White : Brushes.Orange;

            _ellipse.Stroke = brush;
            _lineCenterCross1.Stroke = brush;
            _lineCenterCross2.Stroke = brush;
            _lineTop.Stroke = brush;
            _lineRight1.Stroke = brush;
            _lineRight2.Stroke = brush;
            _lineLeft.Stroke = brush;
            _lineBottom1.Stroke = brush;
            _lineBottom2.Stroke = brush;
        }

        private static void AppearanceChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var owner = (Crosshair)d;

            owner.InternalUpdateAppearance();
        }

        private void InternalUpdateAppearance()
        {
            // The resources are reread on every call, so a changed resource value shows up only at
            // the next appearance property change.
            double size = (double)Application.Current.Resources["CrosshairSize"];
            double circlesize = (double)Application.Current.Resources["CrosshairEllipseSize"];

            Height = size;
            Width = size;

            // The ellipse and the lines use separate thickness tables, so at weight 0 the circle
            // stroke is 3.5 units and the line strokes are 3.0.
            _ellipse.StrokeThickness = GetCircleStrokeThickness();
            _lineCenterCross1.StrokeThickness = GetLineStrokeThickness();
            _lineCenterCross2.StrokeThickness = GetLineStrokeThickness();
            _lineTop.StrokeThickness = GetLineStrokeThickness();
            _lineLeft.StrokeThickness = GetLineStrokeThickness();
            _lineRight1.StrokeThickness = GetLineStrokeThickness();
            _lineRight2.StrokeThickness = GetLineStrokeThickness();
            _lineBottom1.StrokeThickness = GetLineStrokeThickness();
            _lineBottom2.StrokeThickness = GetLineStrokeThickness();

            // The center cross is two 10-unit strokes crossing at the center, independent of
            // CrosshairSize and CrosshairLength; for size 100 the vertical stroke runs from y 45
            // to 55 at x 50.
            _lineCenterCross1.X1 = this.Width / 2.0;
            _lineCenterCross1.X2 = this.Width / 2.0;
            _lineCenterCross1.Y1 = this.Height / 2.0 - 5.0;
            _lineCenterCross1.Y2 = this.Height / 2.0 + 5.0;

            _lineCenterCross2.X1 = this.Width / 2.0 - 5.0;
            _lineCenterCross2.X2 = this.Width / 2.0 + 5.0;
            _lineCenterCross2.Y1 = this.Height / 2.0;
            _lineCenterCross2.Y2 = this.Height / 2.0;

            // The resource diameter is scaled by CrosshairSize and then centered: with size 100
            // and diameter 40 at CrosshairSize 1, the ellipse is 32 wide with left and top at 34.
            circlesize = GetCircleSize(circlesize);

            _ellipse.Height = circlesize;
            _ellipse.Width = circlesize;
            Canvas.SetLeft(_ellipse, (size - circlesize) / 2);
            Canvas.SetTop(_ellipse, (size - circlesize) / 2);

            // Arms start 7.5 units from the center, leaving a 15-unit gap, and the full length
            // reaches from that gap to the edge. For size 100, s is 42.5, l is 57.5, and length is
            // 42.5, 34 or 17 for CrosshairLength 0, 1 or other; at 0 the top arm runs from y 0 to
            // 42.5.
            double length = GetLineLength((size / 2) - 7.5);
            double s = (size / 2) - 7.5;
            double l = (size / 2) + 7.5;
            // Unflipped layout: single arms above and left, doubled arms right and below.
            if (!IsFlip)
            {
                _lineTop.X1 = this.Width / 2.0;
                _lineTop.X2 = this.Width / 2.0;
                _lineTop.Y1 = s - length;
                _lineTop.Y2 = s;

                _lineLeft.X1 = s - length;
                _lineLeft.X2 = s;
                _lineLeft.Y1 = size / 2;
                _lineLeft.Y2 = size / 2;

                _lineRight1.X1 = l;
                _lineRight1.X2 = l + length;
                // Each pair sits one line thickness either side of the axis. At weight 0, 3-unit
                // lines centered at ±3 cover 1.5 to 4.5 on each side, leaving a 3-unit gap between
                // them.
                _lineRight1.Y1 = size / 2 - GetLineStrokeThickness();
                _lineRight1.Y2 = size / 2 - GetLineStrokeThickness();

                _lineRight2.X1 = l;
                _lineRight2.X2 = l + length;
                _lineRight2.Y1 = size / 2 + GetLineStrokeThickness();
                _lineRight2.Y2 = size / 2 + GetLineStrokeThickness();

                _lineBottom1.X1 = size / 2 - GetLineStrokeThickness();
                _lineBottom1.X2 = size / 2 - GetLineStrokeThickness();
                _lineBottom1.Y1 = l;
                _lineBottom1.Y2 = l + length;

                _lineBottom2.X1 = size / 2 + GetLineStrokeThickness();
                _lineBottom2.X2 = size / 2 + GetLineStrokeThickness();
                _lineBottom2.Y1 = l;
                _lineBottom2.Y2 = l + length;
            }
            else
            {
                // Flipped layout: the doubled pairs take the top and left positions and the single
                // arms move to the bottom and right, keeping their field names.
                _lineBottom1.X1 = size / 2 - GetLineStrokeThickness();
                _lineBottom1.X2 = size / 2 - GetLineStrokeThickness();
                _lineBottom1.Y1 = s - length;
                _lineBottom1.Y2 = s;

                _lineBottom2.X1 = size / 2 + GetLineStrokeThickness();
                _lineBottom2.X2 = size / 2 + GetLineStrokeThickness();
                _lineBottom2.Y1 = s - length;
                _lineBottom2.Y2 = s;

                _lineRight1.X1 = s - length;
                _lineRight1.X2 = s;
                _lineRight1.Y1 = size / 2 - GetLineStrokeThickness();
                _lineRight1.Y2 = size / 2 - GetLineStrokeThickness();

                _lineRight2.X1 = s - length;
                _lineRight2.X2 = s;
                _lineRight2.Y1 = size / 2 + GetLineStrokeThickness();
                _lineRight2.Y2 = size / 2 + GetLineStrokeThickness();

                _lineTop.X1 = this.Width / 2.0;
                _lineTop.X2 = this.Width / 2.0;
                _lineTop.Y1 = l;
                _lineTop.Y2 = l + length;

                _lineLeft.X1 = l;
                _lineLeft.X2 = l + length;
                _lineLeft.Y1 = size / 2;
                _lineLeft.Y2 = size / 2;
            }

        }

        /// <summary>
        /// Maps CrosshairWeight to the ellipse stroke: 0 gives 3.5, 1 gives 2.5, and any other
        /// value gives 1.5, each half a unit heavier than the matching line stroke.
        /// </summary>
        private double GetCircleStrokeThickness()
        {
            switch (CrosshairWeight)
            {
                case 0:
                    return 3.5;
                case 1:
                    return 2.5;
                default:
                    return 1.5;
            }
        }

        /// <summary>
        /// Scales the resource diameter: 0 keeps it, 1 takes 80 percent, and any other value takes
        /// 40 percent.
        /// </summary>
        private double GetCircleSize(double defSize)
        {
            switch (CrosshairSize)
            {
                case 0:
                    return defSize;
                case 1:
                    return defSize * 0.8;
                default:
                    return defSize * 0.4;
            }
        }

        /// <summary>
        /// Line stroke for CrosshairWeight is 3, 2 or 1 units; it is also the half-spacing of the
        /// doubled arms, so thinner lines also pull the pairs closer together.
        /// </summary>
        private double GetLineStrokeThickness()
        {
            switch (CrosshairWeight)
            {
                case 0:
                    return 3.0;
                case 1:
                    return 2.0;
                default:
                    return 1.0;
            }
        }

        /// <summary>
        /// Scales the distance from the center gap to the edge, using the same 0, 1 and other steps
        /// as GetCircleSize.
        /// </summary>
        private double GetLineLength(double defLen)
        {
            switch (CrosshairLength)
            {
                case 0:
                    return defLen;
                case 1:
                    return defLen * 0.8;
                default:
                    return defLen * 0.4;
            }
        }
    }
}
