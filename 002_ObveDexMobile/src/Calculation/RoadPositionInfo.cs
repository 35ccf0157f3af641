using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.Calculation
{
    /// <summary>
    /// 線形上の位置の情報（追加距離・中心線からの離れ・中心線上の点・接線方向角）
    /// </summary>
    public class RoadPositionInfo
    {
        /// <summary>
        /// 作成
        /// </summary>
        /// <param name="cumulativeDist">追加距離</param>
        /// <param name="offset">中心線からの離れ（右が正）</param>
        /// <param name="centerCoord">中心線上の点</param>
        /// <param name="targetCoord">対象の点</param>
        /// <param name="tangentLineAngle">中心線上の点の接線方向角</param>
        public RoadPositionInfo(Distance cumulativeDist, Distance offset, Coordinate centerCoord, Coordinate targetCoord,
                                Angle tangentLineAngle)
        {
            CumulativeDist = cumulativeDist;
            Offset = offset;
            CenterCoord = centerCoord;
            TargetCoord = targetCoord;
            TangentLineAngle = tangentLineAngle;
        }

        /// <summary>
        /// 追加距離
        /// </summary>
        public Distance CumulativeDist { get; private set; }

        /// <summary>
        /// 中心線からの離れ（右が正）
        /// </summary>
        public Distance Offset { get; private set; }

        /// <summary>
        /// 中心線上の点
        /// </summary>
        public Coordinate CenterCoord { get; private set; }

        /// <summary>
        /// 対象の点
        /// </summary>
        public Coordinate TargetCoord { get; private set; }

        /// <summary>
        /// 中心線上の点の接線方向角
        /// </summary>
        public Angle TangentLineAngle { get; private set; }
    }
}
