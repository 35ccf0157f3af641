/*
 * Builds the corner point selection screen with a list tab and a map tab, in that order, and sets
 * its title from a resource on each resume. Both tabs store this type as BackPageType before
 * measuring, and the reference position fragment opens it once its work succeeds.
 */
namespace MelteRex.Droid
{
	using System;
	using Android.OS;
	using Android.Views;
	using ObveDex.Mobile.App;
	using ObveDex.Mobile.Common;

	/// <summary>
	/// ï¾‚ï¾ Ûâ›ï¾Xï¿¢ ï¿¨ï¾Ÿï¯ · ï¾€FragmentTabActivity
	/// </summary>
	public class StakeoutCornerPointSelectTabFragment : BaseTabFragment
	{
		#region Overrides of Fragment

		/// <summary>
		/// ï½¾ïï¾Ø€ï½»ï½¯ï¾Œï¿½ç€½
		/// </summary>
		/// <param name="savedInstanceState">å·¼ï½¨ï½¸è°ï»Ÿï½¨ï¾“ï¾Œï¾ƒï¯·è¢²è¢²è¢²è¢²è¢²è¢²ï¯·</param>
		public override void OnCreate(Bundle savedInstanceState)
		{
			try
			{
				base.OnCreate(savedInstanceState);

				TabContent list = new TabContent(typeof(StakeoutCornerPointSelectListFragment), AppResources.CommonItem_List);
				TabContent map = new TabContent(typeof(StakeoutCornerPointSelectMapFragment), AppResources.CommonItem_Map);
				TabContentList.Add(list);
				TabContentList.Add(map);
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// ï¾ï¯¹ï½¶ï½¬ï½¾å§€ï½½ï½²å¸›æ±°
		/// </summary>
		public override void OnResume()
		{
			try
			{
				base.OnResume();

				SetTitle(AppResources.CommonMenuItem_CoordSelect);
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		#endregion
	}
}
