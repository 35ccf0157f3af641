/*
 * Detail screen for cross-section road edit data: it takes its display object from the shared
 * GlobalData.DataEditLogic and, on start, runs the base start-up and then sets which buttons are
 * visible.
 */
namespace MelteRex.Droid
{
    public class DataEditXSecRoadDataEditDetailFragment : BaseDetailFragment
    {
        /// <summary>表示データクラスのインスタンスを生成する</summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>表示データクラスのインスタンス</returns>
        protected override ObveDex.Mobile.App.BaseReferencePositionView OnCreateInstance(ObveDex.Mobile.App.DataCenter dataCenter)
        {
            return GlobalData.DataEditLogic.GetDataEditXSecRoadDataEditDetailView();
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
                // Any exception from start-up goes to the user in a message box and is not
                // rethrown.
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }
        #endregion
    }
}
