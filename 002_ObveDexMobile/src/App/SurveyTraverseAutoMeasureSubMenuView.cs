/*
 * Shows the traverse auto-measure submenu with two entries, fully automatic and semi-automatic,
 * and applies the choice to the shared TraverseData. The constructor builds an empty list, and
 * OnInitialzeView fills it with the two entries. Fully automatic only sets AutoMode.
 * Semi-automatic also creates a TraverseAuto for this session and starts its half turn at once.
 * CheckTraverseNumH refuses auto modes when the horizontal count is below 1.
 */
using System.Collections.Generic;

using ObveDex.Mobile.Common;

using ObveDex.Mobile.App;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 追加求点 自動測定サブメニュー View
    /// </summary>
    public class SurveyTraverseAutoMeasureSubMenuView : BaseView
    {
        #region <<< 定数/列挙子/構造体 >>>
        /// <summary>メニューに表示する項目</summary>
        public enum MenuItem
        {
            /// <summary>全自動</summary>
            AutoAll,
            /// <summary>
            /// An alias: All has the same value as AutoAll (0).
            /// </summary>
            All = AutoAll,
            /// <summary>半自動</summary>
            AutoHalf,
            /// <summary>
            /// AutoHalf follows All, so it is 1, and Half is the same value.
            /// </summary>
            Half = AutoHalf,
        }
        #endregion <<< 定数/列挙子/構造体 >>>

        #region <<< コンストラクタ・デストラクタ >>>
        /// <summary> コンストラクタ </summary>
        public SurveyTraverseAutoMeasureSubMenuView(TraverseData traverseData, TSControl tsControl)
        {
            // Initialize runs before the fields are set and does not read them.
            Initialize();
            TraverseData = traverseData;
            TSControl = tsControl;
        }

        /// <summary> 初期化 </summary>
        private void Initialize()
        {
            // A fresh empty list; it stays empty until OnInitialzeView fills it.
            ViewList = new List<BaseViewObject>();
            LayoutType = LayoutType.SubMenu;
            
            ViewTitle = Properties.Resources.MainMenu_Survey_Tsuikai;
        }
        #endregion <<< コンストラクタ・デストラクタ >>>

        #region <<< パブリックプロパティ >>>
        /// <summary>
        /// Set only by the constructor; the Do methods and CheckTraverseNumH read it without a null
        /// check.
        /// </summary>
        private TraverseData TraverseData { get; set; }
        /// <summary>TS制御クラス</summary>
        public TSControl TSControl { get; set; }

        /// <summary>画面初期化時の処理を行います</summary>
        public override void OnInitialzeView()
        {
            // listView is the same list object as ViewList, so filling it fills the view.
            List<BaseViewObject> listView = ViewList;

            // 全自動/半自動
            AddMenuItem(ref listView);
        }
        #endregion

        #region <<< プライベート関数 >>>
        /// <summary> メニュー項目の作成 </summary>
        /// <param name="list">画面のリストビュー内のデータリスト</param>
        private static void AddMenuItem(ref List<BaseViewObject> list)
        {
            // Clearing first means repeated calls leave exactly two entries; a null list is left
            // untouched.
            if (list != null)
            {
                list.Clear();
                // Each entry carries its MenuItem value, which identifies the choice.
                ListTool.AddMenuItem(DrawableType.SurveyTsuikaiAuto, "全自動", MenuItem.AutoAll, ref list);
                ListTool.AddMenuItem(DrawableType.SurveyTsuikaiHalf, "半自動", MenuItem.AutoHalf, ref list);
            }
        }
        /// <summary>全自動開始</summary>
        public void DoAutoAll()
        {
            // Only the mode is set here; no turn or measurement starts.
            TraverseData.AutoMode = TraverseData.AutoModeType.ALL;
        }

        /// <summary>半自動開始</summary>
        public void DoAutoHalf()
        {
            // A new TraverseAuto is made for each call, and the mode is set before the half turn
            // starts.
            TraverseAuto traverseAuto = new TraverseAuto(TraverseData, TSControl);
            TraverseData.AutoMode = TraverseData.AutoModeType.Half;
            traverseAuto.AutoHalfTurn();
        }

        /// <summary> 半自動・全自動ができるかチェック </summary>
        public bool CheckTraverseNumH()
        {
            // A TraverseNumH of 0 or less means no horizontal sets are configured, so auto
            // measuring is refused with a warning.
            if (TraverseData.CurrentTraverseConformPrm.TraverseNumH < 1)
            {
                MesBox.ShowWarning(Properties.Resources.SurveyTraverseMessage_NotAutoMeasure);
                return false;
            }

            return true;
        }

        /// <summary>写りやすさを設定</summary>
        /// <param name="mode">写りやすさを設定 true:設定する false:設定しない</param>
        public void SetEnablePrismLockedEvent(bool mode)
        {
            // The same flag goes to all three settings; nothing happens when TSControl is null.
            TSControl?.SetEnablePrismLockedEvent(mode, mode, mode);
        }
        #endregion
    }
}
