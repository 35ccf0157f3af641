/*
 * Builds the GNSS survey tab of the main menu by clearing the inherited ViewList and adding a
 * fixed set of entries with no package checks, each pairing an icon, a resource label and a
 * MenuItem value.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    public class MainMenuMeasureGNSSView : BaseMainMenuView
    {
        #region メニュー項目
        /// <summary>
        /// メニュー項目
        /// </summary>
        public enum MenuItem
        {
            /// <summary>
            /// [測量]基本測量
            /// </summary>
            Survey_BasicMeasure,
            /// <summary>
            /// [測量]フォーム制御
            /// </summary>
            Survey_FormCtrl,
            /// <summary>
            /// [測量]横断測量
            /// </summary>            
            Survey_XSection,
            /// <summary>
            /// [測量]追開
            /// </summary>
            Survey_Tsuikai,
            /// <summary>
            /// [測量]リモート
            /// </summary>
            Survey_Remote,
            /// <summary>
            /// [測量]オフセット
            /// </summary>
            Survey_OffsetLine,
            /// <summary>
            /// [測量]竣工測量
            /// </summary>
            Survey_AsBuilt,
        }
        #endregion
        /// <summary>
        /// Empty, because ViewList, the title and the layout all come from the base constructor.
        /// </summary>
        public MainMenuMeasureGNSSView()
        {
        }

        #region public Method

        /// <summary>
        /// リスト項目取得
        /// </summary>
        public override void OnInitialzeView()
        {
            List<BaseViewObject> list = this.ViewList;
            list.Clear();

            // Only five of the seven MenuItem values are added, so Survey_FormCtrl and
            // Survey_Tsuikai never appear here, and list position differs from enum value: the
            // second entry is Survey_XSection, whose value is 2.
            ListTool.AddMenuItem(DrawableType.SurveyBasicMeasureGNSS, Properties.Resources.MainMenu_Survey_Basic, MenuItem.Survey_BasicMeasure, ref list);
            ListTool.AddMenuItem(DrawableType.SurveyXSectionGNSS, Properties.Resources.MainMenu_Survey_XSection, MenuItem.Survey_XSection, ref list);
            ListTool.AddMenuItem(DrawableType.SurveyRemoteGNSS, Properties.Resources.MainMenu_Survey_Remote, MenuItem.Survey_Remote, ref list);
            ListTool.AddMenuItem(DrawableType.SurveyOffsetLineGNSS, Properties.Resources.MainMenu_Survey_Offset, MenuItem.Survey_OffsetLine, ref list);
            // Every icon here is a GNSS-specific DrawableType, while the labels reuse the same
            // resource strings as the TS survey tab.
            ListTool.AddMenuItem(DrawableType.SurveyAsBuiltGNSS, Properties.Resources.MainMenu_Survey_AsBuilt, MenuItem.Survey_AsBuilt, ref list);

            this.ViewList = list;
        }
        #endregion
    }
}
