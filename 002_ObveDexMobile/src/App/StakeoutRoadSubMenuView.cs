/*
 * Builds the road-stakeout submenu with two entries, cross-section selection and road centre. Each
 * entry carries a MenuItem value that identifies which one was chosen.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 道路杭打ちのメニュー（断面配置・センター配置）
    /// </summary>
    public class StakeoutRoadSubMenuView : BaseView
    {
        /// <summary>
        /// メニュー項目
        /// </summary>
        public enum MenuItem
        {
            XSectionSelect,
            RoadCenter,
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public StakeoutRoadSubMenuView()
        {
            ViewList = new List<BaseViewObject>();
            LayoutType = LayoutType.SubMenu;
            ViewTitle = Properties.Resources.MainMenu_Stakeout_Road;
        }

        /// <summary>
        /// 初期化（メニューを作り直す）
        /// </summary>
        public override void OnInitialzeView()
        {
            var list = ViewList;
            // The list is cleared before the two items are added, so every initialisation leaves
            // exactly two entries instead of accumulating them on repeated calls.
            list.Clear();
            ListTool.AddMenuItem(DrawableType.StakeoutRoadList, Properties.Resources.XSectionSelectTitle, MenuItem.XSectionSelect, ref list);
            ListTool.AddMenuItem(DrawableType.StakeoutRoadPoint, Properties.Resources.RoadManagerXSection_CL, MenuItem.RoadCenter, ref list);
        }
    }
}
