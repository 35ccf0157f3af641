/*
 * Ends a GNSS stakeout measurement by attaching the measured result to the point currently being
 * staked. DoWork takes that point from the shared StakeoutLogic, if there is one. It takes the
 * measurement the base class holds in GNSSRawDataMeasured and hands both to SetMeasured.
 */
using System.Threading.Tasks;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 杭打ち測定(GNSS)。測定結果を杭打ち中の点（StakeoutLogic.StakeoutInfo）の実測値にします。
    /// </summary>
    public class StakeoutMeasureGNSSView : BaseStakeoutMeasureGNSSView
    {
        /// <summary>
        /// コンストラクタ（結果を受け渡す杭打ち情報なし）
        /// </summary>
        public StakeoutMeasureGNSSView(DataCenter dataCenter, GNSSControl gnssControl)
            : this(dataCenter, gnssControl, null)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="gnssControl">GNSS</param>
        /// <param name="stakeoutLogic">杭打ち画面の間で受け渡す情報</param>
        public StakeoutMeasureGNSSView(DataCenter dataCenter, GNSSControl gnssControl, StakeoutLogic stakeoutLogic)
            : base(dataCenter, gnssControl)
        {
            // May be null, as with the two-argument constructor; DoWork then only reports whether
            // a measurement exists.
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
            StakeoutInfo info = (this.StakeoutLogic != null) ? this.StakeoutLogic.StakeoutInfo : null;
            return Task.FromResult(SetMeasured(this.DataCenter, info, this.GNSSRawDataMeasured));
        }

        /// <summary>
        /// 観測データと、そこから求めた座標（点名は杭打ち点の点名）を杭打ち情報の実測値にする。
        /// 未観測のときはメッセージを表示して何もしません。杭打ち情報が無いときは観測済みかだけを返します。
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="stakeoutInfo">杭打ち情報（null 可）</param>
        /// <param name="rawData">観測データ</param>
        /// <returns>true:観測済み</returns>
        internal static bool SetMeasured(DataCenter dataCenter, StakeoutInfo stakeoutInfo, BaseRawData rawData)
        {
            // A missing data center is treated like an unmeasured point: the same warning is
            // shown, false is returned and nothing is written.
            if (dataCenter == null || !StakeoutTools.IsMeasured(rawData))
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_NoMeasurePoint);
                return false;
            }
            if (stakeoutInfo != null)
            {
                // The coordinate comes from the data center's conversion of the raw data and takes
                // the target's point name, so the measured point carries the same name.
                SurveyCoordinate measured = new SurveyCoordinate(dataCenter.GetTargetCoordinate(rawData, false));
                measured.PointName = stakeoutInfo.TargetCoordinate.PointName;
                stakeoutInfo.RawData = RawDataTool.GetNewInstance(rawData);
                // After this, CalcDiffCoordinate on this point can compare the target with the
                // measurement.
                stakeoutInfo.MeasureCoordinate = measured;
            }
            return true;
        }
    }
}
