/*
 * Builds the three-item submenu for remote measurements: radial RDM, continuous RDM and REM, in
 * that order. Each entry pairs a drawable, a caption and a MenuItem value. The list is cleared
 * first, so initialising the view again doesn't duplicate entries.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 遠隔観測（REM/RDM）のサブメニュー
    /// </summary>
    public class SurveyRemoteSubMenuView : BaseView
    {
        /// <summary>
        /// メニュー項目
        /// </summary>
        public enum MenuItem
        {
            /// <summary>
            /// RDM 放射（始点を固定）
            /// </summary>
            MainControl,
            /// <summary>
            /// RDM 連続（終点を次の始点にする）
            /// </summary>
            Reset,
            /// <summary>
            /// REM（遠隔高さ観測）
            /// </summary>
            REM,
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SurveyRemoteSubMenuView()
        {
            this.ViewList = new List<BaseViewObject>();
            this.LayoutType = LayoutType.SubMenu;
            this.ViewTitle = Properties.Resources.MainMenu_Survey_Remote;
        }

        public override void OnInitialzeView()
        {
            List<BaseViewObject> list = this.ViewList;
            list.Clear();
            // MainControl is tied to radial RDM and Reset to continuous RDM, as their summaries
            // and the drawables chosen here show.
            ListTool.AddMenuItem<MenuItem>(DrawableType.SurveyRDMRadial, Properties.Resources.Menu_Survey_RemoteRDM, MenuItem.MainControl, ref list);
            ListTool.AddMenuItem<MenuItem>(DrawableType.SurveyRDMContinue, Properties.Resources.Menu_Survey_RemoteRDM_Continu, MenuItem.Reset, ref list);
            ListTool.AddMenuItem<MenuItem>(DrawableType.SurveyREM, Properties.Resources.Menu_Survey_RemoteREM, MenuItem.REM, ref list);
        }
    }
}
