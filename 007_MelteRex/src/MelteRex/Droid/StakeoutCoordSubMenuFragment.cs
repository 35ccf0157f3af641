/*
 * Shows the coordinate stakeout submenu and opens the point selection tabs when its reference
 * coordinate item is tapped. The tapped row's SelectItemData.Data is cast to the view's MenuItem
 * enum, and any other value does nothing.
 */
namespace MelteRex.Droid
{
	using System;
	using Android.Views;
	using Android.Widget;
	using ObveDex.Mobile.App;
	using ObveDex.Mobile.Common;

	/// <summary>
	/// ﾀSﾀ@|ｴﾂｴｽﾄｸｲｭ[ﾌBFragment
	/// </summary>
	public class StakeoutCoordSubMenuFragment : BaseFragment
	{
		/// <summary>
		/// View叢Ao
		/// </summary>
		/// <param name="dataCenter">DataCenter</param>
		/// <returns>View</returns>
		protected override BaseView OnCreateInstance(DataCenter dataCenter)
		{
			return new StakeoutCoordSubMenuView();
		}

		/// <summary>
		/// ﾁｹﾁｪ[ﾌﾀ@|ｴﾂｴｽﾄｸﾝｳ
		/// </summary>
		protected override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			try
			{
				ViewDetail sel = this.CustomFragmentAdapter.GetItem(sender, e) as ViewDetail;

				if ((sel != null) && (Instance != null))
				{
					// This is a direct cast, so Data must hold a MenuItem value; anything else
					// throws and is reported by the catch below.
					switch ((StakeoutCoordSubMenuView.MenuItem)sel.SelectItemData.Data)
					{
						case StakeoutCoordSubMenuView.MenuItem.SelectReferenceCoordinate:
							this.StartFragment(typeof(StakeoutCoordPointSelectTabFragment));
							break;
					}
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}
	}
}
