/*
 * Result list for cross-section width edit data. Its view comes from GlobalData.DataEditLogic.
 * Every resume rebuilds the list and then reloads the controls.
 */
namespace MelteRex.Droid
{
    /// <summary>
    /// 幅編集ｰ横断幅ﾃﾞｰﾀ編集結果Listﾌﾗｸﾞﾒﾝﾄ
    /// </summary>
    public class DataEditXSecWidthDataManagerResultFragment : BaseRoadPlanListFragment
    {
        /// <summary>表示データクラスのインスタンスを生成する</summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>表示データクラスのインスタンス</returns>
        protected override ObveDex.Mobile.App.BaseReferencePositionView OnCreateInstance(ObveDex.Mobile.App.DataCenter dataCenter)
        {
            return GlobalData.DataEditLogic.GetDataEditXSecWidthDataManagerResultView();
        }

        #region 継承関数

        /// <summary>再開処理</summary>
        public override void OnResume()
        {
            try
            {
                // The base resume runs before the list is rebuilt.
                base.OnResume();

                var viewInstance = this.Instance as ObveDex.Mobile.App.DataEditXSecWidthDataManagerResultView;

                // The refresh is skipped when Instance has another type; the list is rebuilt first
                // and the controls are reloaded after it.
                if (viewInstance != null)
                {
                    // 再描画
                    viewInstance.ReInitializeListView();

                    // ｺﾝﾄﾛｰﾙの読み込み
                    ReinitializeControls(viewInstance);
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
