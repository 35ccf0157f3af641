/*
 * Tab container opened from the sub-menu's road cross-section item. The list tab
 * DataEditFormCtrlXSectionSelectListFragment is added first and the map tab
 * DataEditFormCtrlXSectionSelectMapFragment second.
 */
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    public class DataEditFormCtrlXSectionSelectTabFragment : BaseTabFragment
    {
        public override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                TabContent tabContent1 = new TabContent(typeof(DataEditFormCtrlXSectionSelectListFragment), AppResources.CommonItem_List);
                TabContent tabContent2 = new TabContent(typeof(DataEditFormCtrlXSectionSelectMapFragment), AppResources.CommonItem_Map);

                TabContentList.Add(tabContent1);
                TabContentList.Add(tabContent2);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
