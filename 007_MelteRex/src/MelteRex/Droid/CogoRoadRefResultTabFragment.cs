/*
 * Tab host for a road reference result, with a Record tab first and a Map tab second. The Map tab
 * reuses CogoResultMapFragment.
 */
using Android.OS;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{    public class CogoRoadRefResultTabFragment : BaseTabFragment
    {        public override void OnCreate(Bundle savedInstanceState)
        {            try
            {                base.OnCreate(savedInstanceState);

                // The Record tab is captioned with the same Record text as that page's OK button.
                TabContent record = new TabContent(typeof(CogoRoadRefResultFragment), AppResources.CommonCaption_Record);
                TabContent map = new TabContent(typeof(CogoResultMapFragment), AppResources.CommonItem_Map);

                TabContentList.Add(record);
                TabContentList.Add(map);
            }            catch (Exception ex)
            {                MesBox.ShowUnexpected(ex);
            }
        }
	}
}
