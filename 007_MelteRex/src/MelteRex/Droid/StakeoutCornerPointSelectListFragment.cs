/*
 * Lists the corner stakeout points and starts measurement for a tapped one. The view is built from
 * the shared data center and StakeoutCornerLogic. A tap records the row position in StakeoutLogic,
 * checks the point against the current station with StakeoutTools.CheckSelectCoord, and on success
 * opens StakeoutMeasureFragment, or its GNSS variant when the selection way is WGS84.
 */
namespace MelteRex.Droid
{
	using System;
	using Android.Views;
	using Android.Widget;
	using ObveDex.Mobile.App;
	using ObveDex.Mobile.Common;

	/// <summary>
	/// ï¾ï¾ï¾Œï½½æ­¢ï€¶ å…¨ï½²ï½­Fragment
	/// </summary>
	public class StakeoutCornerPointSelectListFragment : BaseCoordSelectListFragment
	{
		/// <summary>
		/// Viewï½µï½¸
		/// </summary>
		/// <param name="dataCenter">DataCenter</param>
		/// <returns>View</returns>
		protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
		{
			return new StakeoutCornerPointSelectListView(GlobalData.DataCenter, GlobalData.StakeoutCornerLogic);
		}

		/// <summary>
		/// ï½¸¨Ûã›ï½¯ï¾å•¾ï¼¨ï½¹ï¾Œï¾„å‘å—¶ï½½
		/// </summary>
		protected async override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			try
			{
				ViewObject sel = this.CustomFragmentAdapter.GetItem(sender, e) as ViewObject;
				StakeoutInfo stakeoutInfo = null;
				if (e != null)
				{
					// SelectIndex is set before the coordinate check, so it changes even when the
					// check rejects the point.
					GlobalData.StakeoutLogic.SelectIndex = e.Position;
					stakeoutInfo = sel.SelectItemData.Data as StakeoutInfo;
				}

				if ((stakeoutInfo != null) && (StakeoutTools.CheckSelectCoord(stakeoutInfo.TargetCoordinate, this.GlobalData.DataCenter.CurrentStation)))
				{
					GlobalData.StakeoutLogic.StakeoutInfo = stakeoutInfo;
					GlobalData.StakeoutLogic.BackPageType = typeof(StakeoutCornerPointSelectTabFragment);
					// isGNSS is true only for the Wgs84 selection way set in the corner submenu;
					// it decides which of the two measure fragment types StartFragmentMeaasureEx
					// is given.
					bool isGNSS = GlobalData.StakeoutCornerLogic.SelectWayCoord == BaseReferncePositionData.DefSelectWayCoord.Wgs84;
					await StartFragmentMeaasureEx(typeof(StakeoutMeasureFragment), typeof(StakeoutMeasureGNSSFragment), isGNSS, false);
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}
	}
}
