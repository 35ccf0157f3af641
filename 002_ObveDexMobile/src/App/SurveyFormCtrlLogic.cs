/*
 * Builds each screen of the 出来形管理 workflow. It covers section selection, input, result recording,
 * and TS or GNSS measurement for both control and user data. Every getter creates a new view on
 * each call and hands it the inherited FormCtrlData, so all screens read and write the one shared
 * back-calculation state. The selection and input views also receive the inherited DataCenter and
 * RoadPlanXSectionData. The measurement getters instead use the DataCenter passed in by the caller
 * together with the instrument control.
 */
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 出来形管理作業のロジッククラス
    /// </summary>
    public class SurveyFormCtrlLogic : BaseFormCtrlLogic
    {
        /// <summary>
        /// 新しいインスタンスを生成します
        /// </summary>
        public SurveyFormCtrlLogic(DataCenter dataCenter)
            : base(dataCenter)
        {

        }

        #region XSection

        /// <summary>
        /// 逆算対象断面選択 リストビューの取得
        /// </summary>
        public SurveyFormCtrlXSectionSelectListView GetSurveyFormCtrlXSectionSelectListView()
        {
            // The list and map selection views get the same RoadPlanXSectionData, so a section
            // chosen in either view lands in shared road data.
            return new SurveyFormCtrlXSectionSelectListView(DataCenter, this.RoadPlanXSectionData);
        }

        /// <summary>
        /// 逆算対象断面選択 マップビューの取得
        /// </summary>
        /// <returns></returns>
        public SurveyFormCtrlXSectionSelectMapView GetSurveyFormCtrlXSectionSelectMapView()
        {
            return new SurveyFormCtrlXSectionSelectMapView(DataCenter, this.RoadPlanXSectionData);
        }

        #endregion

        #region Input

        /// <summary>
        /// 逆算対象断面出力入力選択ビューの取得
        /// </summary>
        public SurveyFormCtrlInputView GetSurveyFormCtrlInputView()
        {
            // SetData runs before the view is returned. The caller gets a view already loaded with
            // the current FormCtrlControl, section type and worker type taken from FormCtrlData.
            var view = new SurveyFormCtrlInputView(this.DataCenter, this.RoadPlanXSectionData, this.FormCtrlData);
            view.SetData(FormCtrlData.FormCtrlControl, this.XSectionType, this.WorkerType);
            return view;
        }

        #endregion


        #region -- Record --

        /// <summary>
        /// 出来形管理用 結果記録ビューの作成 ※水平方向 路線計画直線杭部の入力時には使用しない
        /// </summary>
        public SurveyFormCtrlRecordView GetSurveyFormCtrlRecordView()
        {
            // The record view builds its own FormCtrlRecord from this FormCtrlData, so recording
            // acts on whatever raw data the measurement screens left there.
            var view = new SurveyFormCtrlRecordView(this.FormCtrlData);
            return view;
        }

        #endregion

        #region Control

        /// <summary>
        /// 出来形管理用 計測ビュー TS用の取得 測定ターゲットを選択以降
        /// </summary>
        public SurveyFormCtrlControlMeasureTSView GetSurveyFormCtrlControlMeasureTSView(DataCenter dataCenter, TSControl tsControl, TargetSetData targetSet)
        {
            // The DataCenter used here is the argument, not the inherited one. The target set only
            // applies to the TS path; the GNSS getter below has no target parameter.
            var view = new SurveyFormCtrlControlMeasureTSView(dataCenter, tsControl, targetSet, this.FormCtrlData);
            return view;
        }

        /// <summary>
        /// 出来形管理用 計測ビュー計測ビュー GNSS用の取得
        /// </summary>
        public SurveyFormCtrlControlMeasureGNSSView GetSurveyFormCtrlControlMeasureGNSSView(DataCenter dataCenter, GNSSControl gnssControl)
        {
            SurveyFormCtrlControlMeasureGNSSView view = new SurveyFormCtrlControlMeasureGNSSView(dataCenter, gnssControl, this.FormCtrlData);
            return view;
        }

        #endregion

        #region User

        /// <summary>
        /// 利用者データ 計測ビュー TS用の取得 測定ターゲットを選択以降
        /// </summary>
        public SurveyFormCtrlUserMeasureTSView GetSurveyFormCtrlUserMeasureTSView(DataCenter dataCenter, TSControl tsControl, TargetSetData targetSet)
        {
            // Mirrors the control TS getter, but returns the user-data view, which computes a user
            // cross-section from each reading instead.
            var view = new SurveyFormCtrlUserMeasureTSView(dataCenter, tsControl, targetSet, this.FormCtrlData);
            return view;
        }

        /// <summary>
        /// 利用者データ計測ビュー GNSS用の取得
        /// </summary>
        public SurveyFormCtrlUserMeasureGNSSView GetSurveyFormCtrlUserMeasureGNSSView(DataCenter dataCenter, GNSSControl gnssControl)
        {
            var view = new SurveyFormCtrlUserMeasureGNSSView(dataCenter, gnssControl, this.FormCtrlData);
            return view;
        }

        /// <summary>
        /// 利用者データ入力ビュー取得
        /// </summary>
        public SurveyFormCtrlUserInputView GetSurveyFormCtrlUserInputView()
        {
            // Only DataCenter and FormCtrlData are passed in; the input view sets
            // FormCtrlData.ItemUserType from the chosen target.
            var view = new SurveyFormCtrlUserInputView(this.DataCenter, this.FormCtrlData);
            return view;
        }

        /// <summary>
        /// 利用者データ記録ビューの取得
        /// </summary>
        public SurveyFormCtrlUserRecordView GetSurveyFormCtrlUserRecordView()
        {
            // Reads back the same FormCtrlData filled in by the user measurement views.
            var view = new SurveyFormCtrlUserRecordView(this.FormCtrlData);
            return view;
        }

        #endregion
    }
}
