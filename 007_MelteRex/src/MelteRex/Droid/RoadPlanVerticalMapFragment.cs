/*
 * Shows the vertical plan on a map with previous/next navigation, reusing the shared
 * RoadPlanVerticalMapView from the job's road plan data instead of building a view from the passed
 * data centre.
 */
using ObveDex.Mobile.App;

namespace MelteRex.Droid
{
    /// <summary>
    /// 縦断計画編集一覧画面のフラグメントクラス
    /// </summary>
    public class RoadPlanVerticalMapFragment : BaseSelectMapPrevNextFragment
    {
	    #region メソッド（protected）
	    /// <summary>
	    /// 画面更新制御クラスオブジェクト作成
	    /// </summary>
	    /// <param name="dataCenter">データ受け渡し用クラス</param>
	    /// <returns>画面更新制御クラスオブジェクト</returns>
	    protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
	    {
		    return GlobalData.JobLogic.RoadPlanData.RoadPlanVerticalMapView;
	    }
		#endregion
    }
}
