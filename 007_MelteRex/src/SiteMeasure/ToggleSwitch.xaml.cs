/*
 * Draws a sliding on/off switch whose state lives in the two-way IsChecked property. A click
 * inverts IsChecked. Every actual change, whether from a click, code or a binding, runs the
 * property callback, which recolours the parts, slides the knob and raises the events. Setting the
 * same value again does nothing, since the callback runs only on a change.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace SiteMeasure
{
    /// <summary>
    /// ToggleSwitch.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ToggleSwitch : UserControl
    {
        public ToggleSwitch()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Plain events raised directly by this control, not routed through the element tree;
        /// Checked or Unchecked always comes before CheckedChanged.
        /// </summary>
        public event RoutedEventHandler CheckedChanged;
        public event RoutedEventHandler Checked;
        public event RoutedEventHandler Unchecked;

        #region IsChecked
        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register("IsChecked", typeof(bool), typeof(ToggleSwitch), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsCheckedPropertyChangedCallback));

        private static void OnIsCheckedPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ToggleSwitch toggleSwitch = d as ToggleSwitch;

            if (toggleSwitch != null)
            {
                toggleSwitch.BeginAnimation();
            }
        }
        #endregion


        private void OnClickToggleSwitch(object sender, RoutedEventArgs e)
        {
            // Toggles through the property rather than the visuals, so bound sources, the
            // animation and the events stay in step.
            this.IsChecked = !IsChecked;
        }

        private void BeginAnimation()
        {
            // Fills take the accent colour when checked and the ripple colour otherwise, and they
            // switch at once rather than animating.
            Storyboard storyboard = new Storyboard();
            var accentBrush = Application.Current.FindResource("accentColor") as Brush;
            var uncheckBrush = Application.Current.FindResource("overflowRippleColor") as Brush;
            ellipse1.Fill = this.IsChecked == true ? accentBrush : uncheckBrush;
            ellipse2.Fill = this.IsChecked == true ? accentBrush : uncheckBrush;
            rectangle.Fill = this.IsChecked == true ? accentBrush : uncheckBrush;

            // The knob's left margin moves between 3 and 33 over 100 ms, rightward when checking;
            // From is fixed, so a quick second click restarts from the end point instead of the
            // knob's current spot.
            ThicknessAnimation thicknessAnimation = new ThicknessAnimation()
            {
                From = this.IsChecked == true ? new Thickness(3, 3, 0, 0) : new Thickness(33, 3, 0, 0),
                To = this.IsChecked == true ? new Thickness(33, 3, 0, 0) : new Thickness(3, 3, 0, 0),
                Duration = System.TimeSpan.FromMilliseconds(100),
            };

            Storyboard.SetTarget(thicknessAnimation, toggle);
            Storyboard.SetTargetProperty(thicknessAnimation, new PropertyPath("Margin"));

            storyboard.Children.Add(thicknessAnimation);
            storyboard.Begin();

            if (this.IsChecked == true)
            {
                Checked?.Invoke(this, new RoutedEventArgs());
            }
            else
            {
                Unchecked?.Invoke(this, new RoutedEventArgs());
            }

            CheckedChanged?.Invoke(this, new RoutedEventArgs());
        }
    }
}
