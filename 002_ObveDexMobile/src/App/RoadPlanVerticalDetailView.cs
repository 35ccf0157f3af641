/*
 * Shows the detail rows of one vertical PVI point. The point is picked by list index from the
 * PVIList that RoadPlanVerticalData cached, so that list must already be loaded.
 */
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using ObveDex.Mobile.Calculation;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ObveDex.Mobile.App
{
    public class RoadPlanVerticalDetailView : BaseRoadPlanDetailView
    {
        public RoadPlanVerticalDetailView(DataCenter dataCenter, BaseLogicData data) : base(dataCenter, data)
        {
        }

        protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
        {
            var roadPlanVerticalData = RoadPlanVerticalData.GetInstance(data);
            if (roadPlanVerticalData != null)
            {
                // True is returned whenever a point exists at this index, even if viewList is
                // null.
                var detailItem = Util.Find(roadPlanVerticalData.PVIList, index);
                if (detailItem != null)
                {
                    if (viewList != null)
                    {
                        viewList.Clear();
                        roadPlanVerticalData.SetViewVerticalDetail(detailItem, ref viewList);
                    }
                    return true;
                }
            }
            return false;
        }
    }
}
