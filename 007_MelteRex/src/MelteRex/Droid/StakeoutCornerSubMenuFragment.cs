/*
 * Corner stakeout submenu: the chosen row sets the shared StakeoutCornerLogic's coordinate
 * selection way and opens the parameter fragment. WGS84 selects Wgs84 and WGS84PLANE selects
 * NoConvert. The point selection tabs later compare this value with Wgs84 to choose between the
 * GNSS and the other measure fragment.
 */
namespace MelteRex.Droid
{
	using System;
	using Android.Views;
	using Android.Widget;
	using ObveDex.Mobile.App;
	using ObveDex.Mobile.Common;

	/// <summary>
	/// ï¾‚ï¾ Ûâ›ï¾Xï¿¢ ï¿¨ï¾ƒï½­ï½°ï¾Œï¾„å°¯ï¾Jï½¸ ï¾€SBFragment
	/// </summary>
	public class StakeoutCornerSubMenuFragment : BaseFragment
	{
		/// <summary>
		/// Viewï½µï½¸
		/// </summary>
		/// <param name="dataCenter">DataCenter</param>
		/// <returns>View</returns>
		protected override BaseView OnCreateInstance(DataCenter dataCenter)
		{
			return new StakeoutCornerSubMenuView();
		}

		/// <summary>
		/// ï½­ï½¼ï½§ï¾‹ï¾‚ï¾ äšå¶ï¾šï½½
		/// </summary>
		protected override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			try
			{
				ViewDetail sel = this.CustomFragmentAdapter.GetItem(sender, e) as ViewDetail;
				StakeoutCornerSubMenuView.MenuItem menuItem = StakeoutCornerSubMenuView.MenuItem.WGS84;
				// WGS84 is only the starting value of the ref argument; when GetMenuItem returns
				// false, no way is set and nothing opens.
				if (SelectItemData.GetMenuItem(sel, ref menuItem))
				{
					switch (menuItem)
					{
						case StakeoutCornerSubMenuView.MenuItem.WGS84:
							GlobalData.StakeoutCornerLogic.SelectWayCoord = BaseReferncePositionData.DefSelectWayCoord.Wgs84;
							StartFragmentEx(typeof(StakeoutCornerPrmFragment));
							break;
						case StakeoutCornerSubMenuView.MenuItem.WGS84PLANE:
							GlobalData.StakeoutCornerLogic.SelectWayCoord = BaseReferncePositionData.DefSelectWayCoord.NoConvert;
							StartFragmentEx(typeof(StakeoutCornerPrmFragment));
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
