using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 道路管理／計画／中心線：入力要素の詳細
    /// </summary>
    public class RoadPlanCenterLineInputElementDetailView : BaseRoadPlanDetailView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RoadPlanCenterLineInputElementDetailView(DataCenter dataCenter, BaseLogicData data)
            : base(dataCenter, data)
        {
            this.ViewTitle = Properties.Resources.RoadManagerCenterLine_Input;
        }

        /// <summary>
        /// 詳細情報を抽出する（index は一覧が最後に読んだ ElementPntList の位置）
        /// </summary>
        /// <returns>true:成功、false:失敗</returns>
        protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
        {
            RoadPlanCenterLineElementData logic = RoadPlanCenterLineElementData.GetInstance(data);
            if (logic != null)
            {
                DbElementPnt pnt = Util.Find(logic.ElementPntList, index);
                if (pnt != null)
                {
                    if (viewList != null)
                    {
                        viewList.Clear();
                        logic.SetViewElementPntDetail(pnt, ref viewList);
                    }
                    return true;
                }
            }
            return false;
        }
    }
}
