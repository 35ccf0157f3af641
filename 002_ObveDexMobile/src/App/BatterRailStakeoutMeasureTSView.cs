/*
 * TS stakeout measurement screen for the point on the slope chosen earlier. The constructor makes
 * BatterRailData.StakeoutCoordinate the stakeout target and builds the title from its point name.
 * SetMeasuredCoordinate then stores the reading and its derived coordinate in the same
 * BatterRailData.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 丁張り：のり面上の杭打ち点の杭打ち測定（TS）
    /// </summary>
    public class BatterRailStakeoutMeasureTSView : BaseStakeoutMeasureTSView
    {
        public BatterRailStakeoutMeasureTSView(DataCenter dataCenter, TSControl tsControl, TargetSetData targetSet, BatterRailData batterRailData)
            : base(dataCenter, tsControl, targetSet)
        {
            BatterRailData = batterRailData;
            // With no stakeout point, Clear isn't called and the base view's target and title
            // stay.
            if (batterRailData != null && batterRailData.StakeoutCoordinate != null)
            {
                // Clear runs before StakeoutCoordinate is read into the view.
                BatterRailData.Clear();
                SurveyCoordinate stakeout = batterRailData.StakeoutCoordinate;
                CoordStakeout = stakeout;
                TitleMessage.TextMain = BaseMeasure.MeasureMessage(stakeout.PointName);
            }
        }

        private BatterRailData BatterRailData { get; set; }

        /// <summary>
        /// 測定を実測にする
        /// </summary>
        public void SetMeasuredCoordinate()
        {
            // Nothing is stored until a TS reading exists.
            if (TSRawDataMeasured != null && BatterRailData != null && DataCenter != null)
            {
                BatterRailData.RawData = RawDataTool.GetNewInstance(TSRawDataMeasured);
                BatterRailData.SetMeasuredCoordinate(DataCenter.GetTargetCoordinate(TSRawDataMeasured, false));
            }
        }
    }
}
