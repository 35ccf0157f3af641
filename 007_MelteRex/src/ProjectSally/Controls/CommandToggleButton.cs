using System.Windows;

namespace ProjectSally.Controls
{
    /// <summary>
    /// A ToggleButton that exposes an icon element and its margin for use by a template.
    /// </summary>
    public class CommandToggleButton : System.Windows.Controls.Primitives.ToggleButton
    {
        public CommandToggleButton()
        {
        }

        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register("Icon", typeof(FrameworkElement), typeof(CommandToggleButton));

        public FrameworkElement Icon
        {
            get { return (FrameworkElement)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public static readonly DependencyProperty IconMarginProperty =
           DependencyProperty.Register("IconMargin", typeof(Thickness), typeof(CommandToggleButton));

        public Thickness IconMargin
        {
            get { return (Thickness)GetValue(IconMarginProperty); }
            set { SetValue(IconMarginProperty, value); }
        }

    }
}
