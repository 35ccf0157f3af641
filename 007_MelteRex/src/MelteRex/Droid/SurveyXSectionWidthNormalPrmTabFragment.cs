/*
 * Builds a two-tab page for the normal width point. The settings fragment is the first tab and the
 * cross-section measurement map is the second, in the order they are added to TabContentList.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
	public class SurveyXSectionWidthNormalPrmTabFragment : BaseTabFragment
	{
		public override void OnCreate(Android.OS.Bundle savedInstanceState)
		{
			try
			{
				base.OnCreate(savedInstanceState);

				TabContent widthNormalParam = new TabContent(typeof(SurveyXSectionWidthNormalPrmFragment), ObveDex.Mobile.App.AppResources.CommonCaption_Settings);
				TabContent widthNormalView = new TabContent(typeof(SurveyXSectionWidthNormalXSecMapFragment), ObveDex.Mobile.App.AppResources.CommonItem_XSectionMsrMap);

				this.TabContentList.Add(widthNormalParam);
				this.TabContentList.Add(widthNormalView);
			}
			catch (Exception e)
			{
				MesBox.ShowUnexpected(e);
			}
		}

		/// <summary>
		/// Left empty, so no tab index is restored when this page comes back.
		/// </summary>
		protected override void OnTabIndexRestore()
		{
		}
	}
}
