/*
 * Tab container for cross-section coordinates that pairs the list fragment with the map fragment;
 * errors while building the tabs are shown in a message box.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;
using Android.OS;
using System;

namespace MelteRex.Droid
{
    public class DataEditXSecCoordTabFragment : BaseTabFragment
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                TabContent tabDetail = new TabContent(typeof(DataEditXSecCoordListFragment), AppResources.CommonItem_List);
                TabContent tabMap = new TabContent(typeof(DataEditXSecCoordMapFragment), AppResources.CommonItem_Map);
                // Tabs are added in display order, list first and then map.
                TabContentList.Add(tabDetail);
                TabContentList.Add(tabMap);
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }
    }
}
