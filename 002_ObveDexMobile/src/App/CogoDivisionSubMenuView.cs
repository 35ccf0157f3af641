/*
 * Builds the division-calculation submenu. The constructor creates an empty ViewList and sets the
 * submenu layout and title. OnInitialzeView then fills that list with three entries for line,
 * circle and curve division, each tied to an image, a caption and a MenuItem value.
 */
#region Using Directives

using System.Collections.Generic;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;

#endregion

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 分割計算選單
    /// </summary>
    public class CogoDivisionSubMenuView : BaseView
    {
        #region 列舉

        /// <summary>
        /// 選單項目
        /// </summary>
        public enum MenuItem
        {
            /// <summary>
            /// Each alias takes the value of the name before it, and the next name continues from
            /// there, so Line and DivisionLine are 0, Circle and DivisionCircle are 1, and Curve
            /// and DivisionCurve are 2.
            /// </summary>
            Line,
            DivisionLine = Line,
            Circle,
            DivisionCircle = Circle,
            Curve,
            DivisionCurve = Curve,
        };
        #endregion

        #region 建構子

        /// <summary>
        /// 初始化 CogoDivisionSubMenuView 類別的新執行個體
        /// </summary>
        public CogoDivisionSubMenuView()
        {
            ViewList = new List<BaseViewObject>();
            LayoutType = LayoutType.SubMenu;
            ViewTitle = Resources.MainMenu_Cogo_Division;
        }
        #endregion

        #region 公用方法

        /// <summary>
        /// 視窗初始化
        /// </summary>
        public override void OnInitialzeView()
        {
            // The local refers to the same list object as ViewList, so the in-place Clear and adds
            // in AddMenuItem show up in ViewList; only a reassignment of the parameter would not.
            List<BaseViewObject> list = ViewList;
            AddMenuItem(ref list);
        }
        #endregion

        #region 內部方法

        /// <summary>
        /// 視窗初始化
        /// </summary>
        /// <param name="list">選單內容列表</param>
        private static void AddMenuItem(ref List<BaseViewObject> list)
        {
            if (list != null)
            {
                // Clearing first keeps a repeated initialization from doubling the entries.
                list.Clear();
                ListTool.AddMenuItem(DrawableType.StakeoutDivision, Resources.CogoSubMenu_DivisionLine, MenuItem.Line, ref list);
                ListTool.AddMenuItem(DrawableType.StakeoutDivisionArc, Resources.CogoSubMenu_DivisionCircle, MenuItem.Circle, ref list);
                ListTool.AddMenuItem(DrawableType.StakeoutDivisionRadius, Resources.CogoSubMenu_DivisionCurve, MenuItem.Curve, ref list);
            }
        }
        #endregion
    }
}
