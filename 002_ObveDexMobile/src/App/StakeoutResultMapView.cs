using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 「杭打ち」の「結果」の画面状態を管理するクラス
    /// </summary>
    public class StakeoutResultMapView : BaseCoordSelectMapView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public StakeoutResultMapView(DataCenter dataCenter, StakeoutLogic stakeoutData)
            : base(dataCenter)
        {
        }
    }
}
