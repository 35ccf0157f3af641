using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 道路横断測量の表示データ
    /// </summary>
    /// <remarks>
    /// One point of a radial cross-section survey as shown on a section: a measured point or a
    /// pole taken from one, its survey coordinate, its offsets from the section and its place on
    /// the section view (XSecCoordinate: N the height, E the offset from the centre line).
    /// IsReverse is set for a pole chain that runs to the left of its measured point, so in a list
    /// sorted from left to right the row before a pole in its chain is the next one.
    /// </remarks>
    public class XSecRoadDispData
    {
        public XSecRoadDispData(SurveyCoordinate surveyCoordinate, XSection xSection)
        {
            this.SurveyCoordinate = surveyCoordinate;
            this.FromXSectionResult = FromXSection.Calculate(xSection, surveyCoordinate.Coordinate);
            this.XSecCoordinate = new SurveyCoordinate(new Coordinate(surveyCoordinate.Coordinate.Z, this.FromXSectionResult.FromCenterLine, surveyCoordinate.Coordinate.Z));
            this.XSecCoordinate.PointName = surveyCoordinate.PointName;
            this.XSecCoordinate.CoordID = surveyCoordinate.CoordID;
        }

        /// <summary>
        /// 計測点 (標尺の行はnull)
        /// </summary>
        public XRadialMeasurePnt XRadialMeasurePnt { get; set; }

        /// <summary>
        /// 標尺 (計測点の行はnull)
        /// </summary>
        public XRadialMeasurePole XRadialMeasurePole { get; set; }

        /// <summary>
        /// 測量座標
        /// </summary>
        public SurveyCoordinate SurveyCoordinate { get; private set; }

        /// <summary>
        /// 横断図上の座標 (N:高さ、E:中心からの幅)
        /// </summary>
        public SurveyCoordinate XSecCoordinate { get; private set; }

        /// <summary>
        /// 横断からの離れ
        /// </summary>
        public FromXSectionResult FromXSectionResult { get; private set; }

        /// <summary>
        /// 標尺の並びが左向きか
        /// </summary>
        public bool IsReverse { get; set; }
    }
}
