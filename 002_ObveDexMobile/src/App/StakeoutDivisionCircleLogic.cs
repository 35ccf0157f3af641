/*
 * Circle-division variant whose constructor fixes the style to Circle and loads the saved way,
 * circle count, circle pitch and radius. With nothing saved, these are Division, 12, 0.6 and 5.0.
 */
namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 円周等分割計算ロジック
    /// </summary>
    public class StakeoutDivisionCircleLogic : BaseStakeoutDivisionLogic
    {
        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="dataCenter"></param>
        public StakeoutDivisionCircleLogic(DataCenter dataCenter) : base(dataCenter)
        {
            DisisionType = DivisionStyle.Circle;
            StakeoutDivisionPrmIO io = new StakeoutDivisionPrmIO();
            io.Read();
            DivisionWay = io.DivisionWay;
            DivisionNum = io.CircleDivisionNum;
            DivisionPitch = io.CircleDivisionPitch;
            Radius = io.Radius;
        }

        /// <summary>
        /// 半径
        /// </summary>
        public Common.Distance Radius { get; set; }
    }
}
