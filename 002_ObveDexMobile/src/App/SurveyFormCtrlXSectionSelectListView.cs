/*
 * Lists the cross sections available for form control and lets the user filter them by measured
 * state. GetData fills the list from RoadPlanXSectionData according to the unmeasured and measured
 * flags stored in FormCtrlXSectionPrmIO. SetupMeasured flips one of those flags and saves it. The
 * option menu reads the flags again each time it is built, so its labels show the current state.
 * The enums supply the values behind the option and popup menu entries.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Class SurveyFormCtrlXSectionSelectListView
    /// </summary>
    public class SurveyFormCtrlXSectionSelectListView : BaseRoadPlanListView
    {
        #region << Nested Type Definitions >>

        /// <summary>
        /// メニュー
        /// </summary>
        public enum OptionMenuItem
        {
            /// <summary>
            /// 道路選択
            /// </summary>
            RoadSelect,
            /// <summary>
            /// ROAD_SELECT and Station are aliases of RoadSelect and share its value, 0. UnMeasured
            /// is 1 and Measured is 2, and the later members continue from 3 up to Sort at 7.
            /// </summary>
            ROAD_SELECT = RoadSelect,

            /// <summary>
            /// 未計測
            /// </summary>
            UnMeasured,

            /// <summary>
            /// 計測済
            /// </summary>
            Measured,
            MEASURED_ALL,
            MEASURED_OFF,
            SelectXS,
            ShowAll,
            Sort,
            Station = RoadSelect,
        }

        /// <summary>
        /// ポップアップメニュー
        /// </summary>
        public enum PopupMenuItem
        {
            /// <summary>
            /// 詳細表示
            /// </summary>
            Detail,
            /// <summary>
            /// DETAIL and MAP share values with Detail (0) and Map (1), so either name selects the
            /// same entry.
            /// </summary>
            DETAIL = Detail,

            /// <summary>
            /// 地図表示
            /// </summary>
            Map,
            MAP = Map,
        }

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">dataCenter info</param>
        /// <param name="data">データスーパークラス</param>
        public SurveyFormCtrlXSectionSelectListView(DataCenter dataCenter, BaseLogicData data)
            : base(dataCenter, data)
        {
            ViewTitle = Properties.Resources.SurveyFormCtrl_CtrlXsectionSelect;
        }

        #region << OverrideMethod定義 >>

        /// <summary>
        /// データを取得します。
        /// </summary>
        /// <param name="data">データスーパークラス</param>
        /// <param name="viewList">ViewObjectリスト出力</param>
        /// <returns>成否</returns>
        protected override bool GetData(BaseLogicData data, ref List<BaseViewObject> viewList)
        {
            // Returns false only when no RoadPlanXSectionData comes from data; a null viewList
            // still returns true with nothing filled.
            var roadPlanXSectionData = RoadPlanXSectionData.GetInstance(data);
            if (roadPlanXSectionData != null)
            {
                if (viewList != null)
                {
                    // The caller's list is cleared and refilled in place, not replaced.
                    viewList.Clear();

                    // 計測設定
                    var prm = new FormCtrlXSectionPrmIO();
                    prm.Read();
                    roadPlanXSectionData.SetViewXSectionListFromControl(prm.UnMeasured, prm.Measured, ref viewList);
                }

                return true;
            }

            return false;
        }

        #endregion

        #region << 設定 >>

        /// <summary>
        /// セットアップ
        /// </summary>
        /// <param name="menuItem">menuItem</param>
        public void SetupMeasured(OptionMenuItem menuItem)
        {
            var prm = new FormCtrlXSectionPrmIO();
            prm.Read();
            // Only Measured toggles the measured flag; any other item, not just UnMeasured,
            // toggles the unmeasured flag. Example: an UnMeasured flag of true becomes false and
            // is written back.
            if (menuItem == OptionMenuItem.Measured)
            {
                prm.Measured = !prm.Measured;
            }
            else
            {
                prm.UnMeasured = !prm.UnMeasured;
            }

            prm.Write();
        }

        #endregion

        #region << プロパティ定義（メニュー）　>>

        /// <summary>
        /// Gets option menu data
        /// </summary>
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                var tmpList = new List<SelectItemData>();

                var prm = new FormCtrlXSectionPrmIO();
                // The settings are reread on every access, so the labels match any change made by
                // SetupMeasured.
                prm.Read();

                SelectItemData.AddMenuItem<OptionMenuItem>(AppResources.ToStringBool(Properties.Resources.SurveyFormCtrlXSection_UnMeasured, prm.UnMeasured), OptionMenuItem.UnMeasured, ref tmpList);
                SelectItemData.AddMenuItem<OptionMenuItem>(AppResources.ToStringBool(Properties.Resources.SurveyFormCtrlXSection_Measured, prm.Measured), OptionMenuItem.Measured, ref tmpList);
                SelectItemData.AddMenuItem<OptionMenuItem>(Properties.Resources.MainMenu_Job_RoadSelect, OptionMenuItem.RoadSelect, ref tmpList);

                return tmpList;
            }
        }

        /// <summary>
        ///  Gets popupMenu
        /// </summary>
        public override List<SelectItemData> PopupMenu
        {
            get
            {
                // ポップアップメニュー
                var tmpList = new List<SelectItemData>();
                SelectItemData.AddMenuItem<PopupMenuItem>(Properties.Resources.CommonMenuItem_Detail, PopupMenuItem.Detail, ref tmpList);
                SelectItemData.AddMenuItem<PopupMenuItem>(Properties.Resources.RoadManagerMap_XSection, PopupMenuItem.Map, ref tmpList);

                return tmpList;
            }
        }

        #endregion
    }
}
