/*
 * Extends the base GNSS measuring view with one extra page showing differences from the design of
 * the chosen control point. At initialisation the page layout comes from the TS view's
 * GetViewItem. Each received GNSS position is passed to FormCtrlView.CalcFormCtrl, and its success
 * flag decides whether the shared UpdateViewItemsDiffPlan fills that page or blanks it.
 */
using System;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 出来形管理用 GNSS計測ビュー (管理点の計測)
    /// </summary>
    /// <remarks>
    /// Same comparison with the design as SurveyFormCtrlControlMeasureTSView, for GNSS positions.
    /// </remarks>
    public class SurveyFormCtrlControlMeasureGNSSView : BaseMeasureGNSSView
    {
        /// <summary>
        /// 新しいインスタンスを生成します
        /// </summary>
        public SurveyFormCtrlControlMeasureGNSSView(DataCenter dataCenter, Communications.GNSSControl gnssControl, FormCtrlData formCtrlData)
            : base(dataCenter, gnssControl)
        {
            this.FormCtrlView = new FormCtrlView(formCtrlData);
            // Without form control data the title falls back to the Control cross-section type, so
            // the view always gets a title.
            ViewTitle = (formCtrlData != null) ? FormCtrlSetup.GetViewTitle(formCtrlData.XSectionType) : FormCtrlSetup.GetViewTitle(FormCtrlSetup.FormCtrlXSectionType.Control);
        }

        /// <summary>
        /// 出来形管理クラス
        /// </summary>
        private FormCtrlView FormCtrlView { get; set; }

        /// <summary>
        /// ビュー初期化時のスロット
        /// </summary>
        internal override void OnInitViewItems()
        {
            try
            {
                base.OnInitViewItems();
                // The added page is found again later by its PageAdd0 type, not by its position in
                // ListDspData.
                ListDspData.Add(SurveyFormCtrlControlMeasureTSView.GetViewItem(this));
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 取得したターゲット座標のスロット
        /// </summary>
        public override void OnMeasureDataReceived(GNSSRawData gnssRawData)
        {
            try
            {
                base.OnMeasureDataReceived(gnssRawData);
                // A null position skips the comparison, so the page keeps whatever values it
                // already had.
                if (gnssRawData != null)
                {
                    SurveyFormCtrlControlMeasureTSView.UpdateViewItemsDiffPlan(this, FormCtrlView, FormCtrlView.CalcFormCtrl(gnssRawData));
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
