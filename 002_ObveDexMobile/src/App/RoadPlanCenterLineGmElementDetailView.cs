/*
 * Shows the detail rows of one DbGmElement chosen by index from the GmElemList held by
 * RoadPlanCenterLineGmElementData. GetData finds the element with Util.Find, clears the view list
 * and lets the logic fill it through SetViewElementDetail. It returns false when the logic object
 * or the element is missing. It returns true once the element is found, even with no view list.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 道路管理／計画／中心線：要素 ：詳細
    /// </summary>
    public class RoadPlanCenterLineGmElementDetailView : BaseRoadPlanDetailView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="data">ロジックデータ</param>
        public RoadPlanCenterLineGmElementDetailView(DataCenter dataCenter, BaseLogicData data)
            : base(dataCenter, data)
        {
            this.ViewTitle = Properties.Resources.RoadManagerCenterLine_Element;
        }

        /// <summary>
        /// 詳細情報を抽出する
        /// </summary>
        /// <param name="data"></param>
        /// <param name="index"></param>
        /// <param name="viewList"></param>
        /// <returns>true:成功、false:失敗</returns>
        protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
        {
            RoadPlanCenterLineGmElementData logic = RoadPlanCenterLineGmElementData.GetInstance(data);
            if (logic != null)
            {
                // The index is a position in GmElemList. A null result fails the call.
                DbGmElement elem = Util.Find(logic.GmElemList, index);
                if (elem != null)
                {
                    if (viewList != null)
                    {
                        viewList.Clear();
                        // The result of SetViewElementDetail is ignored. Success depends only on
                        // finding the element.
                        logic.SetViewElementDetail(elem, ref viewList);
                    }
                    return true;
                }
            }
            return false;
        }
    }
}
