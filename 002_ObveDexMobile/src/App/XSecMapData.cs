using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 横断計測図の点情報
    /// </summary>
    /// <remarks>
    /// One point drawn on the width-survey cross-section map: the drawn entity, its map
    /// coordinate, the measured result it comes from and its offset and height as a composed
    /// point (for the line information between two points).
    /// </remarks>
    public class XSecMapData
    {
        public XSecMapData()
        {
            this.PointName = string.Empty;
            this.Coord = new SurveyCoordinate();
            this.HeightStake = Distance.DataEmpty;
            this.TPNumber = -1;
            this.ComposedPoint = new ComposedPoint();
        }

        /// <summary>
        /// 描画した点
        /// </summary>
        public CadPointEntity CadPointEntity { get; set; }

        /// <summary>
        /// 点名
        /// </summary>
        public string PointName { get; set; }

        /// <summary>
        /// 図上の座標
        /// </summary>
        public SurveyCoordinate Coord { get; set; }

        /// <summary>
        /// 点種別 (XMsrPointTypeT)
        /// </summary>
        public int PointType { get; set; }

        /// <summary>
        /// TP番号
        /// </summary>
        public int TPNumber { get; set; }

        /// <summary>
        /// 計測点ID (標尺はテープオフセットID)
        /// </summary>
        public int XMeasurePntID { get; set; }

        /// <summary>
        /// 杭高
        /// </summary>
        public Distance HeightStake { get; set; }

        /// <summary>
        /// 中心からの幅と高さ
        /// </summary>
        public ComposedPoint ComposedPoint { get; set; }

        /// <summary>
        /// 基準TPからのベクトルで記録した点か
        /// </summary>
        public bool Vector { get; set; }
    }
}
