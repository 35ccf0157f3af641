/*
 * Detail view for a stakeout coordinate point. GetData finds the entry at the given index in the
 * logic's list and refills viewList with the stakeout detail rows that CoordDetailTool builds. It
 * returns true whenever the entry is found, even when viewList is null and nothing is filled. It
 * returns false for other logic types or when no entry is found.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    public class StakeoutCoordPointDetailView : CoordEditDetailView
    {
        public StakeoutCoordPointDetailView(DataEditCoordDetailLogic data):base(data)
        {
            
        }

        /// <summary>
        /// 理論値データを取得
        /// </summary>
        protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
        {
            DataEditCoordDetailLogic logicData = data as DataEditCoordDetailLogic;
            if (logicData != null)
            {
                BaseViewObject curData = Util.Find(logicData.ViewList, index);
                if (curData != null)
                {
                    if (viewList != null)
                    {
                        viewList.Clear();

                        List<BaseViewObject> tmpList = new List<BaseViewObject>();

                        CoordDetailTool coordDetailTool = new CoordDetailTool(data.DataCenter);
                        coordDetailTool.SetViewSOCoordDetail(curData, ref tmpList);

                        viewList.AddRange(tmpList);
                    }
                    return true;
                }
            }

            return false;
        }
    }
}
