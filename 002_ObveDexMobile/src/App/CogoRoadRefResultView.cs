/*
 * Result screen for a road reference point calculation started from the calculation menu. The
 * constructor runs CalcRoadRef at once and keeps its outcome in IsCalc. CalcRoadRef locates the
 * picked coordinate on the road through SurveyRoadRefMeasureGNSSView.CalcRoadPosition, then stores
 * the measured position, the planned position and a stakeout entry in the shared
 * StakeoutRoadPointLogic. DoWork refuses to record if that calculation failed; otherwise it writes
 * the road reference log and then runs the base DoWork.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 道路参照点計算（計算メニュー）の結果：選んだ座標の累加距離・中心線からの離れ・高さと、
    /// 同じ位置の計画点との高さの差。記録で道路参照点のログに書きます。
    /// </summary>
    public class CogoRoadRefResultView : SurveyRoadRefResultView
    {
        /// <summary>
        /// コンストラクタ：座標から道路上の位置（実測位置と計画位置）を求めます
        /// </summary>
        /// <param name="data">道路計算データ</param>
        /// <param name="coordinate">選んだ座標</param>
        public CogoRoadRefResultView(StakeoutRoadPointLogic data, SurveyCoordinate coordinate)
            : base(data)
        {
            Data = data;
            IsCalc = CalcRoadRef(data, coordinate);
        }

        private StakeoutRoadPointLogic Data { get; set; }

        /// <summary>道路上の位置が求まったか</summary>
        private bool IsCalc { get; set; }

        /// <summary>
        /// 座標から実測位置（垂線の足）と同じ累加距離・離れの計画位置を求め、杭打ち情報を data に入れる
        /// </summary>
        internal static bool CalcRoadRef(StakeoutRoadPointLogic data, SurveyCoordinate coordinate)
        {
            // A plane position is required; a null or 2D-less coordinate fails before any road
            // lookup.
            if (data == null || coordinate == null || !coordinate.IsExist2D())
            {
                return false;
            }
            RoadPosition measure, plan;
            if (!SurveyRoadRefMeasureGNSSView.CalcRoadPosition(data.DataCenter, coordinate.Coordinate, out measure, out plan))
            {
                return false;
            }
            // The stakeout target is the planned offset coordinate, named after the measured road
            // position, and the picked coordinate is attached as its measurement.
            SurveyCoordinate target = new SurveyCoordinate(plan.OffsetCoord);
            target.PointName = measure.Name;
            StakeoutInfo info = new StakeoutInfo(target, data.StakeoutType);
            info.MeasureCoordinate = new SurveyCoordinate(coordinate);
            info.Checked = true;
            // data is changed only after both lookups succeed, so a failure leaves the previous
            // road positions and stakeout info untouched.
            data.RoadMeasure = measure;
            data.RoadPlan = plan;
            data.StakeoutInfo = info;
            return true;
        }

        /// <summary>
        /// 結果を道路参照点のログに記録する
        /// </summary>
        /// <returns>true:記録した</returns>
        public new bool DoWork()
        {
            // Every CalcRoadRef failure, including null or 2D-less input, is reported with the
            // cumulative-distance out-of-range message.
            if (!IsCalc)
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_CumulativeOverRange);
                return false;
            }
            // The log is written before the base DoWork runs.
            SurveyRoadRoadRefLogRecordTool.LogWrite(Data);
            return base.DoWork();
        }
    }
}
