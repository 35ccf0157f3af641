/*
 * Shows the details for one row of the input element list, as an IP when the alignment uses an IP
 * method and as an element point otherwise.
 */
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
            // The title is fixed here. The rows are filled by GetData.
            this.ViewTitle = Properties.Resources.RoadManagerCenterLine_Input;
        }

        /// <summary>
        /// 詳細情報を抽出する（index は一覧の行：IP法は始点と IP の行、それ以外は一覧が最後に読んだ ElementPntList の位置）
        /// </summary>
        /// <returns>true:成功、false:失敗</returns>
        protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
        {
            RoadPlanCenterLineElementData logic = RoadPlanCenterLineElementData.GetInstance(data);
            DbHorizontal horizontal = (this.DataCenter != null) ? this.DataCenter.Horizontal : null;
            // Row 0 is the start point even with an IP method, so it falls through to the element
            // point branch, where index 0 is the start. Example: row 3 is the IP at position 2 in
            // the ordered IP list.
            if (logic != null && index > 0 && horizontal != null &&
                (horizontal.Method == HorizontalMethod.IPCoord || horizontal.Method == HorizontalMethod.IPAngDist))
            {
                // IP法の行 index（1 から）は線形の順の index - 1 番目の IP です。
                CenterLineTool tool = new CenterLineTool(this.DataCenter);
                // A row beyond the ordered IPs gives null, and the method reports failure.
                DbPI pi = Util.Find(IPCalc.GetOrderedPIList(tool), index - 1);
                if (pi == null)
                {
                    return false;
                }
                // With a null viewList the method only reports whether the row exists.
                if (viewList != null)
                {
                    viewList.Clear();
                    logic.SetViewIPDetail(pi, IPCalc.GetIPCurve(tool.GmElementList, pi.PI_ID), ref viewList);
                }
                return true;
            }
            if (logic != null)
            {
                // This indexes the ElementPntList that the list view cached when it last built its
                // rows, so a row index matches a list position.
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
