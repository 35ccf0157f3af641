/*
 * Code-behind for a tools view that loads its XAML and exposes four dependency properties, an item
 * height and three flags, for bindings or XAML to set.
 */
using System.Windows;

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

		/// <summary>
		/// Registered without metadata, so the height defaults to 0.0 and each bool property below
		/// defaults to false, with no change callbacks.
		/// </summary>
		public static readonly DependencyProperty ToolsItemHeightProperty =
			DependencyProperty.Register("ToolsItemHeight", typeof(double), typeof(VisionToolsView));

		public double ToolsItemHeight
		{
			get { return (double)GetValue(ToolsItemHeightProperty); }
			set { SetValue(ToolsItemHeightProperty, value); }
		}

		public static readonly DependencyProperty OptionIsVisibleProperty =
			DependencyProperty.Register("OptionIsVisible", typeof(bool), typeof(VisionToolsView));

		public bool OptionIsVisible
		{
			get { return (bool)GetValue(OptionIsVisibleProperty); }
			set { SetValue(OptionIsVisibleProperty, value); }
		}

		public static readonly DependencyProperty RefFlagProperty =
			DependencyProperty.Register("RefFlag", typeof(bool), typeof(VisionToolsView));

		public bool RefFlag
		{
			get { return (bool)GetValue(RefFlagProperty); }
			set { SetValue(RefFlagProperty, value); }
		}

		public static readonly DependencyProperty HasRightScrollProperty =
			DependencyProperty.Register("HasRightScroll", typeof(bool), typeof(VisionToolsView));

		public bool HasRightScroll
		{
			get { return (bool)GetValue(HasRightScrollProperty); }
			set { SetValue(HasRightScrollProperty, value); }
		}
	}
}
