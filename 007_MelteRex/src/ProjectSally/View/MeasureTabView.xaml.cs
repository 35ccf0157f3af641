/*
 * Code-behind of a BaseView that only loads the layout defined in its XAML and adds no logic.
 */
using ProjectSally.ViewModel;
using System.Windows.Controls;
using static System.Net.Mime.MediaTypeNames;

namespace ProjectSally.View
{
    /// <summary>
    /// MeasureTabView.xaml の相互作用ロジック
    /// </summary>
    public partial class MeasureTabView : BaseView
    {
        public MeasureTabView()
        {
            InitializeComponent();
        }
    }
}
