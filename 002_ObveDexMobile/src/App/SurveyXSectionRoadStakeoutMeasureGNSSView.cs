/*
 * Records a GNSS-positioned stake-out point against a road cross section. When the data holds a
 * stake-out coordinate, the constructor uses it as the target, the title prompt and the debug
 * coordinate. DoWork names the point, passes recording to the GNSS road measurement view's Record
 * and clears measured data only on success.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 横断（道路）の杭打ち測定(GNSS)。測位した点を横断面に対して記録します（記録は TS の画面と共通）。
    /// </summary>
    public class SurveyXSectionRoadStakeoutMeasureGNSSView : BaseStakeoutMeasureGNSSView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="gnssControl">GNSS</param>
        /// <param name="xSecRoadData">横断データ</param>
        public SurveyXSectionRoadStakeoutMeasureGNSSView(DataCenter dataCenter, GNSSControl gnssControl, XSecRoadData xSecRoadData)
            : base(dataCenter, gnssControl)
        {
            this.Data = xSecRoadData;
            // With null data or no stake-out coordinate, no target, prompt or debug coordinate is
            // set here.
            if (xSecRoadData != null && xSecRoadData.StakeoutCoordinate != null)
            {
                SurveyCoordinate stakeout = xSecRoadData.StakeoutCoordinate;
                this.CoordStakeout = stakeout;
                this.TitleMessage.TextMain = BaseMeasure.MeasureMessage(stakeout.PointName);
                this.TargetCoodForDebug = stakeout.Coordinate;
            }
        }

        private XSecRoadData Data { get; set; }

        /// <summary>
        /// 測位した点を横断面に対して記録する
        /// </summary>
        /// <returns>true:記録した</returns>
        public bool DoWork()
        {
            // The point name is set before the call because Record receives this PointName.
            this.PointName.Item = SurveyXSectionRoadMeasureView.GetPointName(this.Data);
            if (!SurveyXSectionRoadMeasureGNSSView.Record(this.DataCenter, this.Data, this.Station, this.GNSSRawDataMeasured, this.PointName))
            {
                return false;
            }
            // This is reached only after Record returned true, so a failed record keeps the
            // measured data.
            this.ClearMsrData(true);
            return true;
        }
    }
}
