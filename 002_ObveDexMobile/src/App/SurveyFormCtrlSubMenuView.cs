/*
 * Builds the 出来形管理 submenu. The choices are control, inspection and user data, and the host reads
 * the selected MenuItem value. ViewList is filled again each time the view is initialised. The
 * control and inspection entries use GNSS or non-GNSS icons depending on the current instrument
 * style. The user-data entry is always added.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 出来形管理の
    /// サブメニュービュー
    /// </summary>
    public class SurveyFormCtrlSubMenuView : BaseView
    {
        #region -- enum --

        /// <summary>
        /// メニュー項目
        /// </summary>
        public enum MenuItem
        {
            /// <summary>
            /// 出来形管理
            /// </summary>
            Control,

            /// <summary>
            /// 検測
            /// </summary>
            Inspect,

            /// <summary>
            /// 利用者データ
            /// </summary>
            User,
            /// <summary>
            /// These aliases share values with Control, Inspect and User, so a comparison between
            /// an alias and its base name is always true.
            /// </summary>
            SurveyFormCtrlUser = User,
            SurveyFormCtrlIn = Control,
            SurveyFormCtrlManual = Inspect,

        }

        #endregion

        #region -- Constructor --

        /// <summary>
        /// 新しいインスタンスを生成します
        /// </summary>
        public SurveyFormCtrlSubMenuView()
            : base()
        {
            Initialize();
        }

        #endregion

        #region -- Initialize --

        /// <summary>
        /// 初期化
        /// </summary>
        private void Initialize()
        {
            //メインエリア
            ViewList = new List<BaseViewObject>();
            ViewTitle = Properties.Resources.MainMenu_Survey_FormCtrl;
            LayoutType = LayoutType.SubMenu;
        }

        /// <summary>
        /// ビュー初期化
        /// </summary>
        public override void OnInitialzeView()
        {
            //list AddMenuItem
            var list = this.ViewList;
            // The list is passed by ref, but AddMenuItem only clears and fills it, so ViewList
            // keeps the same instance.
            AddMenuItem(ref list);
        }

        /// <summary>
        /// メニュー表示するものを追加する
        /// </summary>
        private static void AddMenuItem(ref List<BaseViewObject> list)
        {
            if (list != null)
            {
                // Clearing first keeps the entries from doubling when the view is initialised more
                // than once.
                list.Clear();

                // The instrument style is checked at every initialisation, so switching to GNSS
                // changes the icons on the next redraw.
                if (!ConnectInstrumnetStylePrmIO.IsGNSS)
                {
                    ListTool.AddMenuItem(DrawableType.SurveyFormCtrl, Properties.Resources.MainMenu_Survey_FormCtrl, MenuItem.Control, ref list);
                    ListTool.AddMenuItem(DrawableType.SurveyInspectorCheck, Properties.Resources.SurveyFormCtrl_InspectorCheck, MenuItem.Inspect, ref list);
                }
                else
                {
                    ListTool.AddMenuItem(DrawableType.SurveyFormCtrlGNSS, Properties.Resources.MainMenu_Survey_FormCtrl, MenuItem.Control, ref list);
                    ListTool.AddMenuItem(DrawableType.SurveyInspectorCheckGNSS, Properties.Resources.SurveyFormCtrl_InspectorCheck, MenuItem.Inspect, ref list);
                }
                ListTool.AddMenuItem(DrawableType.ObservationFormCtrl_UserData, Properties.Resources.SurveyFormCtrl_User, MenuItem.User, ref list);
            }
        }

        #endregion
    }
}
