/*
 * Builds the GNSS stakeout tab of the main menu. OnInitialzeView clears the inherited ViewList and
 * adds all six MenuItem values in enum order, each with an icon and a resource label, without
 * package checks.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Declares no constructor, so the implicit one runs the base constructor, which creates
    /// ViewList and sets the title and layout.
    /// </summary>
    public class MainMenuStakeoutGNSSView : BaseMainMenuView
    {
        #region メニュー項目
        /// <summary>
        /// メニュー項目
        /// </summary>
        public enum MenuItem
        {
            /// <summary>
            /// [杭打]法肩小段
            /// </summary>
            Stakeout_BatterRail,
            /// <summary>
            /// [杭打]道路定規
            /// </summary>
            Stakeout_Road,
            /// <summary>
            /// [杭打]座標指定
            /// </summary>
            Stakeout_Coord,
            /// <summary>
            /// [杭打]等分割
            /// </summary>
            Stakeout_Division,
            /// <summary>
            /// [杭打]オフセット法
            /// </summary>
            Stakeout_Offset,
            /// <summary>
            /// [杭打]四隅指定
            /// </summary>
            Stakeout_Corner,
        }
        #endregion

        #region public Method
        /// <summary>
        /// リスト項目取得
        /// </summary>
        public override void OnInitialzeView()
        {
            List<BaseViewObject> list = this.ViewList;
            // Clearing first keeps repeated calls from stacking entries onto what an earlier call
            // left.
            list.Clear();

            ListTool.AddMenuItem(DrawableType.MainMenu_BatterRail, Properties.Resources.MainMenu_Stakeout_BatterRail, MenuItem.Stakeout_BatterRail, ref list);
            ListTool.AddMenuItem(DrawableType.StakeoutRoad, Properties.Resources.MainMenu_Stakeout_Road, MenuItem.Stakeout_Road, ref list);
            // Coordinate stakeout takes the MeasureList_GNSS icon, and the division entry below
            // uses the StakeoutDivision icon that the COGO tab also uses.
            ListTool.AddMenuItem(DrawableType.MeasureList_GNSS, Properties.Resources.MainMenu_Stakeout_Coord, MenuItem.Stakeout_Coord, ref list);
            ListTool.AddMenuItem(DrawableType.StakeoutDivision, Properties.Resources.MainMenu_Stakeout_Division, MenuItem.Stakeout_Division, ref list);
            ListTool.AddMenuItem(DrawableType.StakeoutOffset, Properties.Resources.MainMenu_Stakeout_Offset, MenuItem.Stakeout_Offset, ref list);
            ListTool.AddMenuItem(DrawableType.StakeoutCorner, Properties.Resources.MainMenu_Stakeout_Corner, MenuItem.Stakeout_Corner, ref list);

            this.ViewList = list;
        }
        #endregion
    }
}
