/*
 * Builds the GNSS COGO tab of the main menu. OnInitialzeView empties the inherited ViewList and
 * refills it with six entries, each pairing an icon, a resource label and a MenuItem value, in the
 * order the enum declares them.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    public class MainMenuCogoGNSSView : BaseMainMenuView
    {
        #region メニュー項目
        /// <summary>
        /// メニュー項目
        /// </summary>
        public enum MenuItem
        {
            /// <summary>
            /// [COGO]道路計算
            /// </summary>
            Cogo_RoadCalc,
            /// <summary>
            /// [COGO]交点計算
            /// </summary>
            Cogo_Intersection,
            /// <summary>
            /// [COGO]座標決定
            /// </summary>
            Cogo_RawCoordExchange,
            /// <summary>
            /// [COGO]等分割計算
            /// </summary>
            Cogo_Division,
            /// <summary>
            /// [COGO]離れ計算
            /// </summary>
            Cogo_OffsetPoint,
            /// <summary>
            /// [COGO]面積計算
            /// </summary>
            Cogo_Area,
        }
        #endregion
        /// <summary>
        /// Does nothing itself, because the base constructor has already created ViewList, set the
        /// title and chosen the main-menu layout.
        /// </summary>
        public MainMenuCogoGNSSView()
        {
        }

        #region public Method
        /// <summary>
        /// リスト項目取得
        /// </summary>
        public override void OnInitialzeView()
        {
            List<BaseViewObject> list = this.ViewList;
            // Emptying first means each call yields exactly the six entries below, rather than
            // adding them to whatever an earlier call left.
            list.Clear();

            // The road calculation entry uses the MainMenu_CogoWidthStake icon, and the division
            // entry below shares the StakeoutDivision icon with the stakeout tab.
            ListTool.AddMenuItem(DrawableType.MainMenu_CogoWidthStake, Properties.Resources.MainMenu_Cogo_RoadCalc, MenuItem.Cogo_RoadCalc, ref list);
            ListTool.AddMenuItem(DrawableType.MainMenu_CogoIntersection, Properties.Resources.MainMenu_Cogo_Intersection, MenuItem.Cogo_Intersection, ref list);
            ListTool.AddMenuItem(DrawableType.MainMenu_CogoRawCoordExchange, Properties.Resources.MainMenu_Cogo_AngDist, MenuItem.Cogo_RawCoordExchange, ref list);
            ListTool.AddMenuItem(DrawableType.StakeoutDivision, Properties.Resources.MainMenu_Cogo_Division, MenuItem.Cogo_Division, ref list);
            ListTool.AddMenuItem(DrawableType.MainMenu_CogoOffsetPoint, Properties.Resources.MainMenu_Cogo_Offset, MenuItem.Cogo_OffsetPoint, ref list);
            ListTool.AddMenuItem(DrawableType.MainMenu_CogoArea, Properties.Resources.MainMenu_Cogo_Area, MenuItem.Cogo_Area, ref list);

            this.ViewList = list;
        }
        #endregion
    }
}
