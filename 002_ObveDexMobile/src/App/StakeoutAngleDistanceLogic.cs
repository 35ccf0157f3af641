/*
 * Holds the inputs for staking out a point by horizontal angle and distance from the station: the
 * angle, the offset distance, the height difference and a default point name, plus a working
 * coordinate and raw-data record. The constructor takes the distance and height difference from
 * the stored parameters, while the angle always starts blank.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Common.Calculation;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 座標放樣データクラス
    /// </summary>
    public class StakeoutAngleDistanceLogic : BaseReferncePositionData
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter"></param>
        public StakeoutAngleDistanceLogic(DataCenter dataCenter)
        {
            DataCenter = dataCenter;
            CoordPT = new SurveyCoordinate();
            RawDataPT = new BaseRawData();
            StakeoutAngleDistancePrmIO prmIO = new StakeoutAngleDistancePrmIO();
            prmIO.Read();
            // The angle is never taken from stored parameters, so each new instance starts with it
            // blank.
            HA = Angle.DataEmpty;
            Length = prmIO.Length;
            VerticalDiff = prmIO.VerticalDiff;
            DefaultPointName = string.Empty;
        }
        /// <summary>
        /// Ｈ．Ａ
        /// </summary>
        public Angle HA { get; set; }

        /// <summary>
        /// オフセット 距離 - 斜距
        /// </summary>
        public Distance Length { get; set; }

        /// <summary>
        /// オフセット 標高差
        /// </summary>
        public Distance VerticalDiff { get; set; }
        /// <summary>
        /// デフォルトの点名
        /// </summary>
        public string DefaultPointName { get; set; }

        /// <summary>
        /// Blanks the angle and distance and empties the working coordinate and raw data, but
        /// leaves VerticalDiff and DefaultPointName as they were.
        /// </summary>
        public override void Clear()
        {
            HA = Angle.DataEmpty;
            Length = Distance.DataEmpty;
            CoordPT.Empty();
            RawDataPT = RawDataTool.Empty(RawDataPT);
        }
    }
}
