/*
 * Shows the as-built result for one design point: the design coordinate, the measured coordinate
 * and their difference. The along-centerline and offset differences follow when road results
 * exist. DoWork only checks that a measured point exists and shows the record message, since the
 * log was already written when the point was calculated.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 出来形観測の結果画面（設計点・実測点と、その差）
    /// </summary>
    public class SurveyAsBuiltResultView : BaseView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="data">道路計算データ</param>
        public SurveyAsBuiltResultView(StakeoutRoadPointLogic data)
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
            // The list is rebuilt on each initialization. With no selected point or no measured
            // point it stays empty.
            list.Clear();
            StakeoutInfo info = (this.Data != null) ? this.Data.StakeoutInfo : null;
            if (info == null || info.MeasureCoordinate == null)
            {
                return;
            }
            CoordinateResources prm = new CoordinateResources();
            ListTool.AddList(Util.AddBrackets(Properties.Resources.CommonDetail_PlanCoord), string.Empty, ref list);
            ListTool.AddListVertical3D(info.TargetCoordinate, prm, ref list);
            ListTool.AddList(Util.AddBrackets(Properties.Resources.CommonDetail_MeasureCoord), string.Empty, ref list);
            ListTool.AddListVertical3D(info.MeasureCoordinate, prm, ref list);
            ListTool.AddList(Util.AddBrackets(Properties.Resources.MsrPageTitle_DiffCoord), string.Empty, ref list);
            // The difference comes from CalcDiff, so it matches the values written to the log.
            ListTool.AddListVerticalDiff3D(SurveyAsBuiltMeasureGNSSView.CalcDiff(info), prm, ref list);
            if (this.Data.RoadMeasure != null && this.Data.RoadPlan != null)
            {
                // Both road results must exist. Each row is measured minus design: cumulative
                // distances of 120.050 and 120.000 give 0.050.
                ListTool.AddList(Properties.Resources.CommonRoad_DiffCLLength, RoundCalc.Subtract(this.Data.RoadMeasure.CumulativeDist, this.Data.RoadPlan.CumulativeDist), ref list);
                ListTool.AddList(Properties.Resources.CommonRoad_DiffWidth, RoundCalc.Subtract(this.Data.RoadMeasure.OffsetDist, this.Data.RoadPlan.OffsetDist), ref list);
            }
        }

        /// <summary>
        /// 結果を確定する（ログは観測の計算時に記録済み）
        /// </summary>
        /// <returns>true:実測点がある</returns>
        public bool DoWork()
        {
            if (this.Data == null || this.Data.StakeoutInfo == null || this.Data.StakeoutInfo.MeasureCoordinate == null)
            {
                // Without a measured point the result cannot be confirmed, and false is returned.
                MesBox.ShowWarning(Properties.Resources.CommonMessage_NoMeasurePoint);
                return false;
            }
            MesBox.ShowRecordLogMessage();
            return true;
        }
    }
}
