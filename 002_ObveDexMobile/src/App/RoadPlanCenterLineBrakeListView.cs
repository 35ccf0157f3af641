/*
 * Lists the brake points of the current road center line and defines the menus for that list.
 * GetData clears the view list and has the shared RoadPlanCenterLineBrakeData load, sort and cache
 * the records. The detail screen later reads that cache by index. The option menu has one
 * whole-map entry. The popup menu offers detail, edit and delete, in that order.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;


namespace ObveDex.Mobile.App
{
    /// <summary>
    /// List screen backed by RoadPlanCenterLineBrakeData. Its title is the same center line data
    /// caption used by the element list.
    /// </summary>
    public class RoadPlanCenterLineBrakeListView : BaseListView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="data"></param>
        public RoadPlanCenterLineBrakeListView(DataCenter dataCenter, BaseLogicData data)
            : base(dataCenter, data)
        {
            this.ViewTitle = Properties.Resources.RoadPlanSubMenu_CenterLineData;
        }

        /// <summary>
        /// リストに表示する情報を取得.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="viewList"></param>
        /// <returns>true：成功、false：失敗</returns>
        protected override bool GetData(BaseLogicData data, ref List<BaseViewObject> viewList)
        {
            RoadPlanCenterLineBrakeData logic = RoadPlanCenterLineBrakeData.GetInstance(data);
            if (logic != null)
            {
                // If the view list is null, the cache is not refreshed, yet true is still
                // returned.
                if (viewList != null)
                {
                    viewList.Clear();
                    // The boolean from SetViewBrakeList is ignored, so a missing alignment still
                    // gives true with an empty list.
                    logic.SetViewBrakeList(ref viewList);
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// オプションメニュー
        /// </summary>
        public enum OptionMenuItem
        {
            Map,
            /// <summary>
            /// MapAll is an alias with the same value as Map (0), so both names match the single
            /// option entry.
            /// </summary>
            MapAll = Map,
        }
        /// <summary>
        /// オプションメニューを返す.
        /// </summary>
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                // Each get builds a new list, so callers may change it freely.
                List<SelectItemData> menu = new List<SelectItemData>();
                SelectItemData.AddMenuItem<OptionMenuItem>(Properties.Resources.RoadManagerMap_All, OptionMenuItem.Map, ref menu);
                return menu;
            }
        }

        /// <summary>
        /// ポップアップメニュー
        /// </summary>        
        public enum PopupMenuItem
        {
            /// <summary>
            /// Values are 0, 1 and 2 for Detail, Edit and Delete, matching the order the items are
            /// added below.
            /// </summary>
            Detail,
            Edit,
            Delete,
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
                SelectItemData.AddMenuItem<PopupMenuItem>(Properties.Resources.CommonMenuItem_Edit, PopupMenuItem.Edit, ref menu);
                SelectItemData.AddMenuItem<PopupMenuItem>(Properties.Resources.CommonMenuItem_Delete, PopupMenuItem.Delete, ref menu);
                return menu;
            }
        }
    }
}
