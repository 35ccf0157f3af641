using ProjectSally.Dialog;
using System.Windows.Controls;
using static ProjectSally.Dialog.ControlDialog;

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
    }
}
