/*
 * Detail screen for one prime point: it finds the point by row index in the PrimeList last loaded
 * through the shared RoadPlanCenterLinePrimeData and fills its rows with the shared detail layout.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
    /// <summary>中線プライム点詳細画面。</summary>
    public class RoadPlanCenterLinePrimeDetailView : BaseRoadPlanDetailView
    {
        #region Create

        public RoadPlanCenterLinePrimeDetailView(DataCenter dataCenter, BaseLogicData roadPlanDetail)
            : base(dataCenter, roadPlanDetail)
        {
            ViewTitle = Properties.Resources.RoadManagerCenterLine_Prime;
        }

        #endregion

        #region BaseXXX のオーバーライド

        protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
        {
            var lpd = RoadPlanCenterLinePrimeData.GetInstance(data);
            if (lpd != null)
            {
                // Returns false when PrimeList was never loaded or when the index finds no point.
                DbIntermediatePnt prime = Util.Find(lpd.PrimeList, index);
                if (prime != null)
                {
                    if (viewList != null)
                    {
                        viewList.Clear();
                        lpd.SetViewPrimeDetail(prime, ref viewList);
                    }

                    // True once the point is found, even when viewList is null and nothing was
                    // filled.
                    return true;
                }
            }

            return false;
        }

        #endregion
    }
}
