/*
 * Submenu screen offering the angle offset and the two cylinder offsets. OnInitialzeView fills
 * ViewList with one item per MenuItem value, each with its own icon and label. The MenuItem value
 * is what identifies the chosen item.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 基本測量 オフセット観測のサブメニュー
    /// </summary>
    public class BasicMeasureOffsetSubMenuView : BaseView
    {
        /// <summary>
        /// メニュー項目
        /// </summary>
        public enum MenuItem
        {
            /// <summary>
            /// 角度オフセット
            /// </summary>
            AngleOffset,
            /// <summary>
            /// 円柱オフセット（中心を視準した面と片側の縁）
            /// </summary>
            CylinderOffsetAuto,
            /// <summary>
            /// 円柱オフセット（面と両側の縁）
            /// </summary>
            CylinderOffsetSlope,
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BasicMeasureOffsetSubMenuView()
        {
            this.ViewList = new List<BaseViewObject>();
            this.LayoutType = LayoutType.SubMenu;
            this.ViewTitle = Properties.Resources.BasicMeasureOffsetSubMenuTitle;
        }

        /// <summary>
        /// Viewを初期化します。
        /// </summary>
        public override void OnInitialzeView()
        {
            List<BaseViewObject> list = this.ViewList;
            // Cleared so that repeated initialisation rebuilds the menu instead of appending to
            // it.
            list.Clear();
            // The three adds set the order shown: angle, then cylinder with one edge, then
            // cylinder with both edges.
            ListTool.AddMenuItem<MenuItem>(DrawableType.OfsAngle, Properties.Resources.BasicMeasureOffsetSubMenu_Angle, MenuItem.AngleOffset, ref list);
            ListTool.AddMenuItem<MenuItem>(DrawableType.OfsColumnCenterCalc, Properties.Resources.BasicMeasureOffsetSubMenu_CylinderNormal, MenuItem.CylinderOffsetAuto, ref list);
            ListTool.AddMenuItem<MenuItem>(DrawableType.OfsColumnCenterSight2, Properties.Resources.BasicMeasureOffsetSubMenu_CylinderDetail, MenuItem.CylinderOffsetSlope, ref list);
        }
    }
}
