/*
 * Offers a two-item submenu for how the offset observation's reference point is given: measured as
 * new input, or picked from known reference coordinates. The enum values are the item identifiers
 * passed to ListTool, so a selection can be mapped back to Input or Select.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// オフセット観測の基準点の与え方（入力・既知座標から選択）のサブメニュー
    /// </summary>
    public class SurveyOffsetReferencePositionSubMenuView : BaseView
    {
        /// <summary>
        /// メニュー項目
        /// </summary>
        public enum MenuItem
        {
            /// <summary>
            /// 基準点を入力（観測）する
            /// </summary>
            Input,
            /// <summary>
            /// 基準点を既知座標から選ぶ
            /// </summary>
            Select,
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SurveyOffsetReferencePositionSubMenuView()
        {
            this.ViewList = new List<BaseViewObject>();
            this.LayoutType = LayoutType.SubMenu;
            this.ViewTitle = Properties.Resources.MainMenu_Survey_Offset;
        }

        public override void OnInitialzeView()
        {
            List<BaseViewObject> list = this.ViewList;
            // The list is cleared and refilled on each initialisation, so initialising again does
            // not duplicate the two items.
            list.Clear();
            ListTool.AddMenuItem<MenuItem>(DrawableType.Measure, Properties.Resources.CommonMenuItem_InputNew, MenuItem.Input, ref list);
            ListTool.AddMenuItem<MenuItem>(DrawableType.CoordList, Properties.Resources.CommonMenuItem_ReferencePointCoordinate, MenuItem.Select, ref list);
        }
    }
}
