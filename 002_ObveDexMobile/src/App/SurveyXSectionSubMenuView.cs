/*
 * Builds the cross-section observation submenu with three entries: by coordinate, road and width
 * stake. Each entry pairs an icon, a label resource and the MenuItem value that identifies the
 * choice.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 横断観測のサブメニュー（座標・道路・幅杭）
    /// </summary>
    public class SurveyXSectionSubMenuView : BaseView
    {
        /// <summary>
        /// メニュー項目
        /// </summary>
        public enum MenuItem
        {
            /// <summary>
            /// 座標による横断観測
            /// </summary>
            Coordinate,
            /// <summary>
            /// 道路の横断観測
            /// </summary>
            Road,
            /// <summary>
            /// 幅杭横断観測
            /// </summary>
            Width,
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SurveyXSectionSubMenuView()
        {
            // The list starts empty here and is filled in OnInitialzeView.
            this.ViewList = new List<BaseViewObject>();
            this.LayoutType = LayoutType.SubMenu;
            this.ViewTitle = Properties.Resources.MainMenu_Survey_XSection;
        }

        public override void OnInitialzeView()
        {
            List<BaseViewObject> list = this.ViewList;
            // Clearing first makes a repeated initialization rebuild the three entries instead of
            // appending duplicates.
            list.Clear();
            // Entries are added in enum order, Coordinate, Road, Width; the width entry uses the
            // same label resource as the width stake FS view title.
            ListTool.AddMenuItem<MenuItem>(DrawableType.MainMenu_XSectionRadialCoord, Properties.Resources.Menu_Survey_XSection_Coord, MenuItem.Coordinate, ref list);
            ListTool.AddMenuItem<MenuItem>(DrawableType.MainMenu_XSectionRadialRoad, Properties.Resources.Menu_Survey_XSection_Road, MenuItem.Road, ref list);
            ListTool.AddMenuItem<MenuItem>(DrawableType.MainMenu_XSectionRadialHight, Properties.Resources.Menu_Survey_XSection_WL, MenuItem.Width, ref list);
        }
    }
}
