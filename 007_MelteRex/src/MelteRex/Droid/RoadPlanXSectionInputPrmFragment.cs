/*
 * Creates the road-centre-line parameter view for a cross-section and seeds it from
 * GlobalData.SelectData.XSection, which the map screen writes just before opening this fragment.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    /// <summary>
    /// 道路法線横断図道路中心線入力フラグメントクラス
    /// </summary>
    public class RoadPlanXSectionInputPrmFragment : BaseRoadCenterLineInputFragment
    {
        #region "オーバーライド メソッド"
        /// <summary>
        /// 画面表示用のクラスのインスタンスを生成する
        /// </summary>
        /// <param name="dataCenter">データセンタークラス</param>
        /// <returns>画面表示用のクラスのインスタンスを返す</returns>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // Instance is set directly, so the same new view is both cast below and returned.
            Instance = new RoadPlanXSectionInputPrmView(dataCenter);
            if ((Instance as RoadPlanXSectionInputPrmView) is RoadPlanXSectionInputPrmView instance)
            {
                instance.XSection = GlobalData.SelectData.XSection;
            }

            return Instance;
        }
        #endregion
    }
}
