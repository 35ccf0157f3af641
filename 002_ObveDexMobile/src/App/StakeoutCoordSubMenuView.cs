/*
 * Builds the coordinate stakeout submenu with two entries, single point and point list, each tied
 * to a MenuItem value. The constructor sets the title, an empty view list and the submenu layout,
 * and OnInitialzeView then clears and refills that list, so calling it again does not duplicate
 * entries.
 */
using ObveDex.Mobile.Common;
using System.Collections.Generic;


namespace ObveDex.Mobile.App
{
    public class StakeoutCoordSubMenuView : BaseView
    {

        #region Constructors

        public StakeoutCoordSubMenuView()
        {

            Initialize();
        }

        #endregion

        #region メニューItem一覧
        /// <summary>
        /// SelectReferenceCoordinate shares the value 0 with CoordPoint, so both name the
        /// single-point entry.
        /// </summary>
        public enum MenuItem : int
        {
            /// <summary>
            /// 単点
            /// </summary>
            CoordPoint = 0,
            /// <summary>
            /// 一覧
            /// </summary>
            CoordList = 1,
            SelectReferenceCoordinate = CoordPoint,
        }

        #endregion




        #region メソッド関係


        private void Initialize()
        {
            this.ViewList = new List<BaseViewObject>();
            this.ViewTitle = Properties.Resources.MainMenu_Stakeout_Coord;
            this.LayoutType = LayoutType.SubMenu;
        }

        /// <summary>
        /// ビュー初期化
        /// </summary>
        public override void OnInitialzeView()
        {
            List<BaseViewObject> list = ViewList;

            AddMenuItem(ref list);
        }

        /// <summary>
        /// 追加で使用するもの。
        /// </summary>
        private static void AddMenuItem(ref List<BaseViewObject> list)
        {
            // A null list is left as it is and no entries are added.
            if (list != null)
            {
                list.Clear();

                ListTool.AddMenuItem(DrawableType.StakeoutCoordPoint, Properties.Resources.CommonMenuItem_SinglePoint, MenuItem.CoordPoint, ref list);
                ListTool.AddMenuItem(DrawableType.StakeoutCoordList, Properties.Resources.CommonMenuItem_ListPoint, MenuItem.CoordList, ref list);

            }
        }


        #endregion
    }

}
