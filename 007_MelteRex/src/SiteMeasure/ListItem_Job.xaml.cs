/*
 * Code-behind for a user control that only loads its XAML-defined layout.
 */
namespace SiteMeasure
{
    using System.Windows.Controls;

    /// <summary>
    /// ListItem_Job.xaml の相互作用ロジック
    /// </summary>
    public partial class ListItem_Job : UserControl
    {
        public ListItem_Job()
        {
            InitializeComponent();
        }
    }
}
