/*
 * Builds the cross-section selection screen as two tabs: the list of sections first and a map of
 * them second.
 */
namespace MelteRex.Droid
{
	using System;
	using Android.OS;
	using Android.Views;
	using Android.Widget;
	using ObveDex.Mobile.App;
	using ObveDex.Mobile.Common;

	public class SurveyFormCtrlXSectionSelectTabFragment : BaseTabFragment
	{
		public override void OnCreate(Bundle savedInstanceState)
		{
			try
			{
				base.OnCreate(savedInstanceState);
				TabContent tab1 = new TabContent(typeof(SurveyFormCtrlXSectionSelectListFragment), AppResources.CommonItem_List);
				TabContent tab2 = new TabContent(typeof(SurveyFormCtrlXSectionSelectMapFragment), AppResources.CommonItem_Map);
				// Tabs are added in display order, so the list tab comes before the map tab.
				TabContentList.Add(tab1);
				TabContentList.Add(tab2);
			}
			catch (Exception e)
			{
				MesBox.ShowUnexpected(e);
			}
		}
	}
}
