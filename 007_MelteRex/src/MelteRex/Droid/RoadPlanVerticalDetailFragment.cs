/*
 * Shows the detail screen for a vertical plan entry, reusing the shared RoadPlanVerticalDetailView
 * kept in the job's road plan data instead of creating a new view object.
 */
using Android.OS;
using Android.Views;
using SiteMeasure;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;

namespace MelteRex.Droid
{
    /// <summary>
    /// 縦断計画編集一覧画面のフラグメントクラス
    /// </summary>
    public class RoadPlanVerticalDetailFragment : BaseDetailFragment
    {
	    #region メソッド（protected）
	    /// <summary>
	    /// 画面更新制御クラスオブジェクト作成
	    /// </summary>
	    /// <param name="dataCenter">データ受け渡し用クラス</param>
	    /// <returns>画面更新制御クラスオブジェクト</returns>
	    protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
	    {
		    return GlobalData.JobLogic.RoadPlanData.RoadPlanVerticalDetailView;
	    }
        /// <summary>
        /// 画面表示開始
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();
                // Button visibility is applied after the base start-up has run.
                OnVisibleButton();
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
		#endregion
	}
}
