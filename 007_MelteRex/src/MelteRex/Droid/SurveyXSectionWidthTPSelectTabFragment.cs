/*
 * Builds the TP selection page with the list fragment as the first tab and the map fragment as the
 * second. The station BS page opens it when its DoWork returns Settings.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
	public class SurveyXSectionWidthTPSelectTabFragment : BaseTabFragment
	{
		public override void OnCreate(Android.OS.Bundle savedInstanceState)
		{
			try
			{
				base.OnCreate(savedInstanceState);

				TabContent stationBSTPList = new TabContent(typeof(SurveyXSectionWidthTPSelectListFragment), AppResources.CommonItem_List);
				TabContent stationBSTPMap = new TabContent(typeof(SurveyXSectionWidthTPSelectMapFragment), AppResources.CommonItem_Map);

				this.TabContentList.Add(stationBSTPList);
				this.TabContentList.Add(stationBSTPMap);
			}
			catch (Exception e)
			{
				MesBox.ShowUnexpected(e);
			}
		}
	}
}
