/*
 * Builds the corner stakeout submenu with two entries: reference points by measurement
 * (MenuItem.WGS84) and reference points by coordinate (MenuItem.WGS84PLANE).
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// コーナー杭打ちのメニュー（基準点の測定・座標）
    /// </summary>
    public class StakeoutCornerSubMenuView : BaseView
    {
        /// <summary>
        /// メニュー項目
        /// </summary>
        public enum MenuItem
        {
            WGS84,
            WGS84PLANE,
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public StakeoutCornerSubMenuView()
        {
            ViewList = new List<BaseViewObject>();
            LayoutType = LayoutType.SubMenu;
            ViewTitle = Properties.Resources.MainMenu_Stakeout_Corner;
        }

        /// <summary>
        /// 初期化（メニューを作り直す）
        /// </summary>
        public override void OnInitialzeView()
        {
            var list = ViewList;
            // The list is cleared first, so initialising again does not duplicate the two entries.
            list.Clear();
            ListTool.AddMenuItem(DrawableType.MeasureGNSS, Properties.Resources.CommonMenuItem_ReferencePointMeasure, MenuItem.WGS84, ref list);
            ListTool.AddMenuItem(DrawableType.CoordList, Properties.Resources.CommonMenuItem_ReferencePointCoordinate, MenuItem.WGS84PLANE, ref list);
        }
    }
}
