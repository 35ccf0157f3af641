/*
 * Pole edit screen for cross-section width data. Its view is built on the measurement points of
 * GlobalData.DataEditLogic.XSecEditData. The edit ID, previous-point ID, point-set ID and point
 * name are unpacked from ParcelableData fields filled by
 * DataEditXSecWidthDataManagerSurveyFragment. OK closes the screen only when DoWork succeeds. The
 * app-close menu ends the cross-section through GlobalData.SurveyXSectionEditLogic before
 * finishing the module.
 */
namespace MelteRex.Droid
{
    /// <summary>
    /// 編集測設横断幅、ポール編集
    /// </summary>
    public class DataEditXSecWidthDataEditPoleFragment : BaseFragment
    {
        /// <summary>表示データクラスのインスタンスを生成する</summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>表示データクラスのインスタンス</returns>
        protected override ObveDex.Mobile.Common.BaseView OnCreateInstance(ObveDex.Mobile.App.DataCenter dataCenter)
        {
            // The view gets the shared XSecEditData's XMeasurePnts, the same object the survey
            // list reads the point-set ID from.
            return new ObveDex.Mobile.App.DataEditXSecWidthDataEditPoleView(GlobalData.DataCenter, GlobalData.DataEditLogic.XSecEditData.XMeasurePnts);
        }

        /// <summary>入力パラメータを読み込む</summary>
        protected override void OnGetParcelableData()
        {
            try
            {
                this.ParcelableData = GetParcelableExtra();
                // General-purpose fields carry specific meanings here: Int holds the tape offset
                // ID, ID the measure point ID, Pressure the point-set ID and String the pole name.
                // Each falls back to -1 or an empty string when no parameters arrived.
                int editID = (this.ParcelableData != null) ? this.ParcelableData.Int : -1;
                int prevPointID = (this.ParcelableData != null) ? this.ParcelableData.ID : -1;
                // Pressure is cast back to int because the survey list stored an integer ID in it.
                int xMeasurePntsID = (this.ParcelableData != null) ? (int)(this.ParcelableData.Pressure) : -1;
                string pointName = (this.ParcelableData != null) ? this.ParcelableData.String : string.Empty;

                var viewInstance = this.Instance as ObveDex.Mobile.App.DataEditXSecWidthDataEditPoleView;
                if (viewInstance != null)
                {
                    // All four values are set only when Instance has the expected view type.
                    viewInstance.EditID = editID;
                    viewInstance.PrevPointID = prevPointID;
                    viewInstance.XMeasurePntsID = xMeasurePntsID;
                    viewInstance.PointName = pointName;
                }
            }
            catch (System.Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

        #region 継承関数

        /// <summary>開始</summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();

                // 表示ボタンの制御
                this.VisibleButtonOK = true;
            }
            catch (System.Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>OKボタンがｸﾘｯｸされた時の処理</summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">イベント データを含む EventArgs</param>
        protected override void OnButtonOKClick(object sender, System.EventArgs e)
        {
            try
            {
                var viewInstance = this.Instance as ObveDex.Mobile.App.DataEditXSecWidthDataEditPoleView;
                // When DoWork returns false, the screen stays open.
                if ((viewInstance != null) && viewInstance.DoWork())
                {
                    // FinishFragment takes no parameters, unlike the point and height screens,
                    // which pass ParcelableData to FinishEx.
                    this.FinishFragment();
                }
            }
            catch (System.Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>ｱﾌﾟﾘ終了メニューが選択された時の処理</summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">イベント データを含む EventArgs</param>
        protected override async void OnOptionsItemAppCloseSelected(object sender, System.EventArgs e)
        {
            try
            {
                // 横断測量幅測量処理
                if (await GlobalData.SurveyXSectionEditLogic.XSecData.EndXSection())
                {
                    // The module finishes only when EndXSection returns true; otherwise the app
                    // stays on this screen. EndXSection is called on the survey edit logic's
                    // XSecData, not on the DataEditLogic object the view was built from.
                    this.FinishModule();
                }
            }
            catch (System.Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }
        #endregion
    }
}
