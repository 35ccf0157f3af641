using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 道路管理／計画／横断：設計横断面の一覧
    /// </summary>
    public class RoadPlanXSectionListView : BaseRoadPlanListView
    {
        public RoadPlanXSectionListView(DataCenter dataCenter, BaseLogicData data)
            : base(dataCenter, data)
        {
            this.ViewTitle = Properties.Resources.RoadPlanSubMenu_XSectionData;
        }

        /// <summary>
        /// ポップアップメニュー
        /// </summary>
        public enum PopupMenuItem
        {
            Detail,
            MapItem,
            MapView = MapItem,
            Delete,
            Edit,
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
                SelectItemData.AddMenuItem<PopupMenuItem>(Properties.Resources.RoadManagerMap_XSection, PopupMenuItem.MapItem, ref menu);
                return menu;
            }
        }

        /// <summary>
        /// リストに表示する情報を取得.
        /// </summary>
        /// <returns>true：成功、false：失敗</returns>
        protected override bool GetData(BaseLogicData data, ref List<BaseViewObject> viewList)
        {
            RoadPlanXSectionData logic = RoadPlanXSectionData.GetInstance(data);
            if (logic != null)
            {
                if (viewList != null)
                {
                    viewList.Clear();
                    // Also refreshes XSectionList, which the detail and map views index into.
                    logic.SetViewXSectionListAll(ref viewList);
                }
                return true;
            }
            return false;
        }
    }
}
