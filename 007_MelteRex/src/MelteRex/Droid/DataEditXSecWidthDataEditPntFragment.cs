/*
 * Point edit screen for cross-section width data. The incoming ParcelableData.Index picks an entry
 * from GlobalData.DataEditLogic.XSecEditData.ListAllData. Only an entry of type xSecData hands its
 * XMeasurePnt to the view. OK runs the view's DoWork and finishes with the parameters received.
 */
namespace MelteRex.Droid
{
    /// <summary>
    /// 横断測量幅編集ﾎﾟｲﾝﾄﾌﾗｸﾞﾒﾝﾄ
    /// </summary>
    public class DataEditXSecWidthDataEditPntFragment : BaseFragment
    {
        /// <summary>表示データクラスのインスタンスを生成する</summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>表示データクラスのインスタンス</returns>
        protected override ObveDex.Mobile.Common.BaseView OnCreateInstance(ObveDex.Mobile.App.DataCenter dataCenter)
        {
            return GlobalData.DataEditLogic.GetDataEditXSecWidthDataEditPntView();
        }

        /// <summary>入力パラメータを読み込む</summary>
        protected override void OnGetParcelableData()
        {
            try
            {
                this.ParcelableData = GetParcelableExtra();

                // With no parameters, index 0 is used, so the first entry of ListAllData is looked
                // up.
                int index = (this.ParcelableData != null) ? this.ParcelableData.Index : 0;

                // ItemMenuClick_Edit in DataEditXSecWidthDataManagerSurveyFragment looks up the
                // same index in ListAllData before opening this screen, so both screens see the
                // same entry.
                var xSecAllData = ObveDex.Mobile.Common.Util.Find(GlobalData.DataEditLogic.XSecEditData.ListAllData, index);

                var viewInstance = this.Instance as ObveDex.Mobile.App.DataEditXSecWidthDataEditPntView;
                // Entries of any other type leave XMeasurePnt unset; the survey list sends those
                // entries to the pole edit screen instead.
                if ((xSecAllData != null) && (xSecAllData.AllDataType == ObveDex.Mobile.App.AllDataType.xSecData) && (viewInstance != null))
                {
                    viewInstance.XMeasurePnt = xSecAllData.XMeasurePnt;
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
                // Base start-up runs before the OK button is made visible.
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
                var viewInstance = this.Instance as ObveDex.Mobile.App.DataEditXSecWidthDataEditPntView;
                if (viewInstance != null)
                {
                    viewInstance.DoWork();
                    // The screen finishes after DoWork without checking its outcome and returns
                    // the parameters it received.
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
