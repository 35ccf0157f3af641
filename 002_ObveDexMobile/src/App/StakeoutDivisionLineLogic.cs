/*
 * Line-division variant whose constructor sets the style to Line and loads the saved way, line
 * count, line pitch and outside-point flag. With nothing saved, these are Division, 2, 0.6 and
 * false.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 直線等分割計算ロジック
    /// </summary>
    public class StakeoutDivisionLineLogic : BaseStakeoutDivisionLogic
    {
        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="dataCenter"></param>
        public StakeoutDivisionLineLogic(DataCenter dataCenter) : base(dataCenter)
        {
            DisisionType = DivisionStyle.Line;
            StakeoutDivisionPrmIO io = new StakeoutDivisionPrmIO();
            io.Read();
            DivisionWay = io.DivisionWay;
            DivisionNum = io.LineDivisionNum;
            DivisionPitch = io.LineDivisionPitch;
            OutsidePoint = io.OutsidePoint;
        }

        /// <summary>
        /// 線外点有無
        /// </summary>
        public bool OutsidePoint { get; set; }
    }
}
