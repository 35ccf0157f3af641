/*
 * Builds the two tabs of coordinate editing after the base creation, adding the list tab before
 * the map tab.
 */
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using Android.OS;

namespace MelteRex.Droid
{
    public class CoordEditTabFragment : BaseTabFragment
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                var content1 = new TabContent(typeof(CoordEditListFragment), AppResources.CommonItem_List);
                var content2 = new TabContent(typeof(CoordEditMapFragment), AppResources.CommonItem_Map);

                this.TabContentList.Add(content1);
                this.TabContentList.Add(content2);
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }
    }
}
