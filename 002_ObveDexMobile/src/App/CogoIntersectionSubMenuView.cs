/*
 * Builds the intersection-calculation submenu. The constructor sets the submenu layout and title
 * over an empty ViewList. OnInitialzeView refills that list with four entries for the four-point,
 * line-circle, two-circle and LP intersection screens, each with its own image, caption and
 * MenuItem value.
 */
#region Using Directives

using System.Collections.Generic;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;

#endregion

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 交點計算選單
    /// </summary>
    public class CogoIntersectionSubMenuView : BaseView
    {
        #region 列舉

        /// <summary>
        /// 選單項目
        /// </summary>
        public enum MenuItem
        {
            /// <summary>
            /// Each alias shares the value of the name before it, so INT_4P and Inx4p are 0, INT_CL
            /// and InxCL are 1, INT_2C and Inx2C are 2, and INT_LP and InxLP are 3.
            /// </summary>
            INT_4P,
            Inx4p = INT_4P,
            INT_CL,
            InxCL = INT_CL,
            INT_2C,
            Inx2C = INT_2C,
            INT_LP,
            InxLP = INT_LP,
        };
        #endregion

        #region 建構子

        /// <summary>
        /// 初始化 CogoIntersectionSubMenuView 類別的新執行個體
        /// </summary>
        public CogoIntersectionSubMenuView()
        {
            ViewList = new List<BaseViewObject>();
            LayoutType = LayoutType.SubMenu;
            ViewTitle = Resources.MainMenu_Cogo_Intersection;
        }
        #endregion

        #region 公用方法

        /// <summary>
        /// 視窗初始化
        /// </summary>
        public override void OnInitialzeView()
        {
            // The local is the same object as ViewList, so the in-place changes made in
            // AddMenuItem reach ViewList.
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
                // The list is cleared first so that initializing again does not add the four
                // entries twice.
                list.Clear();
                // Entries appear in this order, which matches the enum values 0 to 3.
                ListTool.AddMenuItem(DrawableType.MainMenu_CogoIntersection4P, Resources.CogoSubMenu_Intersection_4P, MenuItem.INT_4P, ref list);
                ListTool.AddMenuItem(DrawableType.MainMenu_CogoIntersectionCL, Resources.CogoSubMenu_Intersection_CL, MenuItem.INT_CL, ref list);
                ListTool.AddMenuItem(DrawableType.MainMenu_CogoIntersectionCC, Resources.CogoSubMenu_Intersection_2C, MenuItem.INT_2C, ref list);
                ListTool.AddMenuItem(DrawableType.MainMenu_CogoIntersectionPT, Resources.CogoSubMenu_Intersection_LP, MenuItem.INT_LP, ref list);
            }
        }
        #endregion
    }
}
