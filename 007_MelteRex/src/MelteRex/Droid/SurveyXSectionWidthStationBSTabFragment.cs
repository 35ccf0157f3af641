/*
 * Pairs the station BS setup page with the first-point cross-section map as two tabs, settings
 * first and map second, in the order they are added to TabContentList.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
	public class SurveyXSectionWidthStationBSTabFragment : BaseTabFragment
	{
		public override void OnCreate(Android.OS.Bundle savedInstanceState)
		{
			try
			{
				base.OnCreate(savedInstanceState);
				
				TabContent stationBSSetup = new TabContent(typeof(SurveyXSectionWidthStationBSFragment), AppResources.CommonCaption_Settings);
				TabContent stationBSMap = new TabContent(typeof(SurveyXSectionWidthFirstXSecMapFragment), AppResources.CommonItem_XSectionMsrMap);

				this.TabContentList.Add(stationBSSetup);
				this.TabContentList.Add(stationBSMap);
			}
			catch (Exception e)
			{
				MesBox.ShowUnexpected(e);
			}
		}
	}
}
