/*
 * Shows the recorded 出来形管理 results for one FormCtrlData as an editable list with the normal
 * layout. When the view is initialised, it recomputes the results from the stored raw data and
 * fills its list with the resulting rows.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 結果記録ビュー ※水平方向 路線計画直線杭部の入力時には使用しない
    /// </summary>
    public class SurveyFormCtrlRecordDetailView : BaseView
    {
        #region -- Constructor --

        /// <summary>
        /// 新しいインスタンスを生成します
        /// </summary>
        public SurveyFormCtrlRecordDetailView(FormCtrlData formCtrlData)
            : base()
        {
            Data = formCtrlData;
            Initialize();
        }

        #endregion

        #region -- Initialize --

        /// <summary>
        /// 初期化
        /// </summary>
        private void Initialize()
        {
            ViewList = new List<BaseViewObject>();
            LayoutType = LayoutType.Normal;
        }

        private FormCtrlData Data { get; set; }

        #endregion

        /// <summary>
        /// ビュー初期化
        /// </summary>
        public override void OnInitialzeView()
        {
            var fcData = Data;
            // With no data or no raw reading, the list stays empty and nothing is computed.
            if (fcData != null && fcData.RawData != null)
            {
                var list = ViewList;

                // Extra (user) sections first have their section parameters derived. The call
                // takes fcData by ref, so it may replace the reference used by the steps below.
                if (fcData.WorkerType == FormControlMeasurePoint.MeasureSectionType.ExtraFormControl)
                {
                    FormCtrlView.CalcUserXSectionPrm(ref fcData);
                }
                var fcView = new FormCtrlView(fcData);
                fcView.CalcFormCtrl(fcData.RawData);
                // The rows are appended to ViewList itself, because list holds the same list
                // instance.
                fcView.AddListForDataEdit(ref list);
            }
        }
    }
}
