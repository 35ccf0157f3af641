/*
 * Height edit screen for cross-section width data. It is built directly on the measurement points
 * held by GlobalData.SurveyXSectionEditLogic.XSecManageData. Start-up shows the OK button. OK runs
 * the view's DoWork and then finishes with the parameters this screen received.
 */
namespace MelteRex.Droid
{
    /// <summary>
    /// 横断測量幅編集高低編集ﾌﾗｸﾞﾒﾝﾄ
    /// </summary>
    public class DataEditXSecWidthDataEditHeightFragment : BaseFragment
    {
        /// <summary>表示データクラスのインスタンスを生成する</summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>表示データクラスのインスタンス</returns>
        protected override ObveDex.Mobile.Common.BaseView OnCreateInstance(ObveDex.Mobile.App.DataCenter dataCenter)
        {
            // The view is built from GlobalData.DataCenter and the XMeasurePnts of the survey edit
            // logic's XSecManageData, not from DataEditLogic.
            return new ObveDex.Mobile.App.DataEditXSecWidthDataEditHeightView(GlobalData.DataCenter, GlobalData.SurveyXSectionEditLogic.XSecManageData.XMeasurePnts);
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
                var viewInstance = this.Instance as ObveDex.Mobile.App.DataEditXSecWidthDataEditHeightView;
                // Without a view of the expected type, OK does nothing and the screen stays open.
                if(viewInstance != null)
                {
                    viewInstance.DoWork();
                    // FinishEx runs right after DoWork, with no check on its outcome, and passes
                    // back this screen's ParcelableData.
                    this.FinishEx(this.ParcelableData);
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
