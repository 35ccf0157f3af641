/*
 * Creates the offset-setting view and hands it the cross-section stored in
 * GlobalData.SelectData.XSection, which the map screen writes before opening this fragment.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    /// <summary>
    /// 道路法線横断図オフセット設定フラグメントクラス
    /// </summary>
    public class RoadPlanXSectionInputOffsetFragment : BaseRoadCenterLineInputFragment
    {
        #region "オーバーライド メソッド"
        /// <summary>
        /// 画面表示用のクラスのインスタンスを生成する
        /// </summary>
        /// <param name="dataCenter">データセンタークラス</param>
        /// <returns>画面表示用のクラスのインスタンスを返す</returns>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // Instance is assigned here as well as returned, so the cast below and the return both
            // see the same new view.
            Instance = new RoadPlanXSectionInputOffsetView(dataCenter);
            if ((Instance as RoadPlanXSectionInputOffsetView) is RoadPlanXSectionInputOffsetView instance)
            {
                instance.XSection = GlobalData.SelectData.XSection;
            }

            return Instance;
        }
        #endregion
    }
}
