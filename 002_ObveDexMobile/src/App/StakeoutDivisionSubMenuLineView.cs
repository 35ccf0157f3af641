/*
 * Shows the division-stakeout submenu with two entries, normal stakeout and reference position,
 * each tagged with its MenuItem value. The list is created empty in the constructor and filled in
 * OnInitialzeView.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 分割杭打ちの座標取得方法のメニュー（通常・基準点）
    /// </summary>
    public class StakeoutDivisionSubMenuLineView : BaseView
    {
        /// <summary>
        /// メニュー項目
        /// </summary>
        public enum MenuItem
        {
            Normal,
            Reference,
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public StakeoutDivisionSubMenuLineView()
        {
            ViewList = new List<BaseViewObject>();
            LayoutType = LayoutType.SubMenu;
            ViewTitle = Properties.Resources.MainMenu_Stakeout_Division;
        }

        /// <summary>
        /// 初期化（メニューを作り直す）
        /// </summary>
        public override void OnInitialzeView()
        {
            // Cleared first so that calling OnInitialzeView again does not duplicate the two
            // entries.
            var list = ViewList;
            list.Clear();
            ListTool.AddMenuItem(DrawableType.StakeoutDivision, Properties.Resources.StakeoutDivisionTitle, MenuItem.Normal, ref list);
            ListTool.AddMenuItem(DrawableType.CoordList, Properties.Resources.CommonTitle_ReferencePosition, MenuItem.Reference, ref list);
        }
    }
}
