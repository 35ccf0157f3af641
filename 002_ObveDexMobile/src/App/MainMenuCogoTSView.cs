/*
 * Builds the calculation-utility menu. OnInitialzeView clears the shared ViewList, then adds
 * entries through ListTool, each pairing an icon type, a resource label and a MenuItem value that
 * identifies the choice. Which entries appear depends on licensed packages checked with
 * AppPackageTool.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 計算ユティリティ メニュー画面
    /// </summary>
    public class MainMenuCogoTSView : BaseMainMenuView
    {
        /// <summary>
        /// 計算ユティリティ メニューの列挙型
        /// </summary>
        public enum MenuItem
        {
            Cogo_RoadCalc,
            Cogo_Intersection,
            Cogo_RawCoordExchange,
            Cogo_Division,
            Cogo_OffsetPoint,
            Cogo_Area,
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MainMenuCogoTSView()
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
            // The existing list is cleared and refilled rather than replaced, then written back to
            // ViewList at the end.
            var localList = ViewList;
            localList.Clear();

            // Without the TSBasic package the method returns right after Clear, before any entry
            // is added.
            if (!AppPackageTool.CheckPackage(AppPackage.TSBasic))
                return;

            // The road calculation entry also needs the Road package; the other five entries are
            // added whenever TSBasic is present.
            if (AppPackageTool.CheckPackage(AppPackage.Road))
                ListTool.AddMenuItem(DrawableType.MainMenu_CogoWidthStake, Properties.Resources.MainMenu_Cogo_RoadCalc, MenuItem.Cogo_RoadCalc, ref localList);

            ListTool.AddMenuItem(DrawableType.MainMenu_CogoIntersection, Properties.Resources.MainMenu_Cogo_Intersection, MenuItem.Cogo_Intersection, ref localList);
            ListTool.AddMenuItem(DrawableType.MainMenu_CogoRawCoordExchange, Properties.Resources.MainMenu_Cogo_AngDist, MenuItem.Cogo_RawCoordExchange, ref localList);
            // The division entry reuses the stakeout division icon type.
            ListTool.AddMenuItem(DrawableType.StakeoutDivision, Properties.Resources.MainMenu_Cogo_Division, MenuItem.Cogo_Division, ref localList);
            ListTool.AddMenuItem(DrawableType.MainMenu_CogoOffsetPoint, Properties.Resources.MainMenu_Cogo_Offset, MenuItem.Cogo_OffsetPoint, ref localList);
            ListTool.AddMenuItem(DrawableType.MainMenu_CogoArea, Properties.Resources.MainMenu_Cogo_Area, MenuItem.Cogo_Area, ref localList);


            ViewList = localList;

        }

    }
}
