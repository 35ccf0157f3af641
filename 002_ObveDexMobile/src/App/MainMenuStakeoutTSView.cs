/*
 * Builds the stakeout menu by clearing ViewList and adding entries through ListTool according to
 * licensed packages. With TSBasic, Road and Limited, the menu holds batter rail, road, coordinate
 * and station setup. With TSBasic alone and no Limited, it holds coordinate, angle-distance,
 * division, offset, corner and station setup.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 出来形管理 メニュー画面
    /// </summary>
    public class MainMenuStakeoutTSView : BaseMainMenuView
    {
        /// <summary>
        /// Values identify which stakeout entry was chosen; each one is passed to ListTool together
        /// with its icon type and label.
        /// </summary>
        public enum MenuItem
        {
            Stakeout_BatterRail,         
            Stakeout_Road,               
            Stakeout_Coord,              
            Stakeout_AngleDist,          
            Stakeout_Division,           
            Stakeout_Offset,             
            Stakeout_Corner,             
            StationSetup,
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MainMenuStakeoutTSView()
        {

        }

        //************************************************************
        // オーバーライド
        //************************************************************
        /// <summary>
        /// 表示する項目のリストを作成する
        /// </summary>
        public override void OnInitialzeView()
        {
            var localList = ViewList;
            localList.Clear();

            // Without the TSBasic package no entries are added and the list is left cleared.
            if (!AppPackageTool.CheckPackage(AppPackage.TSBasic))
                return;

            // The road-based entries, batter rail and road stakeout, need the Road package.
            if (AppPackageTool.CheckPackage(AppPackage.Road))
            {
                ListTool.AddMenuItem(DrawableType.MainMenu_BatterRail, Properties.Resources.MainMenu_Stakeout_BatterRail, MenuItem.Stakeout_BatterRail, ref localList);
                ListTool.AddMenuItem(DrawableType.StakeoutRoad, Properties.Resources.MainMenu_Stakeout_Road, MenuItem.Stakeout_Road, ref localList);

            }
            ListTool.AddMenuItem(DrawableType.StakeoutCoord, Properties.Resources.MainMenu_Stakeout_Coord, MenuItem.Stakeout_Coord, ref localList);
            // This is a negative check: the four entries below appear only when the Limited
            // package is absent.
            if (!AppPackageTool.CheckPackage(AppPackage.Limited))
            {
                ListTool.AddMenuItem(DrawableType.StakeoutAngleDist, Properties.Resources.MainMenu_Stakeout_AngDist, MenuItem.Stakeout_AngleDist, ref localList);
                ListTool.AddMenuItem(DrawableType.StakeoutDivision, Properties.Resources.MainMenu_Stakeout_Division, MenuItem.Stakeout_Division, ref localList);
                ListTool.AddMenuItem(DrawableType.StakeoutOffset, Properties.Resources.MainMenu_Stakeout_Offset, MenuItem.Stakeout_Offset, ref localList);
                ListTool.AddMenuItem(DrawableType.StakeoutCorner, Properties.Resources.MainMenu_Stakeout_Corner, MenuItem.Stakeout_Corner, ref localList);
            }
            // Station setup is added last whenever TSBasic is present, regardless of the other
            // packages.
            ListTool.AddMenuItem(DrawableType.MainMenu_StationSetup, Properties.Resources.MainMenu_StationSetup, MenuItem.StationSetup, ref localList);

            ViewList = localList;

        }


    }
}
