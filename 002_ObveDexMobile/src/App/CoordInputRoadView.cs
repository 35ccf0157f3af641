/*
 * Reuses the manual coordinate input screen as is. The constructor then sets CoordInput's data
 * source to Design, so coordinates entered here carry that source.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 道路の座標（設計値）の入力画面
    /// </summary>
    public class CoordInputRoadView : CoordInputManualView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CoordInputRoadView(DataCenter dataCenter)
            : base(dataCenter)
        {
            CoordInput.DataSource = SurveyCoordinate.DataSourceT.Design;
        }
    }
}
