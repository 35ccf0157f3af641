/*
 * Shows the division submenu, which offers line, circle and curve division. The constructor
 * creates ViewList empty and sets the layout and title. ViewList is filled each time the view
 * opens, and each entry carries a MenuItem value that identifies the choice.
 */
using System.Collections.Generic;

using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 分割サブメニュー
    /// </summary>
    public class StakeoutDivisionSubMenuView : BaseView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public StakeoutDivisionSubMenuView()
        {
            Initialize();
        }
        /// <summary>
        /// 初期化
        /// </summary>
        private void Initialize()
        {
            ViewList = new List<BaseViewObject>();
            // Uses the submenu layout. The entries are added in OnInitialzeView, not here.
            LayoutType = LayoutType.SubMenu;
            ViewTitle = Properties.Resources.MainMenu_Stakeout_Division;
        }
        /// <summary>
        /// このビューを開いたときの描画
        /// </summary>
        public override void OnInitialzeView()
        {
            // list refers to ViewList itself, so the clear and the adds done through the ref
            // parameter change ViewList directly.
            var list = ViewList;
            AddMenuItem(ref list);
        }

        #region メニュー制御
        // ここから メニュー制御
        /// <summary>
        /// AddMenuItemで設定した項目
        /// </summary>
        public enum MenuItem
        {
            /// <summary>分割線</summary>
            Line,
            /// <summary>分割円</summary>
            Circle,
            /// <summary>分割曲</summary>
            Curve,
            /// <summary>
            /// Arc is an alias with the same value as Circle.
            /// </summary>
            Arc = Circle,
        }

        /// <summary>
        /// メインメニューに表示する項目を追加する
        /// </summary>
        /// <param name="list"></param>
        private static void AddMenuItem(ref List<BaseViewObject> list)
        {
            if (list != null)
            {
                // Clearing first stops entries from piling up when the view opens again. A null
                // list is left as it is.
                list.Clear();
                ListTool.AddMenuItem(DrawableType.StakeoutDivision, Properties.Resources.StakeoutSubMenu_DivisionLine, MenuItem.Line, ref list);
                ListTool.AddMenuItem(DrawableType.StakeoutDivisionArc, Properties.Resources.StakeoutSubMenu_DivisionCircle, MenuItem.Circle, ref list);
                ListTool.AddMenuItem(DrawableType.StakeoutDivisionRadius, Properties.Resources.StakeoutSubMenu_DivisionCurve, MenuItem.Curve, ref list);
            }
        }
        //ここまで メニュー制御
        #endregion
    }
}
