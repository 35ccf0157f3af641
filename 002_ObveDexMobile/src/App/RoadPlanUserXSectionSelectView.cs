/*
 * Offers a menu for user-defined cross sections that hides the base menu enum with its own Select,
 * Detail and Profile items. The Profile item is labelled with the map text.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 道路の計画：ユーザー横断（名称・累加距離で指定した横断）の選択。詳細または横断図を開きます。
    /// </summary>
    public class RoadPlanUserXSectionSelectView : BaseXSectionUserSelectView
    {
        /// <summary>
        /// ポップアップメニュー
        /// </summary>
        public new enum PopupMenuItem
        {
            /// <summary>
            /// The new modifier hides the base class's PopupMenuItem, so the items below carry this
            /// enum's values.
            /// </summary>
            Select,
            Detail,
            Profile,
        }

        public RoadPlanUserXSectionSelectView(DataCenter dataCenter)
            : base(dataCenter)
        {
        }

        public override List<SelectItemData> PopupMenu
        {
            get
            {
                var list = new List<SelectItemData>();
                // The type argument is inferred from this class's enum values.
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_ElementCoordSelect, PopupMenuItem.Select, ref list);
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Detail, PopupMenuItem.Detail, ref list);
                SelectItemData.AddMenuItem(Properties.Resources.CommonItem_Map, PopupMenuItem.Profile, ref list);
                return list;
            }
        }
    }
}
