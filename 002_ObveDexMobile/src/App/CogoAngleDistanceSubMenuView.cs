/*
 * Shows the sub menu for the angle-and-distance coordinate calculation with two entries. The
 * constructor sets up an empty item list, the sub menu layout and the title. OnInitialzeView then
 * fills that list, tying each entry to a MenuItem value.
 */
namespace ObveDex.Mobile.App
{
    using System.Collections.Generic;
    using ObveDex.Mobile.App.Properties;
    using ObveDex.Mobile.Common;

    /// <summary>
    /// 座標計算（角度と距離から座標へ）サブメニュー
    /// </summary>
    public class CogoAngleDistanceSubMenuView : BaseView
    {
        #region Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CogoAngleDistanceSubMenuView()
        {
            ViewList = new List<BaseViewObject>();
            LayoutType = LayoutType.SubMenu;
            ViewTitle = Resources.MainMenu_Cogo_AngDist;
        }

        #endregion

        #region メソッド
        /// <summary>
        /// 描画オブジェクト初期化イベント
        /// </summary>
        public override void OnInitialzeView()
        {
            // The local is what AddMenuItem receives by ref; ViewList itself is never reassigned
            // here.
            var menuItemList = ViewList;
            AddMenuItem(ref menuItemList);
        }

        /// <summary>
        /// メニュー項目を追加する
        /// </summary>
        /// <param name="list">メニュー項目リスト</param>
        private static void AddMenuItem(ref List<BaseViewObject> list)
        {
            if (list != null)
            {
                // Clearing first means that calling OnInitialzeView again rebuilds the two entries
                // instead of appending duplicates.
                list.Clear();
                ListTool.AddMenuItem(DrawableType.MainMenu_CogoCoord2Raw, Resources.CogoSubMenu_AngDist_Angle, MenuItem.AngleDistance_Angle, ref list);
                ListTool.AddMenuItem(DrawableType.MainMenu_CogoRaw2Coord, Resources.CogoSubMenu_AngDist_Coord, MenuItem.AngleDistance_Coord, ref list);
            }
        }
        #endregion

        #region 列挙型

        /// <summary>
        /// Each alias shares its member's value: ANGLE_DISTANCE equals AngleDistance_Angle (0) and
        /// COORDINATE_OFFSET equals AngleDistance_Coord (1), so either name selects the same entry.
        /// </summary>
        public enum MenuItem
        {
            AngleDistance_Angle,
            ANGLE_DISTANCE = AngleDistance_Angle,
            AngleDistance_Coord,
            COORDINATE_OFFSET = AngleDistance_Coord,
        }
        #endregion
    }
}
