/*
 * Detail screen for one plus point, titled from resources, that rebuilds its rows from the
 * RoadPlanCenterLinePlusData it shares with the plus list view.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
    /// <summary>中線プラス点詳細画面。</summary>
    public class RoadPlanCenterLinePlusDetailView : BaseRoadPlanDetailView
    {
        #region Create

        public RoadPlanCenterLinePlusDetailView(DataCenter dataCenter, BaseLogicData data)
            : base(dataCenter, data)
        {
            ViewTitle = Properties.Resources.RoadManagerCenterLine_Plus;
        }

        #endregion

        #region BaseXXX のオーバーライド

        protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
        {
            RoadPlanCenterLinePlusData lpd = RoadPlanCenterLinePlusData.GetInstance(data);
            if (lpd != null)
            {
                // The index refers to the row order of PlusList, so it only resolves after the
                // list view has loaded that list; an unloaded list gives false.
                DbIntermediatePnt plus = Util.Find(lpd.PlusList, index);
                if (plus != null)
                {
                    if (viewList != null)
                    {
                        viewList.Clear();
                        lpd.SetViewPlusDetail(plus, ref viewList);
                    }

                    // Success is reported once the point is found, even when no row list was
                    // supplied to fill.
                    return true;
                }
            }

            return false;
        }

        #endregion
    }
}
