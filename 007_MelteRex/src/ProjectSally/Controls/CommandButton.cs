using System.Windows;
using System.Windows.Controls;

namespace ProjectSally.Controls
{
    /// <summary>
    /// Long-press button with an Icon element and its margin for the template to show. Neither
    /// property has metadata, so Icon starts null and IconMargin zero on every side.
    /// </summary>
    public class CommandButton : LongPressButton
    {
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register("Icon",
                typeof(FrameworkElement),
                typeof(CommandButton));
        public static readonly DependencyProperty IconMarginProperty =
            DependencyProperty.Register("IconMargin",
                typeof(Thickness),
                typeof(CommandButton));

        public FrameworkElement Icon
        {
            get { return (FrameworkElement)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }
        public Thickness IconMargin
        {
            get { return (Thickness)GetValue(IconMarginProperty); }
            set { SetValue(IconMarginProperty, value); }
        }
    }
}
