using System.Windows;
using System.Windows.Controls;

namespace ProjectSally.View
{
    /// <summary>
    /// すべてのビュークラスのベースクラスです。
    /// </summary>
    public abstract class BaseView : UserControl
    {
        /// <summary>
        /// Derived views set their own DataContext, usually from XAML.
        /// </summary>
        public BaseView()
        {
        }

        /// <summary>
        /// The view's display mode, set from XAML (for example "Plan").
        /// </summary>
        public static readonly DependencyProperty ViewModeProperty =
            DependencyProperty.Register("ViewMode", typeof(string), typeof(BaseView));

        public string ViewMode
        {
            get { return (string)GetValue(ViewModeProperty); }
            set { SetValue(ViewModeProperty, value); }
        }
    }
}
