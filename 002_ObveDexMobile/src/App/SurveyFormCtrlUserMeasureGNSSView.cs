/*
 * GNSS counterpart of the user-data TS measurement view. It borrows that class's static helpers to
 * add and fill an extra result page. Each received GNSS reading is passed to FormCtrlView to
 * compute a user cross-section. On success the page shows section name, cumulative distance,
 * elevation and CL width; on failure it is blanked. DoWork lets the flow go on only if the latest
 * calculation succeeded.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 利用者データ 出来形管理用 GNSS計測ビュー
    /// ※水平方向 路線計画直線杭部の入力時
    /// </summary>
    public class SurveyFormCtrlUserMeasureGNSSView : BaseMeasureGNSSView
    {
        #region -- Constructor --

        /// <summary>
        /// 新しいインスタンスを生成します
        /// </summary>
        public SurveyFormCtrlUserMeasureGNSSView(DataCenter dataCenter, Communications.GNSSControl gnssControl, FormCtrlData formCtrlData)
            : base(dataCenter, gnssControl)
        {
            //FormCtrlCalc
            this.FormCtrlView = new FormCtrlView(formCtrlData);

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
        #region -- Dialog Program --

        /// <summary>
        /// トップ画面へ戻る
        /// </summary>
        /// <returns>true : 続行 / false : 中止（継続しない)</returns>
        public bool DoWork()
        {
            // UserXSectionResult starts false and tracks only the latest reading, so DoWork warns
            // until a reading has produced a section.
            if (!UserXSectionResult)
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_CalculationFailed);
                return false;
            }
            return true;
        }

        #endregion

        #region -- BaseMeasureView Override --

        /// <summary>
        /// ビュー初期化時のスロット
        /// </summary>
        internal override void OnInitViewItems()
        {
            try
            {
                // The base items come first; the added page goes after them, and
                // UpdateViewItemsDiffPlan finds it by its page type.
                base.OnInitViewItems();

                var insItem = SurveyFormCtrlUserMeasureTSView.GetViewItem(this);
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
        public override void OnMeasureDataReceived(GNSSRawData gnssRawData)
        {
            try
            {
                base.OnMeasureDataReceived(gnssRawData);
                if (gnssRawData != null)
                {
                    // A failed calculation also sets the flag false, so a good earlier reading is
                    // overridden by a later bad one.
                    UserXSectionResult = FormCtrlView.CalcFormCtrlUserXSection(gnssRawData);

                    if (UserXSectionResult)
                    {
                        SurveyFormCtrlUserMeasureTSView.UpdateViewItemsDiffPlan(this, FormCtrlView);
                    }
                    else
                    {
                        // Passing null blanks the four page fields rather than leaving the
                        // previous values on screen.
                        SurveyFormCtrlUserMeasureTSView.UpdateViewItemsDiffPlan(this, null);
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        #endregion
    }
}
