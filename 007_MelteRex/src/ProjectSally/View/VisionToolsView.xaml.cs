using ProjectSally.ViewModel.Vision;

namespace ProjectSally.View
{
	/// <summary>
	/// VisionToolsView.xaml の相互作用ロジック
	/// </summary>
	public partial class VisionToolsView : BaseView
	{
		public VisionToolsView()
		{
			InitializeComponent();
		}
	}
}
