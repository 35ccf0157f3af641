/*
 * Draws a spinning ring of dots on a canvas whose RotateTransform is animated. Changing IsActive
 * either starts an endless 0–360 degree turn and shows the control, or removes the animation and
 * collapses it. Each size change clears the dots and places them again around the centre, and
 * moves the rotation centre to match.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace SiteMeasure
{
    /// <summary>
    /// Indeterminate progress indicator: a ring of dots that turns while IsActive is true and is
    /// hidden otherwise.
    /// </summary>
    public class ProgressRing : Grid
    {
        /// <summary>
        /// Eight dots put the dots 45 degrees apart.
        /// </summary>
        private const int DotCount = 8;

        public static readonly DependencyProperty IsActiveProperty
            = DependencyProperty.Register("IsActive", typeof(bool), typeof(ProgressRing),
                                          new FrameworkPropertyMetadata(false, OnIsActivePropertyChangedCallback));

        private readonly Canvas _canvas = new Canvas();
        private readonly RotateTransform _rotate = new RotateTransform();

        public ProgressRing()
        {
            // The control starts collapsed, and collapsed elements get no size from layout, so the
            // dots are built once activation makes it visible.
            Visibility = Visibility.Collapsed;
            _canvas.RenderTransform = _rotate;
            Children.Add(_canvas);
            SizeChanged += (sender, e) => BuildDots();
        }

        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }

        private static void OnIsActivePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ProgressRing)?.UpdateAnimation();
        }

        private void UpdateAnimation()
        {
            if (IsActive)
            {
                Visibility = Visibility.Visible;
                // One turn per second, stepping through the dot positions.
                var turn = new DoubleAnimation(0, 360, TimeSpan.FromSeconds(1)) { RepeatBehavior = RepeatBehavior.Forever };
                _rotate.BeginAnimation(RotateTransform.AngleProperty, turn);
            }
            else
            {
                // Passing null removes the animation, so the angle returns to its base value of 0.
                _rotate.BeginAnimation(RotateTransform.AngleProperty, null);
                Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Places the dots on a circle that fits the control; the dots fade from full to faint so
        /// the turning direction shows.
        /// </summary>
        private void BuildDots()
        {
            _canvas.Children.Clear();
            double size = Math.Min(ActualWidth, ActualHeight);
            if (size <= 0)
            {
                // At zero size there are no dots to draw, and the canvas stays empty.
                return;
            }
            // Example: a 48-wide control gives dots of size 6 and a radius of 21; the outer edge
            // lies at 21 + 3 = 24, which is exactly half the size.
            double dot = size / 8;
            double radius = (size - dot) / 2;
            _rotate.CenterX = ActualWidth / 2;
            _rotate.CenterY = ActualHeight / 2;
            // The dots fall back to gray when there is no application or the primaryColor resource
            // is missing or is not a Brush.
            Brush brush = (Application.Current?.TryFindResource("primaryColor") as Brush) ?? Brushes.Gray;
            for (int i = 0; i < DotCount; i++)
            {
                // Example: dot 0 sits at angle 0 with opacity 1, and dot 7 sits at 315 degrees
                // with opacity 0.125.
                double angle = 2 * Math.PI * i / DotCount;
                var ellipse = new Ellipse
                {
                    Width = dot,
                    Height = dot,
                    Fill = brush,
                    Opacity = 1.0 - (double)i / DotCount
                };
                // Sine gives x and minus cosine gives y, so dot 0 sits at the top. Because screen
                // y grows downward, higher indexes go clockwise.
                Canvas.SetLeft(ellipse, ActualWidth / 2 + radius * Math.Sin(angle) - dot / 2);
                Canvas.SetTop(ellipse, ActualHeight / 2 - radius * Math.Cos(angle) - dot / 2);
                _canvas.Children.Add(ellipse);
            }
        }
    }
}
