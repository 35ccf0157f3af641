/*
 * Offers the offset observation submenu with line and curve items. The icon follows the connected
 * instrument, using the GNSS variants when ConnectInstrumnetStylePrmIO.IsGNSS is true and the TS
 * ones otherwise. Labels and item identifiers are the same in both cases.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// オフセット観測のサブメニュー（直線・曲線）
    /// </summary>
    public class SurveyOffsetSubMenuView : BaseView
    {
        /// <summary>
        /// メニュー項目
        /// </summary>
        public enum MenuItem
        {
            /// <summary>
            /// 直線オフセット
            /// </summary>
            LineOffset,
            /// <summary>
            /// 曲線オフセット
            /// </summary>
            CurveOffset,
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SurveyOffsetSubMenuView()
        {
            this.ViewList = new List<BaseViewObject>();
            this.LayoutType = LayoutType.SubMenu;
            this.ViewTitle = Properties.Resources.MainMenu_Survey_Offset;
        }

        public override void OnInitialzeView()
        {
            List<BaseViewObject> list = this.ViewList;
            // Clearing first keeps repeated initialisation from doubling the items.
            list.Clear();
            // The instrument style is read once per initialisation, so a change of instrument
            // shows up the next time the view is initialised.
            bool gnss = ConnectInstrumnetStylePrmIO.IsGNSS;
            ListTool.AddMenuItem<MenuItem>(gnss ? DrawableType.SurveyOffsetLineGNSS : DrawableType.SurveyOffsetLine, Properties.Resources.StakeoutSubMenu_OffsetLine, MenuItem.LineOffset, ref list);
            ListTool.AddMenuItem<MenuItem>(gnss ? DrawableType.SurveyOffsetArcGNSS : DrawableType.SurveyOffsetArc, Properties.Resources.StakeoutSubMenu_OffsetCurve, MenuItem.CurveOffset, ref list);
        }
    }
}
