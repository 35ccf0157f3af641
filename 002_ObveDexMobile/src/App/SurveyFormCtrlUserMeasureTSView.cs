/*
 * Measures user data with a total station and shows the computed cross-section values on an extra
 * page. OnInitViewItems adds that page through GetViewItem. Each TS reading goes to
 * FormCtrlView.CalcFormCtrlUserXSection, and the result decides whether UpdateViewItemsDiffPlan
 * fills the page or blanks it. GetViewItem and UpdateViewItemsDiffPlan are static and take any
 * BaseMeasureView, which lets the GNSS view reuse them. DoWork lets the flow go on only when the
 * latest reading produced a section.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 利用者データ 出来形管理用 TS計測ビュー  ※水平方向 路線計画直線杭部の入力時
    /// </summary>
    public class SurveyFormCtrlUserMeasureTSView : BaseMeasureTSView
    {
        #region -- Constructor --

        /// <summary>
        /// 新しいインスタンスを生成します
        /// </summary>
        public SurveyFormCtrlUserMeasureTSView(DataCenter dataCenter, Communications.TSControl tsControl, TargetSetData targetSet, FormCtrlData formCtrlData)
            : base(dataCenter, tsControl, targetSet)
        {
            //FormCtrlCalc
            FormCtrlView = new FormCtrlView(formCtrlData);

            ViewTitle = Properties.Resources.SurveyFormCtrl_User;
        }

        #endregion

        #region -- Properties --

        /// <summary>
        /// 出来形管理クラス
        /// </summary>
        private FormCtrlView FormCtrlView { get; set; }

        /// <summary>
        /// 路線演算結果
        /// </summary>
        private bool UserXSectionResult { get; set; }

        #endregion

        /// <summary>
        /// 計測ポイントの次元
        /// </summary>
        public override Dimention Dimention => Dimention.Dimention_3D;

        #region -- Dialog Program --

        /// <summary>
        /// Builds a page of four rows: section name, cumulative distance, elevation and CL width.
        /// Row indices 0 to 3 here must match the indices written in UpdateViewItemsDiffPlan.
        /// </summary>
        internal static MeasureDataTool GetViewItem(BaseMeasureView instance)
        {
            var item = new MeasureDataTool(instance.AnglePrmIO, instance.CoordRes);
            item.SetDefaultTitleString();
            item.ListTitleF1[0] = Properties.Resources.CommonRoad_XSectionName;
            item.ListTitleF1[1] = Properties.Resources.CommonRoad_Cumulative;
            item.ListTitleF1[2] = Properties.Resources.CommonDetail_Elevation;
            item.ListTitleF1[3] = Properties.Resources.CommonRoad_CLWidth;
            item.ListViewType[0] = MeasureDataTool.MeasureViewType.Wide;
            item.ListViewType[1] = MeasureDataTool.MeasureViewType.CumulativDist;
            item.ListViewType[2] = MeasureDataTool.MeasureViewType.Distance;
            item.ListViewType[3] = MeasureDataTool.MeasureViewType.Distance;
            // The PageAdd0 tag is how UpdateViewItemsDiffPlan finds this page again; changing it
            // on one side alone leaves the page unfilled.
            item.MeasurePageIndex = MeasureDataTool.MeasurePageIndexType.PageAdd0;
            item.PageTitle = Properties.Resources.RoadManagerXSection_Name;
            return item;
        }

        /// <summary>
        /// ビューデータ値 追加変更
        /// </summary>
        internal static List<MeasureDataTool> UpdateViewItemsDiffPlan(BaseMeasureView instance, FormCtrlView data)
        {
            // If the page was never added, for example because OnInitViewItems failed, the index
            // falls outside the list and nothing is written; the list is still returned.
            var index = instance.GetPageIndexFromPageType(MeasureDataTool.MeasurePageIndexType.PageAdd0);
            if (0 <= index && index < instance.ListDspData.Count)
            {
                // All three of view, data and section must be present to show values; otherwise
                // every row is set to an empty string.
                if (data != null && data.FormCtrlData != null && data.FormCtrlData.XSection != null)
                {
                    instance.ListDspData[index].ListMsrF1Data[0] = (data.FormCtrlData.XSection.Name);
                    instance.ListDspData[index].ListMsrF1Data[1] = (AppResources.ToString(data.FormCtrlData.XSection.CumulativDist));
                    instance.ListDspData[index].ListMsrF1Data[2] = (AppResources.ToString(data.HeightMeasure));
                    instance.ListDspData[index].ListMsrF1Data[3] = (AppResources.ToString(data.CLLengthMeasure));
                }
                else
                {
                    instance.ListDspData[index].ListMsrF1Data[0] = (string.Empty);
                    instance.ListDspData[index].ListMsrF1Data[1] = (string.Empty);
                    instance.ListDspData[index].ListMsrF1Data[2] = (string.Empty);
                    instance.ListDspData[index].ListMsrF1Data[3] = (string.Empty);
                }
            }
            // Returns the same list the instance holds, not a copy, so callers see the rows just
            // written.
            return instance.ListDspData;
        }

        #endregion

        /// <summary>
        /// トップ画面へ進む
        /// true : 続行 / false : 中止（継続しない)
        /// </summary>
        public bool DoWork()
        {
            // The warning is shown and false returned when the latest reading gave no section,
            // which stops the move to the next screen.
            if (!UserXSectionResult)
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_CalculationFailed);
                return false;
            }
            return true;
        }

        #region -- BaseMeasureView Override --

        /// <summary>
        /// ビュー初期化時のスロット
        /// </summary>
        internal override void OnInitViewItems()
        {
            try
            {
                base.OnInitViewItems();

                var insItem = GetViewItem(this);
                ListDspData.Add(insItem);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 取得したターゲット座標、角度のスロット
        /// </summary>
        protected override void OnMeasureDataReceived(TSRawData tsRawData)
        {
            try
            {
                // The base handler runs first, so the standard rows are up to date before the
                // section page is filled.
                base.OnMeasureDataReceived(tsRawData);
                if (tsRawData != null)
                {
                    // The result is kept so that DoWork can judge the most recent reading.
                    UserXSectionResult = FormCtrlView.CalcFormCtrlUserXSection(tsRawData);

                    if (UserXSectionResult)
                    {
                        UpdateViewItemsDiffPlan(this, FormCtrlView);
                    }
                    else
                    {
                        UpdateViewItemsDiffPlan(this, null);
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 角度単位が変更されたときのイベント
        /// </summary>
        public override void OnAngleChanged()
        {
        }
        #endregion
    }
}
