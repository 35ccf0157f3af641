/*
 * Tab host for a surface's coordinates. On creation it registers two tabs: a list backed by
 * DataEditSurfaceCoordListFragment and a map backed by DataEditSurfaceCoordMapFragment, both
 * labelled from AppResources.
 */
using Android.Views;
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    public class DataEditSurfaceCoordTabFragment : BaseTabFragment
    {
        public override void OnCreate(global::Android.OS.Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                // TAB選択時の要素を登録
                TabContent listViewContent = new TabContent(typeof(DataEditSurfaceCoordListFragment), AppResources.CommonItem_List);
                TabContent mapViewContent = new TabContent(typeof(DataEditSurfaceCoordMapFragment), AppResources.CommonItem_Map);
                // base.OnCreate runs first, and the list entry is added before the map entry.
                TabContentList.Add(listViewContent);
                TabContentList.Add(mapViewContent);
                
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
