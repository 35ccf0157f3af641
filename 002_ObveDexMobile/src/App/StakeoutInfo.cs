/*
 * Carries one stakeout point: the design target, the measured result with its raw data, the
 * stakeout type and a selection flag. All constructors end in the two-argument one, so
 * TargetCoordinate is never null, and since it is privately set it cannot be replaced afterwards.
 * The measured side starts empty until a measurement, such as StakeoutMeasureGNSSView.SetMeasured,
 * fills it. CalcDiffCoordinate then compares the two sides.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 杭打ち1点分の情報。杭打ち点（設計値）、実測座標、観測データと杭打ちの種類を持ちます。
    /// </summary>
    public class StakeoutInfo
    {
        /// <summary>
        /// コンストラクタ（座標からの杭打ち）
        /// </summary>
        /// <param name="targetCoordinate">杭打ち点</param>
        public StakeoutInfo(SurveyCoordinate targetCoordinate)
            : this(targetCoordinate, CoordinateControl.StakeoutType.StakeoutCoord)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="targetCoordinate">杭打ち点（参照を保持します。DB の座標の場合は CoordID も使います）</param>
        /// <param name="stakeoutType">杭打ちの種類</param>
        public StakeoutInfo(SurveyCoordinate targetCoordinate, CoordinateControl.StakeoutType stakeoutType)
        {
            this.TargetCoordinate = targetCoordinate ?? new SurveyCoordinate();
            this.StakeoutType = stakeoutType;
            // Starts as an empty coordinate, and RawData stays null until a measurement is
            // attached.
            this.MeasureCoordinate = new SurveyCoordinate();
            this.RawData = null;
            this.Checked = false;
        }

        /// <summary>
        /// コンストラクタ（計算で求めた点。点名は空です）
        /// </summary>
        /// <param name="targetCoordinate">杭打ち点の座標</param>
        /// <param name="stakeoutType">杭打ちの種類</param>
        public StakeoutInfo(Coordinate targetCoordinate, CoordinateControl.StakeoutType stakeoutType)
            : this(new SurveyCoordinate(targetCoordinate), stakeoutType)
        {
        }

        /// <summary>
        /// 杭打ち点（設計値）
        /// </summary>
        public SurveyCoordinate TargetCoordinate { get; private set; }

        /// <summary>
        /// 実測座標
        /// </summary>
        public SurveyCoordinate MeasureCoordinate { get; set; }

        /// <summary>
        /// 実測の観測データ（未観測は null）
        /// </summary>
        public BaseRawData RawData { get; set; }

        /// <summary>
        /// 杭打ちの種類
        /// </summary>
        public CoordinateControl.StakeoutType StakeoutType { get; private set; }

        /// <summary>
        /// 杭打ち対象として選択されているか
        /// </summary>
        public bool Checked { get; set; }

        /// <summary>
        /// 設計値と実測値の差（杭打ち点 − 実測座標）を計算する
        /// </summary>
        /// <returns>差。実測座標が無い場合は各成分が空の座標</returns>
        public Coordinate CalcDiffCoordinate()
        {
            // Any missing input gives an empty result rather than an error: a null or non-2D
            // measurement, or a target without a 2D position.
            if (this.MeasureCoordinate == null || !this.MeasureCoordinate.IsExist2D() || !this.TargetCoordinate.IsExist2D())
            {
                return new Coordinate();
            }
            // The order is target minus measured. For example, a target of 100.000 and a measured
            // 99.800 give +0.200 in that component, the offset from the measured spot to the
            // target.
            return RoundCalc.Subtract(this.TargetCoordinate.Coordinate, this.MeasureCoordinate.Coordinate);
        }
    }
}
