/*
 * List screen for plus points. GetData asks the shared RoadPlanCenterLinePlusData to reload
 * PlusList and fill the rows, and the popup menu offers detail and map entries for a row.
 */
using ObveDex.Mobile.Calculation;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
    /// <summary>中線プラス点リスト。</summary>
    public class RoadPlanCenterLinePlusListView : BaseListView
    {
        #region Create

        public RoadPlanCenterLinePlusListView(DataCenter dataCenter, BaseLogicData data)
            : base(dataCenter, data)
        {
            ViewTitle = Properties.Resources.RoadPlanSubMenu_CenterLineData;
        }

        #endregion

        #region BaseXXX のオーバーライド

        protected override bool GetData(BaseLogicData data, ref List<BaseViewObject> viewList)
        {
            RoadPlanCenterLinePlusData lpd = RoadPlanCenterLinePlusData.GetInstance(data);
            if (lpd != null)
            {
                if (viewList != null)
                {
                    viewList.Clear();
                    // The result of SetViewPlusList is not checked: when no point qualifies, the
                    // rows stay empty and GetData still returns true.
                    lpd.SetViewPlusList(ref viewList);
                }

                return true;
            }

            return false;
        }

        /// <summary>オプションメニュー。</summary>
        public override List<SelectItemData> PopupMenu
        {
            get
            {
                // A fresh list is built on each read, so a caller may modify it without affecting
                // later reads.
                List<SelectItemData> popupMenu = new List<SelectItemData>();

                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Detail, PopupMenuItem.Detail, ref popupMenu);
                SelectItemData.AddMenuItem(Properties.Resources.RoadManagerMap_All, PopupMenuItem.Map, ref popupMenu);
                return popupMenu;
            }
        }

        #endregion

        /// <summary>
        /// MapAll has the same value as Map, so either name matches the same menu item.
        /// </summary>
        public enum PopupMenuItem
        {
            Detail, //!< 詳細。
            Map,    //!< 地図表示。
            MapAll = Map,
        }
    }
}
