/*
 * Builds the two-tab coordinate selection screen, list first and map second, and sets its title
 * from a resource on each resume. On creation it also replaces
 * GlobalData.DataEditCoordDetailLogic, the object both tabs read and write their checked
 * coordinates through, so each new tab screen begins with a fresh selection.
 */
namespace MelteRex.Droid
{
	using System;
	using Android.OS;
	using Android.Views;
	using ObveDex.Mobile.App;
	using ObveDex.Mobile.Common;

	/// <summary>
	/// [ｽｾ]ｿ悁@[ﾀWﾀｸ            ﾀS
	/// </summary>
	public class StakeoutCoordPointSOSelectTabFragment : BaseTabFragment
	{
		#region Overrides of Fragment

		/// <summary>
		/// ﾀｶｬﾏﾀ@|ｴﾂｴｽﾄｸﾝｳ
		/// </summary>
		/// <param name="savedInstanceState">ﾌｲﾀ@|ｴﾂｴｽﾄｸﾝｳﾌｷｯﾛｲﾄﾌｷｯ</param>
		public override void OnCreate(Bundle savedInstanceState)
		{
			try
			{
				base.OnCreate(savedInstanceState);

				TabContent list = new TabContent(typeof(StakeoutCoordPointSOSelectListFragment), AppResources.CommonItem_List);
				TabContent map = new TabContent(typeof(StakeoutCoordPointSOSelectMapFragment), AppResources.CommonItem_Map);
				// Tabs appear in the order they are added: list, then map.
				TabContentList.Add(list);
				TabContentList.Add(map);

				GlobalData.DataEditCoordDetailLogic = new DataEditCoordDetailLogic(GlobalData.DataCenter);
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// ﾀﾟｶｬﾏﾀ@|ｴﾂｴｽﾄｸﾝｳ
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
