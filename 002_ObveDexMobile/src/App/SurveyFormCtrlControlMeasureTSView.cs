/*
 * Provides the TS measuring view for control points, plus static helpers that the GNSS variant
 * shares. GetViewItem builds a four-column extra page. UpdateViewItemsDiffPlan writes the point
 * code and three differences into that page after FormCtrlView.CalcFormCtrl has run.
 * GetStakeoutCoordinate chooses the target coordinate for staking out. The page has to be added in
 * OnInitViewItems before observations arrive; if the page lookup falls outside ListDspData, an
 * update writes nothing.
 */
using System;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 出来形管理用 TS計測ビュー (管理点の計測)
    /// </summary>
    /// <remarks>
    /// Each observation is compared at once with the design of the selected control point: the
    /// added page shows the point code and the measured minus design height, offset from the
    /// centre line and distance from the cross section.
    /// </remarks>
    public class SurveyFormCtrlControlMeasureTSView : BaseMeasureTSView
    {
        /// <summary>
        /// 新しいインスタンスを生成します
        /// </summary>
        public SurveyFormCtrlControlMeasureTSView(DataCenter dataCenter, Communications.TSControl tsControl, TargetSetData targetSet, FormCtrlData formCtrlData)
            : base(dataCenter, tsControl, targetSet)
        {
            this.FormCtrlView = new FormCtrlView(formCtrlData);
            // With no form control data the title uses the Control cross-section type.
            ViewTitle = (formCtrlData != null) ? FormCtrlSetup.GetViewTitle(formCtrlData.XSectionType) : FormCtrlSetup.GetViewTitle(FormCtrlSetup.FormCtrlXSectionType.Control);
        }

        /// <summary>
        /// 出来形管理クラス
        /// </summary>
        private FormCtrlView FormCtrlView { get; set; }

        /// <summary>
        /// 計測ポイントの次元
        /// </summary>
        public override Dimention Dimention => Dimention.Dimention_3D;

        /// <summary>
        /// 杭打ちの目標座標：検査は出来形管理で計測した座標 (無いときは設計座標)、それ以外は設計座標
        /// </summary>
        public static SurveyCoordinate GetStakeoutCoordinate(FormCtrlData formCtrlData)
        {
            // Missing data or a missing composed point gives an empty SurveyCoordinate rather than
            // null, so callers get an object on every path.
            if (formCtrlData == null || formCtrlData.ComposedPoint == null)
            {
                return new SurveyCoordinate();
            }
            // For inspection, a recorded coordinate with at least a 2D position wins over the
            // design. A CoordRec without 2D values falls through to the design point.
            if (formCtrlData.XSectionType == FormCtrlSetup.FormCtrlXSectionType.Inspect
                && formCtrlData.CoordRec != null && formCtrlData.CoordRec.IsExist2D())
            {
                return new SurveyCoordinate(formCtrlData.CoordRec);
            }
            // The design coordinate is named with the point code, while an inspected CoordRec
            // keeps the name it already carries.
            var coordinate = new SurveyCoordinate(formCtrlData.ComposedPoint.Coordinate);
            coordinate.PointName = formCtrlData.ComposedPoint.Code;
            return coordinate;
        }

        /// <summary>
        /// 追加ページ (設計との差) の項目。GNSSビューも使う。
        /// </summary>
        internal static MeasureDataTool GetViewItem(BaseMeasureView instance)
        {
            // Starts from the default titles and then overrides the first four F1 titles. Their
            // index order (code, height, centre-line offset, cross-section distance) must match
            // the value indexes written in UpdateViewItemsDiffPlan.
            var item = new MeasureDataTool(instance.AnglePrmIO, instance.CoordRes);
            item.SetDefaultTitleString();
            item.ListTitleF1[0] = Properties.Resources.SurveyFormCtrlInput_PointCode;
            item.ListTitleF1[1] = Properties.Resources.CommonDetail_Elevation;
            item.ListTitleF1[2] = Properties.Resources.CommonRoad_CLWidth;
            item.ListTitleF1[3] = Properties.Resources.DataEditFormCtrl_DiffXSection;
            // Index 0 holds the code text and uses the Wide type; indexes 1 to 3 hold lengths and
            // use the Distance type.
            item.ListViewType[0] = MeasureDataTool.MeasureViewType.Wide;
            item.ListViewType[1] = MeasureDataTool.MeasureViewType.Distance;
            item.ListViewType[2] = MeasureDataTool.MeasureViewType.Distance;
            item.ListViewType[3] = MeasureDataTool.MeasureViewType.Distance;
            // PageAdd0 is the key UpdateViewItemsDiffPlan uses to find this page again.
            item.MeasurePageIndex = MeasureDataTool.MeasurePageIndexType.PageAdd0;
            item.PageTitle = Properties.Resources.FormCtrlView_DiffPlan;
            return item;
        }

        /// <summary>
        /// 追加ページの値 (算出できないときは空)
        /// </summary>
        internal static void UpdateViewItemsDiffPlan(BaseMeasureView instance, FormCtrlView data, bool calculated)
        {
            var index = instance.GetPageIndexFromPageType(MeasureDataTool.MeasurePageIndexType.PageAdd0);
            // The range check covers a lookup that gives, for example, -1 because this page was
            // never added; in that case nothing is written.
            if (0 <= index && index < instance.ListDspData.Count)
            {
                var values = instance.ListDspData[index].ListMsrF1Data;
                // Values are written only when CalcFormCtrl succeeded and data is present.
                // Otherwise all four are set to empty, so differences from an earlier shot do not
                // stay on screen.
                if (calculated && data != null && data.FormCtrlData != null)
                {
                    values[0] = data.FormCtrlData.ComposedPoint.Code;
                    values[1] = AppResources.ToString(data.HeightDiff);
                    values[2] = AppResources.ToString(data.CLLengthDiff);
                    values[3] = AppResources.ToString(data.XSectionDiff);
                }
                else
                {
                    values[0] = string.Empty;
                    values[1] = string.Empty;
                    values[2] = string.Empty;
                    values[3] = string.Empty;
                }
            }
        }

        /// <summary>
        /// ビュー初期化時のスロット
        /// </summary>
        internal override void OnInitViewItems()
        {
            try
            {
                base.OnInitViewItems();
                ListDspData.Add(GetViewItem(this));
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
                // The base handling runs first, so its own pages are updated before the difference
                // page.
                base.OnMeasureDataReceived(tsRawData);
                if (tsRawData != null)
                {
                    // The calculation runs once per received observation, and its boolean result
                    // selects between filling and blanking the page.
                    UpdateViewItemsDiffPlan(this, FormCtrlView, FormCtrlView.CalcFormCtrl(tsRawData));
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
    }
}
