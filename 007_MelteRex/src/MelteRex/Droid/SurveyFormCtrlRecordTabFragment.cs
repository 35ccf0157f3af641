/*
 * Builds the two-tab record screen used after control and stakeout measuring: an Input tab for
 * recording and a Detail tab showing the form-control data.
 */
namespace MelteRex.Droid
{
	using System;
	using Android.OS;
	using Android.Views;
	using Android.Widget;
	using ObveDex.Mobile.App;
	using ObveDex.Mobile.Common;

	public class SurveyFormCtrlRecordTabFragment : BaseTabFragment
	{
		public override void OnCreate(Bundle savedInstanceState)
		{
            try
            {
                base.OnCreate(savedInstanceState);
                TabContent tab1 = new TabContent(typeof(SurveyFormCtrlRecordFragment), AppResources.CommonItem_Input);
                TabContent tab2 = new TabContent(typeof(SurveyFormCtrlRecordDetailFragment), AppResources.CommonItem_Detail);
                // Tabs are added in display order, so the recording tab comes first and the detail
                // tab second.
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
