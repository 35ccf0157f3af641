using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace ProjectSally.Controls
{
    /// <summary>
    /// Base for busy rings: a canvas of segments whose animation runs while IsBusy is set.
    /// </summary>
    public abstract class BusyRingBase : UserControl
    {
        protected readonly Canvas _canvas = new Canvas();
        protected Storyboard _animStoryboard;

        public static readonly DependencyProperty IsBusyProperty =
            DependencyProperty.Register("IsBusy",
            typeof(bool),
            typeof(BusyRingBase),
            new UIPropertyMetadata(false, OnIsBusyPropertyChangedCallback));

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        /// <summary>One turn of the ring, in seconds.</summary>
        public static readonly DependencyProperty DurationProperty =
            DependencyProperty.Register("Duration",
            typeof(double),
            typeof(BusyRingBase),
            new UIPropertyMetadata(1.0, OnDurationPropertyChangedCallback));

        public double Duration
        {
            get { return (double)GetValue(DurationProperty); }
            set { SetValue(DurationProperty, value); }
        }

        protected BusyRingBase()
        {
            this.Content = _canvas;
            this.Loaded += (s, e) => Init(48, 48);
        }

        private static void OnIsBusyPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var o = d as BusyRingBase;
            if (o == null)
                return;
            if ((bool)e.NewValue)
            {
                o.UpdateAnimation();
            }
            else
            {
                o._animStoryboard?.Stop();
            }
        }

        private static void OnDurationPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as BusyRingBase)?.UpdateAnimation();
        }

        /// <summary>Builds the segments for a canvas of the given size.</summary>
        protected abstract void Init(double width, double height);

        /// <summary>Rebuilds the animation of the segments and starts it while busy.</summary>
        protected abstract void UpdateAnimation();
    }
}
