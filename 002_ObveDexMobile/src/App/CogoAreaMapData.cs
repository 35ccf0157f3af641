/*
 * Holds one polygon vertex for the area calculation: its marker on the map, the line drawn to it
 * from the previous vertex, and its coordinate. For the first vertex, that line is the closing
 * line from the last vertex.
 */
namespace ObveDex.Mobile.App
{
    using ObveDex.Mobile.Cad;

    /// <summary>
    /// 頂点データ
    /// </summary>
    public class CogoAreaMapData
    {
        #region Constructors

        public CogoAreaMapData(CadIconEntity cadIconEntity, CadLineEntity cadLineEntity, SurveyCoordinate surveyCoordinate)
        {
            CadIconEntity = cadIconEntity;
            CadLineEntity = cadLineEntity;
            // The coordinate is fixed at construction, while the marker and the line stay settable
            // because the map view replaces them when it edits or redraws the polygon.
            SurveyCoordinate = surveyCoordinate;
        }

        #endregion



        /// <summary>
        /// アイコンのハンドル
        /// </summary>
        public CadIconEntity CadIconEntity { get; set; }
        /// <summary>
        /// 線のハンドル
        /// </summary>
        public CadLineEntity CadLineEntity { get; set; }
        /// <summary>
        /// 座標
        /// </summary>
        public SurveyCoordinate SurveyCoordinate { get; private set; }
    }
}
