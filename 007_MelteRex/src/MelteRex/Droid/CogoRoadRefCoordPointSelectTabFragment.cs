/*
 * Tab host for choosing a road reference point, with a List tab first and a Map tab second. When
 * it is destroyed, it ends the road reference log for the shared road point logic.
 */
using Android.OS;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{    public class CogoRoadRefCoordPointSelectTabFragment : BaseTabFragment
    {        public override void OnCreate(Bundle savedInstanceState)
        {            try
            {                base.OnCreate(savedInstanceState);

                // Tabs appear in the order they are added to TabContentList, so List comes before
                // Map.
                TabContent list = new TabContent(typeof(CogoRoadRefCoordPointSelectListFragment), AppResources.CommonItem_List);
                TabContent map = new TabContent(typeof(CogoRoadRefCoordPointSelectMapFragment), AppResources.CommonItem_Map);

                TabContentList.Add(list);
                TabContentList.Add(map);
            }            catch (Exception ex)
            {                MesBox.ShowUnexpected(ex);
            }
        }

        public override void OnDestroy()
        {            try
            {                SurveyRoadRoadRefLogRecordTool.LogEnd(GlobalData.StakeoutRoadPointLogic);
                base.OnDestroy();
            }            catch (Exception ex)
            {                MesBox.ShowUnexpected(ex);
            }
        }
	}
}
