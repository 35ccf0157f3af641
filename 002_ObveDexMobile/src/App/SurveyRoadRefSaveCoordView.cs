/*
 * Records the road reference's measured point through the stakeout save screen, whose DoWork does
 * the storing. This view supplies only the title and the road data.
 */
using System.Threading.Tasks;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 出来形の道路参照点の実測点の記録画面（記録は杭打ち結果の記録と共通）
    /// </summary>
    public class SurveyRoadRefSaveCoordView : StakeoutSaveCoordView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="data">道路計算データ</param>
        public SurveyRoadRefSaveCoordView(DataCenter dataCenter, StakeoutRoadPointLogic data)
            : base(dataCenter)
        {
            this.Data = data;
            this.ViewTitle = Properties.Resources.SurveyAsBuiltSubMenu_RoadRef;
        }

        private StakeoutRoadPointLogic Data { get; set; }

        /// <summary>
        /// 実測点を記録する
        /// </summary>
        public Task<bool> DoWork()
        {
            // The road data is passed as the last of five arguments, and the other four are null.
            return this.DoWork(new StakeoutAllLogic(null, null, null, null, this.Data));
        }
    }
}
