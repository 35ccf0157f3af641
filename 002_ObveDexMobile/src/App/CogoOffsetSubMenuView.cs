/*
 * Builds the offset calculation submenu with two entries, line and curve, each tagged with a
 * MenuItem value and a drawable icon type. OnInitialzeView clears ViewList before adding them, so
 * running it again rebuilds exactly two items instead of appending duplicates.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// オフセット計算のメニュー（直線・曲線）
    /// </summary>
    public class CogoOffsetSubMenuView : BaseView
    {
        /// <summary>
        /// メニュー項目
        /// </summary>
        public enum MenuItem
        {
            Line,
            Curve,
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CogoOffsetSubMenuView()
        {
            ViewList = new List<BaseViewObject>();
            LayoutType = LayoutType.SubMenu;
            ViewTitle = Properties.Resources.MainMenu_Cogo_Offset;
        }

        /// <summary>
        /// 初期化（メニューを作り直す）
        /// </summary>
        public override void OnInitialzeView()
        {
            var list = ViewList;
            list.Clear();
            ListTool.AddMenuItem(DrawableType.SurveyOffsetLine, Properties.Resources.CogoSubMenu_Offset_Line, MenuItem.Line, ref list);
            ListTool.AddMenuItem(DrawableType.SurveyOffsetArc, Properties.Resources.CogoSubMenu_Offset_Curve, MenuItem.Curve, ref list);
        }
    }
}
