/*
 * Turns a finished total-station measurement into the measured value of the point being staked
 * out. It hands the measured raw data and the shared stakeout info to
 * StakeoutMeasureGNSSView.SetMeasured. The short constructor passes a null StakeoutLogic, so
 * DoWork then has no info to fill.
 */
using System.Threading.Tasks;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 杭打ち測定(TS)。測定結果を杭打ち中の点（StakeoutLogic.StakeoutInfo）の実測値にします。
    /// </summary>
    public class StakeoutMeasureView : BaseStakeoutMeasureTSView
    {
        /// <summary>
        /// コンストラクタ（結果を受け渡す杭打ち情報なし）
        /// </summary>
        public StakeoutMeasureView(DataCenter dataCenter, TSControl tsControl, TargetSetData targetSet)
            : this(dataCenter, tsControl, targetSet, null)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="tsControl">TS</param>
        /// <param name="targetSet">ターゲット構成データ</param>
        /// <param name="stakeoutLogic">杭打ち画面の間で受け渡す情報</param>
        public StakeoutMeasureView(DataCenter dataCenter, TSControl tsControl, TargetSetData targetSet, StakeoutLogic stakeoutLogic)
            : base(dataCenter, tsControl, targetSet)
        {
            this.StakeoutLogic = stakeoutLogic;
        }

        /// <summary>
        /// 杭打ち画面の間で受け渡す情報
        /// </summary>
        public StakeoutLogic StakeoutLogic { get; private set; }

        /// <summary>
        /// 測定結果を杭打ち情報に設定する
        /// </summary>
        /// <returns>true:測定済みで設定した</returns>
        public Task<bool> DoWork()
        {
            // A missing StakeoutLogic becomes a null info here rather than an exception. The work
            // runs synchronously, and Task.FromResult only wraps its bool in an already completed
            // task.
            StakeoutInfo info = (this.StakeoutLogic != null) ? this.StakeoutLogic.StakeoutInfo : null;
            return Task.FromResult(StakeoutMeasureGNSSView.SetMeasured(this.DataCenter, info, this.TSRawDataMeasured));
        }
    }
}
