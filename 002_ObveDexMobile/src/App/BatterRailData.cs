/*
 * Holds one stakeout point of a batter rail, with its measured raw data and measured coordinate.
 * Clear drops the measurement but keeps the stakeout point. SetMeasuredCoordinate names the
 * measured point after the stakeout point.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 丁張り（Batter Rail）の杭打ち1点分のデータ。杭打ち点、実測の観測データと実測座標を持ちます。
    /// </summary>
    public class BatterRailData
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BatterRailData()
        {
            // Set here because Clear leaves the stakeout point alone.
            this.StakeoutCoordinate = null;
            this.Clear();
        }

        /// <summary>
        /// 杭打ち点（未選択は null）
        /// </summary>
        public SurveyCoordinate StakeoutCoordinate { get; set; }

        /// <summary>
        /// 実測の観測データ（未観測は null）
        /// </summary>
        public BaseRawData RawData { get; set; }

        /// <summary>
        /// 実測座標（点名は杭打ち点の点名）
        /// </summary>
        public SurveyCoordinate MeasuredCoordinate { get; private set; }

        /// <summary>
        /// 実測値を消す（杭打ち点は残します）
        /// </summary>
        public void Clear()
        {
            this.RawData = null;
            // An empty coordinate rather than null, so MeasuredCoordinate can always be read.
            this.MeasuredCoordinate = new SurveyCoordinate();
        }

        /// <summary>
        /// 実測座標を設定する
        /// </summary>
        /// <param name="coordinate">観測データから求めた座標</param>
        public void SetMeasuredCoordinate(Coordinate coordinate)
        {
            SurveyCoordinate measured = new SurveyCoordinate(coordinate);
            // With no stakeout point chosen, the name is empty.
            measured.PointName = this.StakeoutCoordinate != null ? this.StakeoutCoordinate.PointName : string.Empty;
            this.MeasuredCoordinate = measured;
        }
    }
}
