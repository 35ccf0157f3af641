/*
 * Curve-division variant that loads the saved way plus the circle count and pitch, and owns a
 * StakeoutCurveOffsetLogic built on the same DataCenter. Setting SelectWayCoord forwards the value
 * to that offset logic, so both use the same coordinate selection method.
 */
namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 曲線等分割計算ロジック
    /// </summary>
    public class StakeoutDivisionCurveLogic : BaseStakeoutDivisionLogic
    {
        /// <summary>
        /// Created once in the constructor; the private setter keeps outside code from replacing
        /// it.
        /// </summary>
        public StakeoutCurveOffsetLogic StakeoutCurveOffsetLogic { get; private set; }

        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="dataCenter"></param>
        public StakeoutDivisionCurveLogic(DataCenter dataCenter) : base(dataCenter)
        {
            DisisionType = DivisionStyle.Curve;
            StakeoutDivisionPrmIO io = new StakeoutDivisionPrmIO();
            io.Read();
            DivisionWay = io.DivisionWay;
            // Curve division reads CircleDivisionNum and CircleDivisionPitch, so it starts from
            // the same saved values as the circle variant.
            DivisionNum = io.CircleDivisionNum;
            DivisionPitch = io.CircleDivisionPitch;
            StakeoutCurveOffsetLogic = new StakeoutCurveOffsetLogic(dataCenter);
        }

        /// <summary>
        /// 座標選択方法
        /// </summary>
        public override DefSelectWayCoord SelectWayCoord
        {
            get
            {
                return base.SelectWayCoord;
            }

            set
            {
                base.SelectWayCoord = value;
                StakeoutCurveOffsetLogic.SelectWayCoord = value;
            }
        }
    }
}
