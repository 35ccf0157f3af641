/*
 * Shows the road reference result held by the road data. It lists the measured point's name,
 * chainage, offset from the centre line and height. When a plan exists, it also shows the height
 * difference to the planned point. Nothing is logged here, because CalcRoadRef has already written
 * the log; DoWork only confirms that a measured position is present.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 出来形の道路参照点の結果画面（実測点の累加距離・中心線からの離れ・高さと、同じ位置の計画点との高さの差）
    /// </summary>
    public class SurveyRoadRefResultView : BaseView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="data">道路計算データ</param>
        public SurveyRoadRefResultView(StakeoutRoadPointLogic data)
        {
            this.Data = data;
            this.ViewList = new List<BaseViewObject>();
            this.LayoutType = LayoutType.Normal;
            this.ViewTitle = Properties.Resources.CommonTitle_MeasureResult;
        }

        private StakeoutRoadPointLogic Data { get; set; }

        public override void OnInitialzeView()
        {
            List<BaseViewObject> list = this.ViewList;
            list.Clear();
            // With no measured position the list stays empty.
            if (this.Data == null || this.Data.RoadMeasure == null)
            {
                return;
            }
            RoadPosition measure = this.Data.RoadMeasure;
            ListTool.AddList(Properties.Resources.CommonRoad_PointName, measure.Name, ref list);
            ListTool.AddList(Properties.Resources.CommonRoad_Cumulative, measure.CumulativeDist, ref list);
            ListTool.AddList(Properties.Resources.RoadRef_Width, measure.OffsetDist, ref list);
            // The height comes from OffsetCoord, which CalcRoadPosition sets to the measured
            // coordinate itself.
            ListTool.AddList(Properties.Resources.RoadRef_Height, measure.OffsetCoord.Z, ref list);
            if (this.Data.RoadPlan != null)
            {
                // Passes the measured height first and the planned height second; the row is left
                // out when there is no plan.
                ListTool.AddList(Properties.Resources.CommonRoad_DiffVertical, RoundCalc.Subtract(measure.OffsetCoord.Z, this.Data.RoadPlan.OffsetCoord.Z), ref list);
            }
        }

        /// <summary>
        /// 結果を確定する（ログは観測の計算時に記録済み）
        /// </summary>
        /// <returns>true:道路上の位置が求まっている</returns>
        public bool DoWork()
        {
            if (this.Data == null || this.Data.RoadMeasure == null)
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_NoMeasurePoint);
                return false;
            }
            MesBox.ShowRecordLogMessage();
            return true;
        }
    }
}
