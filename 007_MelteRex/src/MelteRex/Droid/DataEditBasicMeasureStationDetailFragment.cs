namespace MelteRex.Droid
{
    /// <summary>
    /// Detail screen of one basic-measurement station. Its view comes from the shared
    /// DataEditLogic, so it reads the same station list as the list that opened it.
    /// </summary>
    public class DataEditBasicMeasureStationDetailFragment : BaseDetailFragment
    {
        /// <summary>表示データクラスのインスタンスを生成する</summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>表示データクラスのインスタンス</returns>
        protected override ObveDex.Mobile.App.BaseReferencePositionView OnCreateInstance(ObveDex.Mobile.App.DataCenter dataCenter)
        {
            return GlobalData.DataEditLogic.GetDataEditBasicMeasureStationDetailView();
        }

        #region 継承関数

        /// <summary>開始</summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();

                // 表示ボタンの制御
                OnVisibleButton();
            }
            catch (System.Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }
        #endregion
    }
}
