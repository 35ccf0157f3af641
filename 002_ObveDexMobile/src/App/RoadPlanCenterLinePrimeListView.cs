/*
 * List screen for prime points with two toggles, VisibleElementPnt and VisibleIntermediatePnt,
 * both on at start. GetData passes the toggles to SetViewPrimeList, so a change to a toggle only
 * shows in the rows after the next GetData. The option menu offers the map and both toggles, with
 * labels built from their current state, and the popup menu offers only detail.
 */
using ObveDex.Mobile.Calculation;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
    /// <summary>中線プライム点リスト。</summary>
    public class RoadPlanCenterLinePrimeListView : BaseListView
    {
        #region Create

        public RoadPlanCenterLinePrimeListView(DataCenter dataCenter, BaseLogicData data)
            : base(dataCenter, data)
        {
            // Both sets are shown by default, so the first load lists the element points plus the
            // input intermediate points that match none of them.
            VisibleElementPnt = true;
            VisibleIntermediatePnt = true;

            ViewTitle = Properties.Resources.RoadPlanSubMenu_CenterLineData;
        }

        #endregion

        #region BaseXXX のオーバーライド

        protected override bool GetData(BaseLogicData data, ref List<BaseViewObject> viewList)
        {
            RoadPlanCenterLinePrimeData lpd = RoadPlanCenterLinePrimeData.GetInstance(data);
            if (lpd != null)
            {
                if (viewList != null)
                {
                    viewList.Clear();
                    // The return value of SetViewPrimeList is ignored; GetData reports true
                    // whenever the logic data has the right type.
                    lpd.SetViewPrimeList(VisibleElementPnt, VisibleIntermediatePnt, ref viewList);
                }

                return true;
            }

            return false;
        }

        /// <summary>サブメニュー。</summary>
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                // Rebuilt on every read, so the toggle labels follow the current property values.
                List<SelectItemData> optionMenu = new List<SelectItemData>();

                SelectItemData.AddMenuItem(Properties.Resources.RoadManagerMap_All, OptionMenuItem.Map, ref optionMenu);
                SelectItemData.AddMenuItem(AppResources.ToStringBool(Properties.Resources.RoadManagerCenterLine_Prime, VisibleElementPnt), OptionMenuItem.VisibleElementPnt, ref optionMenu);
                SelectItemData.AddMenuItem(AppResources.ToStringBool(Properties.Resources.DataExchange_IntermediatePoint, VisibleIntermediatePnt), OptionMenuItem.VisibleIntermediatePnt, ref optionMenu);

                return optionMenu;
            }
        }

        /// <summary>オプションメニュー。</summary>
        public override List<SelectItemData> PopupMenu
        {
            get
            {
                List<SelectItemData> popupMenu = new List<SelectItemData>();

                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Detail, PopupMenuItem.Detail, ref popupMenu);
                return popupMenu;
            }
        }

        #endregion

        /// <summary>
        /// Each alias shares its member's value: MapAll equals Map, ElementPnt equals
        /// VisibleElementPnt and IntermediatePnt equals VisibleIntermediatePnt, giving the values
        /// 0, 1 and 2.
        /// </summary>
        public enum OptionMenuItem
        {
            Map,                    //!< 地図表示。
            MapAll = Map,
            VisibleElementPnt,      //!< ElmPnt の表示非表示。
            ElementPnt = VisibleElementPnt,
            VisibleIntermediatePnt, //!< IntermediatePnt の表示非表示。
            IntermediatePnt = VisibleIntermediatePnt,
        }

        public enum PopupMenuItem
        {
            Detail, //!< 詳細。
        }

        /// <summary>
        /// These are plain settable flags with no change notification, so whoever flips them must
        /// trigger a reload for the list to change.
        /// </summary>
        public bool VisibleElementPnt { get; set; }
        public bool VisibleIntermediatePnt { get; set; }
    }
}
