/*
 * Holds the input and result of a stakeout offset measured from a circular-arc reference line, on
 * top of the shared offset logic the base class keeps for the Curve data type. The curve inputs
 * start empty with the start-finish-radius way selected, and the view screens fill them in.
 * ClearResult swaps in a fresh CurveOffsetResult, so an earlier calculation is dropped whenever
 * the base class calls it.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Common.Calculation;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 曲線（円弧の基準線）からのオフセットのデータ。
    /// 曲線は定義方法（CurvePrmWay）に応じて、始点・終点・半径・始点と終点の接線方向角・曲線長で決めます。
    /// </summary>
    public class StakeoutCurveOffsetLogic : BaseStakeoutOffsetLogic
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        public StakeoutCurveOffsetLogic(DataCenter dataCenter)
            : base(dataCenter, Data_Type.Curve)
        {
            // Matches the way the parameter screen preselects, so a new data object and a new
            // screen agree before any stored value is loaded.
            CurvePrmWay = CurvePrmWay.StartFinish_Radius;
            Radius = Distance.DataEmpty;
            ArcLength = Distance.DataEmpty;
            HA1 = Angle.DataEmpty;
            HA2 = Angle.DataEmpty;
            CurveOffsetResult = new CurveOffsetResult();
        }

        /// <summary>
        /// 曲線の定義方法
        /// </summary>
        public CurvePrmWay CurvePrmWay { get; set; }

        /// <summary>
        /// 半径（右曲がりが正）
        /// </summary>
        public Distance Radius { get; set; }

        /// <summary>
        /// 曲線長
        /// </summary>
        public Distance ArcLength { get; set; }

        /// <summary>
        /// 始点の接線方向角
        /// </summary>
        public Angle HA1 { get; set; }

        /// <summary>
        /// 終点の接線方向角
        /// </summary>
        public Angle HA2 { get; set; }

        /// <summary>
        /// 曲線オフセットの計算結果
        /// </summary>
        public CurveOffsetResult CurveOffsetResult { get; set; }

        /// <summary>
        /// 計算結果をクリアする
        /// </summary>
        protected override void ClearResult()
        {
            CurveOffsetResult = new CurveOffsetResult();
        }
    }
}
