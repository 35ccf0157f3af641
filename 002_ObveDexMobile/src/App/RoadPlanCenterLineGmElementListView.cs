/*
 * Lists the DbGmElement records of the center line and defines the menus for that list. GetData
 * clears the view list and asks the shared RoadPlanCenterLineGmElementData to fill it. The detail
 * and map screens use the same logic object and look elements up by index. The option menu has one
 * whole-map entry. The popup menu offers detail and a map of the chosen element.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;


namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 道路管理／計画／中心線 : 計算書
    /// </summary>
    public class RoadPlanCenterLineGmElementListView : BaseListView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="data"></param>
        public RoadPlanCenterLineGmElementListView(DataCenter dataCenter, BaseLogicData data)
            : base(dataCenter, data)
        {
            // Uses the same title caption as the brake point list.
            this.ViewTitle = Properties.Resources.RoadPlanSubMenu_CenterLineData;
        }

        /// <summary>
        /// オプションメニュー
        /// </summary>
        public enum OptionMenuItem
        {
            Map,
            /// <summary>
            /// MapAll is an alias of Map, both 0.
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
            Detail,
            MapItem,
            /// <summary>
            /// GmElemMap is an alias of MapItem, both 1, so either name identifies the per-element
            /// map entry.
            /// </summary>
            GmElemMap = MapItem,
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
                SelectItemData.AddMenuItem<PopupMenuItem>(Properties.Resources.RoadManagerMap_Item, PopupMenuItem.MapItem, ref menu);
                return menu;
            }
        }

        /// <summary>
        /// リストに表示する情報を取得.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="viewList"></param>
        /// <returns>true：成功、false：失敗</returns>
        protected override bool GetData(BaseLogicData data, ref List<BaseViewObject> viewList)
        {
            RoadPlanCenterLineGmElementData logic = RoadPlanCenterLineGmElementData.GetInstance(data);
            if (logic != null)
            {
                // If the view list is null, nothing is filled, but true is still returned.
                if (viewList != null)
                {
                    viewList.Clear();
                    // The boolean from SetViewElementList is ignored, so an empty result still
                    // counts as success.
                    logic.SetViewElementList(ref viewList);
                }
                return true;
            }
            return false;
        }
    }
}
