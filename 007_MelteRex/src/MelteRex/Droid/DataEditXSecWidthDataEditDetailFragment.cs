/*
 * Detail screen for cross-section width edit data. It gets its view from GlobalData.DataEditLogic
 * and, after the base start-up, sets which buttons are visible.
 */
namespace MelteRex.Droid
{
    /// <summary>
    /// 測設横断幅編集登録-ｺﾝﾄﾛｰﾙ読込詳細
    /// </summary>
    public class DataEditXSecWidthDataEditDetailFragment : BaseDetailFragment
    {
        /// <summary>表示データクラスのインスタンスを生成する</summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>表示データクラスのインスタンス</returns>
        protected override ObveDex.Mobile.App.BaseReferencePositionView OnCreateInstance(ObveDex.Mobile.App.DataCenter dataCenter)
        {
            return GlobalData.DataEditLogic.GetDataEditXSecWidthDataEditDetailView();
        }

        #region 継承関数

        /// <summary>開始</summary>
        public override void OnStart()
        {
            try
            {
                // Base start-up runs before the button visibility is set.
                base.OnStart();

                // 表示ボタンの制御
                OnVisibleButton();
            }
            catch (System.Exception ex)
            {
                // Start-up exceptions are shown in a message box and not rethrown.
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }
        #endregion
    }
}
