using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 道路管理／計画／中心線：入力要素の一覧
    /// </summary>
    public class RoadPlanCenterLineInputElementListView : BaseListView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RoadPlanCenterLineInputElementListView(DataCenter dataCenter, BaseLogicData data)
            : base(dataCenter, data)
        {
            this.ViewTitle = Properties.Resources.RoadPlanSubMenu_CenterLineData;
        }

        /// <summary>
        /// ポップアップメニュー
        /// </summary>
        public enum PopupMenuItem
        {
            Detail,
            Delete,
            Edit,
            Insert,
        }

        /// <summary>
        /// ポップアップメニューを返す.
        /// </summary>
        public override List<SelectItemData> PopupMenu
        {
            get
            {
                List<SelectItemData> menu = new List<SelectItemData>();
                SelectItemData.AddMenuItem<PopupMenuItem>(Properties.Resources.CommonMenuItem_Detail, PopupMenuItem.Detail, ref menu);
                return menu;
            }
        }

        /// <summary>
        /// リストに表示する情報を取得.
        /// </summary>
        /// <returns>true：成功、false：失敗</returns>
        protected override bool GetData(BaseLogicData data, ref List<BaseViewObject> viewList)
        {
            RoadPlanCenterLineElementData logic = RoadPlanCenterLineElementData.GetInstance(data);
            if (logic != null)
            {
                if (viewList != null)
                {
                    viewList.Clear();
                    // Also refreshes ElementPntList, which the detail view indexes into.
                    logic.SetViewElementPntList(ref viewList);
                }
                return true;
            }
            return false;
        }
    }
}
