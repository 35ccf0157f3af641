/*
 * Animates a busy ring as a spot of highest opacity stepping around its shapes. The abstract base
 * gives every Shape on the canvas a looping key-frame opacity animation offset by its position, so
 * the offsets make the bright spot travel. BusyRing supplies Init, which places Count dots on a
 * circle and then rebuilds the animation. Changing Count re-runs Init with the canvas's current
 * size, so both the shapes and the storyboard are regenerated.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace ProjectSally.Controls
{
    public abstract class BusyRingSegments : BusyRingBase
    {
        /// <summary>
        /// Number of segments, default 16; it sets both how many dots BusyRing draws and how many
        /// opacity steps each animation has.
        /// </summary>
        public static readonly DependencyProperty CountProperty =
            DependencyProperty.Register("Count",
            typeof(int),
            typeof(BusyRingSegments),
            new UIPropertyMetadata(16, OnCountPropertyChangedCallback));

        public int Count
        {
            get { return (int)GetValue(CountProperty); }
            set { SetValue(CountProperty, value); }
        }

        private static void OnCountPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var o = d as BusyRingSegments;
            o?.InternalUpdateCount();
        }

        protected void InternalUpdateCount()
        {
            Init(_canvas.Width, _canvas.Height);
        }

        protected override void UpdateAnimation()
        {
            var size = _canvas.Children.Count;

            // Stops the storyboard that is about to be replaced so the old animations stop before
            // new ones are built on the same shapes.
            if (IsBusy && _animStoryboard != null)
            {
                _animStoryboard.Stop();
            }

            var keyOpacities = new double[Count];
            // Linear ramp from 1 downward: with Count 16, keyDelta is 1/15.5 ≈ 0.0645, giving 1,
            // 0.935, … down to about 0.032, so the dimmest segment is never fully transparent.
            var keyDelta = 1 / (keyOpacities.Length - 0.5);
            for (int j = 0; j < keyOpacities.Length; j++)
            {
                keyOpacities[j] = 1 - Math.Pow(keyDelta * j, 1);
            }

            int i = 0;
            _animStoryboard = new Storyboard();
            foreach (var child in _canvas.Children)
            {
                if (child is Shape)
                {
                    var shape = (Shape)child;
                    // Static opacity shown when the storyboard is not running, giving a graded
                    // ring even when not busy.
                    shape.Opacity = keyOpacities[i % keyOpacities.Length];

                    var dka = new DoubleAnimationUsingKeyFrames
                    {
                        Duration = new Duration(TimeSpan.FromSeconds(Duration))
                    };
                    for (int j = 0; j < keyOpacities.Length; j++)
                    {
                        // Shape i at step j uses ramp entry (j + Count − i) mod Count, so the
                        // brightest value moves one shape per step. With Count 16, shape 1 gets
                        // entry 15 at step 0 and entry 0 at step 1. Discrete frames at j/Count of
                        // Duration make the steps jump rather than fade.
                        dka.KeyFrames.Add(new DiscreteDoubleKeyFrame(keyOpacities[(j + (Count - i)) % keyOpacities.Length], KeyTime.FromPercent((double)j / keyOpacities.Length)));
                    }
                    Storyboard.SetTarget(dka, shape);
                    Storyboard.SetTargetProperty(dka, new PropertyPath(OpacityProperty));

                    _animStoryboard.Children.Add(dka);
                    i++;
                }
            }
            _animStoryboard.AutoReverse = false;
            _animStoryboard.RepeatBehavior = RepeatBehavior.Forever;
            // The storyboard is always rebuilt but only started while busy.
            if (IsBusy)
            {
                _animStoryboard.Begin();
            }
        }
    }

    /// <summary>
    /// A ring of round dots, brightest dot running around while busy.
    /// </summary>
    public class BusyRing : BusyRingSegments
    {
        /// <summary>
        /// Rebuilds the dots from scratch at the given size and then rebuilds their animation,
        /// which must follow because it walks the canvas children.
        /// </summary>
        protected override void Init(double width, double height)
        {
            _canvas.Children.Clear();
            _canvas.Width = width;
            _canvas.Height = height;

            var side = Math.Min(width, height);
            var dot = side / 8;
            // Radius keeps each dot inside the square: for 64×64, dot is 8 and radius 28, so dot 0
            // sits with its left at 28 and its top at 0.
            var radius = (side - dot) / 2;
            for (int i = 0; i < Count; i++)
            {
                // Sin for x and minus cos for y start at the top and go clockwise.
                var angle = 2 * Math.PI * i / Count;
                // Fill takes the Foreground brush at build time; a later Foreground change only
                // shows after the next Init.
                var ellipse = new Ellipse { Width = dot, Height = dot, Fill = Foreground };
                Canvas.SetLeft(ellipse, width / 2 + radius * Math.Sin(angle) - dot / 2);
                Canvas.SetTop(ellipse, height / 2 - radius * Math.Cos(angle) - dot / 2);
                _canvas.Children.Add(ellipse);
            }
            UpdateAnimation();
        }
    }
}
