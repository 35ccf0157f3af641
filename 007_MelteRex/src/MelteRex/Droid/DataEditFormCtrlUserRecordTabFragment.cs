/*
 * Two-tab container for editing a user-entered measure point. Tab 0 holds
 * DataEditFormCtrlUserRecordFragment for input, and tab 1 holds DataEditFormCtrlDetailFragment for
 * details.
 */
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    public class DataEditFormCtrlUserRecordTabFragment : BaseTabFragment
    {
        public override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                TabContent tabContent1 = new TabContent(typeof(DataEditFormCtrlUserRecordFragment), AppResources.CommonItem_Input);
                TabContent tabContent2 = new TabContent(typeof(DataEditFormCtrlDetailFragment), AppResources.CommonItem_Detail);

                TabContentList.Add(tabContent1);
                TabContentList.Add(tabContent2);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        public override void OnResume()
        {
            try
            {
                base.OnResume();

                // Every resume selects tab 0, so returning to this container shows the input tab
                // even if the detail tab was open before.
                this.CurrentTab = 0;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
